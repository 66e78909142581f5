using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using Xunit;

namespace RalriVio.Tests
{
    /// <summary>
    /// Push notifications: the host's `notify` hands a tapped notification's data to the
    /// app as MainActivity's new intent and the messaging stand-in's tapped event do; the device
    /// token is registered on login and removed on logout.
    /// </summary>
    [Collection("phone")]
    public class PushNotificationTests
    {
        /// <summary>
        /// Each login script is one string with embedded newlines, and Run writes it with
        /// WriteLine, so it reaches the host as several commands; the trailing show prints the
        /// screen the login ended on.
        /// </summary>
        const string CoachLogin = "tap \"I work at a school\"\ntype UserNameEntry coach@riverbend.example\ntype PasswordEntry Coach#2025\ntap LoginButton\nshow";
        const string ParentLogin = "tap \"I dont work at a school\"\ntap \"I am a parent\"\ntap Continue\ntype UserNameEntry parent@family.example\ntype PasswordEntry Parent#2025\ntap LoginButton\nshow";

        /// <summary>
        /// The fixture is shared by the whole "phone" collection, so the server and whatever it
        /// stores persist between these tests and those of the other classes in it.
        /// </summary>
        readonly Phone phone;

        public PushNotificationTests(Phone phone) => this.phone = phone;

        /// <summary>The screen the command printed: from its echo up to the next command.</summary>
        static string After(string output, string command)
        {
            // Only the first echo of the command is found, so a command given twice yields the
            // screen of its first run; the "> " prefix matches the echoed prompt rather than the
            // command text inside a screen.
            int start = output.IndexOf("> " + command, StringComparison.Ordinal);
            Assert.True(start >= 0, "no output for " + command);
            // The search starts at start + 2, past this echo's own prompt. For output "> a\nX\n>
            // b" and command "a", start is 0 and end is 5, giving "> a\nX"; with no later echo the
            // rest of the output is returned.
            int end = output.IndexOf("\n> ", start + 2, StringComparison.Ordinal);
            return end < 0 ? output.Substring(start) : output.Substring(start, end - start);
        }

        [Fact]
        public void ACoachTapsNotificationsOfAMessageAGameAndATreatmentNoteAndEachOpensItsPage()
        {
            // TypeID 9 opens a message thread, and the asserts find it by its subject and one
            // reply line.
            const string message = "notify {\"TypeID\":\"9\",\"NotificationId\":\"5003\",\"SourceNotificationID\":\"0\",\"Subject\":\"Staff meeting\",\"SenderID\":\"e1000000-0000-4000-8000-000000001004\",\"IsGroupMessage\":\"true\",\"IsClosed\":\"false\",\"IsAnnounced\":\"false\",\"IsCloseThreadEnabled\":\"true\",\"IsStarred\":\"false\",\"IsArchived\":\"false\",\"Details\":\"...\"}";
            const string game = "notify {\"TypeID\":\"2\",\"NotificationId\":\"0\",\"RecordID\":\"b0000000-0000-4000-8000-000000009001\",\"HistoryID\":\"0\",\"Title\":\"Game edited\"}";
            // This payload carries only an ID, yet it is expected to open the message page of the
            // thread with ID 5002, the same one the parent test's announcement opens.
            const string treatment = "notify {\"TypeID\":\"23\",\"ID\":\"5002\",\"NotificationId\":\"0\"}";
            // Each "back" leaves the opened page before the next notification, and the final show
            // reprints the screen the treatment notification left, which Phone.Last picks out.
            var output = phone.Run(Phone.NewData(), CoachLogin, message, "back", game, "back", treatment, "show");

            var thread = After(output, message);
            Assert.Contains("=== MessageDetailsAndReplyPage", thread);
            Assert.Contains("label \"Staff meeting\"", thread);
            Assert.Contains("Pat Okafor | I will bring the injury report.", thread);

            var detail = After(output, game);
            // For the coach this game notification opens GameAlertPage, while the parent's game
            // notification in the next test, of another TypeID, opens AlertDetailPage.
            Assert.Contains("=== Game details (GameAlertPage)", detail);
            Assert.Contains("Cedar Valley Hawks @ Riverbend High School (Varsity Football)", detail);

            var note = Phone.Last(output);
            Assert.Contains("=== MessageDetailsAndReplyPage", note);
            Assert.Contains("label \"Physical forms due\"", note);
        }

