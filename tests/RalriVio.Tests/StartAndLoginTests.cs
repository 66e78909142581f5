using Xunit;

namespace RalriVio.Tests
{
    /// <summary>The start and logging in, through the host and the backend stand-in.</summary>
    [Collection("phone")]
    public class StartAndLoginTests
    {
        /// <summary>
        /// The collection fixture, shared with the other "phone" test classes.
        /// </summary>
        readonly Phone phone;

        public StartAndLoginTests(Phone phone) => this.phone = phone;

        [Fact]
        public void ANewInstallStartsOnTheEntryPage()
        {
            var output = phone.Run(Phone.NewData(), "show");
            // StartsWith fits because Last returns text from the final command's echo, so the page
            // header follows right after it.
            Assert.StartsWith("> show\n=== EntryPage", Phone.Last(output));
            // Checked against the whole output rather than the last screen.
            Assert.Contains("I work at a school", output);
        }

        [Fact]
        public void ACoachLogsInToTheHomePageAndTheSessionIsKept()
        {
            var data = Phone.NewData();
            var output = phone.Run(data, "tap \"I work at a school\"", "type UserNameEntry coach@riverbend.example",
                "type PasswordEntry Coach#2025", "tap LoginButton", "show");
            var home = Phone.Last(output);
            Assert.Contains("=== MainPage", home);
            Assert.Contains("Riverbend High School", home);
            // The athletics home: the sports buttons and the public treatment button.
            Assert.Contains("imagebutton \"schedule_button.png\" (ScheduleButton)", home);
            Assert.Contains("imagebutton \"treatment_button.png\" (PublicTreatmentButton)", home);
            Assert.Contains("imagebutton \"performancebutton.png\" (PerformanceButton)", home);

            // The second run has no login commands, so reaching MainPage shows the first run saved
            // the session in the data folder.
            var again = phone.Run(data, "show");
            Assert.Contains("=== MainPage", Phone.Last(again));
        }

        [Fact]
        public void AFineArtsDirectorLogsInToTheFineArtsHome()
        {
            var output = phone.Run(Phone.NewData(), "tap \"I work at a school\"", "type UserNameEntry band@riverbend.example",
                "type PasswordEntry Band#2025", "tap LoginButton", "pick TimeFramePicker Seven days", "show");
            var home = Phone.Last(output);
            // The button names match the coach's home, so these asserts tell the two homes apart
            // by their images.
            Assert.Contains("imagebutton \"schedule_red.png\" (ScheduleButton)", home);
            Assert.Contains("imagebutton \"attendance_button.png\" (AttendanceButton)", home);
            Assert.Contains("imagebutton \"inventorybutton.png\" (PerformanceButton)", home);
            Assert.DoesNotContain("PublicTreatmentButton", home);
            // The fine arts mode shows an event's title without its level and activity.
            Assert.Contains("[0] Fall Marching Contest @ Riverbend High School | ", home);
        }

        [Fact]
        public void AParentLogsInToTheirStudents()
        {
            var output = phone.Run(Phone.NewData(), "tap \"I dont work at a school\"", "tap \"I am a parent\"", "tap Continue",
                "type UserNameEntry parent@family.example", "type PasswordEntry Parent#2025", "tap LoginButton", "show");
            var home = Phone.Last(output);
            // A parent lands on HomePage, not MainPage, and it lists both students.
            Assert.Contains("=== HomePage", home);
            Assert.Contains("Jordan Parker", home);
            Assert.Contains("Avery Parker", home);
        }

        [Fact]
        public void AWrongPasswordShowsTheServersMessageAndTheEmptyEmailTheAppsOwn()
        {
            var output = phone.Run(Phone.NewData(), "tap \"I work at a school\"", "type UserNameEntry coach@riverbend.example",
                "type PasswordEntry wrong", "tap LoginButton", "show");
            var screen = Phone.Last(output);
            Assert.Contains("=== LoginPage", screen);
            // The text comes from the server's reply, not from the app.
            Assert.Contains("The user name or password is incorrect.", screen);

            // Without a show, the last screen is the one tap LoginButton printed, holding both the
            // alert and the still-open LoginPage.
            var empty = phone.Run(Phone.NewData(), "tap \"I work at a school\"", "tap LoginButton");
            Assert.Contains("alert: \"Please enter email and password\"", Phone.Last(empty));
            Assert.Contains("=== LoginPage", Phone.Last(empty));
        }
    }
}
