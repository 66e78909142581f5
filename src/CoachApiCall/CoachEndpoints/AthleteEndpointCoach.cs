/*
 * Holds the relative request paths for athlete, injury, treatment, note, file, form and referral
 * operations as public static strings. Each one has the form 'Athlete/ActionName' and no host, so
 * it becomes a full address only once joined to a base address. The class has no methods and keeps
 * no other state. A caller reads a field and passes its value on. The fields are neither const nor
 * readonly, so assigning to one changes the path that every later reader sees.
 */
namespace RalriVio.CoachApiCall.CoachEndpoints
{
    public class AthleteEndPointCoach
    {
        public static string ATHLETE_GET_INFO_BY_NAME = "Athlete/GetSimpleAthleteInfoByName";
        public static string ATHLETE_GET_INFO_BY_SID = "Athlete/GetSimpleAthleteInfoBySID";
        public static string ATHLETE_GET_SPORTS_FOR_PUBLIC_TREATMENT = "Athlete/GetSportsForPublicTreatment";
        public static string ATHLETE_CREATE_NEW_TREATMENT_FOR_PUBLIC_TREATMENT = "Athlete/CreateNewTreatmentForPublicTreatment";
        /// <summary>
        /// This path and the GetAllAthletes and GetAllRosters paths below end in a slash, so
        /// appending text directly makes it its own segment: appending 42 here gives
        /// 'Athlete/GetStudentsForComposeMessage/42'.
        /// </summary>
        public static string ATHLETE_GET_STUDENTS_FOR_COMPOSE_MESSAGE = "Athlete/GetStudentsForComposeMessage/";
        public static string ATHLETE_GET_ALL_ATHLETES="Athlete/GetAllAthletes/";
 /// <summary>
 /// The field name says GET_ALL_ATHLETE_AND_INJURY_MINI, but the path names
 /// GetAthleteAndInjuryMini. The string, not the field name, decides which action is reached.
 /// </summary>
 public static string ATHLETE_GET_ALL_ATHLETE_AND_INJURY_MINI= "Athlete/GetAthleteAndInjuryMini";
 public static string ATHLETE_GET_ATHLETE_DETAIL= "Athlete/GetAthleteDetail";
 public static string ATHLETE_GET_ALL_ROSTERS="Athlete/GetAllRosters/";
 /// <summary>
 /// The Pro and non-Pro paths are separate strings, and so are the guardian-note and
 /// treatment-information pairs below. Editing one member of a pair leaves the other unchanged.
 /// </summary>
 public static string ATHLETE_GET_INJURY_REF_DETAILS_PRO="Athlete/GetInjuryRefDetailsPro";
 public static string ATHLETE_GET_INJURY_REF_DETAILS="Athlete/GetInjuryRefDetails";
 public static string ATHLETE_GET_INJURY_INFORMATION= "Athlete/GetInjuryInformation";
 public static string ATHLETE_GET_INJURY_LIST_SUMMARY= "Athlete/GetInjuryListSummary";
 public static string ATHLETE_GET_ALL_ATHLETE_TREATMENTS= "Athlete/GetAllAthleteTreatments";
 /// <summary>
 /// The field says EXTRACT, but the path targets SearchAthleteByExactSIDAndYear.
 /// </summary>
 public static string ATHLETE_SEARCH_ATHLETE_BY_EXTRACT_SID_AND_YEAR= "Athlete/SearchAthleteByExactSIDAndYear";
 public static string ATHLETE_GET_ATHLETE_NOTIFICATION_STATUS= "Athlete/GetAthleteNotificationStatus";
 public static string ATHLETE_INJURY_TREATMENT_INFORMATION_BY_ID= "Athlete/InjuryTreatmentInformationById";
 public static string ATHLETE_SAVE_INJURY_TREATMENT= "Athlete/SaveInjuryTreatment";
 public static string ATHLETE_DELETE_INJURY_TREATMENT="Athlete/DeleteInjuryTreatment";
 public static string ATHLETE_GET_NOTE_TO_GUARDIAN_DETAILS="Athlete/GetNoteToGuardianDetails";
 public static string ATHLETE_GET_NOTE_TO_GUARDIAN_DETAILS_PRO="Athlete/GetNoteToGuardianDetailsPro";
 /// <summary>
 /// The path uses the plural form, GetAthletesFormsByCriteria, which differs from the singular in
 /// the field name.
 /// </summary>
 public static string ATHLETE_GET_ATHLETE_FORMS_BY_CRITERIA = "Athlete/GetAthletesFormsByCriteria";
 public static string ATHLETE_UPLOAD_NOTE  = "Athlete/UploadNote";
 public static string ATHLETE_ATHLETE_FILE_LIST  = "Athlete/AthleteFileList";
 public static string ATHLETE_GET_ATHLETE_FILE  = "Athlete/GetAthleteFile";
 public static string ATHLETE_DELETE_ATHLETE_FILE = "Athlete/DeleteAthleteFile";
 public static string ATHLETE_UPLOAD_INJURY_FILE  = "Athlete/UploadInjuryFile";
 public static string ATHLETE_UPLOAD_ATHLETE_FILE  = "Athlete/UploadAthleteFile";
 public static string ATHLETE_GET_ATHLETE_ELIGIBILITY = "Athlete/GetAthleteEligibility";
 /// <summary>
 /// The path reads GetAthleteFormMobile, with Form, even though the field name says FROM.
 /// </summary>
 public static string ATHLETE_GET_ATHLETE_FROM_MOBILE = "Athlete/GetAthleteFormMobile";
 public static string ATHLETE_GET_INJURY_FILE = "Athlete/GetInjuryFile";
 public static string ATHLETE_SAVE_INJURY_INFORMATION = "Athlete/SaveInjuryInformation";
 public static string ATHLETE_ONLINE_FORM_SAVE = "Athlete/OnlineFormSave";
 public static string ATHLETE_GET_FORM_SCHEDULE_DATE_RANGE = "Athlete/GetFormScheduleDateRange";
 public static string ATHLETE_GET_REGULAR_NOTES_LIST = "Athlete/GetRegularNotesList";
 public static string ATHLETE_GET_INJURY_TREATMENT_INFORMATION = "Athlete/GetInjuryTreatmentInformation";
 public static string ATHLETE_GET_INJURY_NOTES = "Athlete/GetInjuryNotes";
 public static string ATHLETE_UPDATE_INJURY_NOTES = "Athlete/UpdateInjuryNotes";
 public static string ATHLETE_GET_INJURY_FILE_LIST = "Athlete/GetInjuryFileList";
 public static string ATHLETE_CLOSE_INJURY = "Athlete/CloseInjury";
 public static string ATHLETE_GET_REGULAR_NOTE_BY_FILENAME = "Athlete/GetRegularNoteByFileName";
 public static string ATHLETE_GET_INJURY_FILE_LIST_BY_ATHLETE_ID = "Athlete/GetInjuryFileListByAthleteID";
 public static string ATHLETE_GET_INJURY_TREATMENT_INFORMATION_FOR_PRO = "Athlete/GetInjuryTreatmentInformationForPro";
 public static string ATHLETE_INJURY_TREATMENT_INFORMATION_BY_ID_FOR_PRO = "Athlete/InjuryTreatmentInformationByIdForPro";
 public static string ATHLETE_PHYSICIAN_REFERRALS = "Athlete/PhysicianReferrals";
 public static string ATHLETE_FACILITY_REFERRALS = "Athlete/FacilityReferrals";
 /// <summary>
 /// This is a separate action from GetAthleteDetail above. It looks an athlete up by GUID, so it
 /// cannot be swapped for that path.
 /// </summary>
 public static string ATHLETE_GET_ATHLETE_DETAIL_BY_GUID  = "Athlete/GetAthleteDetailByGuid";
 public static string ATHLETE_GET_TREATMENT_AUTO_FILL  = "Athlete/GetTreatmentAutoFill";
    }
}
