/*
 * Tests the coach's messenger, compose flow, attachments, thread settings, and the health chat
 * between the coach and the trainer. Most tests run one command script through Phone.Run per user,
 * then log in as another user on a new data directory to see the result. The live-chat tests keep
 * a second host process open through OpenHost. They feed it commands over standard input while
 * other runs change the same server, and poll its printed output until an expected line appears.
 * Subjects and texts end with a short GUID fragment, so each test finds its own message among
 * those other tests leave on the shared server.
 */
using System.Diagnostics;
using System.Text;
using Xunit;

namespace RalriVio.Tests
{
    /// <summary>The coach's messages and chat, through the host and the backend stand-in.</summary>
    [Collection("phone")]
    public class CoachMessagesAndChatTests
    {
        /// <summary>
        /// The shared collection fixture, giving one server and its data to every test here.
        /// </summary>
        readonly Phone phone;

        public CoachMessagesAndChatTests(Phone phone) => this.phone = phone;

        /// <summary>
        /// The coach login on the school branch through the UserNameEntry and PasswordEntry fields,
        /// ending with show.
        /// </summary>
        static readonly string[] CoachLogin =
        {
            "tap \"I work at a school\"", "type UserNameEntry coach@riverbend.example", "type PasswordEntry Coach#2025", "tap LoginButton", "show",
        };

        /// <summary>
        /// The coach login followed by the given commands, in order.
        /// </summary>
        static string[] AsCoach(params string[] commands) => CoachLogin.Concat(commands).ToArray();

        /// <summary>Compose from the menu: the school, its year's search, then the staff or the default "players and parents" result.</summary>
        static readonly string[] ComposeSearch =
        {
            "tap Compose", "tap SchoolLabel", "row SchoolList 0", "tap Continue",
        };

        [Fact]
        public void TheInjuryAndDailyTreatmentCountsAreTheTeamsOpenInjuriesAndTodaysTreatments()
        {
            // A server of its own: the other tests add injuries and treatments.
            using var fresh = new Phone();
            // On this private server, the trainer signs one public treatment in by student id
            // number. That makes the daily treatment count expected below exactly 1.
            fresh.Run(Phone.NewData(), "tap \"I work at a school\"", "type UserNameEntry trainer@riverbend.example", "type PasswordEntry Trainer#2025", "tap LoginButton", "show",
                "tap \"Public treatment\"", "tap \"Use student id number\"", "type SIDEntry 100234", "enter SIDEntry", "pick SportPickerSID Football", "pick AnatomicalSitePickerPro Ankle", "pick BodySidePickerPro Left", "tap SignInTreatmentButton");
            // Edit then Done comes before the counts are read, and the Injury tap-area is used to
            // switch to Daily treatment.
            var output = fresh.Run(Phone.NewData(), AsCoach("tap MessengerButton", "show", "tap Edit", "tap Done", "tap Messages", "tap Injury", "show", "tap Injury", "tap \"Daily treatment\"", "show"));
            // Done (after Edit) fetches the counts. Jordan Parker's two seeded open injuries, and the treatment signed in today.
            Assert.Contains("tap-area \"Injury | 2\"", output);
            // The injury count is looked for anywhere in the output, but the treatment count must
            // be on the final screen.
            Assert.Contains("tap-area \"Daily treatment | 1\"", Phone.Last(output));
        }

        [Fact]
        public void TheCoachsMessengerListsTheThreadAndOpensItsReplies()
        {
            // Opens the thread named "Staff meeting" from the messages list.
            var output = phone.Run(Phone.NewData(), AsCoach("tap Messages", "tap \"Staff meeting\"", "show"));
            Assert.Contains("Chris Whitfield | ", output);
            var thread = Phone.Last(output);
            Assert.Contains("=== MessageDetailsAndReplyPage", thread);
            Assert.Contains("Coaches' meeting Monday 7:00 AM in the field house.", thread);
            Assert.Contains("Pat Okafor | I will bring the injury report.", thread);
        }

