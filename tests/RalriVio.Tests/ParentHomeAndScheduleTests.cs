using Xunit;

namespace RalriVio.Tests
{
    /// <summary>
    /// The parent's and the fan's pages: students, claiming a student, sport
    /// activities, the fan's favorite schedules, the team search, the team schedule and the game and
    /// practice details, through the host and the backend stand-in.
    /// </summary>
    [Collection("phone")]
    public class ParentHomeAndScheduleTests
    {
        readonly Phone phone;

        public ParentHomeAndScheduleTests(Phone phone) => this.phone = phone;

        // The home page comes after the login's calls; the extra looks give a slow machine time.
        static readonly string[] AsParent =
        {
            "tap \"I dont work at a school\"", "tap \"I am a parent\"", "tap Continue",
            "type UserNameEntry parent@family.example", "type PasswordEntry Parent#2025", "tap LoginButton", "show", "show", "show",
        };

        /// <summary>
        /// The same steps as `AsParent`, with the fan role and the fan's account in place of the
        /// parent's.
        /// </summary>
        static readonly string[] AsFan =
        {
            "tap \"I dont work at a school\"", "tap \"I am a fan\"", "tap Continue",
            "type UserNameEntry fan@family.example", "type PasswordEntry Fan#2025", "tap LoginButton", "show", "show", "show",
        };

        /// <summary>
        /// Takes the first row at each step of the search after Texas is picked. The tests that use
        /// it expect this path to end on Riverbend High School's Varsity Football schedule.
        /// </summary>
        static readonly string[] ToVarsityFootball =
        {
            "tap \"Search schedule\"", "pick StatePicker Texas", "row DistrictList 0", "row SchoolList 0",
            "row SportList 0", "row LevelList 0", "row TeamList 0",
        };

        /// <summary>
        /// Each call gets a new, empty data folder, so no session or saved choice leaks between
        /// tests. The login steps run before the test's own commands.
        /// </summary>
        string Run(string[] login, params string[] commands) => phone.Run(Phone.NewData(), login.Concat(commands).ToArray());

        // Each entry tapped in the side menu of the page that the entry before it opened.
        static string[] ThroughMenu(params string[] entries) => entries.SelectMany(e => new[] { "tap hamburgermenu.png", "tap " + e, "show" }).ToArray();

        // What the screen showed from the entry's tap to the next opening of the menu.
        static string After(string output, string entry)
        {
            // The trailing "\n" keeps one entry from matching a longer one that starts with the
            // same words. If the entry was never tapped, `start` is -1, and the next `IndexOf`
            // throws, so the test fails at this point.
            int start = output.IndexOf("> tap " + entry + "\n", StringComparison.Ordinal);
            // The search starts from the entry's tap, so it finds the next menu opening after it.
            // For the last entry there is none, and `end` is -1.
            int end = output.IndexOf("> tap hamburgermenu.png", start, StringComparison.Ordinal);
            // If there is no later menu tap, the segment runs to the end of the output. For
            // example, with the tap at 500 and the next menu tap at 900, it returns 400 characters
            // starting at 500.
            return output.Substring(start, (end < 0 ? output.Length : end) - start);
        }

        [Fact]
        public void TheParentsMenuOpensEachPageItLists()
        {
            // The "back" leaves the add-student page, and the second walk opens the menu from the
            // page it returns to. Each `After` segment stops at the next menu opening, so the
            // back's screen belongs to the "Add a student" segment.
            var output = Run(AsParent, ThroughMenu("Schedules", "Alerts", "Messages", "Settings", "\"Add a student\"").Append("back")
                .Concat(ThroughMenu("About", "\"Contact us\"", "Home")).ToArray());
            Assert.Contains("=== SchedulePage", After(output, "Schedules"));
            Assert.Contains("Your students' schools", After(output, "Schedules"));
            Assert.Contains("=== AlertPage", After(output, "Alerts"));
            Assert.Contains("=== NewMessengerPage", After(output, "Messages"));
            Assert.Contains("=== SettingPage", After(output, "Settings"));
            Assert.Contains("=== AddStudent_SelectStateDistrictPage", After(output, "\"Add a student\""));
            // About and Contact us open external addresses rather than pages, so the check is on
            // the host's `[launch]` line.
            Assert.Contains("[launch] open https://www.sportsportal.example/", After(output, "About"));
            Assert.Contains("[launch] open mailto:support@sportsportal.example", After(output, "\"Contact us\""));
            // Home is the last entry, so its segment runs to the end of the output and holds the
            // final home screen.
            var home = After(output, "Home");
            Assert.Contains("=== HomePage", home);
            Assert.Contains("Jordan Parker | Riverbend High School", home);
            Assert.Contains("Cedar Valley Hawks @ Riverbend High School (Varsity Football)", home);
        }

