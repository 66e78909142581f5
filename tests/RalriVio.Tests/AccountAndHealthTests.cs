/*
 * Drives the app through scripted command lists and checks what it prints. It covers password
 * reset, one-time login, sign-up, social sign-in, email change, logout, account deletion, and the
 * health user's login, reset, messages and uploads. Each test builds commands such as tap, type,
 * answer and show, and hands them with a data directory to Phone.Run or Phone.RunHealth. It then
 * asserts on the whole output or on the part Phone.Last picks from it. Running twice on one data
 * directory stands for restarting the app with its stored state. Two iterator helpers pause
 * between yields to poll the server log for an emailed code, which works only because the commands
 * are pulled in order.
 */
using Xunit;

namespace RalriVio.Tests
{
    /// <summary>The account jobs and the health users through the host and the backend stand-in.</summary>
    [Collection("phone")]
    public class AccountAndHealthTests
    {
        /// <summary>
        /// The three taps from the start screen to the parent login. Parent puts them in front of
        /// every parent script.
        /// </summary>
        static readonly string[] ParentLogin = { "tap \"I dont work at a school\"", "tap \"I am a parent\"", "tap Continue" };

        /// <summary>
        /// The fixture xUnit injects for the "phone" collection, so every test in this class shares
        /// one server and its data. Tests that need untouched seeds or counts start their own Phone
        /// instead.
        /// </summary>
        readonly Phone phone;

        public AccountAndHealthTests(Phone phone) => this.phone = phone;

        /// <summary>
        /// Keeps the order: the login steps first, then the given commands exactly as passed.
        /// </summary>
        static string[] Parent(params string[] commands) => ParentLogin.Concat(commands).ToArray();

        /// <summary>
        /// Logs in on the school branch through fields named Email and Password and ends with show.
        /// Only the coach logout test uses it.
        /// </summary>
        static readonly string[] CoachLogin = { "tap \"I work at a school\"", "type Email coach@riverbend.example", "type Password Coach#2025", "tap Login", "show" };

        /// <summary>A new parent signed up and logged in, then the commands.</summary>
        static string[] NewParent(string email, params string[] commands) => Parent("tap SignUpButton", "type FirstNameEntry Sam", "type LastNameEntry Rivera",
            $"type EmailEntry {email}", "type PasswordEntry Sam#2025", "type DoneEntry Sam#2025", "tap RegisterButton", "answer OK",
            $"type UserNameEntry {email}", "type PasswordEntry Sam#2025", "tap LoginButton", "show").Concat(commands).ToArray();

        /// <summary>The health user's login (on a phone with the health app: Phone.RunHealth).</summary>
        static readonly string[] HealthLogin = { "type UserNameEntry health@clinic.example", "type PasswordEntry Health#2025", "tap LoginButton", "show" };

        [Fact]
        public void ForgotPasswordSendsTheResetAndShowsTheMessageSentPage()
        {
            // On the school branch, both email fields get the same known address, so the server
            // accepts the reset and the app moves to the message-sent page.
            var output = phone.Run(Phone.NewData(), "tap \"I work at a school\"", "tap \"Forgot password\"",
                "type EmailEntry coach@riverbend.example", "type ConfirmEmailEntry coach@riverbend.example", "tap \"Reset password\"", "show");
            var screen = Phone.Last(output);
            Assert.Contains("=== ResetPasswordMessageSentPage", screen);
            Assert.Contains("Email sent to coach@riverbend.example", screen);
        }

        [Fact]
        public void ForgotPasswordRefusesAnUnknownEmailWithTheServersMessageAndAnEmptyOneWithTheAppsOwn()
        {
            // The address is one the server does not hold, so the alert carries the server's own
            // wording and the page stays on ForgotPasswordPage.
            var output = phone.Run(Phone.NewData(), "tap \"I work at a school\"", "tap \"Forgot password\"",
                "type EmailEntry nobody@nowhere.example", "type ConfirmEmailEntry nobody@nowhere.example", "tap \"Reset password\"", "show");
            var screen = Phone.Last(output);
            Assert.Contains("=== ForgotPasswordPage", screen);
            Assert.Contains("alert: \"No account was found with that email address.\"", screen);

            // Nothing is typed before the reset tap here, so the expected alert is the app's own
            // text rather than a server reply.
            var empty = phone.Run(Phone.NewData(), "tap \"I work at a school\"", "tap \"Forgot password\"", "tap \"Reset password\"");
            Assert.Contains("alert: \"Please enter email\"", Phone.Last(empty));
        }

