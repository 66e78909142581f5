/*
 * Drives the app through scripted phone steps as a trainer, coach, athletic director or assistant,
 * and checks the screens it prints for athletes, injuries, treatments, files, forms and
 * performance results. Each test joins login and navigation arrays with Steps and hands the list
 * to phone.Run with a fresh Phone.NewData(). It then asserts either on the whole output or on
 * Phone.Last(output) when the check concerns where the run ends. Several tests run twice: the
 * first run records something and the second, after a new login, expects to find it. Those tests
 * pass only if the records survive from one run to the next. The names, SIDs, grades and emails
 * they expect are those of the seeded data.
 */
using Xunit;

namespace RalriVio.Tests
{
    /// <summary>Athletes and their detail, injuries and treatments, the public treatment mode and performance tracker.</summary>
    [Collection("phone")]
    public class AthleteInjuryTests
    {
        readonly Phone phone;

        public AthleteInjuryTests(Phone phone) => this.phone = phone;

        /// <summary>
        /// Signs in through the school login; the trainer's runs are the ones that reach injuries,
        /// treatments and the health messenger.
        /// </summary>
        static readonly string[] Trainer =
        {
            "tap \"I work at a school\"", "type UserNameEntry trainer@riverbend.example", "type PasswordEntry Trainer#2025", "tap LoginButton",
        };

        static readonly string[] Coach =
        {
            "tap \"I work at a school\"", "type UserNameEntry coach@riverbend.example", "type PasswordEntry Coach#2025", "tap LoginButton",
        };

        /// <summary>
        /// Ends with "answer Cancel", which dismisses the prompt that follows a save so the run can
        /// go on from the athlete's page.
        /// </summary>
        static readonly string[] RecordAShoulderStrain =
        {
            "tap Injuries", "tap \"Add injury\"", "pick SportPicker Football", "pick SurfaceTypePicker Grass", "pick InjuryNaturePicker Acute",
            "pick WhereInjuryOccurredPicker Practice", "type MechanismEntry Landed on a foot", "pick AnatomicalSitePicker Shoulder",
            "tap InjuryTypesButton", "tap Strain", "tap Continue", "tap SaveButton", "answer Cancel",
        };

        /// <summary>
        /// The search needs a school picked first; AnAthleteSearchWithoutASchoolIsRefused shows the
        /// alert when it is left out.
        /// </summary>
        static readonly string[] JordanParker =
        {
            "tap Athlete", "pick SchoolPicker Riverbend High School", "type AthleteNameOrSIDEntry Parker", "tap SearchButton",
        };

        /// <summary>
        /// Joins the step arrays in the order given, so each part starts on the screen where the
        /// part before it left off.
        /// </summary>
        static string[] Steps(params string[][] parts) => parts.SelectMany(p => p).ToArray();

        [Fact]
        public void TheTrainerFindsAnAthleteByNameAndSeesTheInjuriesTab()
        {
            // The first run stops on the result list, and the second opens row 0 from the same
            // search to reach the athlete's detail.
            var output = phone.Run(Phone.NewData(), Steps(Trainer, JordanParker, new[] { "show" }));
            var results = Phone.Last(output);
            Assert.Contains("=== AthleteSearchResultPage", results);
            Assert.Contains("Jordan Parker | Riverbend High School | 100234", results);

            output = phone.Run(Phone.NewData(), Steps(Trainer, JordanParker, new[] { "row 0", "tap Injuries", "show" }));
            var detail = Phone.Last(output);
            Assert.Contains("=== NewStudentOverviewPage", detail);
            Assert.Contains("SID: 100234", detail);
            Assert.Contains("Active injuries", detail);
            // Matches any title followed by the sport and two numbers, so the check does not
            // depend on the injury's date or counts.
            Assert.Matches(@"tap-area "".* \| Football \| \d+ \| \d+ \| TREATMENTS \| FILES""", detail);
            // The seeded ankle injury is recorded in the basic version: titled by its site and side all the same.
            Assert.Contains("tap-area \"Ankle,Left | ", detail);
        }

