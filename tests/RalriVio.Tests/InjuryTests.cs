/*
 * These tests log in as the trainer, search the athlete by "Parker", open his injuries tab and
 * then run extra UI commands on the shared Phone fixture, asserting on the text dump that comes
 * back. The basic-version tests reuse that script with its login strings replaced by the
 * director's. NewInjury fills the required injury fields, puts the caller's extra steps before
 * SaveButton, cancels the prompt that follows and taps the site to reach the new injury's
 * overview. One test keeps a live host open for the trainer's chat while separate coach runs
 * attach an athlete and then an injury to a general chat.
 */
using Xunit;

namespace RalriVio.Tests
{
    /// <summary>The trainer's injury overview (EMR pages): notes, treatments, special tests, files, closing.</summary>
    [Collection("phone")]
    public class InjuryTests
    {
        readonly Phone phone;

        public InjuryTests(Phone phone) => this.phone = phone;

        /// <summary>
        /// Ends on the injuries tab without a show, so callers continue there; the first five
        /// commands are the login alone, ending with its show.
        /// </summary>
        static readonly string[] JordansInjuries =
        {
            "tap \"I work at a school\"", "type UserNameEntry trainer@riverbend.example", "type PasswordEntry Trainer#2025", "tap LoginButton", "show",
            "tap Athlete", "pick SchoolPicker Riverbend High School", "type AthleteNameOrSIDEntry Parker", "tap SearchButton", "show", "row 0", "tap Injuries",
        };

        static string[] Steps(params string[] steps) => JordansInjuries.Concat(steps).ToArray();

        /// <summary>Records an injury at the site, with the required choices.</summary>
        static string[] NewInjury(string site, params string[] more) => new[]
        {
            "tap \"Add injury\"", "pick SportPicker Football", "pick SurfaceTypePicker Grass", "pick InjuryNaturePicker Acute",
            "pick WhereInjuryOccurredPicker Practice", "type MechanismEntry Fell", $"pick AnatomicalSitePicker {site}",
            "tap InjuryTypesButton", "tap Strain", "tap Continue",
        }.Concat(more).Concat(new[] { "tap SaveButton", "answer Cancel", $"tap {site}" }).ToArray();

        [Fact]
        public void ANoteAddedOnTheOverviewIsListedAndEdited()
        {
            // The second Save, after row 0 is opened again, must replace the note rather than add
            // one.
            var output = phone.Run(Phone.NewData(), Steps("tap Hamstring", "tap AddNoteButton", "pick NoteTypePicker Medical note",
                "type NoteEditor Ice twice a day", "tap Save", "row MedicalNotesList 0", "type NoteEditor Ice three times a day", "tap Save",
                "row MedicalNotesList 0"));
            // The list stays at one row after the edit.
            Assert.Contains("list MedicalNotesList (1 rows)", output);
            Assert.Contains("editor NoteEditor = \"Ice three times a day\"", Phone.Last(output));
        }

        [Fact]
        public void TheEmrFormKeepsEachMultipleChoiceAndModifyShowsThem()
        {
            // OptionalFieldsSwitch reveals the body side, referral and note fields. The final
            // ModifyButton reopens the saved form so each choice is read back from the injury.
            var output = phone.Run(Phone.NewData(), Steps(NewInjury("Ankle", "tap OptionalFieldsSwitch", "tap BodySidesButton", "tap Right", "tap Continue",
                "tap ReferredToButton", "tap Neurologist", "tap Continue", "type MedicalNoteEditor Taped before practice")).Append("tap ModifyButton").ToArray());
            // The note typed on the form comes back as the overview's only medical note.
            Assert.Contains("list MedicalNotesList (1 rows)\n    [0] Taped before practice", output);
            var screen = Phone.Last(output);
            Assert.Contains("=== EMRNewInjuryPage", screen);
            // Each choice button shows its picked value as its caption.
            Assert.Contains("button \"Strain\" (InjuryTypesButton)", screen);
            Assert.Contains("button \"Right\" (BodySidesButton)", screen);
            Assert.Contains("button \"Neurologist\" (ReferredToButton)", screen);
        }

