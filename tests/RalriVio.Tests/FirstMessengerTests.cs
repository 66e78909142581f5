/*
 * Drives the app through the shared Phone with scripted command lists, as a parent on messenger
 * version one (Gomez) and as a coach (Young), and checks the printed screens with substring and
 * regex asserts. Each test puts one of the two login scripts in front of its own commands. Each
 * Run gets a new Phone.NewData directory, so every run starts with no session and logs in again. A
 * row number read from one run's screen by RowOf is used in a later run's row command, so the list
 * must keep its order between the two runs.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace RalriVio.Tests
{
    /// <summary>The first messenger (messenger version 1) of a parent and a coach, and the files sent with messages.</summary>
    [Collection("phone")]
    public class FirstMessengerTests
    {
        /// <summary>
        /// Parent login: choose the non-school path and the parent role, sign in, then three shows
        /// so a slow login can settle before the test's own commands.
        /// </summary>
        static readonly string[] Gomez =
        {
            "tap \"I dont work at a school\"", "tap \"I am a parent\"", "tap Continue",
            "type UserNameEntry gomez@family.example", "type PasswordEntry Gomez#2025", "tap LoginButton", "show", "show", "show",
        };

        /// <summary>
        /// School login: this path goes straight to the sign-in fields, with no role taps before
        /// them.
        /// </summary>
        static readonly string[] Young = { "tap \"I work at a school\"", "type UserNameEntry young@riverbend.example", "type PasswordEntry Young#2025", "tap LoginButton", "show", "show", "show" };

        /// <summary>
        /// Injected by xUnit through the constructor; tests in the "phone" collection run one after
        /// another, so they don't race on the data the app shows.
        /// </summary>
        readonly Phone phone;

        public FirstMessengerTests(Phone phone) => this.phone = phone;

        /// <summary>The number of the list row that begins with the text.</summary>
        static int RowOf(string screen, string text) => int.Parse(Regex.Match(screen, @"\[(\d+)\] " + Regex.Escape(text)).Groups[1].Value);

        [Fact]
        public void TheParentOnVersionOneOpensTheCoachsMessageIsRefusedAnEmptyReplyAndSeesHisSentReply()
        {
            // The first run only reads the inbox, to learn the row of the coach's message.
            var inbox = Phone.Last(phone.Run(Phone.NewData(), Gomez.Append("tap Messages").Append("show")));
            Assert.Contains("=== MessagePage", inbox);
            Assert.Contains("label \"Edit message\" [tap]", inbox);
            // RowOf returns n from a line such as "[3] JV Football: bus times …", giving 3; if no
            // row begins with the title, the empty group makes int.Parse throw FormatException and
            // the test fails.
            var row = RowOf(inbox, "JV Football: bus times");

            // One run opens the message, sends an empty reply and dismisses its alert, sends a
            // typed reply, then opens row 0 of Sent, where the new reply is expected.
            var output = phone.Run(Phone.NewData(), Gomez.Concat(new[] { "tap Messages", $"row MessageList {row}", "show", "tap Reply", "tap \"Send message\"", "show",
                "answer OK", "tap Reply", "type \"Enter your message\" Riley rides the bus", "tap \"Send message\"", "show", "answer OK", "back", "tap Sent", "row MessageList 0", "show" }));
            // The body shows once, with no description of its own above it.
            Assert.Matches(@"=== MessageDetailPage[^=]*label ""Jesse Young""\s+label ""Message type""\s+label ""General""\s+label ""The JV bus leaves[^""]*""\s+label ""Attachments""", output);
            // The empty send is refused before the typed one is accepted.
            Assert.Contains("alert: \"Please enter message\"", output);
            Assert.Contains("alert: \"Success\" \"Your reply has been sent.\"", output);
            // The final screen is the opened sent reply.
            var sent = Phone.Last(output);
            Assert.Contains("RE: JV Football: bus times", sent);
            // The reply goes back to the coach, with the typed text as its body.
            Assert.Matches(@"label ""Receiver name""\s+label ""Jesse Young""\s+label ""Message type""\s+label ""General""\s+label ""Riley rides the bus""\s+label ""Attachments""", sent);
        }

        [Fact]
        public void TheCoachOnVersionOneGetsTheFirstMessengerItsAlertOpensAndItsSentMessageShows()
        {
            // Opens the first inbox message, the first alert and the first sent message, going
            // back in between, so one output holds all three pages.
            var output = phone.Run(Phone.NewData(), Young.Concat(new[] { "tap Messages", "show", "row ? 0", "show", "back", "tap Alerts", "show", "row NonMessageLV 0", "show", "back", "tap Sent", "row ? 0", "show" }));
            Assert.Contains("=== SportMsgPage", output);
            // Only the first digit is checked, so any count from 1 up passes and 0 fails.
            Assert.Matches(@"label ""Total unread""\s+label ""[1-9]", output);
            Assert.Contains("[0] Field schedule | Chris Whitfield | ", output);
            // Back from the message, its row reads Read.
            var back = output.Substring(output.IndexOf("\n> back", StringComparison.Ordinal));
            // Only the text printed between going back and tapping Alerts is searched, so the Read
            // status must come from the return and not from a later screen.
            Assert.Matches(@"\[0\] Field schedule \|[^\n]*\| Read\n", back.Substring(0, back.IndexOf("\n> tap Alerts", StringComparison.Ordinal)));
            Assert.Matches(@"=== MessagePage[^=]*label ""General""\s+label ""Body""\s+label ""The stadium is yours[^""]*""\s+list", output);
            // Tag may or may not show New, and ReadStatus may be either value, so this passes
            // whether the alert was opened before.
            Assert.Matches(@"\[0\] Title \| Game Postponed: [^|]+\| CreatedOn \| \d{4}-\d\d-\d\d \| Tag \| (New \| )?ReadStatus \| (Unread|Read) \| NonMsgTypeName \| Game Alert", output);
            // The stack line proves SportMsgPage is still the root under whatever page is open.
            Assert.Contains("stack: SportMsgPage > ", output);
            // Opening the alert must not report a failed status update.
            Assert.DoesNotContain("Error while updating alert status", output);
            // The sent message opens as a popup whose last label is empty.
            Assert.Matches(@"--- popup:\s+label ""Jesse Young""\s+label ""JV Football: bus times""\s+label ""General""\s+label ""The JV bus leaves[^""]*""\s+label """"", Phone.Last(output));
        }

        [Fact]
        public void TheFirstComposeSendsToATeamsParentsWithAFileThatTheParentOpens()
        {
            // A random eight-character suffix keeps this message apart from ones sent by earlier
            // runs.
            var title = "Bus " + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The file lives in its own NewData directory; its full path is given to the file
            // picker.
            var file = Path.Combine(Phone.NewData(), "busplan.pdf");
            File.WriteAllText(file, "bus plan");
            // Narrows the roster by school row 0, sport row 1, level row 1 and team row 0, then
            // fills in the message, attaches the file and sends.
            var output = phone.Run(Phone.NewData(), Young.Concat(new[] { "tap Messages", "tap Compose", "tap Roster", "row SchoolRosterList 0", "tap Sport", "row SportRosterList 1",
                "tap Level", "row LevelRosterList 1", "tap Team", "row TeamRosterList 0", "show", "tap Search", "show", $"type RosterTitleEntry {title}", "type RosterBodyEditor Leaves at 4 PM.",
                "tap AttachFilesButton", "answer \"Select files\"", $"answer {file}", "tap SendRosterButton", "show" }));
            // The team's search must list Riley Gomez.
            Assert.Contains("[0] Riley Gomez", output);
            Assert.Contains("alert: \"Message sent\"", Phone.Last(output));

            var inbox = Phone.Last(phone.Run(Phone.NewData(), Gomez.Append("tap Messages").Append("show")));
            // Two runs again: one finds the message's row by its unique title, the next opens that
            // row.
            var detail = Phone.Last(phone.Run(Phone.NewData(), Gomez.Concat(new[] { "tap Messages", $"row MessageList {RowOf(inbox, title)}", "show" })));
            Assert.Contains("Leaves at 4 PM.", detail);
            // The attachment is listed by its name without the .pdf extension.
            Assert.Matches(@"label ""Attachments""\s+label ""busplan""", detail);
        }

        [Fact]
        public void TheFirstComposeRefusesNoRecipientAndSendsToOnePerson()
        {
            var title = "Film " + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Sends once with no recipient, dismisses the alert, then picks school row 0, searches
            // for Tran and sends to the result.
            var output = phone.Run(Phone.NewData(), Young.Concat(new[] { "tap Messages", "tap Compose", "tap Employees", $"type MessageTitleEntry {title}",
                "type MessageBodyEditor Film at 3 PM.", "tap SendButton", "answer OK", "tap School", "row SchoolList 0", "tap \"Search by name\"",
                "type EmployeeNameEntry Tran", "tap SearchUsersButton", "show", "tap SendButton", "show" }));
            Assert.Contains("alert: \"Recipient list cannot be empty\"", output);
            Assert.Contains("[0] Lee Tran", output);
            Assert.Contains("alert: \"Message sent\"", Phone.Last(output));

            // The receiving side is checked with another school login whose Announcements tab is
            // opened.
            var inbox = Phone.Last(phone.Run(Phone.NewData(), "tap \"I work at a school\"", "type UserNameEntry assistant@riverbend.example",
                "type PasswordEntry Assist#2025", "tap LoginButton", "show", "show", "show", "tap Messages", "tap Messages", "tap Announcements", "show"));
            // The first messenger's messages go one way, so the second messenger lists them with the announcements.
            Assert.Contains(title, inbox);
        }

        [Fact]
        public void TheParentsReplyWithAFileReachesTheCoachsThread()
        {
            var text = "Form " + Guid.NewGuid().ToString("N").Substring(0, 8);
            var file = Path.Combine(Phone.NewData(), "permission.pdf");
            File.WriteAllText(file, "signed");
            // The reply is typed into the message field after the file is attached, and both go
            // out with one send.
            var thread = Phone.Last(phone.Run(Phone.NewData(), "tap \"I dont work at a school\"", "tap \"I am a parent\"", "tap Continue",
                "type UserNameEntry parent@family.example", "type PasswordEntry Parent#2025", "tap LoginButton", "show", "show", "show",
                "tap Messages", "tap \"Varsity Football: senior night\"", "tap add_attachment_plus.png", "answer \"Choose from files\"", $"answer {file}",
                "type messageContent " + text, "tap send_white.png", "show"));
            // A thread row reads sender | text | attachment name, so the text and the file arrive
            // together in one entry.
            Assert.Contains($"Morgan Parker | {text} | permission", thread);

            var coach = Phone.Last(phone.Run(Phone.NewData(), "tap \"I work at a school\"", "type UserNameEntry coach@riverbend.example",
                "type PasswordEntry Coach#2025", "tap LoginButton", "show", "show", "show", "tap Messages", "tap \"Varsity Football: senior night\"", "show"));
            // The coach's view of the same thread shows the same row.
            Assert.Contains($"Morgan Parker | {text} | permission", coach);
        }
    }
}
