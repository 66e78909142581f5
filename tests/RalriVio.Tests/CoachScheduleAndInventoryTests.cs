using Xunit;

namespace RalriVio.Tests
{
    /// <summary>
    /// The coach's schedules and events (issue 12), attendance and equipment (issue 13), through the
    /// host and the backend stand-in, logged in as the seeded coach.
    /// </summary>
    [Collection("phone")]
    public class CoachScheduleAndInventoryTests
    {
        static readonly string[] Login =
        {
            "tap \"I work at a school\"", "type UserNameEntry coach@riverbend.example", "type PasswordEntry Coach#2025",
            "tap LoginButton", "show",
        };

        static readonly string[] SearchVarsityFootball =
        {
            "tap Schedules", "pick SchoolPicker Riverbend High School", "pick SportPicker Football",
            "pick LevelPicker Varsity", "tap SearchButton", "show",
        };

        readonly Phone phone;

        public CoachScheduleAndInventoryTests(Phone phone) => this.phone = phone;

        string Coach(params string[] commands) => phone.Run(Phone.NewData(), Login.Concat(commands).ToArray());

        [Fact]
        public void TheMenuOpensTheScheduleSearchAndItsResultsListTheTeamsGames()
        {
            var output = Coach(SearchVarsityFootball.Append("show").ToArray());
            var results = Phone.Last(output);
            Assert.Contains("=== ScheduleSearchResultPage", results);
            Assert.Contains("3 Result found", results);
            Assert.Contains("Pine Ridge Rams @ Riverbend High School", results);
            Assert.Contains("Riverbend High School @ Lakeside Lions", results);
        }

        [Fact]
        public void AGameOpensItsEventDetail()
        {
            var output = Coach(SearchVarsityFootball.Concat(new[] { "row 0", "show" }).ToArray());
            var detail = Phone.Last(output);
            Assert.Contains("=== EditEventPage", detail);
            Assert.Contains("label \"Pine Ridge Rams @ Riverbend High School", detail);
            Assert.Contains("picker VenuePicker = \"Otter Stadium\"", detail);
            Assert.Contains("time StartTimePicker = 19:00", detail);
        }

        [Fact]
        public void AnEditedEventIsSavedAndReadBackFromTheServer()
        {
            var output = Coach(SearchVarsityFootball.Concat(new[]
            {
                "row 0", "show", "pick ActionPicker Edit Event", "show", "type DetailsEditor Bring white jerseys", "tap SaveButton",
                "show", "answer OK", "show", "row 0", "show",
            }).ToArray());
            Assert.Contains("alert: \"Update success\"", output);
            var again = Phone.Last(output);
            Assert.Contains("=== EditEventPage", again);
            Assert.Contains("editor DetailsEditor = \"Bring white jerseys\"", again);
        }

        [Fact]
        public void AnEndBeforeTheStartMovesTheStartBack()
        {
            var output = Coach(SearchVarsityFootball.Concat(new[]
            {
                "row 0", "show", "pick ActionPicker Edit Event", "show", "pick EndTimePicker 17:30", "show",
            }).ToArray());
            var page = Phone.Last(output);
            Assert.Contains("time StartTimePicker = 17:30", page);
            Assert.Contains("time EndTimePicker = 17:30", page);
        }

        [Fact]
        public void AttendanceIsSavedAndTheSavedMarksShowWhenReopened()
        {
            var output = Coach("tap AttendanceButton", "pick SchoolPicker Riverbend High School", "pick SportPicker_MS Football",
                "pick LevelPicker Varsity", "show", "tap TakeAttendanceButton", "show", "tap TakeAttendanceButton", "show",
                "tap AllPresentCheckBox", "tap ExcusedCheckBox", "tap SaveButton", "show", "answer OK", "show", "tap TakeAttendanceButton", "show");
            Assert.Contains("alert: \"Data saved\"", output);
            var saved = Phone.Last(output);
            Assert.Contains("=== TakeAttendancePage", saved);
            Assert.Contains("button \"Edit\" (EditButton)", saved);
            Assert.Contains("checkbox ExcusedCheckBox = on [disabled]", saved);
            Assert.Contains("Parker Jordan", saved);
        }

        [Fact]
        public void AnInstrumentIsCheckedOutToAStudent()
        {
            var output = Coach("tap PerformanceButton", "tap Instruments", "pick SchoolPicker Riverbend High School",
                "pick SportActivityPicker Band", "show", "row 0", "show", "tap Check Out", "type SearchEntry May", "show", "row 0",
                "show", "tap CheckInOutButton", "show", "answer OK", "show");
            Assert.Contains("[0] Trumpet | Riverbend High School - Instrument", output);
            Assert.Contains("alert: \"Equipment is checked out!\"", output);
            var list = Phone.Last(output);
            Assert.Contains("=== InventoryListPage", list);
            Assert.Contains("Serial # TR-114 | Trumpet | Instrument | NOT AVAILABLE", list);
        }
    }
}
