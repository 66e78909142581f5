/*
 * Wraps coach-side REST calls for inventory item check-in/out and for the compose-message pickers
 * (positions, users, sports, levels). Each method builds an endpoint string by concatenating
 * constants with its arguments, either as query parameters or as slash-separated path segments,
 * and sends it through DataService. The list lookups turn a non-null reply into a string and
 * deserialize it into an ObservableCollection of IDValueCheckBox. They return null when the
 * service yields null. The other calls hand the raw reply back to the caller.
 */
using Newtonsoft.Json;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Helpers;
using RalriVio.Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace RalriVio.CoachApiCall
{
    public partial class UserApiCallCoach
    {
        /// <summary>
        /// Coach Check In Out Fa Equipment Item
        /// </summary>
        /// <param name="_fAEquipmentType"></param>
        /// <param name="_equipmentId"></param>
        /// <param name="_itemId"></param>
        /// <param name="athleteId"></param>
        /// <param name="loanedSchoolId"></param>
        /// <param name="_isCheckingOut"></param>
        /// <returns></returns>
        public async Task<dynamic?> CheckInOutFAEquipmentItem(int _fAEquipmentType, int _equipmentId, int _itemId, string? athleteId, string? loanedSchoolId, bool _isCheckingOut)
        {
            // Sends a POST whose parameters all travel in the query string, with an empty body. A
            // null athleteId or loanedSchoolId concatenates as an empty value. The bool is written
            // through its ToString, so it appears as "True" or "False".
            var data = await DataService.postDataToService(UserEndPointCoach.USER_CHECKING_IN_OUT_FA_EQUIPMENT_ITEMS +
                CoachAttribute.QUESTION_MARK + CoachAttribute.INVENTORY_TYPE + _fAEquipmentType +
                CoachAttribute.AMPERSAND + CoachAttribute.INSTRUMENT_ID + _equipmentId +
                CoachAttribute.AMPERSAND + CoachAttribute.ITEM_ID + _itemId +
                CoachAttribute.AMPERSAND + CoachAttribute.ATHLETE_ID + athleteId +
                CoachAttribute.AMPERSAND + CoachAttribute.LOANED_SCHOOL_ID + loanedSchoolId +
                CoachAttribute.AMPERSAND + CoachAttribute.IS_CHECKING_OUT + _isCheckingOut +
                CoachAttribute.AMPERSAND + CoachAttribute.FILE_NAME, "");
            // The reply is returned as the dynamic value from the service, with no deserialization
            // here.
            return data;
        }

        /// <summary>
        /// Get Positions
        /// </summary>
        /// <returns></returns>
        public async Task<ObservableCollection<IDValueCheckBox>?> GetPositions()
        {
            // The district and the app mode both come from App-level state, so both must be set
            // before this call. The mode is sent as its integer enum value. ConfigureAwait(true)
            // resumes on the captured context.
            var result = await DataService.getDataFromService(UserEndPointCoach.USER_GET_POSITIONS + CoachAttribute.QUESTION_MARK + CoachAttribute.DISTRICT_ID + App.DistrictID +
                CoachAttribute.AMPERSAND + CoachAttribute.MODE + CommonHelper.ConvertToString((int)App.CoachAppMode)).ConfigureAwait(true);
            if (result != null)
            {
                // Converting to a string first lets the JSON deserializer parse the reply whatever
                // object type the service returned.
                return JsonConvert.DeserializeObject<ObservableCollection<IDValueCheckBox>>(CommonHelper.ConvertToString(result));
            }
            return null;

        }

        public async Task<object?> GetUsersByName(string EmployeeName)
        {
            // The name is appended directly to the endpoint with no separator or encoding added
            // here.
            var result = await DataService.getDataFromService(UserEndPointCoach.USER_GET_USERS_BY_NAME + EmployeeName);
            return result;
        }

        /// <summary>
        /// Get Users For Compose Messages
        /// </summary>
        /// <param name="schoolIDs"></param>
        /// <param name="sportIDs"></param>
        /// <param name="posIDs"></param>
        /// <returns></returns>
        public async Task<object?> GetUsersForComposeMessages(string? schoolIDs, string? sportIDs, string? posIDs)
        {
            // Forms three path segments in the order school/sport/position. A null argument
            // becomes an empty segment; for example, a null sportIDs yields "…1//3".
            var ApiAction = UserEndPointCoach.GET_USERS_FOR_COMPOSE_MESSAGES + schoolIDs + CoachAttribute.SLASH + sportIDs + CoachAttribute.SLASH + posIDs;
            var result = await DataService.getDataFromService(ApiAction).ConfigureAwait(true);
            return result;
        }

        /// <summary>
        /// Get Sports of Schools
        /// </summary>
        /// <param name="schoolIDs"></param>
        /// <param name="Year"></param>
        /// <returns></returns>
        public async Task<ObservableCollection<IDValueCheckBox>?> GetSportsOfSchools(string schoolIDs, int Year = 0)
        {
            string? ApiAction;

            // A Year of 0 (the default) means no year filter and selects the shorter route. For
            // example, mode 2, schoolIDs "4,5" and Year 3 give "…2/4,5/3", while Year 0 gives
            // "…2/4,5".
            if (Year != 0)
            {
                ApiAction = UserEndPointCoach.USER_GET_SPORTS_OF_SCHOOLS + CommonHelper.ConvertToString((int)App.CoachAppMode) + CoachAttribute.SLASH + schoolIDs + CoachAttribute.SLASH + Year.ToString();
            }
            else
            {
                ApiAction = UserEndPointCoach.USER_GET_SPORTS_OF_SCHOOLS + CommonHelper.ConvertToString((int)App.CoachAppMode) + CoachAttribute.SLASH + schoolIDs;
            }
            var result = await DataService.getDataFromService(ApiAction).ConfigureAwait(true);
            if (result != null)
            {
                return JsonConvert.DeserializeObject<ObservableCollection<IDValueCheckBox>>(CommonHelper.ConvertToString(result));
            }
            return null;

        }

        public async Task<ObservableCollection<IDValueCheckBox>?> GetLevelsForComposeMessage(string schoolIDs, string sportIDs)
        {
            // Schools come first and sports second in the path. The result is handled like
            // GetSportsOfSchools, returning null when the service gives nothing.
            var result = await DataService.getDataFromService(UserEndPointCoach.USER_GET_LEVELS_FOR_COMPOSEMESSAGE + schoolIDs + CoachAttribute.SLASH + sportIDs).ConfigureAwait(true);
            if (result != null)
            {
                return JsonConvert.DeserializeObject<ObservableCollection<IDValueCheckBox>>(CommonHelper.ConvertToString(result));
            }
            return null;

        }



    }
}