        [Fact]
        public void TheFansMenuOpensEachPageItLists()
        {
            // The fan's walk covers five entries and ends on Home, whose segment runs to the end
            // of the output.
            var output = Run(AsFan, ThroughMenu("Alerts", "Settings", "About", "\"Contact us\"", "Home"));
            Assert.Contains("=== AlertPage", After(output, "Alerts"));
            Assert.Contains("=== SettingPage", After(output, "Settings"));
            Assert.Contains("[launch] open https://www.sportsportal.example/", After(output, "About"));
            Assert.Contains("[launch] open mailto:support@sportsportal.example", After(output, "\"Contact us\""));
            Assert.Contains("=== HomePage", After(output, "Home"));
            Assert.Contains("Varsity Volleyball", After(output, "Home"));
        }

        [Fact]
        public void AStudentsDetailShowsTheTeamAndTheNextEvents()
        {
            // The team row is opened, left and opened again. The second opening checks the label
            // that `Phone.Last` shows at the end.
            var output = Run(AsParent, "row StudentListView 0", "show", "row TeamList 0", "back", "row TeamList 0", "show");
            // Cutting the output before the first team tap makes `Phone.Last` give the student
            // detail screen, not the team schedule.
            var screen = Phone.Last(output.Substring(0, output.IndexOf("> row TeamList 0", StringComparison.Ordinal)));
            Assert.Contains("=== StudentDetailPage", screen);
            Assert.Contains("Jordan Parker", screen);
            Assert.Contains("Varsity Football | Football - Varsity", screen);
            Assert.Contains("Jordan's next events", screen);
            Assert.Contains("Cedar Valley Hawks @ Riverbend High School", screen);
            Assert.Contains("list EligibilityList (1 rows)\n    [0] Football - Varsity", screen);
            Assert.Contains("Pre-participation Physical | Approved", screen);
            Assert.Contains("Concussion Acknowledgement | Missing", screen);
            Assert.DoesNotContain("Cedar Valley Athletic Participation", screen);
            // The team's schedule opened a second time names the gender once.
            Assert.Contains("label \"Football (BOYS) - V\"", Phone.Last(output));
        }

        [Fact]
        public void AParentRemovesAStudentAndTheHomePageNoLongerListsThem()
        {
            // The shared server keeps accounts across tests, so a new GUID in the address keeps
            // this sign-up from meeting an existing account.
            var email = $"remove{Guid.NewGuid():N}@family.example";
            // Registers a new parent, signs in, claims the student, opens that student and removes
            // them. Each "answer" closes the prompt that the step before it raised.
            var output = phone.Run(Phone.NewData(), "tap \"I dont work at a school\"", "tap \"I am a parent\"", "tap Continue", "tap SignUpButton",
                "type FirstNameEntry Kim", "type LastNameEntry Gomez", $"type EmailEntry {email}", "type PasswordEntry Kim#2025", "type DoneEntry Kim#2025",
                "tap RegisterButton", "answer OK", $"type UserNameEntry {email}", "type PasswordEntry Kim#2025", "tap LoginButton", "show",
                "tap \"Add a student\"", "pick StatePicker Texas", "row 0", "type SID 100777", "pick DoBPicker 2010-05-20", "tap Claim", "answer OK", "answer Cancel",
                "row StudentListView 0", "tap \"Remove student\"", "answer Confirm", "answer OK", "show");
            // The alert is looked for in the whole output because it is printed before the final
            // home screen.
            Assert.Contains("alert: \"This student has been removed from your account\"", output);
            var home = Phone.Last(output);
            Assert.Contains("=== HomePage", home);
            Assert.DoesNotContain("Riley Gomez", home);
        }

        [Fact]
        public void AParentClaimsAStudentByIdAndBirthDateAndSeesThemAtHome()
        {
            var output = Run(AsParent, "tap \"Add a student\"", "pick StatePicker Texas", "row 0",
                "type SID 100777", "pick DoBPicker 2010-05-20", "tap Claim", "answer OK", "answer Cancel", "show");
            Assert.Contains("alert: \"The student has been claimed.\"", output);
            var home = Phone.Last(output);
            Assert.Contains("=== HomePage", home);
            Assert.Contains("Riley Gomez | Riverbend High School", home);
        }