        [Fact]
        public void OneTimeLoginSendsTheCodeAndRefusesAnUnknownEmailAndAWrongCode()
        {
            // Three separate runs, each on a fresh data directory: the code is sent, an unknown
            // address is refused, then a wrong code is refused.
            var output = phone.Run(Phone.NewData(), Parent("tap OneTimeLoginButton", "type EmailEntry parent@family.example",
                "tap \"Send one time login code\"", "show"));
            var sent = Phone.Last(output);
            Assert.Contains("alert: \"A one time login code has been sent to", sent);
            Assert.Contains("parent@family.example", sent);

            output = phone.Run(Phone.NewData(), Parent("tap OneTimeLoginButton", "type EmailEntry nobody@family.example", "tap \"Send one time login code\"", "show"));
            Assert.Contains("alert: \"An error occurred please try again or use a different email\"", Phone.Last(output));

            // answer OK dismisses the code-sent alert first. The six zeros are then expected to be
            // refused while the page stays on OneTimeLoginPage.
            output = phone.Run(Phone.NewData(), Parent("tap OneTimeLoginButton", "type EmailEntry parent@family.example",
                "tap \"Send one time login code\"", "answer OK", "type SixDigitCodeEntry 000000", "tap Continue", "show"));
            var screen = Phone.Last(output);
            Assert.Contains("=== OneTimeLoginPage", screen);
            Assert.Contains("alert: \"Error please try again\"", screen);
        }

        [Fact]
        public void SignUpCreatesAParentWhoCanThenLogIn()
        {
            // GUID format "N" gives 32 hex digits with no hyphens, so every run signs up a new
            // address that the shared server cannot already hold.
            var email = $"new{Guid.NewGuid():N}@family.example";
            var output = phone.Run(Phone.NewData(), Parent("tap SignUpButton", "type FirstNameEntry Sam", "type LastNameEntry Rivera",
                $"type EmailEntry {email}", "type PasswordEntry Sam#2025", "type DoneEntry Sam#2025", "tap RegisterButton", "answer OK",
                $"type UserNameEntry {email}", "type PasswordEntry Sam#2025", "tap LoginButton", "show"));
            var home = Phone.Last(output);
            Assert.Contains("=== HomePage", home);
            Assert.Contains("No Student Claimed", home);
        }

        [Fact]
        public void SignUpRefusesATakenEmail()
        {
            // The address typed here already exists on the server, so registration stops on
            // SignUpPage with the server's taken message.
            var output = phone.Run(Phone.NewData(), Parent("tap SignUpButton", "type FirstNameEntry Sam", "type LastNameEntry Rivera",
                "type EmailEntry fan@family.example", "type PasswordEntry Sam#2025", "type DoneEntry Sam#2025", "tap RegisterButton", "show"));
            var screen = Phone.Last(output);
            Assert.Contains("=== SignUpPage", screen);
            Assert.Contains("alert: \"Email 'fan@family.example' is already taken.\"", screen);
        }

        [Fact]
        public void FacebookSignInReachesTheSignInAndSignsNobodyIn()
        {
            // The launcher line shows that the sign-in was started. Since nobody completes it, the
            // app reports the failure and returns to the entry page.
            var output = phone.Run(Phone.NewData(), Parent("tap FacebookButton", "show"));
            Assert.Contains("[launch] sign-in https://www.facebook.com/", output);
            var screen = Phone.Last(output);
            Assert.Contains("alert: \"Error while logging in via facebook\"", screen);
            Assert.Contains("=== EntryPage", screen);
        }

        [Fact]
        public void AHealthUserLogsInToTheHealthMessagesWithTheHealthMenuAndLogsOutToTheHealthLogin()
        {
            // The health app's start reads its stored AppMode (health) and opens the health login.
            var data = Phone.NewData();
            // Two shows after the login tap give the messenger time to appear before the menu is
            // opened.
            var output = phone.RunHealth(data, "type UserNameEntry health@clinic.example", "type PasswordEntry Health#2025", "tap LoginButton", "show", "show",
                "tap hamburgermenu.png", "tap Logout", "show");
            // Cutting the output at the menu tap keeps only what was printed before logout, so
            // later screens cannot satisfy the messenger checks. If the marker is missing, IndexOf
            // gives -1 and Substring throws, which fails the test.
            var screen = output.Substring(0, output.IndexOf("> tap hamburgermenu.png", StringComparison.Ordinal));
            Assert.Contains("=== Hospital messenger (NewChatHistoryPage)", screen);
            Assert.Contains("label \"Health messenger\"", screen);
            Assert.Contains("label \"health@clinic.example\"", screen);
            // Removing "\r" lets the "\n" match on either line ending. The newline right after the
            // title pins the title to exactly "LoginPage (LoginPage)".
            Assert.Contains("=== LoginPage (LoginPage)\n", Phone.Last(output).Replace("\r", ""));
            // A second run on the same data with only show checks that the logout survives a
            // restart.
            Assert.Contains("=== LoginPage (LoginPage)\n", Phone.Last(phone.RunHealth(data, "show")).Replace("\r", ""));
        }

