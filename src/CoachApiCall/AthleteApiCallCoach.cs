/*
 * Builds request URLs and JSON bodies for athlete, injury, treatment, note, form and file
 * endpoints, sends them through the static DataService, and returns either the raw response or a
 * model deserialized with Newtonsoft.Json. Callers reach it through the lazily created shared
 * instance from Get(). Apart from that instance the class keeps no state: it reads the district,
 * current user, selected athlete and app mode from static App properties, so those must be set
 * before the calls that use them. Query strings are built by joining CoachAttribute parameter-name
 * constants with values, and path-style calls append values after CoachAttribute.SLASH. Methods
 * that deserialize with JsonConvert return null when DataService returns null, while the rest hand
 * the DataService result back unchanged for the caller to parse.
 */
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using Newtonsoft.Json;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace RalriVio.CoachApiCall
{
    /// <summary>
    /// <para>
    /// The AthleteApiCallCoach holds the API calls relate to athletes for coaches to call methods in the API.
    /// </para>
    /// </summary>
    public class AthleteApiCallCoach
    {
        #region Returning Athletes Info

        /// <summary>
        /// The one shared instance handed out by Get, null until the first Get call. The class has
        /// no instance fields, so sharing this object carries no per-call data between callers.
        /// </summary>
        private static AthleteApiCallCoach athleteApiCallCoach;
        /// <summary>
        /// Returns the API call object
        /// </summary>
        public static AthleteApiCallCoach Get()
        {
            // The instance is created on the first request and reused afterwards, so every later
            // Get returns the same reference.
            if (athleteApiCallCoach == null)
            {
                athleteApiCallCoach = new AthleteApiCallCoach();
            }
            return athleteApiCallCoach;
        }


        /// <summary>
        /// Returns athlete info with name, dob, sid & school year
        /// </summary>
        public async Task<SimpleAthleteInfo> AthleteCheck(bool IsNameAndDoBStackVisible, string DoB, string LNameText, string SIDText, string year)
        {
            // Filled by one of two branches below, so the empty value is always replaced before
            // the request.
            var url = string.Empty;

            // Two lookup modes. When the name-and-DoB input is visible, the query goes to the
            // by-name endpoint with district GUID, last name, year and DoB; otherwise it goes to
            // the by-SID endpoint with district GUID, SID and year. DoB and year are appended
            // exactly as passed, so the caller must supply them in the form the server expects.
            if (IsNameAndDoBStackVisible)
            {
                // App.DistrictGuid comes from shared app state, and the name text goes through
                // CommonHelper.ConvertToTrimString before it is joined. Parameter order is
                // district GUID, name, year, DoB.
                url = AthleteEndPointCoach.ATHLETE_GET_INFO_BY_NAME + CoachAttribute.QUESTION_MARK + CoachAttribute.DISTRICT_GUID + App.DistrictGuid
                    + CoachAttribute.AMPERSAND + CoachAttribute.NAME + CommonHelper.ConvertToTrimString(LNameText) +
                    CoachAttribute.AMPERSAND + CoachAttribute.YEAR + year + CoachAttribute.AMPERSAND
                    + CoachAttribute.DOB + DoB;
            }
            else
            {
                // The SID branch sends no DoB; the SID text goes through the same trim helper as
                // the name does in the other branch.
                url = AthleteEndPointCoach.ATHLETE_GET_INFO_BY_SID + CoachAttribute.QUESTION_MARK + CoachAttribute.DISTRICT_GUID +
                    App.DistrictGuid + CoachAttribute.AMPERSAND + CoachAttribute.SID + CommonHelper.ConvertToTrimString(SIDText) +
                    CoachAttribute.AMPERSAND + CoachAttribute.YEAR + year;
            }

            // ConfigureAwait(true) resumes on the captured context, so a caller awaiting from the
            // UI thread continues there and can update bound properties after this call.
            var simpleAthleteInfo = await DataService.getDataFromService(url).ConfigureAwait(true);

            // A null service result yields a null athlete, so callers must handle "not found or
            // failed" as null. Otherwise the response is converted to a string and deserialized
            // into SimpleAthleteInfo.
            if (simpleAthleteInfo != null)
            {
                return JsonConvert.DeserializeObject<SimpleAthleteInfo>(CommonHelper.ConvertToString(simpleAthleteInfo));
            }

            return null;
        }

        /// <summary>
        /// Returns a list of sports for athletes which belong to a school and gender, public treatment page 2
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public async Task<List<IDValuePair>> GetSportsForPublicTreatment(SimpleAthleteInfo obj, string year)
        {
            // Query order is school ID, upper-cased gender, year, then the app mode cast to its
            // integer value, so a mode whose underlying value is 2 is sent as "2". A null obj or
            // null obj.Gender throws NullReferenceException before any request is made.
            var data = await DataService.getDataFromService(AthleteEndPointCoach.ATHLETE_GET_SPORTS_FOR_PUBLIC_TREATMENT +
                 CoachAttribute.QUESTION_MARK + CoachAttribute.SCHOOL_ID + obj.SchoolID.ToString() +
                 CoachAttribute.AMPERSAND + CoachAttribute.GENDER + obj.Gender.ToUpper() + CoachAttribute.AMPERSAND + CoachAttribute.YEAR + year +
                 CoachAttribute.AMPERSAND + CoachAttribute.MODE_TYPE + ((int)App.CoachAppMode).ToString()).ConfigureAwait(true);

            // The response is parsed as a list of ID/value pairs; a null response returns null
            // rather than an empty list.
            if (data != null)
                return JsonConvert.DeserializeObject<List<IDValuePair>>(CommonHelper.ConvertToString(data));

            return null;
        }

        /// <summary>
        /// Returns treatment created
        /// </summary>
        /// <param name="_AthleteInfo"></param>
        /// <param name="SportId"></param>
        /// <param name="SelectedAnatomicalSiteId"></param>
        /// <param name="SelectedBodySide"></param>
        /// <returns></returns>
        public async Task<object> CreateNewTreatmentForPublicTreatment(SimpleAthleteInfo _AthleteInfo, int SportId, int SelectedAnatomicalSiteId, InjuryRefDetailSelected SelectedBodySide, string AnatomicalSubSites = "")
        {
            // The public and Pro creation methods post to the same endpoint. The Pro payload
            // differs only by its extra ModeType field and by taking an InjuryRefDetailSelectedPro
            // for the body side.
            var url = AthleteEndPointCoach.ATHLETE_CREATE_NEW_TREATMENT_FOR_PUBLIC_TREATMENT;

            // Nullable so that a missing selection serializes as JSON null instead of a number.
            int? SelectedAnatomicalSite = null;
            int? SelectedBodySideSite = null;

            // Ids of 0 or below count as "nothing selected". For example, SelectedAnatomicalSiteId
            // 0 sends AnatomicalSiteId null, while 14 sends 14.
            if (SelectedAnatomicalSiteId > 0)
            {
                SelectedAnatomicalSite = SelectedAnatomicalSiteId;
            }

            // SelectedBodySide must not be null, because reading InjuryRefDetailId would throw. An
            // InjuryRefDetailId of -1 leaves SubBodyPartId null.
            if (SelectedBodySide.InjuryRefDetailId > 0)
            {
                SelectedBodySideSite = SelectedBodySide.InjuryRefDetailId;
            }

            // The anonymous object's property names become the JSON keys, so renaming any of them
            // changes what the server receives. InjuryTreatmentId is fixed at -1. TreatmentDate is
            // the current UTC time converted through ConvertTimeBySystemTimeZoneId with the
            // "US/Central" ID, which throws TimeZoneNotFoundException if the device's time zone
            // data lacks that ID.
            var obj = new
            {
                InjuryTreatmentId = -1,
                UserGuid = App.CurrentUser.UserGuid,
                AthleteID = _AthleteInfo.ID,
                SchoolID = _AthleteInfo.SchoolID,
                SportId = SportId,
                Grade = _AthleteInfo.Grade,
                TreatmentDate = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "US/Central"),
                AnatomicalSiteId = SelectedAnatomicalSite,
                SubBodyPartId = SelectedBodySideSite,
                AnatomicalSubLevel = AnatomicalSubSites
            };

            // The body is this object serialized to JSON. The null check that follows returns the
            // same value either way, so the caller receives exactly what postDataToService
            // returned.
            var postObj = await DataService.postDataToService(url, JsonConvert.SerializeObject(obj)).ConfigureAwait(true);

            if (postObj != null)
                return postObj;

            return null;

        }

        /// <summary>
        /// Returns pro treatment created
        /// </summary>
        /// <param name="_AthleteInfo"></param>
        /// <param name="SportId"></param>
        /// <param name="SelectedAnatomicalSiteId"></param>
        /// <param name="SelectedBodySidePro"></param>
        /// <param name="AnatomicalSubSites"></param>
        /// <returns></returns>
        public async Task<object> CreateNewTreatmentForPublicTreatmentPro(SimpleAthleteInfo _AthleteInfo, int SportId, int SelectedAnatomicalSiteId, InjuryRefDetailSelectedPro SelectedBodySidePro, string AnatomicalSubSites)
        {
            // Same endpoint as CreateNewTreatmentForPublicTreatment. Here AnatomicalSubSites has
            // no default, so callers must pass it explicitly.
            var url = AthleteEndPointCoach.ATHLETE_CREATE_NEW_TREATMENT_FOR_PUBLIC_TREATMENT;

            int? SelectedAnatomicalSite = null;
            int? SelectedBodySideSite = null;

            // Same rule as the public version: ids of 0 or below become null in the payload.
            if (SelectedAnatomicalSiteId > 0)
            {
                SelectedAnatomicalSite = SelectedAnatomicalSiteId;
            }

            // SelectedBodySidePro must not be null, or reading its InjuryRefDetailId throws.
            if (SelectedBodySidePro.InjuryRefDetailId > 0)
            {
                SelectedBodySideSite = SelectedBodySidePro.InjuryRefDetailId;
            }

            // Same keys as the public payload plus ModeType fixed at 3, and the treatment date is
            // converted to the "US/Central" zone the same way.
            var obj = new
            {
                InjuryTreatmentId = -1,
                UserGuid = App.CurrentUser.UserGuid,
                AthleteID = _AthleteInfo.ID,
                SchoolID = _AthleteInfo.SchoolID,
                SportId = SportId,
                Grade = _AthleteInfo.Grade,
                TreatmentDate = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "US/Central"),
                AnatomicalSiteId = SelectedAnatomicalSite,
                SubBodyPartId = SelectedBodySideSite,
                AnatomicalSubLevel = AnatomicalSubSites,
                ModeType = 3
            };

            // The raw post result is passed back unchanged, whether null or not.
            var postObj = await DataService.postDataToService(url, JsonConvert.SerializeObject(obj)).ConfigureAwait(true);

            if (postObj != null)
                return postObj;

            return null;

        }

        #endregion

        /// <summary>
        /// Gets Students For Compose Message
        /// </summary>
        /// <returns></returns>
        public async Task<ObservableCollection<StudentMini>> GetStudentsForComposeMessage(string schoolIDs, string sportIDs, string levelIDs, string teamIDs, string CurrentSchoolYear)
        {
            // The school, sport, level and team ids are sent as strings exactly as the caller
            // formatted them. The current user's GUID is converted to a string under the key
            // UserGuidString, so App.CurrentUser must be set.
            var obj = new
            {
                schoolIDs = schoolIDs,
                sportIDs = sportIDs,
                levelIDs = levelIDs,
                teamIDs = teamIDs,
                UserGuidString = CommonHelper.ConvertToString(App.CurrentUser.UserGuid),
                CurrentSchoolYear = CurrentSchoolYear
            };

            var jsonObject = JsonConvert.SerializeObject(obj);

            // The filters travel in a JSON POST body rather than the query string.
            var result = await DataService.postDataToService(AthleteEndPointCoach.ATHLETE_GET_STUDENTS_FOR_COMPOSE_MESSAGE, jsonObject).ConfigureAwait(true);

            if (result != null)
            {
                // Deserialized into an ObservableCollection so the result can be bound directly to
                // a list view; a null response returns null.
                return JsonConvert.DeserializeObject<ObservableCollection<StudentMini>>(CommonHelper.ConvertToString(result));
            }

            return null;
        }

        /// <summary>
        /// Returns all the atheletes for the coach
        /// </summary>
        /// <param name="searchInfo"></param>
        /// <returns></returns>
        public async Task<List<AthleteMobileModel>> GetAllAthletes(AthleteSearchInfo searchInfo)
        {
            // The whole search object is serialized. GetAllAthletes, GetAllAthletesReturnDynamic
            // and EMRGetAllAthletes all post to this endpoint and differ only in how they return
            // the response: an AthleteMobileModel list, the raw result, or an Athlete list.
            string content = JsonConvert.SerializeObject(searchInfo);

            // Without ConfigureAwait the await still resumes on the captured context, the same as
            // ConfigureAwait(true).
            var result = await DataService.postDataToService(AthleteEndPointCoach.ATHLETE_GET_ALL_ATHLETES, content);

            if (result != null)
                return JsonConvert.DeserializeObject<List<AthleteMobileModel>>(CommonHelper.ConvertToString(result));

            return null;
        }

        /// <summary>
        /// Takes a body the caller has already serialized and returns the service response without
        /// parsing it.
        /// </summary>
        public async Task<dynamic> GetAllAthletesReturnDynamic(string content)
        {
            return await DataService.postDataToService(AthleteEndPointCoach.ATHLETE_GET_ALL_ATHLETES, content).ConfigureAwait(true);
        }

        /// <summary>
        /// Retutns All Athlete and Injury Mini
        /// </summary>
        /// <param name="athlete"></param>
        /// <returns></returns>
        public async Task<AthleteAndInjuryMini> GetAthleteAndInjuryMini(string athlete)
        {
            // Sends only the athlete GUID. The three-argument overload further down can also add
            // an injury GUID and always adds a district id.
            var data = await DataService.getDataFromService(AthleteEndPointCoach.ATHLETE_GET_ALL_ATHLETE_AND_INJURY_MINI +
                CoachAttribute.QUESTION_MARK + CoachAttribute.ATHLETE_GUID + athlete).ConfigureAwait(true);

            if (data != null)
                return JsonConvert.DeserializeObject<AthleteAndInjuryMini>(CommonHelper.ConvertToString(data));

            return null;
        }

        /// <summary>
        /// Returns id, name, team, sport, level selected of each Athlete.
        /// </summary>
        /// <param name="AthleteId"></param>
        /// <returns></returns>
        public async Task<AthleteDetail> GetAthleteDetail(string AthleteId)
        {
            // The athlete id is appended as a path segment after CoachAttribute.SLASH, whereas the
            // two-argument GetAthleteDetail sends it as the PARAMETER_1 query value together with
            // a district id and returns the raw response.
            var data = await DataService.getDataFromService(AthleteEndPointCoach.ATHLETE_GET_ATHLETE_DETAIL + CoachAttribute.SLASH + AthleteId);

            if (data != null)
                return JsonConvert.DeserializeObject<AthleteDetail>(CommonHelper.ConvertToString(data));

            return null;
        }
        /// <summary>
        /// Get searval Rosters 
        /// </summary>
        /// <param name="searchInfo"></param>
        /// <returns></returns>
        public async Task<object> GetAllRosters(AthleteSearchInfo searchInfo)
        {
            // The roster search is posted to its own endpoint with the same serialized
            // AthleteSearchInfo body used for the athlete lists.
            var url = AthleteEndPointCoach.ATHLETE_GET_ALL_ROSTERS;

            string content = Newtonsoft.Json.JsonConvert.SerializeObject(searchInfo);

            // The response is returned unparsed, so callers decide the model type.
            return await DataService.postDataToService(url, content);
        }

        /// <summary>
        /// Returns all of the injury information for treatment
        /// </summary>
        /// <param name="districtIdString"></param>
        /// <returns></returns>
        public async Task<object> GetInjuryRefDetailsPro(string districtIdString)
        {
            // Pro counterpart of GetInjuryRefDetails: it has the same query shape with only the
            // district id, but uses a different endpoint.
            return await DataService.getDataFromService(AthleteEndPointCoach.ATHLETE_GET_INJURY_REF_DETAILS_PRO +
                CoachAttribute.QUESTION_MARK + CoachAttribute.DISTRICT_ID + districtIdString);
        }

        /// <summary>
        /// Returns Athlete's eligibility for current season
        /// </summary>
        /// <param name="seasonId"></param>
        /// <returns></returns>
        public async Task<object> GetAthleteEligibility(int seasonId)
        {
            // The athlete id comes from App.SelectedAthlete rather than a parameter, so a selected
            // athlete must be set or the property access throws. The mode comes from
            // App.CoachAppMode and only the season id comes from the argument. Query order is
            // athlete id, mode, season id.
            return await DataService.getDataFromService(AthleteEndPointCoach.ATHLETE_GET_ATHLETE_ELIGIBILITY +
                 CoachAttribute.QUESTION_MARK + CoachAttribute.ATHLETE_ID + CommonHelper.ConvertToString(App.SelectedAthlete.ID)
                 + CoachAttribute.AMPERSAND + CoachAttribute.MODE_TYPE + App.CoachAppMode + CoachAttribute.AMPERSAND + CoachAttribute.SEASON_ID + seasonId);

        }

        /// <summary>
        /// Returns all of the injury information for treatment
        /// </summary>
        /// <param name="districtIdString"></param>
        /// <returns></returns>
        public async Task<object> GetInjuryRefDetails(string districtIdString)
        {

            // Sends the district id as the only query value; the raw response is returned for the
            // caller to parse.
            return await DataService.getDataFromService(AthleteEndPointCoach.ATHLETE_GET_INJURY_REF_DETAILS +
                CoachAttribute.QUESTION_MARK + CoachAttribute.DISTRICT_ID + districtIdString);

        }


        /// <summary>
        /// Returns all of the injury information
        /// </summary>
        /// <returns></returns>
        public async Task<object> GetInjuryInformation(string InjuryID)
        {
            // Sends only the injury id; the two variants below also add a district id.
            var url = AthleteEndPointCoach.ATHLETE_GET_INJURY_INFORMATION + CoachAttribute.QUESTION_MARK + CoachAttribute.INJURY_ID + InjuryID;

            // DataService.ApiType is shared static state. It is set to Website before this request
            // and not restored afterwards, so later DataService calls made without setting it
            // again will see this value.
            DataService.ApiType = PartnerApiType.Website;

            var data = await DataService.getDataFromService(url);

            return data;

        }

        /// <summary>
        /// Returns all of the injury information with districtId
        /// </summary>
        /// <returns></returns>
        public async Task<object> GetInjuryInformationWithDistrict(string InjuryID, string districtId)
        {
            // Same request as GetInjuryInformation with a district id appended, and the same
            // ApiType switch to Website before sending.
            var url = $"{AthleteEndPointCoach.ATHLETE_GET_INJURY_INFORMATION}{CoachAttribute.QUESTION_MARK}{CoachAttribute.INJURY_ID}{InjuryID}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{districtId}";

            // Set before the request for the same reason as in GetInjuryInformation; it stays
            // Website for later calls.
            DataService.ApiType = PartnerApiType.Website;

            var data = await DataService.getDataFromService(url);

            return data;
        }


        public async Task<object> GetInjuryInformationWithInjuryIdOrDistrictId(string InjuryID, string districtId)
        {
            var url = string.Empty;

            // The injury id is always sent; the district parameter depends only on whether
            // districtId is null.
            url = AthleteEndPointCoach.ATHLETE_GET_INJURY_INFORMATION + CoachAttribute.QUESTION_MARK + CoachAttribute.INJURY_ID + InjuryID;

            // Only null skips the district parameter. For example ("7", null) sends just INJURY_ID
            // 7, while ("7", "") still appends DISTRICT_ID with an empty value.
            if (districtId != null)
            {
                url = url + CoachAttribute.AMPERSAND + CoachAttribute.DISTRICT_ID + districtId;
            }

            // Switches the shared ApiType to Website before the request, as the other
            // injury-information methods do.
            DataService.ApiType = PartnerApiType.Website;

            var data = await DataService.getDataFromService(url).ConfigureAwait(true);

            return data;
        }


        /// <summary>
        /// Returns injury list based on given params
        /// </summary>
        /// <param name="MainItem_ID"></param>
        /// <returns></returns>
        public async Task<object> GetInjuryListSummary(string MainItem_ID)
        {
            // The one-argument overload sends only the main item id; the overload below adds a
            // district id.
            var url = AthleteEndPointCoach.ATHLETE_GET_INJURY_LIST_SUMMARY + CoachAttribute.QUESTION_MARK + CoachAttribute.MAIN_ITEM_ID + MainItem_ID;

            var data = await DataService.getDataFromService(url).ConfigureAwait(true);

            return data;
        }


        /// <summary>
        /// Returns injury list based on given params
        /// </summary>
        /// <param name="MainItem_ID"></param>
        /// <returns></returns>
        public async Task<object> GetInjuryListSummary(string MainItem_ID, string districtId)
        {
            // The main item id and district id are appended verbatim with no encoding, so both
            // must already be valid in a URL.
            var url = $"{AthleteEndPointCoach.ATHLETE_GET_INJURY_LIST_SUMMARY}{CoachAttribute.QUESTION_MARK}{CoachAttribute.MAIN_ITEM_ID}{MainItem_ID}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{districtId}";

            var data = await DataService.getDataFromService(url).ConfigureAwait(true);

            return data;
        }

        /// <summary>
        /// Returns all treatments of an athlete.
        /// </summary>
        /// <param name="athleteId"></param>
        /// <param name="StartYear"></param>
        /// <param name="_districtIdOfChat"></param>
        /// <returns></returns>
        public async Task<object> GetAllAthleteTreatments(string athleteId, string StartYear, string _districtIdOfChat)
        {
            // The athlete id, start year and district id are appended as given, in that order.
            var url = $"{AthleteEndPointCoach.ATHLETE_GET_ALL_ATHLETE_TREATMENTS}{CoachAttribute.QUESTION_MARK}{CoachAttribute.ATHLETE_ID}{athleteId}{CoachAttribute.AMPERSAND}{CoachAttribute.START_YEAR}{StartYear}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{_districtIdOfChat}";

            var data = await DataService.getDataFromService(url).ConfigureAwait(true);

            return data;
        }


        /// <summary>
        /// Returns Athlete List Info by search athlete with exact sid and enter year.
        /// </summary>
        /// <param name="DistrictID"></param>
        /// <param name="SID"></param>
        /// <param name="Year"></param>
        /// <returns></returns>
        public async Task<object> SearchAthleteByExactSIDAndYear(int DistrictID, string SID, int Year)
        {
            // Integer district id and year are interpolated as numbers, while the SID string is
            // appended verbatim between them.
            var url = $"{AthleteEndPointCoach.ATHLETE_SEARCH_ATHLETE_BY_EXTRACT_SID_AND_YEAR}{CoachAttribute.QUESTION_MARK}{CoachAttribute.DISTRICT_ID}{DistrictID}{CoachAttribute.AMPERSAND}{CoachAttribute.SID}{SID}{CoachAttribute.AMPERSAND}{CoachAttribute.ENTER_YEAR}{Year}";

            var data = await DataService.getDataFromService(url);

            return data;
        }

        /// <summary>
        /// Returns modes of text notification
        /// </summary>
        /// <param name="SelectedAthleteId"></param>
        /// <returns></returns>
        public async Task<object> GetAthleteNotificationStatus(int SelectedAthleteId)
        {
            // The athlete id is sent as a path segment. GetAsync is asked for a string, which is
            // then returned typed as object.
            var url = $"{AthleteEndPointCoach.ATHLETE_GET_ATHLETE_NOTIFICATION_STATUS}{CoachAttribute.SLASH}{SelectedAthleteId}";

            var result = await DataService.GetAsync<string>(url);

            return result;

        }


        /// <summary>
        /// Returns Injury Treatment infomatin by using Id.
        /// </summary>
        /// <param name="treatmentId"></param>
        /// <param name="IsPublicTreatment"></param>
        /// <returns></returns>
        public async Task<object> InjuryTreatmentInformationById(int treatmentId, bool IsPublicTreatment)
        {
            // String concatenation renders the bool as "True" or "False". For example, (42, true)
            // builds the endpoint, SLASH, "42", SLASH, "True".
            return await DataService.getDataFromService(AthleteEndPointCoach.ATHLETE_INJURY_TREATMENT_INFORMATION_BY_ID +
                 CoachAttribute.SLASH + treatmentId + CoachAttribute.SLASH + IsPublicTreatment).ConfigureAwait(true);
        }

        /// <summary>
        /// Returns a response after saving an injury treatment.
        /// </summary>
        /// <param name="stringContent"></param>
        /// <returns></returns>
        public async Task<object> SaveInjuryTreatment(string stringContent)
        {
            var urlString = AthleteEndPointCoach.ATHLETE_SAVE_INJURY_TREATMENT;
            System.Console.WriteLine(urlString + stringContent);

            // The body is passed through as the already-serialized string the caller built.
            return await DataService.postDataToService(urlString, stringContent);
        }

        /// <summary>
        /// Returns a response after deleting an injury treatment.
        /// </summary>
        /// <param name="SelectedInjuryTreatmentId"></param>
        /// <returns></returns>
        public async Task<object> DeleteInjuryTreatment(string SelectedInjuryTreatmentId)
        {
            // The treatment id goes in the path, and the POST is sent with no body.
            return await DataService.postDataToService(AthleteEndPointCoach.ATHLETE_DELETE_INJURY_TREATMENT + CoachAttribute.SLASH + SelectedInjuryTreatmentId);
        }

        /// <summary>
        /// Returns details of notes of guardian
        /// </summary>
        /// <param name="DistrictID"></param>
        /// <param name="UserId"></param>
        /// <param name="page"></param>
        /// <param name="_pageId"></param>
        /// <returns></returns>
        public async Task<NoteToGuardianDetailsModel> GetNoteToGuardianDetails(int DistrictID, int UserId, int page, int _pageId)
        {
            // The district and user values in the query are taken from App.DistrictID and
            // App.CurrentUser.UserId, while page and _pageId come from the arguments.
            var url = $"{AthleteEndPointCoach.ATHLETE_GET_NOTE_TO_GUARDIAN_DETAILS}{CoachAttribute.QUESTION_MARK}{CoachAttribute.DISTRICT_ID}{App.DistrictID}{CoachAttribute.AMPERSAND}{CoachAttribute.USER_ID}{App.CurrentUser.UserId}{CoachAttribute.AMPERSAND}{CoachAttribute.PAGE}{page}{CoachAttribute.AMPERSAND}{CoachAttribute.PAGE_ID}{_pageId}";

            System.Console.WriteLine(url);

            // GetAsync deserializes straight into NoteToGuardianDetailsModel, so there is no
            // separate null check or JsonConvert step here.
            var noteToGuardianData = await DataService.GetAsync<NoteToGuardianDetailsModel>(url);

            return noteToGuardianData;

        }

        /// <summary>
        /// Pro counterpart of GetNoteToGuardianDetails. It uses a different endpoint with the same
        /// query, also built from App.DistrictID and App.CurrentUser.UserId plus the page
        /// arguments.
        /// </summary>
        public async Task<NoteToGuardianDetailsModel> GetNoteToGuardianDetailsPro(int DistrictID, int UserId, int page, int _pageId)
        {
            var url = $"{AthleteEndPointCoach.ATHLETE_GET_NOTE_TO_GUARDIAN_DETAILS_PRO}{CoachAttribute.QUESTION_MARK}{CoachAttribute.DISTRICT_ID}{App.DistrictID}{CoachAttribute.AMPERSAND}{CoachAttribute.USER_ID}{App.CurrentUser.UserId}{CoachAttribute.AMPERSAND}{CoachAttribute.PAGE}{page}{CoachAttribute.AMPERSAND}{CoachAttribute.PAGE_ID}{_pageId}";

            System.Console.WriteLine(url);

            var noteToGuardianData = await DataService.GetAsync<NoteToGuardianDetailsModel>(url);

            return noteToGuardianData;
        }
        /// <summary>
        /// Returns online forms by crteria
        /// </summary>
        /// <param name="DistrictID"></param>
        /// <param name="DistrictGUID"></param>
        /// <param name="UserId"></param>
        /// <param name="ModeType"></param>
        /// <returns></returns>
        public async Task<object> GetAthletesFormsByCriteria(int DistrictID, string DistrictGUID, int UserId, int ModeType)
        {
            // All four query values come from the arguments, in the order district id, district
            // GUID, user id, mode.
            var url = $"{AthleteEndPointCoach.ATHLETE_GET_ATHLETE_FORMS_BY_CRITERIA}{CoachAttribute.QUESTION_MARK}" +
                $"{CoachAttribute.DISTRICT_ID}{DistrictID}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_GUID}{DistrictGUID}" +
                $"{CoachAttribute.AMPERSAND}{CoachAttribute.USER_ID}{UserId}{CoachAttribute.AMPERSAND}{CoachAttribute.MODE_TYPE}{ModeType}";

            // The response is requested as a plain object, so callers must map it to a form model
            // themselves.
            var objFormsByCriteria = await DataService.GetAsync<object>(url);

            return objFormsByCriteria;
        }

        /// <summary>
        /// Returns Athlete file list
        /// </summary>
        /// <param name="MainItemId"></param>
        /// <param name="OnlineFromYear"></param>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public async Task<object> AthleteFileList(int MainItemId, int OnlineFromYear, int UserId)
        {
            // The ONLINE_FORM_YEAR parameter receives OnlineFromYear. The main item id and user id
            // complete the query.
            var url = $"{AthleteEndPointCoach.ATHLETE_ATHLETE_FILE_LIST}{CoachAttribute.QUESTION_MARK}" +
                $"{CoachAttribute.MAIN_ITEM_ID}{MainItemId}{CoachAttribute.AMPERSAND}{CoachAttribute.ONLINE_FORM_YEAR}{OnlineFromYear}{CoachAttribute.AMPERSAND}{CoachAttribute.USER_ID}{UserId}";

            var objFormsByCriteria = await DataService.GetAsync<object>(url);

            return objFormsByCriteria;
        }

        public async Task<object> GetAthleteFormMobile()
        {
            // Builds a path of user GUID, selected athlete id and mode integer (from
            // ConvertEnumToInt<ModeType>), separated by "/". The empty "" pieces add nothing.
            // App.CurrentUser and App.SelectedAthlete must be set, or the property access throws.
            var formResult = await DataService.getDataFromService(AthleteEndPointCoach.ATHLETE_GET_ATHLETE_FROM_MOBILE +
                "/" + CommonHelper.ConvertToString(App.CurrentUser.UserGuid) + "" + "/"
                 + CommonHelper.ConvertToString(App.SelectedAthlete.ID) + "" + "/"
                 + CommonHelper.ConvertToString(CommonHelper.ConvertEnumToInt<ModeType>(App.CoachAppMode))).ConfigureAwait(true);

            return formResult;
        }


        /// <summary>
        /// Returns delete athlete file
        /// </summary>
        /// <param name="athleteFileModelId"></param>
        /// <returns></returns>
        public async Task<object> DeleteAthleteFile(int athleteFileModelId)
        {
            // The deletion is requested with a GET carrying the file id in the query; whatever the
            // server returns is passed back unchanged.
            var url = $"{AthleteEndPointCoach.ATHLETE_DELETE_ATHLETE_FILE}{CoachAttribute.QUESTION_MARK}{CoachAttribute.ATHLETE_FILE_ID}{athleteFileModelId}";

            var data = await DataService.getDataFromService(url);

            return data;
        }

        /// <summary>
        /// Returns get injury file
        /// </summary>
        /// <param name="InjuryFileId"></param>
        /// <param name="districtIdOfChat"></param>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public async Task<object> GetInjuryFile(int InjuryFileId, string districtIdOfChat, string fullPath)
        {
            // The file id is converted to text before being joined with the district id.
            var url = $"{AthleteEndPointCoach.ATHLETE_GET_INJURY_FILE}{CoachAttribute.QUESTION_MARK}{CoachAttribute.FILE_ID}" +
                $"{CommonHelper.ConvertToString(InjuryFileId)}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{districtIdOfChat}";

            // getFileFromService receives the local fullPath along with the URL, unlike the plain
            // data requests.
            var data = await DataService.getFileFromService(url, fullPath);

            return data;
        }

        /// <summary>
        /// Returns saved injury information
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        public async Task<object> SaveInjuryInformation(string payload)
        {
            var url = AthleteEndPointCoach.ATHLETE_SAVE_INJURY_INFORMATION;

            // Writes the URL followed by the payload to the console before posting.
            System.Console.WriteLine(url + "Payload: " + payload);

            // The payload is posted as the already-serialized string the caller supplied.
            return await DataService.postDataToService(url, payload);
        }



        /// <summary>
        /// Returns online forms 
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public async Task<object> OnlineFormSave(string content)
        {
            // Posts the caller's serialized form content and returns the raw result.
            return await DataService.postDataToService(AthleteEndPointCoach.ATHLETE_ONLINE_FORM_SAVE, content).ConfigureAwait(true);
        }

        public async Task<object> GetFormScheduleDateRange(int districtId)
        {
            // The district id is sent as a path segment, and the response is returned as an
            // untyped object.
            var url = $"{AthleteEndPointCoach.ATHLETE_GET_FORM_SCHEDULE_DATE_RANGE}{CoachAttribute.SLASH}{districtId}";

            var scheduledFormsAllowedDataRage = await DataService.GetAsync<object>(url);

            return scheduledFormsAllowedDataRage;
        }

        /// <summary>
        /// Returns regular notes on an athlete
        /// </summary>
        /// <param name="mainItemID"></param>
        /// <param name="EnterYear"></param>
        /// <param name="districtChatId"></param>
        /// <returns></returns>
        public async Task<object> GetRegularNotesList(string mainItemID, string EnterYear, string districtChatId)
        {
            // PARAMETER_1 carries the main item id and PARAMETER_2 carries the enter year,
            // followed by the district id.
            var url = $"{AthleteEndPointCoach.ATHLETE_GET_REGULAR_NOTES_LIST}{CoachAttribute.QUESTION_MARK}{CoachAttribute.PARAMETER_1}{mainItemID}{CoachAttribute.AMPERSAND}{CoachAttribute.PARAMETER_2}" +
                $"{ CommonHelper.ConvertToString(EnterYear)}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{districtChatId}";

            var realNotesListData = await DataService.getDataFromService(url).ConfigureAwait(true);

            return realNotesListData;
        }

        /// <summary>
        /// Returns Injury Treatment Data
        /// </summary>
        /// <param name="injuryID"></param>
        /// <returns></returns>
        public async Task<object> GetInjuryTreatmentInformation(string injuryID)
        {
            // Only the injury id is sent, with no district parameter, unlike GetInjuryNotes and
            // GetInjuryFileList.
            var url = $"{AthleteEndPointCoach.ATHLETE_GET_INJURY_TREATMENT_INFORMATION}{CoachAttribute.QUESTION_MARK}{CoachAttribute.INJURY_ID}{injuryID}";

            var realNotesListData = await DataService.getDataFromService(url).ConfigureAwait(true);

            return realNotesListData;
        }

        /// <summary>
        /// Returns Injury notes based on given params
        /// </summary>
        /// <param name="injuryID"></param>
        /// <param name="districtId"></param>
        /// <returns></returns>
        public async Task<object> GetInjuryNotes(string injuryID, string districtId)
        {
            // PARAMETER_1 here carries the injury id, followed by the district id.
            var url = $"{AthleteEndPointCoach.ATHLETE_GET_INJURY_NOTES}{CoachAttribute.QUESTION_MARK}{CoachAttribute.PARAMETER_1}{injuryID}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{districtId}";

            var injuryNotesListData = await DataService.getDataFromService(url).ConfigureAwait(true);

            return injuryNotesListData;
        }

        /// <summary>
        /// Returns API call
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        public async Task<object> UpdateInjuryNotes(string payload)
        {
            // If the endpoint constant is null, an empty string is passed as the URL instead.
            return await DataService.postDataToService(AthleteEndPointCoach.ATHLETE_UPDATE_INJURY_NOTES ?? "", payload);
        }

        /// <summary>
        /// Returns files based on given params
        /// </summary>
        /// <param name="injuryID"></param>
        /// <param name="districtId"></param>
        /// <returns></returns>
        public async Task<object> GetInjuryFileList(string injuryID, string districtId)
        {

            // The injury id and district id are appended verbatim, in that order.
            var url = $"{AthleteEndPointCoach.ATHLETE_GET_INJURY_FILE_LIST}{CoachAttribute.QUESTION_MARK}{CoachAttribute.INJURY_ID}" +
                $"{injuryID}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{districtId}";

            var fileList = await DataService.getDataFromService(url).ConfigureAwait(true);

            return fileList;
        }

        /// <summary>
        /// Returns API call
        /// </summary>
        /// <param name="injuryID"></param>
        /// <returns></returns>
        public async Task<object> CloseInjury(int injuryID)
        {
            // The injury id goes in the path, and the POST is sent without a body.
            return await DataService.postDataToService(AthleteEndPointCoach.ATHLETE_CLOSE_INJURY + CoachAttribute.SLASH + injuryID);
        }

        /// <summary>
        /// Returns athlete file
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="realName"></param>
        /// <param name="contentType"></param>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public async Task<object> GetAthleteFile(string fileName, string realName, string contentType, string fullPath)
        {
            // EscapeDataString percent-encodes the stored file name so that it stays one query
            // value; for example "a b/c.pdf" becomes "a%20b%2Fc.pdf". realName and contentType are
            // appended as given.
            var fileURL = System.Uri.EscapeDataString(fileName);

            var url = $"{AthleteEndPointCoach.ATHLETE_GET_ATHLETE_FILE}{CoachAttribute.QUESTION_MARK}{CoachAttribute.FILE_PATH}{fileURL}{CoachAttribute.AMPERSAND}{CoachAttribute.FILE_NAME}{realName}{CoachAttribute.AMPERSAND}{CoachAttribute.CONTENT_TYPE}{contentType}";

            // The request goes through getFileFromService with the caller's local fullPath.
            var result = await DataService.getFileFromService(url, fullPath);

            return result;
        }

        /// <summary>
        /// Returns regular note file
        /// </summary>
        /// <param name="token1"></param>
        /// <param name="token2"></param>
        /// <param name="ext"></param>
        /// <param name="fileLocalLocation"></param>
        /// <returns></returns>
        public async Task<object> GetRegularNoteByFileName(string token1, string token2, string ext, string fileLocalLocation)
        {
            // token1, token2 and ext are joined as consecutive path segments, and the local
            // location is passed to getFileFromService.
            var result = await DataService.getFileFromService(AthleteEndPointCoach.ATHLETE_GET_REGULAR_NOTE_BY_FILENAME +
               CoachAttribute.SLASH + token1 + CoachAttribute.SLASH + token2 + CoachAttribute.SLASH + ext, fileLocalLocation).ConfigureAwait(true);

            return result;
        }

        /// <summary>
        /// Returns Injury file list based on given Athlete Id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="_districtIdOfChat"></param>
        /// <returns></returns>
        public async Task<object> GetInjuryFileListByAthleteID(string id, string _districtIdOfChat)
        {
            // The athlete id and district id are appended verbatim to build the file-list query.
            var url = $"{AthleteEndPointCoach.ATHLETE_GET_INJURY_FILE_LIST_BY_ATHLETE_ID}{CoachAttribute.QUESTION_MARK}{CoachAttribute.ATHLETE_ID}{id}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{_districtIdOfChat}";

            var injuryFile = await DataService.getDataFromService(url).ConfigureAwait(true);

            return injuryFile;
        }


        /// <summary>
        /// Returns all atheletes of EMR
        /// </summary>
        /// <param name="searchInfo"></param>
        /// <returns></returns>
        public async Task<List<Athlete>> EMRGetAllAthletes(AthleteSearchInfo searchInfo)
        {
            // Uses the same endpoint and serialized search body as GetAllAthletes, but
            // deserializes the response into Athlete objects.
            string content = JsonConvert.SerializeObject(searchInfo);

            var result = await DataService.postDataToService(AthleteEndPointCoach.ATHLETE_GET_ALL_ATHLETES, content);

            if (result != null)
                return JsonConvert.DeserializeObject<List<Athlete>>(CommonHelper.ConvertToString(result));

            return null;
        }

        /// <summary>
        /// Returns inforamation including all of the injury tretment
        /// </summary>
        /// <param name="injuryID"></param>
        /// <returns></returns>
        public async Task<object> GetInjuryFileListByAthleteID(string injuryID)
        {
            // This one-argument overload calls the Pro treatment-information endpoint with the
            // injury id as its only query value, not the injury-file-list endpoint.
            return await DataService.getDataFromService(AthleteEndPointCoach.ATHLETE_GET_INJURY_TREATMENT_INFORMATION_FOR_PRO +
                CoachAttribute.QUESTION_MARK + CoachAttribute.INJURY_ID + injuryID).ConfigureAwait(true);
        }

        /// <summary>
        /// Returns Injury Treatment infomatin by using id for pro.
        /// </summary>
        /// <param name="treatmentId"></param>
        /// <param name="isPublicTreatment"></param>
        /// <returns></returns>
        public async Task<object> InjuryTreatmentInformationByIdForPro(int treatmentId, bool isPublicTreatment)
        {
            // Pro counterpart of InjuryTreatmentInformationById; the bool is again rendered as
            // "True" or "False" in the path.
            return await DataService.getDataFromService(AthleteEndPointCoach.ATHLETE_INJURY_TREATMENT_INFORMATION_BY_ID_FOR_PRO +
                CoachAttribute.SLASH + treatmentId + CoachAttribute.SLASH + isPublicTreatment).ConfigureAwait(true);
        }

        /// <summary>
        /// Returns referal with the physician 
        /// </summary>
        /// <param name="districtGuid"></param>
        /// <returns></returns>
        public async Task<object> PhysicianReferrals(string districtGuid)
        {
            // The district GUID is appended as a path segment.
            return await DataService.getDataFromService(AthleteEndPointCoach.ATHLETE_PHYSICIAN_REFERRALS + CoachAttribute.SLASH + districtGuid);
        }

        /// <summary>
        /// Returns referal with the facilities
        /// </summary>
        /// <param name="districtGuid"></param>
        /// <returns></returns>
        public async Task<object> FacilityReferrals(string districtGuid)
        {
            // Same path shape as PhysicianReferrals, but on the facility endpoint.
            return await DataService.getDataFromService(AthleteEndPointCoach.ATHLETE_FACILITY_REFERRALS + CoachAttribute.SLASH + districtGuid);
        }

        /// <summary>
        /// Returns athlete information base on string
        /// </summary>
        /// <param name="_studentGuid"></param>
        /// <param name="_districtIdOfChat"></param>
        /// <returns></returns>
        public async Task<object> GetAthleteDetailByGuid(string _studentGuid, string _districtIdOfChat)
        {
            // The athlete GUID and district id go in the query, and the raw response is returned.
            var url = $"{AthleteEndPointCoach.ATHLETE_GET_ATHLETE_DETAIL_BY_GUID}{CoachAttribute.QUESTION_MARK}{CoachAttribute.ATHLETE_GUID}{_studentGuid}{CoachAttribute.AMPERSAND}" +
           $"{CoachAttribute.DISTRICT_ID}{_districtIdOfChat}";

            var studentJsonString = await DataService.getDataFromService(url);

            return studentJsonString;
        }

        public async Task<object> GetAthleteDetail(string athleteMobileId, string _districtIdOfChat)
        {
            // PARAMETER_1 carries the athlete mobile id, followed by the district id; the response
            // is returned unparsed.
            var url = $"{AthleteEndPointCoach.ATHLETE_GET_ATHLETE_DETAIL}{CoachAttribute.QUESTION_MARK}{CoachAttribute.PARAMETER_1}{athleteMobileId}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_ID}{_districtIdOfChat}";

            var studentJsonString = await DataService.getDataFromService(url);

            return studentJsonString;
        }


        /// <summary>
        /// Returns Injury summary and other stuffs about athlete, this is been used in SOAP notes
        /// </summary>
        /// <param name="injurtGuid"></param>
        /// <param name="athlete"></param>
        /// <param name="_districtIdOfChat"></param>
        /// <returns></returns>
        public async Task<object> GetAthleteAndInjuryMini(string injurtGuid, string athlete, string _districtIdOfChat)
        {
            var url = string.Empty;
            // A null injury GUID sends only the athlete GUID; any non-null value, including an
            // empty string, also adds INJURY_GUID.
            if (injurtGuid == null)
                url = AthleteEndPointCoach.ATHLETE_GET_ALL_ATHLETE_AND_INJURY_MINI + CoachAttribute.QUESTION_MARK + CoachAttribute.ATHLETE_GUID + athlete;
            else
                url = $"{AthleteEndPointCoach.ATHLETE_GET_ALL_ATHLETE_AND_INJURY_MINI}{CoachAttribute.QUESTION_MARK}" +
                $"{CoachAttribute.ATHLETE_GUID}{athlete}{CoachAttribute.AMPERSAND}{CoachAttribute.INJURY_GUID}{injurtGuid}";

            // The district id is added in both branches. For example (null, "A", "5") yields the
            // endpoint, ATHLETE_GUID A and DISTRICT_ID 5.
            url = url + CoachAttribute.AMPERSAND + CoachAttribute.DISTRICT_ID + _districtIdOfChat;

            var data = await DataService.getDataFromService(url);

            return data;
        }

        #region EndPoints


        /// <summary>
        /// Returns data from auto fill textboxes for treatment
        /// </summary>
        /// <param name="athleteId"></param>
        /// <returns></returns>
        public async Task<GetTreatmentAutoFillModel> GetTreatmentAutoFill(string athleteId)
        {
            // The athlete id is sent as the only query value.
            var data = await DataService.getDataFromService(AthleteEndPointCoach.ATHLETE_GET_TREATMENT_AUTO_FILL +
                      CoachAttribute.QUESTION_MARK + CoachAttribute.ATHLETE_ID + athleteId);

            // A null response yields null; otherwise the response is parsed into
            // GetTreatmentAutoFillModel.
            if (data != null)
                return JsonConvert.DeserializeObject<GetTreatmentAutoFillModel>(CommonHelper.ConvertToString(data));

            return null;

        }

        #endregion
    }
}