        [Fact]
        public void TheMainPagesAddInjuryAndAddTreatmentFindTheAthleteAndRecordThem()
        {
            // The "?" steps address an element that has no name, the same way "tap ?1" is used
            // further down for the nameless delete icon.
            string[] jordan = { "pick SchoolPicker Riverbend High School", "type ? Jordan", "tap \"Jordan Parker\"" };
            // One run records an injury from the main page's button and then adds a treatment for
            // it, which is why the treatment step picks the injury as "Wrist,Bilateral", the site
            // and side chosen just before.
            var output = phone.Run(Phone.NewData(), Steps(Trainer, new[] { "tap AddInjuryButton" }, jordan, new[]
            {
                "pick SportPicker Football", "pick SurfaceTypePicker Grass", "pick InjuryNaturePicker Acute", "pick WhereInjuryOccurredPicker Game",
                "type MechanismEntry Tackled", "pick AnatomicalSitePicker Wrist", "tap InjuryTypesButton", "tap Sprain", "tap Continue",
                "tap OptionalFieldsSwitch", "tap BodySidesButton", "tap Bilateral", "tap Continue", "tap SaveButton", "back", "answer Cancel", "tap AddTreatmentButton",
            }, jordan, new[] { "pick SportPicker Football", "pick InjuryPicker Wrist,Bilateral", "type CurrentAssessmentEditor Grip weak", "tap SaveButton" }));
            // A found athlete's row reads name, SID, a dash and grade; the dash appears where the
            // detail search shows the school.
            Assert.Contains("tap-area \"Jordan Parker | 100234 | - | 10th\"", output);
            Assert.Contains("=== EMRNewInjuryPage", output);
            Assert.Contains("alert: \"Saved successful\"", Phone.Last(output));
        }

        [Fact]
        public void TheCoachFindsAnAthleteBySidAndATeamsAthletesAndANameOfNobodyFindsNone()
        {
            // A single run does three searches: by SID, then with the name cleared and a team
            // picked, then by a name that matches no one, going back between them.
            var output = phone.Run(Phone.NewData(), Steps(Coach, new[]
            {
                "tap Athlete", "type AthleteNameOrSIDEntry 100234", "tap SearchButton", "show", "back", "type AthleteNameOrSIDEntry",
                "pick SportPicker Football", "pick LevelPicker Varsity", "pick TeamPicker Varsity Football", "tap SearchButton", "show", "back",
                "type AthleteNameOrSIDEntry Nobody", "tap SearchButton", "show",
            }));
            // The plain output is searched for each result count, because the later searches
            // replace the earlier result pages.
            Assert.Contains("1 Result found", output);
            Assert.Contains("[0] Jordan Parker | Riverbend High School | 100234 | 10th", output);
            Assert.Contains("2 Results found", output);
            Assert.Contains("[0] Sam Lee | Riverbend High School | 100891 | 11th", output);
            Assert.Contains("label \"No result found\"", Phone.Last(output));
        }

        [Fact]
        public void ANewHealthChatFindsItsStudentByNameAndRefusesAnEmptySearch()
        {
            // The first SEARCH has no text, so "answer OK" dismisses the alert before the surname
            // is typed and the search is tried again.
            var output = phone.Run(Phone.NewData(), Steps(Trainer, new[] { "tap \"Health messenger\"", "tap NewChatButton", "tap SEARCH", "answer OK", "type ? Gomez", "tap SEARCH", "show", "row 0" }));
            Assert.Contains("alert: \"Please enter at least", output);
            Assert.Contains("[0] Riley Gomez | DOB: 05/20/2010 | 100777 | 9th | Riverbend High School", output);
            Assert.Contains("=== AttachInjuryPage", Phone.Last(output));
        }

        [Fact]
        public void TheChosenSchoolYearIsSearchedAndKeptAsTheUsersDefault()
        {
            // Signs in as the athletic director, runs any extra steps, then searches Riverbend for
            // Parker so that the year label appears on the result screen.
            string[] Director(params string[] steps) => Steps(new[]
            {
                "tap \"I work at a school\"", "type UserNameEntry ad@riverbend.example", "type PasswordEntry Director#2025", "tap LoginButton", "tap Athlete",
            }, steps, new[] { "pick SchoolPicker Riverbend High School", "type AthleteNameOrSIDEntry Parker", "tap SearchButton", "show" });
            // This is one past the school year that Store.Load moves the seasons to, since month 8
            // or later counts as the new school year. In month 9 of year Y it gives Y+1, so the
            // label reads "Y+1-Y+2".
            var next = DateTime.Today.Month >= 8 ? DateTime.Today.Year + 1 : DateTime.Today.Year;
            var future = $"label \"{next}-{next + 1}\"";
            Assert.Contains(future, Phone.Last(phone.Run(Phone.NewData(), Director($"tap {next}-{next + 1}"))));
            // The second run taps no year, so it passes only if the year chosen in the first run
            // was kept for this user.
            Assert.Contains(future, Phone.Last(phone.Run(Phone.NewData(), Director())));
        }