        [Fact]
        public void OneTimeLoginWithTheSentCodeLandsOnTheHomePage()
        {
            // The sequence from OneTimeLogin is lazy, so its wait for the server log runs between
            // the send tap and the code entry.
            var output = phone.Run(Phone.NewData(), OneTimeLogin("fan@family.example"));
            var home = Phone.Last(output);
            Assert.Contains("=== HomePage", home);
            Assert.Contains("Currently logged in as / fan@family.example", home);
        }

        /// <summary>Asks for a code, waits until the server has sent it (its log), then logs in with it.</summary>
        IEnumerable<string> OneTimeLogin(string email)
        {
            // Regex.Escape makes the address match literally, and group 1 captures the digits of
            // the code.
            var pattern = new System.Text.RegularExpressions.Regex("one-time login token for " + System.Text.RegularExpressions.Regex.Escape(email) + ": (\\d+)");
            // Only codes logged after this point count. For example, with 2 earlier matches in the
            // shared log, the loop waits until there are 3.
            int before = pattern.Matches(phone.ServerLog).Count;
            foreach (var command in Parent("tap OneTimeLoginButton", $"type EmailEntry {email}", "tap \"Send one time login code\""))
            {
                yield return command;
            }
            // Polls every 200 ms for up to 60 seconds, which is about 300 checks.
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (pattern.Matches(phone.ServerLog).Count == before && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(200);
            }
            // matches[^1] is the newest code in the log. If none arrived in time, the word "none"
            // is typed, so the test fails at its assertions instead of hanging.
            var matches = pattern.Matches(phone.ServerLog);
            yield return "answer OK";
            yield return "type SixDigitCodeEntry " + (matches.Count > before ? matches[^1].Groups[1].Value : "none");
            yield return "tap Continue";
            yield return "show";
        }

        [Fact]
        public void GoogleSignInReachesTheSignInAndSignsNobodyIn()
        {
            // The Apple button shows on iOS only (IsAppleSignInVisible), so an Android phone has Google and Facebook.
            var output = phone.Run(Phone.NewData(), Parent("tap GoogleButton", "show"));
            // The launcher prints the address the sign-in request opens.
            Assert.Contains("[launch] sign-in https://accounts.google.com/", output);
            // The request's own random state, which the redirect must bring back.
            Assert.Matches("&state=[0-9A-F]{32}\n", output);
            var screen = Phone.Last(output);
            // After Google sign-in fails, the app stays on LoginPage with an alert, while the
            // Facebook failure returns to EntryPage.
            Assert.Contains("=== LoginPage", screen);
            Assert.Contains("--- alert:", screen);
            Assert.DoesNotContain("AppleButton", screen);
        }

        [Fact]
        public void AParentUpdatesTheEmailAndAMalformedOneIsRefused()
        {
            var email = $"move{Guid.NewGuid():N}@family.example";
            var moved = $"moved{Guid.NewGuid():N}@family.example";
            // The double @ address must be refused first. After its alert is dismissed, a valid
            // unique address is saved, and the remaining answers and taps reopen the update page
            // to read the current email.
            var output = phone.Run(Phone.NewData(), NewParent(email, "tap hamburgermenu.png", "tap Settings", "show", "tap \"Update email\"",
                "type NewEmailEntry bad@@family.org", "type VerifyEmailEntry bad@@family.org", "tap Save", "answer OK",
                $"type NewEmailEntry {moved}", $"type VerifyEmailEntry {moved}", "tap Save", "show", "answer OK", "answer Cancel", "tap \"Update email\"", "show"));
            Assert.Contains("alert: \"New email not correct\"", output);
            Assert.Contains($"alert: \"Your email address has been updated to {moved}.\"", output);
            Assert.Contains($"label \"Currently logged in as / {moved} /", output);
            Assert.Contains($"label \"Current email: {moved}\"", Phone.Last(output));

            // A new run logs in with the moved address and the old password, showing that the
            // change reached the server and not only the app.
            output = phone.Run(Phone.NewData(), Parent($"type UserNameEntry {moved}", "type PasswordEntry Sam#2025", "tap LoginButton", "show"));
            Assert.Contains("=== HomePage", Phone.Last(output));
        }

