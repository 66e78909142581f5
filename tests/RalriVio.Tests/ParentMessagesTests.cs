/*
 * Runs a parent, and in two tests a second parent or a fan, through alerts, the inbox, replies,
 * unread badges, stars and notification settings, by giving scripted commands to the shared Phone
 * and asserting on the printed screens. AsParent puts the login commands in front of each script.
 * A new NewData directory means a cold start with no session. Reusing one directory for a second
 * Run is how tests check that stars, switches and deleted alerts survive a new start, and those
 * second runs skip the login. Random suffixes keep each test's replies apart, and tests that
 * change read state use their own Phone or another account.
 */
using Xunit;

namespace RalriVio.Tests
{
    /// <summary>The parent's alerts, messages, replies and message settings, through the host and the backend stand-in.</summary>
    [Collection("phone")]
    public class ParentMessagesTests
    {
        /// <summary>
        /// Shared login prefix for the first parent; AsParent adds it to every script that needs a
        /// session.
        /// </summary>
        static readonly string[] Login =
        {
            "tap \"I dont work at a school\"", "tap \"I am a parent\"", "tap Continue",
            "type UserNameEntry parent@family.example", "type PasswordEntry Parent#2025", "tap LoginButton", "show",
            // The host settles after 300 ms without work; a slow login may need another look.
            "show", "show",
        };

        readonly Phone phone;

        public ParentMessagesTests(Phone phone) => this.phone = phone;

        /// <summary>
        /// Builds a new array each call, so Login itself is never changed by a test.
        /// </summary>
        string[] AsParent(params string[] commands) => Login.Concat(commands).ToArray();

        [Fact]
        public void TheAlertsOfTheParentsTeamsOpenTheirGameAndPracticeDetail()
        {
            var output = phone.Run(Phone.NewData(), AsParent("tap Alerts", "show"));
            var alerts = Phone.Last(output);
            Assert.Contains("=== AlertPage", alerts);
            Assert.Contains("Practice Canceled: 8th Grade Volleyball", alerts);
            Assert.Contains("Game Postponed: Varsity Football vs Lakeside Lions", alerts);
            // Each alert row ends in a date and time such as 09/12/2025 7:30 PM.
            Assert.Matches(@"\| \d\d/\d\d/\d{4} \d{1,2}:\d\d [AP]M\n", alerts);

            // Row 0 must be the practice alert and row 1 the game alert, so the list order is part
            // of what is tested.
            var practice = Phone.Last(phone.Run(Phone.NewData(), AsParent("tap Alerts", "row AlertList 0", "show")));
            Assert.Contains("=== AlertPracticeDetailPage", practice);
            Assert.Contains("RMS Gym", practice);

            var game = Phone.Last(phone.Run(Phone.NewData(), AsParent("tap Alerts", "row AlertList 1", "show")));
            Assert.Contains("=== AlertDetailPage", game);
            Assert.Contains("Lakeside Lions", game);
        }
            [Fact]
        public void TheInboxShowsTheCoachsMessageAndOpeningItMarksItRead()
        {
            // For this parent, Messages opens NewMessengerPage, not the version-one MessagePage.
            var inbox = Phone.Last(phone.Run(Phone.NewData(), AsParent("tap Messages", "show")));
            Assert.Contains("=== NewMessengerPage", inbox);
            Assert.Contains("Dana Morales", inbox);
            Assert.Contains("Varsity Football: senior night", inbox);
            // The sender's name is followed by the date and time, in the same format as the
            // alerts.
            Assert.Matches(@"Dana Morales \| \d\d/\d\d/\d{4} \d{1,2}:\d\d [AP]M \|", inbox);

            // One run opens the thread, goes back, goes home and reopens Messages, so one output
            // holds the detail, the return and the reopened list.
            var output = phone.Run(Phone.NewData(), AsParent("tap Messages", "tap \"Varsity Football: senior night\"", "show", "back", "show", "tap Home", "tap Messages", "show"));
            // The output is cut at the last back, so the last screen before it is the open thread.
            var detail = Phone.Last(output.Substring(0, output.LastIndexOf("\n> back", StringComparison.Ordinal)));
            Assert.Contains("=== MessageDetailsAndReplyPage", detail);
            Assert.Contains("Senior night is this week.", detail);
            Assert.Matches(@"in game uniform\. \| \d\d/\d\d/\d{4} \d{1,2}:\d\d [AP]M\n", detail);
            // The back arrow: the list again, read, its loading ended.
            var back = Phone.Last(output.Substring(0, output.LastIndexOf("\n> tap Home", StringComparison.Ordinal)));
            // The list on the back screen must be fully loaded and show the thread without the
            // unread dot.
            Assert.Contains("=== NewMessengerPage", back);
            Assert.DoesNotContain("--- loading", back);
            Assert.DoesNotContain("| ● |", back.Split('\n').First(line => line.Contains("Varsity Football: senior night")));
            // Messages opened again after the thread: the same tab, loaded.
            Assert.Contains("Varsity Football: senior night", Phone.Last(output));

            // A separate run asks again, so the read state must have been stored and not only
            // shown.
            var again = Phone.Last(phone.Run(Phone.NewData(), AsParent("tap Messages", "show")));
            var row = again.Split('\n').First(line => line.Contains("Varsity Football: senior night"));
            Assert.DoesNotContain("| ● |", row);
        }