        [Fact]
        public void TheStudentDetailShowsTheProfileAndTheForms()
        {
            var output = phone.Run(Phone.NewData(), Steps(Coach, new[] { "tap Athlete", "type AthleteNameOrSIDEntry Parker", "tap SearchButton", "row 0", "show", "tap Forms", "show" }));
            Assert.Contains("label \"parent@family.example\" [tap]", output);
            // The "\n  " between labels checks that these labels follow one another on the
            // profile, not just that each appears somewhere.
            Assert.Contains("label \"Football\"\n  label \"Eligible\"", output);
            Assert.Contains("label \"Asthma\"\n  label \"Medications:\"\n  label \"Albuterol inhaler\"", output);
            var forms = Phone.Last(output);
            Assert.Contains("label \"REQUIRED FORMS\"", forms);
            Assert.Contains("[0] PRE-PARTICIPATION PHYSICAL", forms);
            Assert.Contains("[0] EMERGENCY CONTACT FORM | checkbox=off", forms);
            // Cedar Valley's forms belong to another district, so the forms tab must leave them
            // out.
            Assert.DoesNotContain("CEDAR VALLEY", forms);
        }

        [Fact]
        public void TheFlaggedOnlySearchFindsTheAthleteWithAWarningNote()
        {
            // The first "show" captures the home screen before the search; the assertions look
            // only at the last screen.
            var output = phone.Run(Phone.NewData(), Steps(Coach, new[]
            {
                "show", "tap Athlete", "pick SchoolPicker Riverbend High School", "tap \"Flagged students only\"", "tap SearchButton", "show",
            }));
            var results = Phone.Last(output);
            Assert.Contains("label \"1 Result found\"", results);
            Assert.Contains("[0] Jordan Parker | Riverbend High School | 100234", results);
        }

        [Fact]
        public void AConfidentialFileOpensAndDeletesOnlyForAUserAllowedConfidentialForms()
        {
            // Signs in with the given account, opens Parker's files and taps the first VIEW on the
            // page, then runs any further steps.
            string[] Files(string email, string password, params string[] more) =>
                new[] { "tap \"I work at a school\"", $"type UserNameEntry {email}", $"type PasswordEntry {password}", "tap LoginButton", "show" }
                    .Concat(JordanParker).Concat(new[] { "row 0", "tap Files", "tap VIEW" }).Concat(more).ToArray();
            // The first VIEW opens the file ending in 871 and "tap VIEW?2" then opens the one
            // ending in 872, which is why 871 is searched in the whole output and 872 in the last
            // screen.
            var coach = phone.Run(Phone.NewData(), Files("coach@riverbend.example", "Coach#2025", "tap VIEW?2"));
            Assert.Contains("[0] Cardiology clearance | VIEW (black_files.png) (delete_icon.png)", coach);
            // The seeded PDF is read (resized to A4) and handed to the viewer; the second row's VIEW opens the second file.
            Assert.Matches(@"\[intent\] android.intent.action.VIEW \S+871\.pdf application/pdf", coach);
            Assert.Matches(@"\[intent\] android.intent.action.VIEW \S+872\.pdf application/pdf", Phone.Last(coach));
            // The assistant's first row has no VIEW or delete icon, so the plain first VIEW
            // belongs to the second row and opens 872.
            var assistant = Phone.Last(phone.Run(Phone.NewData(), Files("assistant@riverbend.example", "Assist#2025")));
            // The "\n" right after the icon name confirms that nothing else follows on that row.
            Assert.Contains("[0] Cardiology clearance (black_files.png)\n", assistant);
            Assert.Contains("[1] Sports physical | VIEW (black_files.png)", assistant);
            Assert.Matches(@"\[intent\] android.intent.action.VIEW \S+872\.pdf application/pdf", assistant);
        }

