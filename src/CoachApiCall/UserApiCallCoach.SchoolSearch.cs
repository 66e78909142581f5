/*
 * Fetches lookup lists for the coach screens: schools by district or by state, the sports in a
 * school, and the teams for a school and sport. It also fetches a deletion message for the
 * signed-in user. Each list method appends its key to an endpoint constant and sends the request
 * through DataService.getDataFromService. A non-null response is converted to a string by
 * CommonHelper.ConvertToString and deserialized as a JSON list of IDValuePair. A null response
 * yields null rather than an empty list, so callers must check for null.
 */
using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Helpers;
using RalriVio.PageModels.Coach;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RalriVio.CoachApiCall
{
    public partial class UserApiCallCoach
    {
      
        public async Task<List<IDValuePair>> GetSchoolsOfDistrict(int SelectedDistrictId)
        {
            // The district id is appended directly after the endpoint constant, so id 7 gives the
            // constant followed by "7".
            var response = await DataService.getDataFromService(UserEndPointCoach.USER_GET_SCHOOL_OF_DISTRICTS + SelectedDistrictId.ToString(), string.Empty).ConfigureAwait(true);
            if (response != null) 
            {
                List<IDValuePair> returnValue = JsonConvert.DeserializeObject<List<IDValuePair>>(CommonHelper.ConvertToString(response));
                return returnValue;
            }
            return null;
        }
        public async Task<List<IDValuePair>> GetSchoolsOfState(string SelectedState)
        {
            // The state value is appended exactly as passed in, with no encoding step in this
            // method.
            var response = await DataService.getDataFromService(UserEndPointCoach.USER_GET_SCHOOLS_OF_STATE + SelectedState, string.Empty).ConfigureAwait(true);
            if (response != null)
            {
                List<IDValuePair> returnValue = JsonConvert.DeserializeObject<List<IDValuePair>>(CommonHelper.ConvertToString(response));
                return returnValue;
            }
            return null;
        }
        public async Task<List<IDValuePair>> GetAllSportsInSchool(int SelectedSchoolId)
        {
            var response = await DataService.getDataFromService(UserEndPointCoach.USER_GET_ALL_SPORTS_IN_SCHOOL + SelectedSchoolId.ToString(), string.Empty).ConfigureAwait(true);
            if (response != null)
            {
                List<IDValuePair> returnValue = JsonConvert.DeserializeObject<List<IDValuePair>>(CommonHelper.ConvertToString(response));
                return returnValue;
            }
            return null;
        }
        public async Task<List<IDValuePair>> GetTeamsBySchoolSport(int SelectedSchoolId,int  SelectedSportId)
        {
            // Both ids are joined with CoachAttribute.SLASH, so school 12 and sport 3 give the
            // constant, then "12", the slash constant, then "3".
            var response = await DataService.getDataFromService(UserEndPointCoach.USER_GET_TEAM_BY_SCHOOL_SPORT + SelectedSchoolId.ToString() + CoachAttribute.SLASH +SelectedSportId.ToString() , string.Empty).ConfigureAwait(true);
            if (response != null)
            {
                List<IDValuePair> returnValue = JsonConvert.DeserializeObject<List<IDValuePair>>(CommonHelper.ConvertToString(response));
                return returnValue;
            }
            return null;
        }

        public async Task<GetSchoolEmployeeDeleteModel> GetEmployeeDeletionMessage()
        {
            // Unlike the list methods, this call uses DataService.GetAsync to deserialize straight
            // into the model. Its query string is built from QUESTION_MARK, EMAIL and the current
            // user name from App.Settings.
            GetSchoolEmployeeDeleteModel returnValue = await DataService.GetAsync<GetSchoolEmployeeDeleteModel>(
                UserEndPointCoach.USER_GET_EMPLOYEE_DELETION_MESSAGE + CoachAttribute.QUESTION_MARK + CoachAttribute.EMAIL + App.Settings.GetCurrentUserName()).ConfigureAwait(true);
            return returnValue;
        }
    }


}