        [Fact]
        public void ARowOfTheInboxOpensItsMessageAsAFingerDoes()
        {
            // The row command must reach the same detail page as tapping the title.
            var detail = Phone.Last(phone.Run(Phone.NewData(), AsParent("tap Messages", "show", "row MessagesList 0", "show")));
            Assert.Contains("=== MessageDetailsAndReplyPage", detail);
        }

        [Fact]
        public void AReplyReachesTheCoachsThreadAndAnEmptyOneIsRefused()
        {
            var text = "Reply " + Guid.NewGuid().ToString("N").Substring(0, 8);
            var output = phone.Run(Phone.NewData(), AsParent("tap Messages", "tap \"Varsity Football: senior night\"", "tap send_white.png"));
            // An empty send is refused with a warning, and its exact text is checked.
            Assert.Contains("alert: \"Warning\" \"Please enter a text enter message\"", Phone.Last(output));

            var thread = Phone.Last(phone.Run(Phone.NewData(), AsParent("tap Messages", "tap \"Varsity Football: senior night\"",
                "type messageContent " + text, "tap send_white.png", "show")));
            // The reply appears in the thread under the parent's name.
            Assert.Contains("Morgan Parker | " + text, thread);

            var coach = Phone.Last(phone.Run(Phone.NewData(), "tap \"I work at a school\"", "type UserNameEntry coach@riverbend.example",
                "type PasswordEntry Coach#2025", "tap LoginButton", "show", "show", "show", "tap Messages", "show"));
            // The coach's inbox shows the parent as sender and the thread with the new text as its
            // latest line.
            Assert.Contains("Morgan Parker | ", coach);
            Assert.Contains("Varsity Football: senior night | " + text, coach);
        }

        [Fact]
        public void TheParentsRepliesAreInTheSentMessages()
        {
            var text = "Sent " + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The first run only sends the reply; its output is not checked.
            phone.Run(Phone.NewData(), AsParent("tap Messages", "tap \"Varsity Football: senior night\"", "type messageContent " + text, "tap send_white.png", "show"));

            var output = phone.Run(Phone.NewData(), AsParent("tap Messages", "tap Messages", "tap \"Sent messages\"", "show", "tap \"Varsity Football: senior night\"", "back", "show"));
            // The Sent screen is the last one printed before the thread is opened.
            var sent = Phone.Last(output.Substring(0, output.IndexOf("\n> tap \"Varsity", StringComparison.Ordinal)));
            // The Sent messages tab is present on that screen.
            Assert.Contains("tap-area \"Sent messages\"", sent);
            Assert.Contains("Varsity Football: senior night | " + text, sent);
            // Back from a sent thread, the Sent rows still have no Archive swipe.
            Assert.Contains("tap-area \"Sent messages\"", Phone.Last(output));
            // Only the row holding this test's own text is checked, so other rows don't affect the
            // result.
            Assert.DoesNotContain("Archive", Phone.Last(output).Split('\n').First(line => line.Contains(text)));
        }

