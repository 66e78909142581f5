/*
 * Each test logs in as the coach or the band director, then runs a script of UI commands (tap,
 * pick, type, row, back, answer, show) on the shared Phone fixture and asserts on the text the run
 * returns. Every helper call passes a new Phone.NewData value, so an edit made in one run is read
 * back only within that same script. Phone.Last takes the final screen dump from that text, and
 * the earlier dumps stay in the full output for checks of intermediate screens. Tests that need
 * the parent's login or a notification call phone.Run directly with their own command list.
 */
using Xunit;

namespace RalriVio.Tests
{
    /// <summary>
    /// The coach's schedules and events, attendance and equipment, through the
    /// host and the backend stand-in, logged in as the seeded coach (athletics mode) or the band's
    /// fine arts director (fine arts mode).
    /// </summary>
    [Collection("phone")]
    public class CoachScheduleAndInventoryTests
    {
        /// <summary>
        /// Takes the school-staff path, fills both login entries and ends with show, so every coach
        /// run's output starts with the page reached after login.
        /// </summary>
        static readonly string[] Login =
        {
            "tap \"I work at a school\"", "type UserNameEntry coach@riverbend.example", "type PasswordEntry Coach#2025",
            "tap LoginButton", "show",
        };

        static readonly string[] BandLogin =
        {
            "tap \"I work at a school\"", "type UserNameEntry band@riverbend.example", "type PasswordEntry Band#2025",
            "tap LoginButton", "show",
        };

        /// <summary>
        /// Ends on the search result page with a show, so the steps that follow can open a game or
        /// event with "row N".
        /// </summary>
        static readonly string[] SearchBand =
        {
            "tap Schedules", "pick SchoolPicker Riverbend High School", "pick SportPicker Band",
            "pick LevelPicker Varsity", "tap SearchButton", "show",
        };

        static readonly string[] SearchVarsityFootball =
        {
            "tap Schedules", "pick SchoolPicker Riverbend High School", "pick SportPicker Football",
            "pick LevelPicker Varsity", "tap SearchButton", "show",
        };

        /// <summary>
        /// Given by xUnit through the constructor; the "phone" collection makes its test classes
        /// run one at a time and share this fixture.
        /// </summary>
        readonly Phone phone;

        public CoachScheduleAndInventoryTests(Phone phone) => this.phone = phone;

        /// <summary>
        /// The login runs first and the caller's commands follow in the order given.
        /// </summary>
        string Coach(params string[] commands) => phone.Run(Phone.NewData(), Login.Concat(commands).ToArray());

        string Band(params string[] commands) => phone.Run(Phone.NewData(), BandLogin.Concat(commands).ToArray());

        [Fact]
        public void TheMenuOpensTheScheduleSearchAndItsResultsListTheTeamsGames()
        {
            // The search script already ends with show; the extra show makes the result page the
            // last dump even if that first dump changes.
            var output = Coach(SearchVarsityFootball.Append("show").ToArray());
            var results = Phone.Last(output);
            Assert.Contains("=== ScheduleSearchResultPage", results);
            Assert.Contains("3 Result found", results);
            // Each row: month, day and day name of the start, the whole title, status, times and sport.
            var start = DateTime.Today.AddDays(-5);
            // MMM follows the current culture, while Day prints without padding, so a start on the
            // 3rd shows as "| 3 |", not "| 03 |"; the start is five days before today.
            Assert.Contains($"[0] {start.ToString("MMM").ToUpper()} | {start.Day} | ", results);
            Assert.Contains("| Pine Ridge Rams @ Riverbend High School (Varsity Football) | Game | 07:00 PM - 09:30 PM | Football | Otter Stadium", results);
            Assert.Contains("| Riverbend High School @ Lakeside Lions (Varsity Football) | Postponed | 07:30 PM - 10:00 PM | Football | Hawk Field", results);
            // The type icon, tinted in the row's type colour.
            Assert.Contains("| Otter Stadium | Details (red_icon.png)", results);

            // Other districts: a state picked again after All lists its districts again.
            output = Coach("tap Schedules", "pick DistrictTabPicker Other districts", "pick StatePicker TX", "pick StatePicker All", "pick StatePicker TX", "show");
            Assert.Contains("picker DistrictPicker = \"All\" (District)  items: All | Riverbend ISD | Cedar Valley ISD\n", Phone.Last(output));
        }