        [Fact]
        public void ANoteAndACoachNoteAddedOnEitherOverviewAreListed()
        {
            string[] notes = { "tap AddNoteButton", "pick NoteTypePicker Medical note", "type NoteEditor Rest two days", "tap Save",
                "tap AddNoteButton", "pick NoteTypePicker Coach note", "type NoteEditor No contact drills", "tap Save", "show" };
            // Only the two login strings contain the replaced text, so the athlete search and tab
            // steps stay unchanged for the director.
            var director = JordansInjuries.Select(s => s.Replace("trainer@", "ad@").Replace("Trainer#2025", "Director#2025"));
            var basic = Phone.Last(phone.Run(Phone.NewData(), director.Append("tap \"Ankle,Left |\"").Concat(notes).ToArray()));
            Assert.Contains("=== NewStudentOverviewPage", basic);
            // Either overview is headed by the injury's site and side, as the injuries tab titles it.
            Assert.Contains("label \"Ankle,Left\"\n  label \"/ 801\"", basic);
            // The row count is not fixed and any earlier rows may come first, so the pattern only
            // requires the new note as a row line ending the match.
            Assert.Matches(@"list MedicalNotesList \(\d+ rows\)\n(    \[\d+\].*\n)*    \[\d+\] Rest two days\n", basic);
            Assert.Matches(@"list CoachNotesList \(\d+ rows\)\n(    \[\d+\].*\n)*    \[\d+\] No contact drills\n", basic);

            // Tapping Hamstring first opens the trainer's EMR overview before the same note steps
            // run.
            var emr = Phone.Last(phone.Run(Phone.NewData(), Steps(notes.Prepend("tap Hamstring").ToArray())));
            Assert.Matches(@"list CoachNotesList \(\d+ rows\)\n(    \[\d+\].*\n)*    \[\d+\] No contact drills\n", emr);
            Assert.Contains("label \"Hamstring,Right\"\n  label \"/ 802\"", emr);
        }

        [Fact]
        public void APersonAddedToAnInjurysChatJoinsTheOpenChat()
        {
            // Adds the first staff member shown and continues back into the open chat.
            var output = phone.Run(Phone.NewData(), Steps("tap Hamstring", "row ChatsList 0", "tap AddPeopleButton", "tap Staff", "tap SELECT", "tap ContinueButton"));
            var screen = Phone.Last(output);
            Assert.Contains("(ChatPage)", screen);
            // Only the end of the button text is fixed, so other names may come before the added
            // one.
            Assert.Matches(@"button ""[^""]*Chris Whitfield"" \(ParticipantsButton\)", screen);
        }

        [Fact]
        public void ANoteWithoutItsTypeIsRefused()
        {
            // The type picker is left unpicked, so Save is refused and the popup stays open under
            // the alert.
            var output = phone.Run(Phone.NewData(), Steps("tap Hamstring", "tap AddNoteButton", "type NoteEditor Ice", "tap Save"));
            var screen = Phone.Last(output);
            Assert.Contains("alert: \"Please select note type\"", screen);
            Assert.Contains("=== EditNotePopup", screen);
        }

        [Fact]
        public void ATreatmentAddedOnTheOverviewIsListedThereAndReopensWithItsModalities()
        {
            // Ice and Stretching are ticked; the saved treatment is then opened again from the
            // overview's list.
            var output = phone.Run(Phone.NewData(), Steps("tap Hamstring", "tap AddTreatmentButton",
                "type CurrentAssessmentEditor Tight when sprinting", "tap Ice", "tap Stretching", "tap SaveButton", "answer OK", "show",
                "row TreatmentsList 0", "show"));
            Assert.Contains("alert: \"Saved successful\"", output);
            Assert.Contains("list TreatmentsList (1 rows)", output);
            var again = Phone.Last(output);
            Assert.Contains("=== Modify treatment", again);
            // Taping stays unticked between the two saved modalities, in the list's fixed order.
            Assert.Contains("[0] checkbox=on | Ice\n    [1] checkbox=off | Taping\n    [2] checkbox=on | Stretching", again);
        }