        [Fact]
        public void TheMessagesCountsFollowTheUnreadMessages()
        {
            // A server of its own: the messages read here stay unread for the other tests.
            using var fresh = new Phone();
            // Reads the message thread, then the "Physical forms due" announcement, so both badges
            // can be seen before and after.
            var output = fresh.Run(Phone.NewData(), AsParent("tap Messages", "show", "tap \"Varsity Football: senior night\"", "back", "show",
                "tap Messages", "tap Announcements", "show", "tap \"Physical forms due\"", "show"));
            // Before reading, the Messages badge shows one unread message.
            Assert.Contains("tap-area \"Messages | 1\"", output);
            // Back from the thread, the badge is recounted.
            var back = output.Substring(0, output.IndexOf("\n> tap Messages", output.IndexOf("\n> back", StringComparison.Ordinal), StringComparison.Ordinal));
            // The newline right after the name means no " | n" count follows, so "Messages | 1"
            // would fail here.
            Assert.Contains("tap-area \"Messages\"\n", Phone.Last(back));
            // The starred announcements entry is tappable.
            Assert.Contains("label \"Starred announcements\" [tap]", output);
            // One unread announcement and the two unread alerts of the parent's teams.
            Assert.Contains("tap-area \"Announcements | 3\"", output);
            // The announcement opens in the same detail-and-reply page as a message.
            Assert.Contains("=== MessageDetailsAndReplyPage", Phone.Last(output));

            // The message and the announcement read: the counts of a new start drop by one each.
            var again = fresh.Run(Phone.NewData(), AsParent("tap Messages", "show", "tap Messages", "tap Announcements", "show"));
            // The same server with a new data directory: the read message leaves the Messages
            // badge with no count.
            Assert.Contains("tap-area \"Messages\"\n", again);
            Assert.DoesNotContain("Messages | 1", again);
            // The announcement count falls from 3 to 2.
            Assert.Contains("tap-area \"Announcements | 2\"", Phone.Last(again));
        }

        [Fact]
        public void AStarredMessageIsStillStarredAfterANewStart()
        {
            var data = Phone.NewData();
            // Path to the thread's settings page, reused by both runs.
            string[] toSettings = { "tap Messages", "show", "tap \"Varsity Football: senior night\"", "show", "tap MoreOptionButton", "show" };
            // Tapping the star view must flip the label to Unstar, which is how a starred message
            // shows.
            var starred = Phone.Last(phone.Run(data, AsParent(toSettings.Concat(new[] { "tap StarArchiveMuteView", "show" }).ToArray())));
            Assert.Contains("label \"Unstar\" (StarLabel)", starred);
            // A new start keeps the session and opens on the home page.
            var again = Phone.Last(phone.Run(data, new[] { "show", "show", "show" }.Concat(toSettings).ToArray()));
            // The second run reuses the directory and has no login, so the settings page can only
            // be reached through the kept session.
            Assert.Contains("=== MessageSettingPage", again);
            Assert.Contains("label \"Unstar\" (StarLabel)", again);
        }