        [Fact]
        public void AParentTapsNotificationsOfAGameAPracticeAnAnnouncementAndAMessageAndEachOpensItsPage()
        {
            const string game = "notify {\"TypeID\":\"1\",\"NotificationId\":\"0\",\"RecordID\":\"b0000000-0000-4000-8000-000000009001\",\"HistoryID\":\"0\",\"Title\":\"Game added\"}";
            const string practice = "notify {\"TypeID\":\"14\",\"NotificationId\":\"0\",\"RecordID\":\"f0000000-0000-4000-8000-000000007001\",\"HistoryID\":\"0\"}";
            const string announcement = "notify {\"TypeID\":\"29\",\"ID\":\"5002\",\"NotificationId\":\"5002\",\"Title\":\"Physical forms due\"}";
            const string message = "notify {\"TypeID\":\"9\",\"NotificationId\":\"5001\",\"SourceNotificationID\":\"0\",\"Subject\":\"Varsity Football: senior night\",\"SenderID\":\"e1000000-0000-4000-8000-000000001001\",\"IsGroupMessage\":\"false\",\"IsClosed\":\"false\",\"IsAnnounced\":\"false\",\"IsCloseThreadEnabled\":\"true\",\"IsStarred\":\"false\",\"IsArchived\":\"false\",\"Details\":\"...\"}";
            var output = phone.Run(Phone.NewData(), ParentLogin, game, "back", practice, "back", announcement, "back", message, "show");

            var gameAlert = After(output, game);
            Assert.Contains("=== AlertDetailPage", gameAlert);
            Assert.Contains("Varsity Football", gameAlert);

            var practiceAlert = After(output, practice);
            Assert.Contains("=== AlertPracticeDetailPage", practiceAlert);
            Assert.Contains("Practice detail", practiceAlert);

            var notice = After(output, announcement);
            Assert.Contains("=== MessageDetailsAndReplyPage", notice);
            Assert.Contains("All athletes need a current physical on file", notice);

            var thread = Phone.Last(output);
            Assert.Contains("=== MessageDetailsAndReplyPage", thread);
            Assert.Contains("Dana Morales | Senior night is this week.", thread);
        }

        [Fact]
        public void ANotificationOfAnUnknownTypeLeavesTheScreenAsItIs()
        {
            // TypeID 77 matches no route; the asserts take the home page with no "stack:" line as
            // the sign that nothing was opened.
            var output = phone.Run(Phone.NewData(), CoachLogin, "notify {\"TypeID\":\"77\",\"NotificationId\":\"1\"}", "show");
            var screen = Phone.Last(output);
            Assert.Contains("=== MainPage", screen);
            Assert.DoesNotContain("stack:", screen);
        }

        /// <summary>
        /// How the server would notify Lee Tran (the assistant) of the "Staff meeting" thread, as the
        /// thread's participant list answers it to another staff member: "mobile" while the server
        /// holds a device token for him, "email" when it holds none.
        /// </summary>
        string AssistantsNotification()
        {
            // A separate HttpClient and a different staff account answer the question from the
            // server's side, independent of the host's own session.
            using var http = new HttpClient { BaseAddress = new Uri(phone.ServerUrl) };
            var login = http.PostAsync("coach/Auth/ValidateUser/", new StringContent("{\"username\":\"ad@riverbend.example\",\"pass\":\"Director#2025\"}", Encoding.UTF8, "application/json")).Result;
            // The bearer token comes from access_token in the login reply; if that property is
            // missing, GetProperty throws and the test fails here.
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", JsonDocument.Parse(login.Content.ReadAsStringAsync().Result).RootElement.GetProperty("access_token").GetString());
            // NotificationId 5003 is the same thread the coach test's message notification opens.
            using var participants = JsonDocument.Parse(http.GetStringAsync("coach/Notification/EditParticipantList?NotificationId=5003").Result);
            // Single throws unless exactly one participant carries that name.
            return participants.RootElement.EnumerateArray().Single(p => p.GetProperty("Name").GetString() == "Lee Tran").GetProperty("NotificationStatus").GetString();
        }

        [Fact]
        public void TheDeviceTokenIsRegisteredOnLoginReplacedWhenItChangesAndRemovedOnLogout()
        {
            // The same data folder is used for three host runs, so the session and the token file
            // survive between them.
            var data = Phone.NewData();
            var home = Phone.Last(phone.Run(data, "tap \"I work at a school\"", "type UserNameEntry assistant@riverbend.example",
                "type PasswordEntry Assist#2025", "tap LoginButton", "show"));
            Assert.Contains("=== MainPage", home);
            Assert.Equal("mobile", AssistantsNotification());

            // The messaging stand-in's token for this install changes; the app, started again with
            // the session kept, sends the new one. Logging out then removes the new token, so the
            // server holds none only if the change reached it.
            File.WriteAllText(Path.Combine(data, "files", "fcm_token.txt"), "changed-device-token");
            // This run only shows the screen; reaching MainPage confirms the kept session, and any
            // token change has to be sent on this start.
            Assert.Contains("=== MainPage", Phone.Last(phone.Run(data, "show")));
            var entry = Phone.Last(phone.Run(data, "tap Logout"));
            Assert.Contains("=== EntryPage", entry);
            // "email" means no token remains, which holds only if logout removed the changed
            // token, so the earlier replacement must have reached the server.
            Assert.Equal("email", AssistantsNotification());
        }
    }
}