        [Fact]
        public void ASpecialTestIsSavedWithTheInjury()
        {
            // The first "Add special test" is tapped with no test or result and draws the alert.
            // After OK, Lachman and Positive are entered and the second tap adds the test.
            var output = phone.Run(Phone.NewData(), Steps(NewInjury("Knee", "tap OptionalFieldsSwitch", "tap AddSpecialTestButton", "tap \"Add special test\"",
                "answer OK", "pick SpecialTestPicker Lachman", "type ResultEditor Positive", "tap \"Add special test\"")).Append("tap ModifyButton").ToArray());
            Assert.Contains("alert: \"Please select a special test and enter result\"", output);
            var screen = Phone.Last(output);
            Assert.Contains("=== EMRNewInjuryPage", screen);
            // The refused first attempt adds no row.
            Assert.Contains("list SpecialTestsList (1 rows)", screen);
        }

        [Fact]
        public void AClosedInjuryShowsUnderClosedInjuries()
        {
            // Yes answers the close confirmation checked below, and the final show dumps the
            // injuries tab.
            var output = phone.Run(Phone.NewData(), Steps(NewInjury("Wrist").Concat(new[] { "tap CloseInjuryButton", "answer Yes", "show" }).ToArray()));
            Assert.Contains("confirm: \"Notice\" \"Are you sure you want to close this injury?\"", output);
            var screen = Phone.Last(output);
            // The Wrist row must follow the Closed injuries label, with only whitespace between
            // them.
            Assert.Matches(@"label ""Closed injuries""\s+tap-area ""Wrist \|", screen);
        }

        [Fact]
        public void AFileUploadedOnTheOverviewIsListedThere()
        {
            // Writes a small image to a path under its own data value, so the gallery answer has a
            // real file to upload.
            var photo = Path.Combine(Phone.NewData(), "photo.png");
            File.WriteAllBytes(photo, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
            // Both picker prompts are answered in turn: the gallery choice first, then the file
            // path. The final row opens the injury's chat to find the upload there.
            var output = phone.Run(Phone.NewData(), Steps("tap Hamstring", "tap AddFileButton", "answer Choose from gallery", $"answer {photo}", "tap UPLOAD", "show",
                "row ChatsList 0"));
            Assert.Contains("=== NewInjuryFileUploadPage", output);
            Assert.Contains("list InjuryFilesList (1 rows)", output);
            // The upload is a message of the injury's chat, which still reads: its file is fetched as the chat's own.
            Assert.Matches(@"list ChatLV \(\d+ rows\)\n(    \[\d+\].*\n)*    \[\d+\] Uploaded photopng\.jpg \| image/jpeg \|", Phone.Last(output));
        }

        [Fact]
        public void TheBasicVersionRecordsAnInjuryWithASpecialTestOnItsOwnPagesAndTreatsIt()
        {
            var director = JordansInjuries.Select(s => s.Replace("trainer@", "ad@").Replace("Trainer#2025", "Director#2025"));
            // The app dates a new injury in US Central time (Constants.GetDateTimeWithCSTOffSet).
            var today = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.Now, "US/Central").ToString("MMM dd, yyyy", System.Globalization.CultureInfo.InvariantCulture);
            // The basic form picks anatomical sites through a button rather than a picker. The new
            // row is opened by its full text with zero counts, then ModifyButton taps Left again
            // to clear it, and a treatment is added.
            var output = phone.Run(Phone.NewData(), director.Concat(new[]
            {
                "tap \"Add injury\"", "pick SportPicker Football", "pick SurfaceTypePicker Court", "pick InjuryNaturePicker Acute",
                "pick WhereInjuryOccurredPicker Game", "type MechanismEntry Collision", "tap InjuryTypesButton", "tap Contusion", "tap Continue",
                "tap AnatomicalSitesButton", "tap Head", "tap Continue", "tap OptionalFieldsSwitch", "tap BodySidesButton", "tap Left", "tap Continue",
                "tap AddSpecialTestButton",
                "pick SpecialTestPicker McMurray", "type ResultEditor Negative", "tap \"Add special test\"", "show", "type MedicalNoteEditor Dizzy at first",
                "tap SaveButton", "show", $"tap \"Head,Left | {today} | Football | 0 | 0 | TREATMENTS | FILES\"", "show",
                // Modified to no body side: the reloaded overview drops it.
                "tap ModifyButton", "tap BodySidesButton", "tap Left", "tap Continue", "tap SaveButton",
                "tap AddTreatmentButton", "type CurrentAssessmentEditor Better", "tap SaveButton", "answer OK", "show",
            }).ToArray());
            Assert.Contains("=== NewInjuryPage", output);
            Assert.Contains("list SpecialTestsList (1 rows)", output);
            Assert.Contains("list MedicalNotesList (1 rows)\n    [0] Dizzy at first", output);
            // Before the modify, the overview shows the injury type, the side and the site in this
            // order.
            Assert.Contains("label \"Contusion\"\n  label \"Left\"\n  label \"Head\"", output);
            var screen = Phone.Last(output);
            Assert.Contains("label \"Head,Left\"", screen);
            // After the modify, the site follows the type directly with no side label between
            // them.
            Assert.Contains("label \"Contusion\"\n  label \"Head\"", screen);
            Assert.Contains("| Current assessment | Better |", screen);
        }