        [Fact]
        public void AClaimThatMatchesNoStudentGetsTheServersMessage()
        {
            // The same student ID as the successful claim, but with a different birth date, so the
            // server finds no match.
            var output = Run(AsParent, "tap \"Add a student\"", "pick StatePicker Texas", "row 0",
                "type SID 100777", "pick DoBPicker 2011-01-01", "tap Claim");
            var screen = Phone.Last(output);
            Assert.Contains("alert: \"No student records found with the provided information in Riverbend ISD.", screen);
            // After the failed claim the host stays on the claim page.
            Assert.Contains("=== AddStudent_ClaimPage", screen);
        }

        [Fact]
        public void SportActivitiesListTheSchoolsSportsAndKeepTheParentsChoice()
        {
            var output = Run(AsParent, "row StudentListView 0", "tap \"Select activities\"", "tap \"Female sports or activities\"",
                "tap \"Combined sports or activities\"", "row CombinedCheckBoxList 0", "tap Save", "answer OK", "tap \"Select activities\"", "show");
            // The volleyball row appears on an earlier screen, so the whole output is searched.
            Assert.Contains("[0] Volleyball", output);
            Assert.Contains("alert: \"Selected sport saved\"", output);
            var screen = Phone.Last(output);
            Assert.Contains("=== SportActivitiesPage", screen);
            // The activities page, reopened after saving, shows the school's chosen sports.
            Assert.Contains("Chosen by the school: Band, Football", screen);
        }

        [Fact]
        public void TheTeamSearchOpensTheTeamsGamesInDateOrder()
        {
            // The "show" prints the current schedule before the full one is asked for. The check
            // below searches only the output up to that tap.
            var output = Run(AsFan, ToVarsityFootball.Append("show").Append("tap \"Click to view Full schedule\"").ToArray());
            // The current schedule leaves out last week's game; the full one has it.
            Assert.DoesNotContain("Pine Ridge Rams", output.Substring(0, output.IndexOf("> tap \"Click to view Full schedule\"", StringComparison.Ordinal)));
            var screen = Phone.Last(output);
            Assert.Contains("=== TeamSchedulePage", screen);
            Assert.Contains("Football - Varsity", screen);
            Assert.Contains("button \"Click to view current schedule\"", screen);
            // The three games are located by position in the full schedule's screen.
            var first = screen.IndexOf("Pine Ridge Rams @ Riverbend High School", StringComparison.Ordinal);
            var second = screen.IndexOf("Cedar Valley Hawks @ Riverbend High School", StringComparison.Ordinal);
            var third = screen.IndexOf("Riverbend High School @ Lakeside Lions", StringComparison.Ordinal);
            // `first > 0` also requires that the played game was found. The order check passes
            // only for Pine Ridge, then Cedar Valley, then Lakeside, which is date order.
            Assert.True(first > 0 && first < second && second < third, screen);
        }

        [Fact]
        public void ASchoolSearchThatMatchesNothingShowsTheEmptyState()
        {
            // "zzz" is typed into the school search so that no school matches it.
            var screen = Phone.Last(Run(AsFan, "tap \"Search schedule\"", "pick StatePicker Texas", "row DistrictList 0",
                "type SchoolSearchBar zzz", "show"));
            Assert.Contains("list SchoolList (0 rows)", screen);
            Assert.Contains("No result found", screen);
        }

        [Fact]
        public void APlayedGameOfTheTeamScheduleShowsItsResult()
        {
            // Row 0 of the full schedule is its earliest game, the already played Pine Ridge game
            // that the current schedule leaves out.
            var screen = Phone.Last(Run(AsFan, ToVarsityFootball.Append("tap \"Click to view Full schedule\"").Append("row GameList 0").Append("show").ToArray()));
            Assert.Contains("=== NewGameDetailPage", screen);
            Assert.Contains("Pine Ridge Rams @ Riverbend High School", screen);
            Assert.Contains("Otter Stadium", screen);
            Assert.Contains("W 28-14", screen);
        }

