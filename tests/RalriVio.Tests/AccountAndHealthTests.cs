using Xunit;

namespace RalriVio.Tests
{
    /// <summary>The account jobs (issue 8) and the health users (issue 20) through the host and the backend stand-in.</summary>
    [Collection("phone")]
    public class AccountAndHealthTests
    {
        static readonly string[] ParentLogin = { "tap \"I dont work at a school\"", "tap \"I am a parent\"", "tap Continue" };

        readonly Phone phone;

        public AccountAndHealthTests(Phone phone) => this.phone = phone;

        static string[] Parent(params string[] commands) => ParentLogin.Concat(commands).ToArray();

        [Fact]
        public void ForgotPasswordSendsTheResetAndShowsTheMessageSentPage()
        {
            var output = phone.Run(Phone.NewData(), "tap \"I work at a school\"", "tap \"Forgot password\"",
                "type EmailEntry coach@riverbend.example", "type ConfirmEmailEntry coach@riverbend.example", "tap \"Reset password\"", "show");
            var screen = Phone.Last(output);
            Assert.Contains("=== ResetPasswordMessageSentPage", screen);
            Assert.Contains("Email sent to coach@riverbend.example", screen);
        }

        [Fact]
        public void ForgotPasswordRefusesAnUnknownEmailWithTheServersMessageAndAnEmptyOneWithTheAppsOwn()
        {
            var output = phone.Run(Phone.NewData(), "tap \"I work at a school\"", "tap \"Forgot password\"",
                "type EmailEntry nobody@nowhere.example", "type ConfirmEmailEntry nobody@nowhere.example", "tap \"Reset password\"", "show");
            var screen = Phone.Last(output);
            Assert.Contains("=== ForgotPasswordPage", screen);
            Assert.Contains("alert: \"No account was found with that email address.\"", screen);

            var empty = phone.Run(Phone.NewData(), "tap \"I work at a school\"", "tap \"Forgot password\"", "tap \"Reset password\"");
            Assert.Contains("alert: \"Please enter email\"", Phone.Last(empty));
        }

        [Fact]
        public void OneTimeLoginSendsTheCodeAndAWrongCodeIsRefused()
        {
            var output = phone.Run(Phone.NewData(), Parent("tap OneTimeLoginButton", "type EmailEntry parent@family.example",
                "tap \"Send one time login code\"", "show"));
            var sent = Phone.Last(output);
            Assert.Contains("alert: \"A one time login code has been sent to", sent);
            Assert.Contains("parent@family.example", sent);

            output = phone.Run(Phone.NewData(), Parent("tap OneTimeLoginButton", "type EmailEntry parent@family.example",
                "tap \"Send one time login code\"", "answer OK", "type SixDigitCodeEntry 000000", "tap Continue", "show"));
            var screen = Phone.Last(output);
            Assert.Contains("=== OneTimeLoginPage", screen);
            Assert.Contains("alert: \"Error please try again\"", screen);
        }

        [Fact]
        public void SignUpCreatesAParentWhoCanThenLogIn()
        {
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
            var output = phone.Run(Phone.NewData(), Parent("tap SignUpButton", "type FirstNameEntry Sam", "type LastNameEntry Rivera",
                "type EmailEntry fan@family.example", "type PasswordEntry Sam#2025", "type DoneEntry Sam#2025", "tap RegisterButton", "show"));
            var screen = Phone.Last(output);
            Assert.Contains("=== SignUpPage", screen);
            Assert.Contains("alert: \"Email 'fan@family.example' is already taken.\"", screen);
        }

        [Fact]
        public void FacebookSignInReachesTheSignInAndSignsNobodyIn()
        {
            var output = phone.Run(Phone.NewData(), Parent("tap FacebookButton", "show"));
            Assert.Contains("[launch] sign-in https://www.facebook.com/", output);
            var screen = Phone.Last(output);
            Assert.Contains("alert: \"Error while logging in via facebook\"", screen);
            Assert.Contains("=== EntryPage", screen);
        }

        [Fact]
        public void AHealthUserLogsInToTheHealthMessagesWithTheHealthMenu()
        {
            // Nothing in the app sets health mode: the start reads the saved AppMode (2, health)
            // and opens the health login (CoachPageType.HealthLogin).
            var data = Phone.NewData();
            File.WriteAllText(Path.Combine(data, "preferences.json"), "{\"\": {\"AppMode\": \"2\"}}");
            var output = phone.Run(data, "type UserNameEntry health@clinic.example", "type PasswordEntry Health#2025", "tap LoginButton", "show", "show");
            var screen = Phone.Last(output);
            Assert.Contains("=== Hospital messenger (NewChatHistoryPage)", screen);
            Assert.Contains("label \"Health messenger\"", screen);
            Assert.Contains("label \"health@clinic.example\"", screen);
        }
    }
}
