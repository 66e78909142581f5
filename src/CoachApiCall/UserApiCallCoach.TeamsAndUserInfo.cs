/*
 * Builds coach-side request paths by joining endpoint constants, separator constants and caller
 * values, then sends each one through DataService. Each method awaits exactly one service call.
 * The list lookups convert the result to a string and deserialize it with Json.NET, returning null
 * when the service gives null. The other methods return the raw service object, except the
 * attendance check, which uses the typed GetAsync call. That check reads App.CurrentUser, so a
 * current user must be set before it is called.
 */
using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Helpers;
using RalriVio.Models;
using System.Collections.ObjectModel;

namespace RalriVio.CoachApiCall
{
    public partial class UserApiCallCoach
    {
        public async Task<ObservableCollection<IDValueCheckBox>> GetTeamsForComposeMessage(string schoolIDs, string sportIDs, string levelIDs)
        {
            // The three ID strings are joined with SLASH exactly as given, with no encoding. The
            // first one follows the endpoint constant directly, with no separator added.
            var result = await DataService.getDataFromService(UserEndPointCoach.USER_GET_TEAMS_FOR_COMPOSE_MESSAGE +
                schoolIDs + CoachAttribute.SLASH + sportIDs + CoachAttribute.SLASH + levelIDs);

            if (result != null)
            {
                // ConvertToString turns the untyped service result into the JSON text that
                // Json.NET expects.
                return JsonConvert.DeserializeObject<ObservableCollection<IDValueCheckBox>>
                 (CommonHelper.ConvertToString(result));
            }

            return null;
        }

        public async Task<ObservableCollection<IDValueCheckBox>> GetMySchools()
        {
            var result = await DataService.getDataFromService(UserEndPointCoach.USER_GET_SCHOOLS);

            if (result != null)
            {
                return JsonConvert.DeserializeObject<ObservableCollection<IDValueCheckBox>>
                 (CommonHelper.ConvertToString(result));
            }

            return null;
        }

        public async Task<object> GetUsersDefaultYear()
        {
            return await DataService.getDataFromService(UserEndPointCoach.USER_GET_USER_DEFAULT_YEAR);
        }

        public async Task<object> UpdateDefaultYear(int? Year)
        {
            // A null or zero year falls back to the current UTC year, so the path never ends in an
            // empty or zero segment.
            if (Year == null || Year == 0)
                Year = DateTime.UtcNow.Year;

            // This is a PUT with a null body; the year travels only in the path.
            return await DataService.putDataFromService(UserEndPointCoach.USER_UPDATE_DEFAULT_YEAR +
                CoachAttribute.SLASH + Year, null);
        }

        public async Task<object> GetUserCompliance(string UserGUID)
        {
            return await DataService.getDataFromService(UserEndPointCoach.USER_GET_COMPLIANCE +
                CoachAttribute.SLASH + UserGUID);
        }

        public async Task<List<IDValuePair>> GetSchoolLevel(string UserGUID)
        {
            // The GUID goes into a query string after SLASH and QUESTION_MARK, not into a path
            // segment.
            var result = await DataService.getDataFromService($"{UserEndPointCoach.USER_GET_SCHOOL_LEVEL}" +
                $"{CoachAttribute.SLASH}{CoachAttribute.QUESTION_MARK}{CoachAttribute.USER_ID}{UserGUID}");

            if (result != null)
            {
                return JsonConvert.DeserializeObject<List<IDValuePair>>
                 (CommonHelper.ConvertToString(result));
            }

            return null;
        }

        public async Task<List<UserFullNameSearchResultCell>> SearchByName(int SchoolId, string SearchText)
        {
            // SchoolId and SearchText are added as query values without encoding, joined by
            // AMPERSAND.
            var result = await DataService.getDataFromService($"{UserEndPointCoach.USER_SEARCH_BY_NAME}" +
                $"{CoachAttribute.QUESTION_MARK}{CoachAttribute.SCHOOL_ID}{SchoolId}{CoachAttribute.AMPERSAND}" +
                $"{CoachAttribute.NAME}{SearchText}");

            if (result != null)
            {
                return JsonConvert.DeserializeObject<List<UserFullNameSearchResultCell>>
                 (CommonHelper.ConvertToString(result));
            }

            return null;
        }

        public async Task<AttendanceTrackerEligibility> GetUserAttendanceTrackerPermission()
        {
            // The typed call deserializes the response directly. It uses the signed-in user's id
            // rather than taking a parameter.
            return await DataService.GetAsync<AttendanceTrackerEligibility>(
                                    $"{UserEndPointCoach.USER_GET_USER_ATTENDANCE_TRACKER_PERMISSION}{CoachAttribute.SLASH}{App.CurrentUser.UserId}");

        }

        public async Task<object> GetUserDetailnfo(string UserGuid)
        {
            return await DataService.getDataFromService(UserEndPointCoach.USER_GET_USER_DETAIL_INFO + CoachAttribute.SLASH + UserGuid);
        }

    }
}
