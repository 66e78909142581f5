using Xunit;

namespace RalriVio.Tests
{
    /// <summary>Athletes and their detail (issue 14), injuries and treatments (issue 15), the public treatment mode (issue 16).</summary>
    [Collection("phone")]
    public class AthleteInjuryTests
    {
        readonly Phone phone;

        public AthleteInjuryTests(Phone phone) => this.phone = phone;

        static readonly string[] Trainer =
        {
            "tap \"I work at a school\"", "type UserNameEntry trainer@riverbend.example", "type PasswordEntry Trainer#2025", "tap LoginButton",
        };

        static readonly string[] JordanParker =
        {
            "tap Athlete", "pick SchoolPicker Riverbend High School", "type AthleteNameOrSIDEntry Parker", "tap SearchButton",
        };

        static string[] Steps(params string[][] parts) => parts.SelectMany(p => p).ToArray();

        [Fact]
        public void TheTrainerFindsAnAthleteByNameAndSeesTheInjuriesTab()
        {
            var output = phone.Run(Phone.NewData(), Steps(Trainer, JordanParker, new[] { "show" }));
            var results = Phone.Last(output);
            Assert.Contains("=== AthleteSearchResultPage", results);
            Assert.Contains("Jordan Parker | Riverbend High School | 100234", results);

            output = phone.Run(Phone.NewData(), Steps(Trainer, JordanParker, new[] { "row 0", "tap Injuries", "show" }));
            var detail = Phone.Last(output);
            Assert.Contains("=== NewStudentOverviewPage", detail);
            Assert.Contains("SID: 100234", detail);
            Assert.Contains("Active injuries", detail);
            Assert.Matches(@"tap-area "".* \| Football \| \d+ \| \d+ \| TREATMENTS \| FILES""", detail);
        }

        [Fact]
        public void AnAthleteSearchWithoutASchoolIsRefused()
        {
            var output = phone.Run(Phone.NewData(), Steps(Trainer, new[] { "tap Athlete", "type AthleteNameOrSIDEntry Parker", "tap SearchButton" }));
            var screen = Phone.Last(output);
            Assert.Contains("alert: \"Please select school\"", screen);
            Assert.Contains("=== AthleteSearchPage", screen);
        }

        [Fact]
        public void TheTrainerRecordsAnInjuryAndItShowsInTheAthletesInjuries()
        {
            var output = phone.Run(Phone.NewData(), Steps(Trainer, JordanParker, new[]
            {
                "row 0", "tap Injuries", "tap \"Add injury\"",
                "pick SportPicker Football", "pick SurfaceTypePicker Grass", "pick InjuryNaturePicker Acute",
                "pick WhereInjuryOccurredPicker Practice", "type MechanismEntry Landed on a foot", "pick AnatomicalSitePicker Shoulder",
                "tap InjuryTypesButton", "tap Strain", "tap Continue", "tap SaveButton", "answer Cancel", "show",
            }));
            var screen = Phone.Last(output);
            Assert.Contains("=== NewStudentOverviewPage", screen);
            Assert.Contains("Shoulder | ", screen);
        }

        [Fact]
        public void AnInjuryWithoutItsRequiredChoicesIsRefused()
        {
            var output = phone.Run(Phone.NewData(), Steps(Trainer, JordanParker, new[] { "row 0", "tap Injuries", "tap \"Add injury\"", "tap SaveButton" }));
            var screen = Phone.Last(output);
            Assert.Contains("alert: \"The following fields are requiredSport, ", screen);
            Assert.Contains("Anatomical Site, Injury Type", screen);
            Assert.Contains("=== EMRNewInjuryPage", screen);
        }

        [Fact]
        public void TheTrainerAddsATreatmentAndTheTreatmentsTabListsIt()
        {
            var output = phone.Run(Phone.NewData(), Steps(Trainer, JordanParker, new[]
            {
                "row 0", "tap Treatments", "tap \"Add treatment\"", "pick InjuryPicker Rolled left ankle",
                "type CurrentAssessmentEditor Walking without a limp", "type MedicalNoteEditor Wrapped the ankle", "tap SaveButton",
            }));
            Assert.Contains("alert: \"Saved successful\"", Phone.Last(output));

            output = phone.Run(Phone.NewData(), Steps(Trainer, JordanParker, new[] { "row 0", "tap Treatments", "show" }));
            var screen = Phone.Last(output);
            Assert.Contains("=== NewStudentOverviewPage", screen);
            Assert.Contains("Walking without a limp | Wrapped the ankle", screen);
        }

        [Fact]
        public void APublicTreatmentSignedInBySidShowsInTheAthletesTreatments()
        {
            var output = phone.Run(Phone.NewData(), Steps(Trainer, new[]
            {
                "tap \"Public treatment\"", "tap \"Use student id number\"", "type SIDEntry 100234", "enter SIDEntry",
                "pick SportPickerSID Football", "pick AnatomicalSitePickerPro Ankle", "pick BodySidePickerPro Left", "tap SignInTreatmentButton",
            }));
            Assert.Contains("Athlete \"Jordan Parker\" Found please select sport", output);
            Assert.Contains("alert: \"Sign in treatment success\"", Phone.Last(output));

            output = phone.Run(Phone.NewData(), Steps(Trainer, JordanParker, new[] { "row 0", "tap Treatments", "show" }));
            Assert.Contains("Notes: | Signed in through public treatment mode", Phone.Last(output));
        }

        [Fact]
        public void APublicTreatmentSidThatMatchesNobodyIsRefused()
        {
            var output = phone.Run(Phone.NewData(), Steps(Trainer, new[]
            {
                "tap \"Public treatment\"", "tap \"Use student id number\"", "type SIDEntry 999999", "enter SIDEntry",
            }));
            var screen = Phone.Last(output);
            Assert.Contains("label \"Athlete not found please try again\" (AthleteSearchResult)", screen);
            Assert.Contains("picker SportPickerSID = \"\" (Sport)  items:  [disabled]", screen);
        }
    }
}