        [Fact]
        public void ACoachSeesTheSettingsAndLogsOutAndANewStartAsksToLogInAgain()
        {
            var data = Phone.NewData();
            // The coach opens Settings to show the username, then logs out from the menu.
            var output = phone.Run(data, CoachLogin.Concat(new[] { "tap hamburgermenu.png", "tap Settings", "show", "tap hamburgermenu.png", "tap Logout", "show" }).ToArray());
            Assert.Contains("label \"Username: coach@riverbend.example\"", output);
            Assert.Contains("=== EntryPage", Phone.Last(output));
            // Restarting on the same data must still land on the entry page, so the logout was
            // stored.
            Assert.Contains("=== EntryPage", Phone.Last(phone.Run(data, "show")));
        }

        [Fact]
        public void AParentLogsOutAndANewStartAsksToLogInAgain()
        {
            var data = Phone.NewData();
            var output = phone.Run(data, Parent("type UserNameEntry parent@family.example", "type PasswordEntry Parent#2025", "tap LoginButton", "show",
                "tap hamburgermenu.png", "tap Logout", "show"));
            Assert.Contains("Currently logged in as / parent@family.example", output);
            Assert.Contains("=== EntryPage", Phone.Last(output));
            Assert.Contains("=== EntryPage", Phone.Last(phone.Run(data, "show")));
        }

        [Fact]
        public void ADeletedAccountReturnsToTheStartAndCanNoLongerLogIn()
        {
            var email = $"gone{Guid.NewGuid():N}@family.example";
            // The delete dialog is answered Yes, and the app is expected back on the entry page.
            var output = phone.Run(Phone.NewData(), NewParent(email, "tap hamburgermenu.png", "tap Settings", "show", "tap \"Delete account\"", "show",
                "tap DeleteAccountButton", "answer Yes", "show"));
            Assert.Contains("confirm: \"Delete account\" \"Are you sure you want to delete this account?\"", output);
            Assert.Contains("=== EntryPage", Phone.Last(output));

            // Logging in with the deleted address now gets the incorrect-credentials alert.
            output = phone.Run(Phone.NewData(), Parent($"type UserNameEntry {email}", "type PasswordEntry Sam#2025", "tap LoginButton", "show"));
            Assert.Contains("alert: \"Error: The user name or password is incorrect.\"", Phone.Last(output));
        }

        [Fact]
        public void AStaffMembersDeleteAccountNamesTheDistrictAndItsAthleticDirector()
        {
            // A staff login on the school branch. Instead of deleting, Delete account shows an
            // alert naming the managing district and its director's address.
            var output = phone.Run(Phone.NewData(), "tap \"I work at a school\"", "type Email assistant@riverbend.example", "type Password Assist#2025", "tap Login", "show",
                "tap hamburgermenu.png", "tap Settings", "tap \"Delete account\"", "show");
            Assert.Contains("alert: \"This account is managed by Riverbend ISD. / Please forward your request to ad@riverbend.example.\"", Phone.Last(output));
        }

        [Fact]
        public void AHealthUserResetsThePasswordWithTheEmailedCodeAndLogsIn()
        {
            // The seeded password is set again, so the other tests still log in with it.
            var output = phone.RunHealth(Phone.NewData(), HealthReset());
            Assert.Contains("label \"Password changed successfully\"", output);
            Assert.Contains("=== Hospital messenger (NewChatHistoryPage)", Phone.Last(output));
        }

        /// <summary>Asks for the health user's reset code, waits until the server has sent it (its log), then resets with it and logs in.</summary>
        IEnumerable<string> HealthReset()
        {
            // Fixed to the health user's address, with group 1 capturing the digits of the code.
            var pattern = new System.Text.RegularExpressions.Regex("password reset code for health@clinic.example: (\\d+)");
            // Earlier codes from other tests stay in the log. Counting them first makes only a
            // newly sent code end the wait.
            int before = pattern.Matches(phone.ServerLog).Count;
            foreach (var command in new[] { "tap \"Forgot password\"", "type EmailEntry health@clinic.example", "type ConfirmEmailEntry health@clinic.example", "tap \"Reset password\"" })
            {
                yield return command;
            }
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (pattern.Matches(phone.ServerLog).Count == before && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(200);
            }
            var matches = pattern.Matches(phone.ServerLog);
            // Types the newest code logged since the request, or "none" if the 60-second wait ran
            // out.
            yield return "type CodeEntry " + (matches.Count > before ? matches[^1].Groups[1].Value : "none");
            // After the reset is submitted and its result shown, Go back returns to the login, so
            // the health login that follows can finish on the messenger.
            foreach (var command in new[] { "type NewPasswordEntry Health#2025", "type ConfirmPasswordEntry Health#2025", "tap Submit", "show", "tap \"Go back\"" })
            {
                yield return command;
            }
            foreach (var command in HealthLogin)
            {
                yield return command;
            }
        }