        [Fact]
        public void TheFilterPopupsReadAndUnreadChoicesListOnlyThoseMessages()
        {
            // The thread is opened and left first. Then the Unread and Read filters are applied in
            // turn, each followed by show.
            var output = phone.Run(Phone.NewData(), AsCoach("tap Messages", "tap \"Staff meeting\"", "back", "tap FilterFrame", "tap Unread", "tap \"Apply filters\"", "show",
                "tap FilterFrame", "tap Read", "tap \"Apply filters\"", "show"));
            // Cutting at the last FilterFrame tap leaves the Unread result as the last screen
            // Phone.Last can find.
            var unread = Phone.Last(output.Substring(0, output.LastIndexOf("> tap FilterFrame", StringComparison.Ordinal)));
            Assert.DoesNotContain("Staff meeting", unread);
            Assert.DoesNotContain("Weekly bulletin", unread);
            Assert.Contains("| Staff meeting | I will bring the injury report.", Phone.Last(output));
            Assert.Contains("| Weekly bulletin 1 | ", Phone.Last(output));
        }

        [Fact]
        public void LoadMoreBringsTheInboxsNextPage()
        {
            var output = phone.Run(Phone.NewData(), AsCoach("tap Messages", "show", "tap \"Load More\"", "show"));
            // The first page, cut before the Load More tap, still offers Load More and lacks the
            // later bulletin, which appears only afterwards.
            var first = Phone.Last(output.Substring(0, output.LastIndexOf("> tap \"Load More\"", StringComparison.Ordinal)));
            Assert.Contains("button \"Load More\"", first);
            Assert.DoesNotContain("Weekly bulletin 10", first);
            Assert.Contains("| Weekly bulletin 10 | Athletics office notes for week 10.", Phone.Last(output));
        }

        /// <summary>
        /// The parent login on the non-school branch, with seeded credentials, ending with show.
        /// </summary>
        static readonly string[] ParentLogin =
        {
            "tap \"I dont work at a school\"", "tap \"I am a parent\"", "tap Continue",
            "type UserNameEntry parent@family.example", "type PasswordEntry Parent#2025", "tap LoginButton", "show",
        };