        [Fact]
        public void AFileUploadedToTheAthleteIsListedAndOpens()
        {
            // The same bytes are written to knee.png and then copied to plan.png, so the gallery
            // step and the files step each get a file of their own.
            var picture = Path.Combine(Phone.NewData(), "knee.png");
            File.WriteAllBytes(picture, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
            var document = Path.Combine(Phone.NewData(), "plan.png");
            File.Copy(picture, document);
            var output = phone.Run(Phone.NewData(), Steps(Coach, new[]
            {
                "tap Athlete", "type AthleteNameOrSIDEntry Sam Lee", "tap SearchButton", "row 0", "tap Files", "tap \"Add a file\"",
                "answer \"Choose from gallery\"", "answer " + picture, "type FileNameEntry Knee xray", "tap UPLOAD", "show", "tap VIEW",
                // The row's delete icon has no name or words: the first such on the page.
                "tap ?1", "answer Yes", "answer OK", "show",
                // A photo picked and left, then a document picked: the document is uploaded.
                "tap \"Add a file\"", "answer \"Choose from gallery\"", "answer " + picture, "back",
                "tap \"Add a file\"", "answer \"Choose from files\"", "answer " + document, "type FileNameEntry Plan", "tap UPLOAD", "tap VIEW",
            }));
            // The form picker lists the district's forms, not another district's.
            Assert.Contains("items: Pre-participation Physical | Concussion Acknowledgement | Emergency Contact Form\n", output);
            // Searched in the whole output because the row is deleted later in the run.
            Assert.Contains("[0] Knee xray | VIEW", output);
            Assert.Matches(@"\[intent\] android.intent.action.VIEW \S+\.jpg image/jpeg", output);
            Assert.Contains("alert: \"File deleted successfully\"", output);
            // After the delete the file list has no rows, and the next step in the output is the
            // new "Add a file" tap.
            Assert.Contains("list ? (0 rows)\n> tap \"Add a file\"", output);
            // Checks the last screen only, so the intent found here is the one for the document
            // uploaded second and not the photo opened earlier.
            Assert.Matches(@"\[intent\] android.intent.action.VIEW \S+\.png image/", Phone.Last(output));
        }

        [Fact]
        public void TheMessagesTabListsTheChatOfARecordedInjuryAndAParticipantsDetailsOpen()
        {
            // The injury recorded for Riley comes with a chat, which the Messages tab lists; the
            // run opens it and then opens its first participant.
            var output = phone.Run(Phone.NewData(), Steps(Trainer, new[] { "tap Athlete", "pick SchoolPicker Riverbend High School", "type AthleteNameOrSIDEntry Riley", "tap SearchButton", "row 0" },
                RecordAShoulderStrain, new[] { "tap Messages", "show", "row ChatHistoryLV 0", "tap ParticipantsButton", "row SportList 0", "show" }));
            Assert.Contains("=== NewStudentOverviewPage", output);
            Assert.Contains("Shoulder | ", output);
            // The chat is titled with the athlete's name followed by the injury's site and type.
            Assert.Contains("[0] Riley Gomez: Shoulder Strain | ", output);
            var details = Phone.Last(output);
            Assert.Contains("=== UserDetailsPage", details);
            Assert.Contains("label \"Assistant Coach\"", details);
            Assert.Contains("label \"assistant@riverbend.example\"", details);
        }

        [Fact]
        public void AnAthleteSearchWithoutASchoolIsRefused()
        {
            // No school is picked, unlike JordanParker, so the search stops with an alert and
            // stays on the search page.
            var output = phone.Run(Phone.NewData(), Steps(Trainer, new[] { "tap Athlete", "type AthleteNameOrSIDEntry Parker", "tap SearchButton" }));
            var screen = Phone.Last(output);
            Assert.Contains("alert: \"Please select school\"", screen);
            Assert.Contains("=== AthleteSearchPage", screen);
        }

        [Fact]
        public void AnInjuryWithoutItsRequiredChoicesIsRefused()
        {
            // Saving an empty injury form lists the missing fields; the assertion is split around
            // the field names in between so that their wording does not matter.
            var output = phone.Run(Phone.NewData(), Steps(Trainer, JordanParker, new[] { "row 0", "tap Injuries", "tap \"Add injury\"", "tap SaveButton" }));
            var screen = Phone.Last(output);
            Assert.Contains("alert: \"The following fields are required: Sport, ", screen);
            Assert.Contains("Anatomical Site, Injury Type", screen);
            Assert.Contains("=== EMRNewInjuryPage", screen);
        }

        [Fact]
        public void TheTrainerAddsATreatmentAndTheTreatmentsTabListsIt()
        {
            // Picks the seeded injury by its title, so this test depends on the seed's injury
            // being named "Rolled left ankle".
            var output = phone.Run(Phone.NewData(), Steps(Trainer, JordanParker, new[]
            {
                "row 0", "tap Treatments", "tap \"Add treatment\"", "pick InjuryPicker Rolled left ankle",
                "type CurrentAssessmentEditor Walking without a limp", "type MedicalNoteEditor Wrapped the ankle", "tap SaveButton",
            }));
            Assert.Contains("alert: \"Saved successful\"", Phone.Last(output));

            // A second run opens the treatments tab to find the one just saved, then taps the
            // seeded treatment to open it for editing.
            output = phone.Run(Phone.NewData(), Steps(Trainer, JordanParker, new[] { "row 0", "tap Treatments", "show", "tap \"Mild swelling\"" }));
            Assert.Contains("=== NewStudentOverviewPage", output);
            Assert.Contains("Walking without a limp | Wrapped the ankle", output);
            // The seeded treatment's modalities and exercise; tapped, it opens.
            Assert.Contains("Ice, Taping | Range of motion | Mild swelling, improving.", output);
            var screen = Phone.Last(output);
            Assert.Contains("=== Modify treatment", screen);
            Assert.Contains("editor CurrentAssessmentEditor = \"Mild swelling, improving.\"", screen);
        }

        /// <summary>A treatment of today (US Central, as the app dates it) whose assessment and notes are empty, as the treatments tab shows it.</summary>
        static string EmptyTreatmentOfToday()
        {
            // Uses the system time-zone id "US/Central", so this works only on a system that knows
            // that id. The "MMM | dd" format gives a three-letter month and a two-digit day,
            // matching the tab's row.
            var today = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "US/Central");
            return $"tap-area \"{today.ToString("MMM | dd", System.Globalization.CultureInfo.InvariantCulture)} | MODALITY: | EXERCISE: | ASSESSMENT: | Notes:\"";
        }