        [Fact]
        public void AFanFollowsATeamAndTheHomePageListsIt()
        {
            // One data folder is shared by the three runs, so the session and favorites saved by
            // the first run are there when the host starts again.
            var data = Phone.NewData();
            // Followed, removed on the same page, and followed again.
            var output = phone.Run(data, AsFan.Concat(ToVarsityFootball).Concat(new[] { "tap \"Favorite schedule\"", "answer OK",
                "tap \"Remove favorite\"", "answer OK", "tap \"Favorite schedule\"" }).ToArray());
            Assert.Contains("alert: \"Schedule has been favorited\"", output);
            Assert.Contains("alert: \"Favorite schedule has been removed\"", output);
            // The app started again keeps the session and opens on the home page.
            var home = Phone.Last(phone.Run(data, "show", "show"));
            // Both favorites are listed: the volleyball one and the football one followed again at
            // the end of the first run.
            Assert.Contains("=== HomePage", home);
            Assert.Contains("Riverbend High School | Football (Boys) - Varsity - Varsity Football", home);
            Assert.Contains("Riverbend High School | Volleyball (Girls) - Varsity - Varsity Volleyball", home);

            // The two "show" commands come first, while the restarted host opens on the home page,
            // and then the search runs again from there.
            output = phone.Run(data, new[] { "show", "show" }.Concat(ToVarsityFootball).Concat(new[] { "tap \"Remove favorite\"", "answer OK", "show" }));
            Assert.Contains("alert: \"Favorite schedule has been removed\"", output);
            // Once removed, the team schedule no longer offers "Remove favorite".
            Assert.DoesNotContain("Remove favorite", Phone.Last(output));
            // A further restart checks that the removal was kept.
            Assert.DoesNotContain("Football (Boys) - Varsity", Phone.Last(phone.Run(data, "show", "show")));
        }

        [Fact]
        public void AParentsFavoriteOpensFromTheSecondListOfTheSchedulesPage()
        {
            // The six backs leave the search's pages and return to the schedules page. The stack
            // line asserted below shows that the team schedule was opened directly from there.
            var screen = Phone.Last(Run(AsParent, new[] { "tap Schedules" }.Concat(ToVarsityFootball).Concat(new[]
            {
                "tap \"Favorite schedule\"", "answer OK", "back", "back", "back", "back", "back", "back", "row ?2 0", "show",
            }).ToArray()));
            Assert.Contains("=== TeamSchedulePage (TeamSchedulePage)  stack: SchedulePage > TeamSchedulePage", screen);
            Assert.Contains("Cedar Valley Hawks @ Riverbend High School", screen);
        }

        [Fact]
        public void SyncCalendarGivesTheTeamsCalendarAddress()
        {
            var screen = Phone.Last(Run(AsFan, ToVarsityFootball.Concat(new[] { "tap \"Sync calendar\"", "tap Game", "tap OK", "show" }).ToArray()));
            Assert.Contains("=== SyncCalendarInstructionPage", screen);
            // The page shows the team's calendar feed address, with the district, school, sport
            // and team in its query.
            Assert.Contains("Schedules/iCalFeed.aspx?D=6d1f0c3a-8a41-4a52-b3f0-0c1d2e3f4a01&S=1&Sp=1&Tm=1", screen);
        }

        [Fact]
        public void AStudentsGameShowsItsBusTimesAndAGameWithoutThemStillOpens()
        {
            // Opens event row 1, goes back, then opens row 3. The output therefore holds two game
            // details.
            var output = Run(AsParent, "row StudentListView 0", "row Next5EventsList 1", "back", "row Next5EventsList 3", "show");
            // Starts at the row 1 tap, so `senior` holds that game's screens and everything after
            // them.
            var senior = output.Substring(output.IndexOf("> row Next5EventsList 1", StringComparison.Ordinal));
            Assert.Contains("=== GameDetailPage", senior);
            // Limited to the text before the "back", so "Senior night" is taken from the row 1
            // game and not from the later one.
            Assert.Contains("Senior night", senior.Substring(0, senior.IndexOf("> back", StringComparison.Ordinal)));
            var screen = Phone.Last(output);
            Assert.Contains("=== GameDetailPage", screen);
            Assert.Contains("Riverbend High School @ Lakeside Lions", screen);
            // Row 3's game shows its bus departure time.
            Assert.Contains("Bus departure time: 16:30", screen);
        }

        [Fact]
        public void APracticeOfTheHomePageOpensThePracticeDetail()
        {
            // Row 0 of the home page's event list is a practice, so it opens the practice detail
            // rather than a game detail.
            var screen = Phone.Last(Run(AsParent, "row Next5EventsList 0", "show"));
            Assert.Contains("=== PracticeGameDetailPage", screen);
            Assert.Contains("Varsity Football Practice", screen);
            Assert.Contains("Full pads", screen);
        }
    }
}