        [Fact]
        public void AnEditedEventIsSavedAndReadBackFromTheServer()
        {
            // Opens the first band event, edits its details, saves and dismisses the alert, then
            // opens row 0 again so the page is loaded again after the save.
            var output = Band(SearchBand.Concat(new[]
            {
                "row 0", "show", "pick ActionPicker Edit Event", "show", "type DetailsEditor Bring the plumes", "tap SaveButton",
                "show", "answer OK", "show", "row 0", "show",
            }).ToArray());
            Assert.Contains("alert: \"Updated successfully.\"", output);
            var again = Phone.Last(output);
            Assert.Contains("=== EditEventPage", again);
            Assert.Contains("editor DetailsEditor = \"Bring the plumes\"", again);
        }

        [Fact]
        public void AnEditedGameIsSavedInTheSportsEditorAndReadBackFromTheServer()
        {
            // After the save, "answer OK" dismisses the success alert and "answer Cancel" answers
            // the prompt that follows it before the game is opened again.
            var output = Coach(SearchVarsityFootball.Concat(new[]
            {
                // A location changed and left unsaved is not kept.
                "row 0", "pick ActionPicker Edit game", "pick LocationPicker Away", "back",
                "row 0", "show", "pick ActionPicker Edit game", "type SpecialNotesEditor Bring white jerseys", "tap TelevisedSwitch", "tap Travel",
                "pick BusReturnTimePicker 22:15", "tap SaveButton", "show", "answer OK", "answer Cancel", "row 0", "tap Travel", "show",
            }).ToArray());
            Assert.DoesNotContain("\n! ", output); // no command threw (the Travel header's tap)
            Assert.Contains("alert: \"Updated successfully.\"", output);
            var again = Phone.Last(output);
            Assert.Contains("=== ScheduleDetailPage", again);
            Assert.Contains("editor SpecialNotesEditor = \"Bring white jerseys\"", again);
            Assert.Contains("switch TelevisedSwitch = on", again);
            // Home is still shown after the real save, so the earlier Away pick, left with back,
            // was never sent.
            Assert.Contains("picker LocationPicker = \"Home\"", again);
            // A game with a bus time keeps its start and end time pickers.
            Assert.Contains("time StartTimePicker = 19:00", again);
            // StartTimePicker still reads 19:00 here, so setting a bus return time changes neither
            // the start nor the end picker.
            Assert.Contains("time BusReturnTimePicker = 22:15", again);
        }

        [Fact]
        public void AnEndBeforeTheStartMovesTheStartBack()
        {
            // Picking an end of 08:30 that lies before the event's start pulls the start to 08:30
            // too, so both pickers read the same time.
            var output = Band(SearchBand.Concat(new[]
            {
                "row 0", "show", "pick ActionPicker Edit Event", "show", "pick EndTimePicker 08:30", "show",
            }).ToArray());
            var page = Phone.Last(output);
            Assert.Contains("=== EditEventPage", page);
            Assert.Contains("time StartTimePicker = 08:30", page);
            Assert.Contains("time EndTimePicker = 08:30", page);

            // The game editor keeps the same rule: its start of 19:00 (see the edit test) falls to
            // 17:30 when the end is picked at 17:30.
            var game = Phone.Last(Coach(SearchVarsityFootball.Concat(new[] { "row 0", "pick ActionPicker Edit game", "pick EndTimePicker 17:30", "show" }).ToArray()));
            Assert.Contains("=== ScheduleDetailPage", game);
            Assert.Contains("time StartTimePicker = 17:30", game);
            Assert.Contains("time EndTimePicker = 17:30", game);
        }

        [Fact]
        public void AnEventsAttachmentIsDeletedAndGoneWhenSearchedAgain()
        {
            // After the confirm and the OK, two backs return to the search page, and a new search
            // loads row 0 from the data again.
            var output = Band(SearchBand.Concat(new[]
            {
                "row 0", "show", "tap DeleteAttachmentButton", "answer Confirm", "show", "answer OK", "back", "back", "tap SearchButton", "row 0", "show",
            }).ToArray());
            // The first dump, taken before the delete, must still show the button, so its absence
            // later comes from the delete.
            Assert.Contains("button \"Delete attachment\" (DeleteAttachmentButton)", output);
            Assert.Contains("alert: \"PDF deleted\"", output);
            var again = Phone.Last(output);
            Assert.Contains("=== EditEventPage", again);
            // No text on the reopened page may contain "Attachment", so the button and any
            // attachment label are both gone.
            Assert.DoesNotContain("Attachment", again);
        }