        [Fact]
        public void ATurnedOffGameUpdateIsReadBackOffAfterANewStart()
        {
            var data = Phone.NewData();
            // After the switch is turned off, going back raises the rating popup, which Cancel
            // closes before row 0 is reopened.
            var first = Phone.Last(phone.Run(data, AsParent("tap Settings", "show", "row 0", "show", "tap GamesUpdateSwitch", "back", "answer Cancel", "row 0", "show")));
            // Opened again from the list, the page shows the change.
            Assert.Contains("=== SettingNotificationDetailPage", first);
            // Reopening the row shows the change is kept.
            Assert.Contains("switch GamesUpdateSwitch = off", first);
            // The new start shows the rate-the-app popup, which covers the page until it is closed.
            var again = Phone.Last(phone.Run(data, "show", "show", "show", "answer Cancel", "tap Settings", "show", "row 0", "show"));
            // Cancel again closes the popup shown on the new start.
            Assert.Contains("=== SettingNotificationDetailPage", again);
            Assert.Contains("label \"100 River Rd, Riverbend, TX 75001\"", again);
            Assert.Contains("label \"Varsity Football\"", again);
            // The OFF and On labels sit right before the switch, and the switch itself reads off.
            Assert.Contains("label \"OFF\"\n  label \"On\"\n  switch GamesUpdateSwitch = off", again);
            // The score-summary switch next to it must stay on, so only the one switch was
            // changed.
            Assert.Contains("switch ScoreSummaryUpdatesSwitch = on", again);
        }

        [Fact]
        public void DeletedAlertsStayDeletedAfterANewStart()
        {
            // The second parent, so the other tests keep the first parent's alerts.
            string[] login = { "tap \"I dont work at a school\"", "tap \"I am a parent\"", "tap Continue",
                "type UserNameEntry lee@family.example", "type PasswordEntry Lee#2025", "tap LoginButton", "show", "show", "show" };
            var data = Phone.NewData();
            // Enters edit mode, selects, deletes and confirms; afterwards the list is empty.
            var deleted = Phone.Last(phone.Run(data, login.Concat(new[] { "tap Alerts", "show", "tap Edit", "tap ?", "tap Delete", "answer Confirm", "show" })));
            Assert.Contains("list AlertList (0 rows)", deleted);
            // Same directory and no login: the deletion must survive the new start.
            var again = Phone.Last(phone.Run(data, "show", "show", "show", "tap Alerts", "show"));
            Assert.Contains("=== AlertPage", again);
            Assert.Contains("list AlertList (0 rows)", again);
        }

        [Fact]
        public void TheRatingPopupShowsOnceNotAfterEverySettingsChange()
        {
            // Changes a switch twice, going back each time; the first back should raise the popup
            // and the second should not.
            var output = phone.Run(Phone.NewData(), AsParent("tap Settings", "show", "row 1", "tap ScoreSummaryUpdatesSwitch", "back", "show", "answer Cancel",
                "row 1", "tap ScoreSummaryUpdatesSwitch", "back", "show"));
            // The first part runs from the first back up to the Cancel that closes the popup.
            var first = output.Substring(output.IndexOf("> back", StringComparison.Ordinal));
            Assert.Contains("button \"Rate LorvaRel\"", first.Substring(0, first.IndexOf("> answer Cancel", StringComparison.Ordinal)));
            // From the last back to the end: the settings page with no popup.
            var second = output.Substring(output.LastIndexOf("> back", StringComparison.Ordinal));
            Assert.Contains("=== SettingPage", second);
            Assert.DoesNotContain("--- popup:", second);
        }

        [Fact]
        public void AFansFavoriteGameAlertTurnedOffInSettingsIsReadBackOff()
        {
            var data = Phone.NewData();
            string[] asFan =
            {
                "tap \"I dont work at a school\"", "tap \"I am a fan\"", "tap Continue",
                "type UserNameEntry fan@family.example", "type PasswordEntry Fan#2025", "tap LoginButton", "show", "show", "show",
            };
            // Same steps as the parent's version, without the show after tapping Settings.
            var first = Phone.Last(phone.Run(data, asFan.Concat(new[] { "tap Settings", "row 0", "tap GamesUpdateSwitch", "back", "answer Cancel", "row 0", "show" })));
            Assert.Contains("=== SettingNotificationDetailPage", first);
            Assert.Contains("switch GamesUpdateSwitch = off", first);
            // Cancel closes the popup of the new start before Settings is reopened.
            var again = Phone.Last(phone.Run(data, "show", "show", "show", "answer Cancel", "tap Settings", "row 0", "show"));
            Assert.Contains("=== SettingNotificationDetailPage", again);
            // The fan's switch reads off after the new start.
            Assert.Contains("switch GamesUpdateSwitch = off", again);
        }
    }
}