        [Fact]
        public void AnAnnouncementsFileOpensFromItsDetailAndItsAttachmentPageAndOpeningItMarksItRead()
        {
            var data = Phone.NewData();
            // Opens the announcement, opens its file from the detail, opens it again from the
            // attachment page, then backs out three times to the list.
            var output = phone.Run(data, AsCoach("tap Messages", "tap Messages", "tap Announcements", "tap \"Physical forms due\"", "show",
                "tap PhysicalForm", "tap veclipse", "tap AttachmentViewLabel", "show", "tap PhysicalForm.pdf", "back", "back", "back", "show"));
            Assert.Contains("Chris Whitfield | All athletes need a current physical on file before the first game. Forms are in the district portal. | PhysicalForm | ", output);
            // Removing "\r" lets the expected two-line fragment match on either line ending.
            Assert.Contains("label \"1 Attachments\"\n  tap-area \"PhysicalForm.pdf\"", output.Replace("\r", ""));
            // Split gives one more piece than there are markers: two VIEW intents split the text
            // into 3 pieces, so 3 - 1 = 2, one for each time the file was opened.
            Assert.Equal(2, output.Split("[intent] android.intent.action.VIEW").Length - 1);
            // The downloaded file sits under the run's data directory with no extension, and its
            // text must start with %PDF.
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(data, "files/external/files/Downloads/PhysicalForm")));
            // The list row for the announcement must carry no unread dot after it was opened.
            // First throws if no row holds the subject.
            Assert.DoesNotContain("●", Phone.Last(output).Split('\n').First(l => l.Contains("| Physical forms due |")));
        }

        [Fact]
        public void AMessageComposedToATeamsParentsWithAFileReachesTheParentsInboxWithIt()
        {
            var file = Path.Combine(Phone.NewData(), "Roster.pdf");
            File.WriteAllText(file, "%PDF-1.4 roster");
            var subject = "Bus time " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The file chosen for the attachment is the one written above. The show before Send
            // prints the attachment list.
            var sent = phone.Run(Phone.NewData(), AsCoach(ComposeSearch.Concat(new[]
            {
                "pick SportPicker Football", "pick LevelPicker Varsity", "tap SearchButton", "tap Next",
                "pick SchoolPicker Direct Message", "tap Next", $"type \"Enter subject\" {subject}", "type \"Start messaging\" The bus leaves at 4 PM.",
                "tap \"Add attachments\"", "answer Choose from files", $"answer {file}", "show", "tap Send",
            }).ToArray()));
            // The compose page lists the chosen file by name before sending.
            Assert.Contains("list AttachmentsList (1 rows)\n    [0] Roster.pdf", sent.Replace("\r", ""));
            Assert.Contains("=== SentMessageSuccessfullyPage", Phone.Last(sent));
            Assert.Contains("Message successful", Phone.Last(sent));

            var data = Phone.NewData();
            // The parent opens the new subject and taps the attachment named "Roster" to download
            // it.
            var inbox = phone.Run(data, ParentLogin.Concat(new[] { "tap Messages", "show", $"tap \"{subject}\"", "show", "tap Roster" }));
            // The output is cut before the subject tap, so the list checks see the inbox and not
            // the thread.
            var list = inbox.Substring(0, inbox.IndexOf($"> tap \"{subject}\"", StringComparison.Ordinal));
            Assert.Contains("=== NewMessengerPage", Phone.Last(list));
            Assert.Contains($"Dana Morales | ", Phone.Last(list));
            Assert.Contains($"{subject} | The bus leaves at 4 PM.", Phone.Last(list));
            Assert.Contains("Dana Morales | The bus leaves at 4 PM. | Roster | ", Phone.Last(inbox));
            // The downloaded copy must hold exactly the text the coach attached.
            Assert.Equal("%PDF-1.4 roster", File.ReadAllText(Path.Combine(data, "files/external/files/Downloads/Roster")));
        }

        [Fact]
        public void AGroupMessageToASportTakesTheParentsReplyAndTheCoachSeesIt()
        {
            var subject = "Film night " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Only a sport is picked, with no level, and the message is sent as a group message.
            Assert.Contains("Message successful", Phone.Last(phone.Run(Phone.NewData(), AsCoach(ComposeSearch.Concat(new[]
            {
                "pick SportPicker Football", "tap SearchButton", "tap Next", "pick SchoolPicker Group Message", "tap Next",
                $"type \"Enter subject\" {subject}", "type \"Start messaging\" Film session Thursday after practice.", "tap Send",
            }).ToArray()))));

            var reply = "Jordan leaves at 5 " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The parent replies inside the group thread. The title icon marks it as a group
            // conversation.
            var parent = Phone.Last(phone.Run(Phone.NewData(), ParentLogin.Concat(new[] { "tap Messages", $"tap \"{subject}\"", $"type messageContent {reply}", "tap send_white.png", "show" })));
            Assert.Contains("image \"multi_users_white.png\" (TitleIcon)", parent);
            Assert.Contains($"Morgan Parker | {reply} | ", parent);

            // A new coach run sees its own first message and the parent's reply in the same
            // thread.
            var coach = Phone.Last(phone.Run(Phone.NewData(), AsCoach("tap Messages", $"tap \"{subject}\"", "show")));
            Assert.Contains("Dana Morales | Film session Thursday after practice. | ", coach);
            Assert.Contains($"Morgan Parker | {reply} | ", coach);
        }

        [Fact]
        public void AMessageToTheTrainerReachesTheTrainersMessenger()
        {
            var subject = "Ankle check " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Take(1) keeps Compose, StaffOnlyRadio is tapped next, and Skip(1) resumes the school
            // steps. Rows 0 and 2 of the staff results are then tapped.
            var sent = phone.Run(Phone.NewData(), AsCoach(ComposeSearch.Take(1).Concat(new[] { "tap StaffOnlyRadio" }).Concat(ComposeSearch.Skip(1)).Concat(new[]
            {
                "tap SearchButton", "row CheckBoxList 0", "row CheckBoxList 2", "tap Next", "pick SchoolPicker Direct Message", "tap Next",
                $"type \"Enter subject\" {subject}", "type \"Start messaging\" Please look at Jordan today.", "tap Send",
            }).ToArray()));
            // The chosen trainer is shown with the (Staff) suffix.
            Assert.Contains("Pat Okafor(Staff)", sent);
            Assert.Contains("=== SentMessageSuccessfullyPage", Phone.Last(sent));

            var trainer = phone.Run(Phone.NewData(), "tap \"I work at a school\"", "type UserNameEntry trainer@riverbend.example",
                "type PasswordEntry Trainer#2025", "tap LoginButton", "show", "tap Messages", "show");
            Assert.Contains("=== MessengerPage", Phone.Last(trainer));
            Assert.Contains($"Dana Morales | ", Phone.Last(trainer));
            Assert.Contains($"{subject} | Please look at Jordan today.", Phone.Last(trainer));
        }

        [Fact]
        public void ComposeWithNoRecipientIsRefused()
        {
            // With only row 0 tapped, the app reports that no participant is chosen and stays on
            // the search result page.
            var output = phone.Run(Phone.NewData(), AsCoach(ComposeSearch.Take(1).Concat(new[] { "tap StaffOnlyRadio" }).Concat(ComposeSearch.Skip(1)).Concat(new[]
            {
                "tap SearchButton", "row CheckBoxList 0", "tap Next",
            }).ToArray()));
            var screen = Phone.Last(output);
            Assert.Contains("Please select at least one participant", screen);
            Assert.Contains("=== ComposeMessageSearchResultPage", screen);
        }

        /// <summary>The sent folder of the messenger: chosen in the message-type popup.</summary>
        static readonly string[] SentFolder = { "tap Messages", "tap Messages", "tap \"Sent messages\"", "show" };

        [Fact]
        public void SentMessagesListWhatTheCoachSent()
        {
            // Sent messages are reached through the message-type popup. The check passes only if a
            // received thread is absent from this folder.
            var screen = Phone.Last(phone.Run(Phone.NewData(), AsCoach(SentFolder)));
            Assert.Contains("tap-area \"Sent messages\"", screen);
            Assert.Contains("| Varsity Football: senior night |", screen);
            Assert.DoesNotContain("Staff meeting", screen);
        }

        [Fact]
        public void ClosingAThreadStopsRepliesAndOpeningItAgainAllowsThem()
        {
            // The switch is flipped twice from the thread settings (veclipse), with a return to
            // the thread after each flip, first closing it and then opening it again.
            var output = phone.Run(Phone.NewData(), AsCoach(SentFolder.Concat(new[]
            {
                "tap \"Varsity Football: senior night\"", "show", "tap veclipse", "show", "tap LockSwitch", "show", "tap backButton", "show",
                "tap veclipse", "show", "tap LockSwitch", "show", "tap backButton", "show",
            }).ToArray()));
            // This slice runs from the first backButton tap to the next veclipse tap, which is the
            // thread screen while it is closed.
            var closed = output.Substring(output.IndexOf("> tap backButton", StringComparison.Ordinal));
            closed = closed.Substring(0, closed.IndexOf("> tap veclipse", StringComparison.Ordinal));
            Assert.Contains("Conversation closed", output);
            Assert.Contains("You cant reply to this conversation", closed);
            Assert.DoesNotContain("(Send a message)", closed);
            // After the second flip, the last screen must offer the reply box again.
            var reopened = Phone.Last(output);
            Assert.Contains("(Send a message)", reopened);
            Assert.DoesNotContain("You cant reply", reopened);
        }

        [Fact]
        public void AThreadsSettingsListItsParticipantsAndKeepAStarAfterANewStart()
        {
            // Opens the thread and its settings, with show after each step.
            string[] settings = { "tap Messages", "show", "tap \"Staff meeting\"", "show", "tap veclipse", "show" };
            // View lists the participants. The star toggle is then tapped once from the settings.
            var starred = phone.Run(Phone.NewData(), AsCoach(settings.Concat(new[] { "tap View", "show", "tap backButton", "tap StarArchiveMuteView", "show" }).ToArray()));
            Assert.Contains("3 Participants", starred);
            Assert.Contains("label \"Lee Tran\"", starred);
            Assert.Contains("label \"Unstar\" (StarLabel)", Phone.Last(starred));

            // A new data directory here means the starred state came back from the server, not
            // from local storage. The tap turns it back to Star.
            var again = phone.Run(Phone.NewData(), AsCoach(settings.Concat(new[] { "tap StarArchiveMuteView", "show" }).ToArray()));
            // The screen before the tap still shows Unstar from the first run.
            var before = again.Substring(0, again.LastIndexOf("> tap StarArchiveMuteView", StringComparison.Ordinal));
            Assert.Contains("label \"Unstar\" (StarLabel)", Phone.Last(before));
            Assert.Contains("label \"Star\" (StarLabel)", Phone.Last(again));
        }

        /// <summary>
        /// The trainer login on the school branch, ending with show.
        /// </summary>
        static readonly string[] TrainerLogin =
        {
            "tap \"I work at a school\"", "type UserNameEntry trainer@riverbend.example", "type PasswordEntry Trainer#2025", "tap LoginButton", "show",
        };

        /// <summary>A new chat from the coach's health messenger: the athlete, no injury, the trainer from the staff, a first message.</summary>
        static string[] NewChatWithTheTrainer(string text, params string[] first) => AsCoach(new[] {
            "tap HealthMessengerButton", "tap NewChatButton", "type Student Jordan", "tap SEARCH", "show", "row 0", "tap SkipButton", "show",
            "tap StaffRadio", "type SearchEntry Okafor", "show", "tap SELECT", "tap Continue", "show" }.Concat(first).Concat(new[] {
            $"type MessageEntry {text}", "tap SendButton", "show" }).ToArray());

        [Fact]
        public void AFileAttachedToTheFirstMessageIsSentWithItAndTheTrainerSeesIt()
        {
            // 8x8: the preview is a quarter of each side, and a 1x1 picture has none.
            var photo = Path.Combine(Phone.NewData(), "ankle.png");
            // Writes the picture's bytes, given inline, to a file in a new data directory.
            File.WriteAllBytes(photo, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAEUlEQVR42mM4oKCAFTEMLQkAKj9AAQUJSn0AAAAASUVORK5CYII="));
            var text = "Swelling photo " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The coach's new chat shows the first message, sent with the picture, as row 0.
            Assert.Contains($"[0] {text} | Today", Phone.Last(phone.Run(Phone.NewData(),
                NewChatWithTheTrainer(text, "tap AttachFileButton", "answer \"Choose from library\"", $"answer {photo}", "show"))));

            // The trainer opens the first chat in the list, which is expected to be the newest
            // one.
            var seen = Phone.Last(phone.Run(Phone.NewData(), TrainerLogin.Concat(new[] { "tap HealthMessengerButton", "show", "row ChatHistoryLV 0", "show" }).ToArray()));
            // The trainer's row shows the attachment with type image/jpeg.
            Assert.Contains($"Dana Morales | {text} | image/jpeg | Today", seen);
        }

        [Fact]
        public void AChatStartedWithTheTrainerIsListedAndItsMessagesArriveLiveInTheTrainersOpenChat()
        {
            // The first message is sent by NewChatWithTheTrainer, which ends on the chat page.
            var first = "Jordan twisted an ankle " + Guid.NewGuid().ToString("N").Substring(0, 6);
            var started = Phone.Last(phone.Run(Phone.NewData(), NewChatWithTheTrainer(first)));
            Assert.Contains("=== ChatPage", started);
            Assert.Contains($"[0] {first} | Today", started);

            // The trainer opens the chat and stays on it while the coach writes again.
            using var trainer = new OpenHost(phone);
            // These commands go to the open host and keep running, while the following runs act on
            // the same server.
            trainer.Send(TrainerLogin.Concat(new[] { "tap HealthMessengerButton", "show", "row ChatHistoryLV 0", "show" }).ToArray());
            // Waits until the open host prints the chat page, then returns everything it printed.
            var list = trainer.WaitFor("=== ChatPage");
            Assert.Contains($"[0] Jordan Parker: No Injury Attached | Dana Morales, Pat Okafor | {first}", list);

            // The trainer picked and searched for again is not offered a second time.
            var again = phone.Run(Phone.NewData(), AsCoach("tap HealthMessengerButton", "tap NewChatButton", "type Student Jordan", "tap SEARCH", "row 0",
                "tap SkipButton", "tap StaffRadio", "type SearchEntry Okafor", "tap SELECT", "type SearchEntry Okafo", "show"));
            // Searching again after the trainer was picked must return an empty list.
            Assert.Contains("list RecipientsList (0 rows)", Phone.Last(again));

            var second = "Ice it for 20 minutes " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The coach reopens the newest chat and sends a second message.
            var sent = Phone.Last(phone.Run(Phone.NewData(), AsCoach("tap HealthMessengerButton", "row ChatHistoryLV 0", "show",
                $"type MessageEntry {second}", "tap SendButton", "show")));
            Assert.Contains($"{second} | Today", sent);

            // Keeps sending show once a second until the second message appears on the trainer's
            // page, which stayed open the whole time.
            var live = Phone.Last(trainer.WaitFor($"Dana Morales | {second}", "show"));
            Assert.Contains($"Dana Morales | {first}", live);
            Assert.Contains($"Dana Morales | {second}", live);
        }

        [Fact]
        public void ClosingAChatFromTheListLocksItOnTheTrainersOpenPageAndReopeningUnlocksIt()
        {
            var first = "Knee check " + Guid.NewGuid().ToString("N").Substring(0, 6);
            Assert.Contains("=== ChatPage", Phone.Last(phone.Run(Phone.NewData(), NewChatWithTheTrainer(first))));

            using var trainer = new OpenHost(phone);
            trainer.Send(TrainerLogin.Concat(new[] { "tap HealthMessengerButton", "show", "row ChatHistoryLV 0", "show" }).ToArray());
            Assert.Contains($"Dana Morales | {first}", Phone.Last(trainer.WaitFor($"Dana Morales | {first}")));

            // ChatStatusButton closes the chat after Yes. In the closed list, the row then offers
            // [Open Chat].
            var closed = Phone.Last(phone.Run(Phone.NewData(), AsCoach("tap HealthMessengerButton", "show", "tap ChatStatusButton", "show", "tap Yes", "show", "tap ClosedChatsButton", "show")));
            Assert.Contains($"[0] Jordan Parker: No Injury Attached | Dana Morales, Pat Okafor | {first} | [Open Chat]", closed);
            // The trainer's open page must turn its Send button disabled without being reopened.
            Assert.Contains("button \"Send\" (SendButton) [disabled]", Phone.Last(trainer.WaitFor("(SendButton) [disabled]", "show")));

            // From the closed list, the status button with Yes reopens the chat.
            phone.Run(Phone.NewData(), AsCoach("tap HealthMessengerButton", "show", "tap ClosedChatsButton", "show", "tap ChatStatusButton", "answer Yes", "show"));
            // The "\n" right after "(SendButton)" means no "[disabled]" follows. WaitFor ignores
            // "\r" while searching, but its returned text keeps it, hence the Replace below.
            var reopened = Phone.Last(trainer.WaitFor("(SendButton)\n", "show"));
            Assert.Contains("button \"Send\" (SendButton)\n", reopened.Replace("\r", ""));
        }

        [Fact]
        public void ATrainersReplyIsUnreadInTheCoachsChatListUntilTheCoachOpensTheChat()
        {
            Assert.Contains("=== ChatPage", Phone.Last(phone.Run(Phone.NewData(), NewChatWithTheTrainer("Can you see Jordan today?"))));
            var reply = "After lunch " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The trainer replies in the newest chat from a separate run.
            phone.Run(Phone.NewData(), TrainerLogin.Concat(new[] { "tap HealthMessengerButton", "row ChatHistoryLV 0", $"type MessageEntry {reply}", "tap SendButton", "show" }).ToArray());

            // "\r" is removed once, so the trailing "\n" in both expected rows matches on any line
            // ending.
            var output = phone.Run(Phone.NewData(), AsCoach("tap HealthMessengerButton", "show", "row ChatHistoryLV 0", "tap BackButton", "show")).Replace("\r", "");
            // The first listing marks the chat with the unread image.
            Assert.Contains($"[0] Jordan Parker: No Injury Attached | Dana Morales, Pat Okafor | {reply} | [Close Chat] (unread_circle.png)\n", output);
            // After the chat is opened and left, the last listing ends the row right after [Close
            // Chat], so the mark is gone.
            Assert.Contains($"[0] Jordan Parker: No Injury Attached | Dana Morales, Pat Okafor | {reply} | [Close Chat]\n", Phone.Last(output));
        }

        [Fact]
        public void AChatsParticipantsShowWithTheirInitialsAndOpenTheirDetails()
        {
            var text = "Team huddle " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // Two staff members are selected before Continue, which makes three people in the chat
            // with the coach.
            phone.Run(Phone.NewData(), AsCoach("tap HealthMessengerButton", "tap NewChatButton", "type Student Jordan", "tap SEARCH", "row 0", "tap SkipButton",
                "tap StaffRadio", "type SearchEntry Tran", "tap SELECT", "type SearchEntry Okafor", "tap SELECT", "tap Continue", $"type MessageEntry {text}", "tap SendButton", "show"));

            var output = phone.Run(Phone.NewData(), AsCoach("tap HealthMessengerButton", "row ChatHistoryLV 0", "tap ParticipantsButton", "show", "tap \"Lee Tran\"", "show"));
            // LastIndexOf picks the most recent participants page, titled with its count of 3
            // people.
            var list = output.Substring(output.LastIndexOf("=== 3 People (ChatParticipantsListPage)", StringComparison.Ordinal));
            Assert.Contains("[0] DM | Dana Morales", list);
            Assert.Contains("[1] LT | Lee Tran", list);
            Assert.Contains("=== UserDetailsPage", Phone.Last(output));
            Assert.Contains("label \"assistant@riverbend.example\"", Phone.Last(output));
        }

        [Fact]
        public void AFileSentLaterInAnOpenChatReachesTheTrainer()
        {
            var photo = Path.Combine(Phone.NewData(), "knee.png");
            File.WriteAllBytes(photo, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAICAIAAABLbSncAAAAEUlEQVR42mM4oKCAFTEMLQkAKj9AAQUJSn0AAAAASUVORK5CYII="));
            var text = "Knee photo " + Guid.NewGuid().ToString("N").Substring(0, 6);
            var first = "Knee check " + Guid.NewGuid().ToString("N").Substring(0, 6);
            using var coach = new OpenHost(phone);
            coach.Send(NewChatWithTheTrainer(first));
            // Blocks until the coach's host shows the first message as row 0, so the chat exists
            // before the trainer looks for it.
            coach.WaitFor($"[0] {first} | Today");

            // The trainer has the chat open when the photo comes: its picture is the file's whole address on the server.
            using var trainer = new OpenHost(phone);
            trainer.Send(TrainerLogin.Concat(new[] { "tap HealthMessengerButton", "show", "row ChatHistoryLV 0", "show" }).ToArray());
            trainer.WaitFor($"Dana Morales | {first}");
            // Continues the coach's open session on the same chat page, attaching the picture to a
            // second message.
            coach.Send("tap AttachFileButton", "answer \"Choose from library\"", $"answer {photo}", $"type MessageEntry {text}", "tap SendButton", "show");
            Assert.Contains($"[1] {text} | Today", Phone.Last(coach.WaitFor($"[1] {text} | Today")));
            var live = Phone.Last(trainer.WaitFor($"Dana Morales | {text}", "show"));
            Assert.Contains($"[1] Dana Morales | {text} | image/jpeg | Today", live);
            // The picture's address must start with the test server's URL followed by the chat
            // file path.
            Assert.Contains($"({phone.ServerUrl}coach/Chat/File/", live);

            // A new trainer run must show the same attachment row from the server.
            var seen = Phone.Last(phone.Run(Phone.NewData(), TrainerLogin.Concat(new[] { "tap HealthMessengerButton", "row ChatHistoryLV 0", "show" }).ToArray()));
            Assert.Contains($"[1] Dana Morales | {text} | image/jpeg | Today", seen);
        }

        /// <summary>A host kept running while another phone works: commands go in as the test goes on.</summary>
        internal sealed class OpenHost : IDisposable
        {
            /// <summary>
            /// The host process, started once and fed commands until Dispose.
            /// </summary>
            readonly Process host;
            /// <summary>
            /// Collects standard output lines. The output event runs on another thread, so every
            /// read and write takes a lock on it.
            /// </summary>
            readonly StringBuilder printed = new StringBuilder();

            public OpenHost(Phone phone)
            {
                // Runs the built Host dll under dotnet with its own new data directory.
                var info = new ProcessStartInfo("dotnet", $"{Phone.Built("stubs/Host", "RalriVio.Host.dll")} --data {Phone.NewData()}")
                {
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                // Points the host at the same test server as the given phone.
                info.Environment["RALRIVIO_SERVER"] = phone.ServerUrl;
                host = Process.Start(info);
                // When output ends, e.Data is null, and AppendLine(null) adds only a line break.
                host.OutputDataReceived += (_, e) => { lock (printed) printed.AppendLine(e.Data); };
                // Standard error is read and thrown away, so a full error pipe cannot stall the
                // host.
                host.ErrorDataReceived += (_, _) => { };
                host.BeginOutputReadLine();
                host.BeginErrorReadLine();
            }

            /// <summary>
            /// Each command goes in as one line, in order. A single flush after the loop sends them
            /// all.
            /// </summary>
            public void Send(params string[] commands)
            {
                foreach (var command in commands)
                {
                    host.StandardInput.WriteLine(command);
                }
                host.StandardInput.Flush();
            }

            /// <summary>Waits until the host prints the text from now on, sending the command again each second; gives all it printed.</summary>
            public string WaitFor(string text, string again = null)
            {
                // Only text printed after this call counts as a match.
                int from;
                lock (printed) from = printed.Length;
                // Checks up to 90 times, one second apart. If the text never appears, it still
                // returns, and the caller's assertions then fail.
                for (int i = 0; i < 90; i++)
                {
                    lock (printed)
                    {
                        // Removing "\r" lets search texts that contain "\n" match.
                        if (printed.ToString(from, printed.Length - from).Replace("\r", "").Contains(text))
                        {
                            break;
                        }
                    }
                    // For example, passing "show" makes the page print again on each failed check,
                    // so live changes appear in the output.
                    if (again != null)
                    {
                        Send(again);
                    }
                    Thread.Sleep(1000);
                }
                // A final show and a one-second pause make the output end with a current screen.
                // The whole output is returned, not only the part since from.
                Send("show");
                Thread.Sleep(1000);
                lock (printed) return printed.ToString();
            }

            public void Dispose()
            {
                // Closing standard input ends the host's command stream. If the host has not
                // exited after 30 seconds, Kill(true) stops it and its child processes.
                host.StandardInput.Close();
                if (!host.WaitForExit(30_000))
                {
                    host.Kill(true);
                }
            }
        }
    }
}