        [Fact]
        public void AttendanceIsSavedAndTheSavedMarksShowWhenReopened()
        {
            // TakeAttendanceButton is tapped twice before the marks are set. AllPresent marks
            // every row present, then ExcusedCheckBox?3 (the third row's box) switches that
            // athlete to excused. The final tap tests that the saved, locked row refuses a change.
            var output = Coach("tap hamburgermenu.png", "tap \"Take attendance\"", "pick SchoolPicker Riverbend High School", "pick SportPicker_MS Football",
                "pick LevelPicker Varsity", "show", "tap TakeAttendanceButton", "show", "tap TakeAttendanceButton", "show",
                "tap AllPresentCheckBox", "tap ExcusedCheckBox?3", "tap SaveButton", "show", "answer OK", "show", "answer Cancel", "tap TakeAttendanceButton", "show",
                "tap PresentCheckBox?3");
            // The confirmation alert only; the saved marks are checked on the page reopened with
            // TakeAttendanceButton.
            Assert.Contains("alert: \"Data saved\"", output);
            var saved = Phone.Last(output);
            Assert.Contains("=== TakeAttendancePage", saved);
            Assert.Contains("button \"Edit\" (EditButton)", saved);
            // The third row's mark is kept, and its locked box takes no tap.
            Assert.Contains("checkbox PresentCheckBox = on [disabled]\n  checkbox ExcusedCheckBox = off [disabled]\n  checkbox UnexcusedCheckBox = off [disabled]\n  label \"Gomez Riley\"", saved);
            Assert.Contains("checkbox PresentCheckBox = off [disabled]\n  checkbox ExcusedCheckBox = on [disabled]\n  checkbox UnexcusedCheckBox = off [disabled]\n  label \"Parker Jordan\"", saved);
            // Phone reports a tap on a disabled control as this line instead of toggling it.
            Assert.Contains("checkbox PresentCheckBox?3 is disabled", saved);
            Assert.Contains("label \"Parker Jordan\"\n  label \"1\"\n  label \"Male\"", saved);
        }

        [Fact]
        public void AnInstrumentIsCheckedOutAndInAgainAndTheCountsFollow()
        {
            // Checks the first trumpet out to the first match for "May", goes back to see the
            // counts, then returns to row 0, tries row 1 and checks row 0's instrument in again.
            var output = Band("tap PerformanceButton", "tap Instruments", "pick SchoolPicker Riverbend High School",
                "pick SportActivityPicker Band", "show", "row 0", "show", "tap Check Out", "type SearchEntry May", "show", "row 0",
                "show", "tap CheckInOutButton", "show", "answer OK", "show", "answer Cancel", "back", "show",
                "row 0", "show", "row 1", "show", "tap \"Check In\"", "tap CheckInOutButton", "show", "answer OK", "show");
            // Quantity stays at 2 while Available falls from 1 to 0 after the checkout.
            Assert.Contains("[0] Trumpet | Riverbend High School - Instrument | Quantity | 2 | Available | 1", output);
            Assert.Contains("alert: \"Equipment is checked out!\"", output);
            Assert.Contains("[0] Trumpet | Riverbend High School - Instrument | Quantity | 2 | Available | 0", output);
            Assert.Contains("[0] Serial # TR-114 | Trumpet | Instrument | Maya Chen | Check In", output);
            // The trumpet's picture is fetched for its items.
            Assert.Matches(@"TR-114 \| Trumpet .*\(\S*equipment-303\.png\)", output);
            // The piece in repair is not available for checkout: tapping it opens nothing.
            Assert.Contains("> row 1\n=== InventoryListPage", output);
            Assert.Contains("alert: \"Equipment is checked in!\"", output);
            var list = Phone.Last(output);
            Assert.Contains("[0] Serial # TR-114 | Trumpet | Instrument | AVAILABLE | Check Out", list);
            Assert.Contains("[1] Serial # TR-115 | Trumpet | Instrument | NOT AVAILABLE | NOT AVAILABLE FOR CHECKOUT", list);
        }