        [Fact]
        public void AFormUploadedInTheFilesTabIsListedThere()
        {
            var photo = Path.Combine(Phone.NewData(), "form.png");
            File.WriteAllBytes(photo, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC"));
            // The first UPLOAD has no form picked and is refused; after OK, the form is picked and
            // the second UPLOAD goes through.
            var output = phone.Run(Phone.NewData(), Steps("tap Files", "tap \"Add a file\"", "answer Choose from gallery", $"answer {photo}",
                "tap UPLOAD", "answer OK", "pick FormPicker Concussion Acknowledgement", "tap UPLOAD", "show"));
            Assert.Contains("alert: \"Please select eligibility or alternate form\"", output);
            Assert.Contains("Concussion Acknowledgement | VIEW", Phone.Last(output));
        }

        [Fact]
        public void AnAthleteAndThenHisInjuryAttachedToAGeneralChatShowInTheTrainersOpenChat()
        {
            // Finds a general chat through the messenger search for "Taping" and opens its first
            // result.
            string[] generalChat = { "tap HealthMessengerButton", "type SearchEntry Taping", "enter SearchEntry", "row ChatHistoryLV 0" };
            string[] coach = { "tap \"I work at a school\"", "type UserNameEntry coach@riverbend.example", "type PasswordEntry Coach#2025", "tap LoginButton", "show" };
            // The open host stays running across the separate coach runs below and is disposed
            // when the test ends.
            using var trainer = new CoachMessagesAndChatTests.OpenHost(phone);
            // Take(5) keeps only the trainer's login, so the general chat opens without the
            // athlete search.
            trainer.Send(JordansInjuries.Take(5).Concat(generalChat).Append("show").ToArray());
            // Before anything is attached, the chat must not name the athlete.
            Assert.DoesNotContain("Jordan Parker", Phone.Last(trainer.WaitFor("=== ChatPage")));

            // Add People on a chat without an athlete searches the staff.
            var staff = phone.Run(Phone.NewData(), coach.Concat(generalChat).Concat(new[] { "tap AddPeopleButton", "tap StaffRadio", "type SearchEntry Tran", "show" }));
            Assert.Contains("LT | Lee Tran / Assistant Coach | SELECT", Phone.Last(staff));

            // Attaching the athlete asks about parental consent, and the Yes answer lets the
            // attach go through.
            var athlete = phone.Run(Phone.NewData(), coach.Concat(generalChat).Concat(new[] { "tap AttachStudentButton", "type StudentNameOrIDEntry Parker",
                "tap SearchButton", "row StudentsLV 0", "answer Yes", "show" }));
            Assert.Contains("confirm: \"Attach Athlete\" \"Does Jordan Parker have parental consent?\"", athlete);
            Assert.Contains("label \"Jordan Parker\"", Phone.Last(athlete));

            // Attaches the athlete's first existing injury instead, saving from the pre-existing
            // injury list back to the chat.
            var injury = phone.Run(Phone.NewData(), coach.Concat(generalChat).Concat(new[] { "tap AttachStudentButton", "tap ExistingInjuryButton",
                "row PreExistingInjuryListView 0", "tap SaveButton", "show" }));
            Assert.Contains("=== PreExistingInjuryListPage", injury);
            Assert.Contains("=== ChatPage", Phone.Last(injury));
            // The trainer's open host must come to show the attached injury without reopening the
            // chat.
            Assert.Contains("tap-area \"Jordan Parker | Strain\"", Phone.Last(trainer.WaitFor("Jordan Parker | Strain", "show")));
        }
    }
}