        [Fact]
        public void APublicTreatmentSignedInBySidShowsInTheAthletesTreatments()
        {
            // The SID is entered and then "enter" is sent, so the lookup runs before a sport can
            // be picked; the site and side pickers then fill the treatment.
            var output = phone.Run(Phone.NewData(), Steps(Trainer, new[]
            {
                "tap \"Public treatment\"", "tap \"Use student id number\"", "type SIDEntry 100234", "enter SIDEntry",
                "pick SportPickerSID Football", "pick AnatomicalSitePickerPro Ankle", "pick BodySidePickerPro Left", "tap SignInTreatmentButton",
            }));
            Assert.Contains("Athlete \"Jordan Parker\" found, please select a sport.", output);
            Assert.Contains("alert: \"The treatment has been signed in.\"", Phone.Last(output));

            // The app sends no assessment: the treatment is listed without one.
            output = phone.Run(Phone.NewData(), Steps(Trainer, JordanParker, new[] { "row 0", "tap Treatments", "show" }));
            Assert.Contains(EmptyTreatmentOfToday(), Phone.Last(output));
        }

        [Fact]
        public void APublicTreatmentSignedInByNameAndBirthDateIsSaved()
        {
            // With no SID, the athlete is found from birth date and last name together; Sam Lee is
            // the seeded match for this pair.
            var output = phone.Run(Phone.NewData(), Steps(Trainer, new[]
            {
                "tap \"Public treatment\"", "tap \"Use name and birth date\"", "pick DoBPicker 2008-11-30", "type LastNameEntry Lee",
                "pick SportPickerNameAndDoB Football", "pick AnatomicalSitePickerPro Knee", "pick BodySidePickerPro Right", "tap SignInTreatmentButton",
            }));
            Assert.Contains("Athlete \"Sam Lee\" found, please select a sport.", output);
            Assert.Contains("alert: \"The treatment has been signed in.\"", Phone.Last(output));

            // Starts from the home screen and searches Sam Lee by name with a school picked, since
            // a name search needs one.
            output = phone.Run(Phone.NewData(), Steps(Trainer, new[]
            {
                "show", "tap Athlete", "pick SchoolPicker Riverbend High School", "type AthleteNameOrSIDEntry Sam Lee", "tap SearchButton", "row 0", "tap Treatments", "show",
            }));
            Assert.Contains(EmptyTreatmentOfToday(), Phone.Last(output));
        }