        [Fact]
        public void AJerseyIsCheckedOutInTheSportsEquipmentTracker()
        {
            // The first "Par" pick is overwritten by "Sam Lee" before the checkout, which draws
            // the invalid-student alert. Typing "Par" again and repicking row 0 is what lets the
            // second checkout go through.
            var output = Coach("tap hamburgermenu.png", "tap Inventory", "tap Uniforms", "pick SchoolPicker Riverbend High School",
                "pick SportActivityPicker Football", "show", "row 0", "tap Check Out", "type SearchEntry Par", "row 0",
                // Another name typed after the pick is not checked out to the picked student.
                "type SearchEntry Sam Lee", "tap CheckInOutButton", "answer OK", "type SearchEntry Par", "row 0",
                "tap CheckInOutButton", "answer OK", "answer Cancel", "show");
            Assert.Contains("alert: \"Please enter a valid school or student\"", output);
            Assert.Contains("picker SportActivityPicker = \"Football\" (Choose Activity)  items: Pick a sport | Football | Volleyball", output);
            Assert.Contains("[0] Football Jersey | Riverbend High School - Uniform | Quantity | 2 | Available | 2", output);
            Assert.Contains("alert: \"Equipment is checked out!\"", output);
            // The last screen lists the jersey against the picked athlete, in the form "Jordan
            // Parker", with an empty vendor.
            Assert.Contains("[0] Size: M | Item #JR-07 | Vendor: | Jordan Parker | Check In", Phone.Last(output));
        }

        [Fact]
        public void EachMenuEntryOpensItsPageAndAboutAndContactGoToTheLauncher()
        {
            // About and Contact us open no page; the launcher lines in the output are checked
            // instead. Public treatment only raises an alert, which "answer OK" dismisses before
            // Home is tapped.
            var output = Coach("pick TimeFramePicker Seven days", "show", "tap hamburgermenu.png", "tap Inventory", "show",
                "tap hamburgermenu.png", "tap \"Take attendance\"", "show", "tap hamburgermenu.png", "tap About",
                "tap hamburgermenu.png", "tap \"Contact us\"", "tap hamburgermenu.png", "tap \"Public treatment\"", "answer OK",
                "tap hamburgermenu.png", "tap Home", "show");
            // The seed dates this game two days from today.
            string Weekday(int days) => DateTime.Today.AddDays(days).ToString("ddd", System.Globalization.CultureInfo.InvariantCulture);
            // Weekday uses the invariant culture, so the day name is English ("Mon", "Tue") on any
            // machine, while the result rows above use the current culture.
            Assert.Contains($"Cedar Valley Hawks @ Riverbend High School (Varsity Football) | {Weekday(2)}", output);
            // The athletics mode lists the sports events only.
            Assert.DoesNotContain("Fall Marching Contest", output);
            Assert.Contains("=== EquipmentTrackerPage", output);
            Assert.Contains("=== SearchRosterPage", output);
            Assert.Contains("[launch] open https://www.coachapp.example/", output);
            Assert.Contains("[launch] open mailto:support@coachapp.example", output);
            // The menu's Public treatment makes the home button's access check.
            Assert.Contains("alert: \"You do not have access to this feature\"", output);
            // The denied check leaves the page unopened.
            Assert.DoesNotContain("=== PublicTreatmentModePage", output);
            Assert.Contains("=== MainPage", Phone.Last(output));
        }

        [Fact]
        public void APracticeOpensThePracticePage()
        {
            // PracticeRadio switches the search to practices before the school, sport and level
            // are picked.
            var output = Coach("tap Schedules", "tap PracticeRadio", "pick SchoolPicker Riverbend High School", "pick SportPicker Football",
                "pick LevelPicker Varsity", "tap SearchButton", "show", "row 0", "show");
            var start = DateTime.Today.AddDays(1);
            Assert.Contains($"[0] {start.ToString("MMM").ToUpper()} | {start.Day} | ", output);
            // A practice row has no status cell between the title and the times, unlike the game
            // rows with "| Game |".
            Assert.Contains("| Varsity Football Practice (Varsity Football) | 03:30 PM - 05:30 PM | Football | Otter Stadium", output);
            var page = Phone.Last(output);
            Assert.Contains("=== PracticePage", page);
            Assert.Contains("editor SpecialNotesEditor = \"Full pads\"", page);
        }