        [Fact]
        public void TheHealthMenusAboutAndContactHandTheirAddressesToTheLauncher()
        {
            // The menu's About and Contact items do not navigate. They hand a web address and a
            // mail address to the launcher, and the test checks those launcher lines.
            var output = phone.RunHealth(Phone.NewData(), HealthLogin.Concat(new[] { "tap hamburgermenu.png", "tap About", "tap hamburgermenu.png", "tap \"Contact us\"" }).ToArray());
            Assert.Contains("[launch] open https://www.healthapp.example/", output);
            Assert.Contains("[launch] open mailto:support@healthapp.example", output);
        }

        [Fact]
        public void AHealthMessageIsSavedAndListedForTheHealthUserAndTheTrainer()
        {
            var text = $"Ankle check {Guid.NewGuid():N}";
            // Row 2 of RecipientsList is the third recipient offered. The saved chat's list row
            // shows the participants joined by ", " followed by the first message.
            var output = phone.RunHealth(Phone.NewData(), HealthLogin.Concat(new[] { "tap NewChatButton", "show", "row RecipientsList 2", "tap ContinueButton",
                $"type MessageEntry {text}", "tap SendButton", "show", "tap BackButton", "show" }).ToArray());
            Assert.Contains($"Robin Hale, Pat Okafor | {text}", Phone.Last(output));

            // The trainer reaches the same chat on the school branch through the Health messenger
            // menu item.
            output = phone.Run(Phone.NewData(), "tap \"I work at a school\"", "type Email trainer@riverbend.example", "type Password Trainer#2025", "tap Login", "show",
                "tap hamburgermenu.png", "tap \"Health messenger\"", "show");
            Assert.Contains($"Robin Hale, Pat Okafor | {text}", Phone.Last(output));
        }

        [Fact]
        public void TheHealthRecipientsPageListsTheDistrictsUsersAndTheChosenOnesStartAndJoinTheChat()
        {
            var text = $"Knee check {Guid.NewGuid():N}";
            var output = phone.RunHealth(Phone.NewData(), HealthLogin.Concat(new[] { "tap NewChatButton", "show", "row RecipientsList 2", "tap ContinueButton",
                $"type MessageEntry {text}", "tap SendButton", "show", "tap AddPeopleButton", "show", "row RecipientsList 0", "tap ContinueButton", "show",
                "tap BackButton", "show" }).ToArray());
            // The recipients page lists the district's users with indices 0, 1 and 2 in this
            // order.
            Assert.Contains("[0] Chris Whitfield\n    [1] Dana Morales\n    [2] Pat Okafor", output);
            // Adding row 0 after the first send appends that person as the third name of the same
            // chat.
            Assert.Contains($"Robin Hale, Pat Okafor, Chris Whitfield | {text}", Phone.Last(output));
        }

        [Fact]
        public void AHealthUserUploadsAMedicalDocumentFromTheInjurysOverviewAndNoFileIsRefused()
        {
            var name = $"Xray{Guid.NewGuid():N}";
            // A plain text file named with a .pdf extension, written into a new data directory.
            var file = Path.Combine(Phone.NewData(), "scan.pdf");
            File.WriteAllText(file, "scan");
            // The seeded chat of the trainer and the health user about Jordan's ankle, found by its text, on a server of
            // its own: the app names no injury for an injury chat, so the server takes the user's latest one about the athlete.
            using var fresh = new Phone();
            // The search for "rolled" finds the seeded chat. The first upload tap, made before a
            // file is chosen, must raise the Select files alert, and the second uploads the chosen
            // file.
            var output = fresh.RunHealth(Phone.NewData(), HealthLogin.Concat(new[] { "show", "type SearchEntry rolled", "enter SearchEntry", "row ChatHistoryLV 0", "show",
                "tap \"Jordan Parker\"", "show", "tap CloseInjuryButton", "tap UploadButton", "answer OK", "tap SelectFileButton", $"answer {file}",
                $"type DocumentNameEntry {name}", "tap UploadButton", "show" }).ToArray());
            Assert.Contains("alert: \"Select files\"", output);
            var overview = Phone.Last(output);
            Assert.Contains("=== NewStudentOverviewPage", overview);
            Assert.Contains("label \"/ 801\"", overview);
            // The overview lists the document under the typed name with ".pdf" added.
            Assert.Contains($"{name}.pdf", overview);
        }
    }
}