        [Fact]
        public void AnEmptyPublicTreatmentSidFindsNobodyAndSavingAsksForASport()
        {
            // "enter" on an empty SID runs the lookup anyway; the later save then fails because no
            // sport could be picked.
            var output = phone.Run(Phone.NewData(), Steps(Trainer, new[] { "tap \"Public treatment\"", "tap \"Use student id number\"", "enter SIDEntry", "tap SignInTreatmentButton" }));
            var screen = Phone.Last(output);
            Assert.Contains("label \"Athlete not found please try again\" (AthleteSearchResult)", screen);
            Assert.Contains("alert: \"Sport must be selected\"", screen);
            Assert.Contains("=== PublicTreatmentModeDetailPage", screen);
        }

        [Fact]
        public void APerformanceResultIsSavedAndTheItemsHistoryListsIt()
        {
            // Picks school, sport, level and team before the tracked item, then types Sam Lee's
            // result into his row and saves. "answer OK" and "answer Cancel" dismiss the two
            // prompts after saving.
            var output = phone.Run(Phone.NewData(), Steps(Trainer, new[]
            {
                "tap hamburgermenu.png", "tap \"Performance tracker\"", "pick SchoolPicker Riverbend High School", "pick SportPicker Football",
                "pick LevelPicker Varsity", "pick TeamPicker Varsity Football", "show", "pick TrackedItemPicker Bench Press (lbs)", "tap AddNewEntryButton",
                "type \"Sam Lee\" 215", "tap \"Save data\"", "answer OK", "answer Cancel", "tap ViewHistoryButton", "show",
            }));
            Assert.Contains("items: Pick an item | 40 Yard Dash (sec) | Bench Press (lbs)", output);
            Assert.Contains("alert: \"The data has been saved.\"", output);
            var history = Phone.Last(output);
            Assert.Contains("=== PublicPerformanceTrackerDetailPage", history);
            Assert.Contains("label \"Item: Bench Press (lbs)\"", history);
            Assert.Matches(@"label ""Athlete name""\s+label ""Result""", history);
            // Sam Lee's row must be followed by a dated entry holding 215; the indexes may be any
            // digit.
            Assert.Matches(@"\[\d\] Sam Lee\n\s+\[\d\] \d\d/\d\d/\d{4} \| entry=""215""", history);
        }

        [Fact]
        public void TheAthleteOptionsOwnItemsResultIsSavedAndShownAgain()
        {
            // IndividualOption switches to the athletes' own items. The result is typed on the
            // history page reached through ViewHistoryButton, then saved and listed again.
            var output = phone.Run(Phone.NewData(), Steps(Trainer, new[]
            {
                "show", "tap hamburgermenu.png", "tap \"Performance tracker\"", "tap IndividualOption", "pick SchoolPicker Riverbend High School",
                "pick SportPicker Football", "pick LevelPicker Varsity", "pick TeamPicker Varsity Football", "show", "tap ViewHistoryButton",
                "type \"Sam Lee\" 6:40", "tap \"Save data\"", "answer OK", "answer Cancel", "tap ViewHistoryButton", "show",
            }));
            // The Athlete option's items are the athletes' own, apart from the team's.
            Assert.Contains("items: Pick an item | Mile Run (min)\n", output);
            Assert.Contains("alert: \"The data has been saved.\"", output);
            // The saved result appears in row 1 of the last screen, next to the item label checked
            // below.
            Assert.Contains("[1] Sam Lee | entry=\"6:40\"", Phone.Last(output));
            Assert.Contains("label \"Item: Mile Run (min)\"", Phone.Last(output));
        }

        [Fact]
        public void APublicTreatmentSidThatMatchesNobodyIsRefused()
        {
            // A SID that matches nobody leaves the sport picker empty and disabled, so the save
            // cannot get any further.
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