        [Fact]
        public void AGamesAttachmentIsDownloadedFromTheServerAndShownInThePdfViewer()
        {
            // Row 1 is the second game, the one with an attachment; its button opens the PDF
            // viewer on a downloaded copy.
            var output = Coach(SearchVarsityFootball.Concat(new[] { "row 1", "show", "tap OpenAttachmentButton", "show" }).ToArray());
            var viewer = Phone.Last(output);
            Assert.Contains("=== GameAttachment.pdf (PDFViewerPage)", viewer);
            var file = viewer.Substring(viewer.IndexOf("web file://", StringComparison.Ordinal) + "web file://".Length).Split(' ')[0];
            Assert.Contains("Bus leaves 4:30 PM", File.ReadAllText(file));
        }

        [Fact]
        public void AnItineraryItemIsSavedAndShownWhenTheEventIsReopened()
        {
            // The address popup's four unnamed editors are reached as ?1 to ?4 in order (street,
            // city, state, zip). "tap Save" closes the popup, then SaveButton saves the whole
            // event and asks for the confirm.
            var output = Band(SearchBand.Concat(new[]
            {
                "row 0", "show", "pick ActionPicker Edit Event", "tap Itinerary", "tap AddItineraryButton", "pick XrefTimePicker 16:15",
                "type XrefDescriptionEditor Bus leaves the school", "tap \"Add address\"", "type ?1 12 Stadium Way", "type ?2 Lakeside",
                "type ?3 TX", "type ?4 75002", "tap Save", "tap SaveButton", "show", "answer Confirm", "show", "answer OK",
                "show", "row 0", "show", "tap Itinerary", "show",
            }).ToArray());
            Assert.Contains("label \"City\"\n  editor ? = \"Lakeside\"", output);
            Assert.Contains("alert: \"Updated successfully.\"", output);
            var again = Phone.Last(output);
            Assert.Contains("=== EditEventPage", again);
            // The item shows its description, time and an address joined from the four parts with
            // ", ".
            Assert.Contains("label \"Bus leaves the school\"\n  label \"16:15\"\n  label \"12 Stadium Way, Lakeside, TX, 75002\"", again);
        }

        [Fact]
        public void AParentAddedFromTheRosterIsKeptAsAParticipantOfTheGroup()
        {
            var output = Coach("tap Messages", "tap Messages", "tap \"Sent messages\"", "tap \"Varsity Football: team dinner\"", "tap veclipse",
                "tap EditParticipantsImage", "show", "row CheckBoxList 4", "tap \"Add participants\"", "show");
            // A roster row names the parent, with the athlete in parentheses.
            Assert.Contains("[4] Morgan Parker(Jordan Parker)", output);
            Assert.Contains("label \"2 Participants\"", Phone.Last(output));

            // Opens the same thread from the parent's login path with its own new data value and
            // reads the participant list there.
            var parent = Phone.Last(phone.Run(Phone.NewData(), "tap \"I dont work at a school\"", "tap \"I am a parent\"", "tap Continue",
                "type UserNameEntry parent@family.example", "type PasswordEntry Parent#2025", "tap LoginButton", "show", "tap Messages",
                "tap \"Varsity Football: team dinner\"", "tap MoreOptionButton", "tap View", "show"));
            Assert.Contains("label \"2 Participants\" (ParticipantLabel)", parent);
            Assert.Contains("label \"Sam Lee\"\n  label \"Jordan Parker\"", parent);
        }

        [Fact]
        public void AGameAlertOpensItsAttachmentInThePdfViewer()
        {
            var data = Phone.NewData();
            // The notify command delivers a JSON notification payload while the app runs; the page
            // it opens names the game with that record id.
            var output = phone.Run(data, Login.Concat(new[]
            {
                "notify {\"TypeID\":\"2\",\"NotificationId\":\"0\",\"RecordID\":\"b0000000-0000-4000-8000-000000009001\",\"HistoryID\":\"0\",\"Title\":\"Game edited\"}",
                "show", "tap GameAttachmentButton", "show",
            }).ToArray());
            Assert.Contains("label \"Cedar Valley Hawks @ Riverbend High School (Varsity Football)\"", output);
            var viewer = Phone.Last(output);
            // The notification path uses its own viewer page but must show the same downloaded
            // file as the schedule path.
            Assert.Contains("=== GameAttachment.pdf (GameAttachmentPDFViewer)", viewer);
            var file = viewer.Substring(viewer.IndexOf("web file://", StringComparison.Ordinal) + "web file://".Length).Split(' ')[0];
            Assert.Contains("Bus leaves 4:30 PM", File.ReadAllText(file));
        }
    }
}
