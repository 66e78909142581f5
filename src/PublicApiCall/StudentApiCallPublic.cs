/*
 * Turns the student routes into async calls through one shared instance returned by Get(). Each
 * method builds a relative URL from an endpoint constant, a "?" fragment, then PublicAttribute
 * name fragments and the argument values joined by "&" fragments. Arguments are inserted as is,
 * with no escaping, so they must already be URL-safe. Most methods return the raw response for the
 * caller to parse. GetStudentFormLink and GetWebViewAccess parse the response here. The logo
 * download goes through DataService with its own base URL instead of RestService.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RalriVio.Helpers;
using RalriVio.Models.APIModel;
using RalriVio.PublicApiCall.PublicEndpoint;
using NewRelic.MAUI;
using Newtonsoft.Json;
using RalriVio.Models;

namespace RalriVio.PublicApiCall
{
    public class StudentApiCallPublic
    {
        /// <summary>
        /// Stays null until the first Get() call, then holds the one instance that every later call
        /// returns.
        /// </summary>
        private static StudentApiCallPublic accountApiCallPublic;

        public static StudentApiCallPublic Get()
        {
            if (accountApiCallPublic == null)
                accountApiCallPublic = new StudentApiCallPublic();
            return accountApiCallPublic;
        }

        /// <summary>
        /// Builds the route, then "?", then the DISTRICT_GUID fragment and the GUID. A null
        /// response returns null. Any other response is converted to a string and deserialized with
        /// Newtonsoft into StudentFormLinkModel.
        /// </summary>
        public async Task<StudentFormLinkModel> GetStudentFormLink(string DistrictGuid)
        {
            var response = await RestService.Get(StudentEndpointPublic.STUDENT_GET_STUDENT_FORM_LINK_GET_DISTRICT_INFO_REAL_TIME + PublicAttribute.QUESTION_MARK + PublicAttribute.DISTRICT_GUID + DistrictGuid);
            return response != null ? JsonConvert.DeserializeObject<StudentFormLinkModel>(CommonHelper.ConvertToString(response)) : null;
        }

        /// <summary>
        /// Deserializes with System.Text.Json into Dictionary&lt;string, object&gt;, so each value
        /// is a JsonElement, and the cast reads "isWebView" as a boolean. The key match is
        /// case-sensitive. A missing key throws KeyNotFoundException, and a non-boolean value
        /// throws InvalidOperationException. Only a null response returns false.
        /// </summary>
        public async Task<bool> GetWebViewAccess(string DistrictGuid, string OnlineFormId)
        {
            var response = await RestService.GetDynamic($"{StudentEndpointPublic.STUDENT_GET_WEBVIEW_ACCESS}{PublicAttribute.QUESTION_MARK}{PublicAttribute.DISTRICT_GUID}{DistrictGuid}{PublicAttribute.AMPERSAND}{PublicAttribute.ONLINE_FORM_ID}{OnlineFormId}", false);
            return response != null ? ((System.Text.Json.JsonElement)System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, object>>((string)CommonHelper.ConvertToString(response))["isWebView"]).GetBoolean() : false;
        }

        /// <summary>
        /// The studentId value is sent under the ATHLETE_GUID fragment.
        /// </summary>
        public async Task<string> GetStudentEligibility(string districtGuid, string studentId)
        {
            return await RestService.Get($"{StudentEndpointPublic.STUDENT_GET_STUDENT_ELIGIBILITY}{PublicAttribute.QUESTION_MARK}{PublicAttribute.DISTRICT_GUID}{districtGuid}{PublicAttribute.AMPERSAND}{PublicAttribute.ATHLETE_GUID}{studentId}");
        }
        public async Task<string> GetDistrictModetype(string districtGuid)
        {
            return await RestService.Get(StudentEndpointPublic.STUDENT_GET_DISTRICT_MODE_TYPE + PublicAttribute.QUESTION_MARK + PublicAttribute.DISTRICT_GUID + districtGuid);
        }
        /// <summary>
        /// The four values are sent in this order, and defaultDateFormat goes under the
        /// IS_DEFAULT_DATE_FORMAT fragment.
        /// </summary>
        public async Task<string> GetStudentFormsByID(string districtId, string studentId, string defaultDateFormat, string parentID)
        {
            return await RestService.Get($"{StudentEndpointPublic.STUDENT_GET_STUDENT_FORMS_BY_ID}{PublicAttribute.QUESTION_MARK}{PublicAttribute.DISTRICT_ID}{districtId}{PublicAttribute.AMPERSAND}{PublicAttribute.STUDENT_ID}{studentId}{PublicAttribute.AMPERSAND}{PublicAttribute.IS_DEFAULT_DATE_FORMAT}{defaultDateFormat}{PublicAttribute.AMPERSAND}{PublicAttribute.PARENT_ID}{parentID}");
        }

        /// <summary>
        /// This call uses a GET request. The caller gets the raw response and must check it to know
        /// the removal result.
        /// </summary>
        public async Task<string> RemoveStudent(string userGuid, int studentMainId)
        {
            return await RestService.Get($"{StudentEndpointPublic.STUDENT_REMOVE_STUDENT}{PublicAttribute.QUESTION_MARK}{PublicAttribute.USER_ID}{userGuid}{PublicAttribute.AMPERSAND}{PublicAttribute.STUDENT_MAIN_ITEM_ID}{studentMainId}");
        }

        /// <summary>
        /// The parent value is not a parameter. It comes from App.CurrentUser.UserGuid, so a user
        /// must be signed in, or reading a null CurrentUser throws. The origin is always
        /// "UnifiedApp".
        /// </summary>
        public async Task<string> StudentGetFormLinkWithParentId(string districtGUID, string formID, string studentID)
        {
            return await RestService.Get($"{StudentEndpointPublic.STUDENT_GET_STUDENT_FORM_LINK_WITH_PARENTID}{PublicAttribute.QUESTION_MARK}{PublicAttribute.DISTRICT_GUID}{districtGUID}{PublicAttribute.AMPERSAND}{PublicAttribute.ONLINE_FORM_ID}{formID}{PublicAttribute.AMPERSAND}{PublicAttribute.ATHLETE_GUID}{studentID}{PublicAttribute.AMPERSAND}{PublicAttribute.PARENT_ID}{CommonHelper.ConvertToString(App.CurrentUser.UserGuid)}{PublicAttribute.AMPERSAND}{PublicAttribute.ORIGIN}{"UnifiedApp"}");
        }

        public async Task<string> GetDistrictHealthTracking(string districtId)
        {
            return await RestService.Get(StudentEndpointPublic.STUDENT_GET_DISTRICT_HEALTH_TRACKING + PublicAttribute.QUESTION_MARK + PublicAttribute.DISTRICT_ID + districtId);
        }
          /// <summary>
          /// The int values seasonId and studentID are written with their default formatting, so 12
          /// is sent as "12".
          /// </summary>
          public async Task<string> GetStudentStateForms(string districtGuid ,int seasonId, string studentMainItemID, int studentID)
        {
            return await RestService.Get($"{StudentEndpointPublic.STUDENT_GET_STUDENT_STATE_FORMS}{PublicAttribute.QUESTION_MARK}{PublicAttribute.DISTRICT_GUID}{districtGuid}{PublicAttribute.AMPERSAND}{PublicAttribute.SEASON_ID}{seasonId}{PublicAttribute.AMPERSAND}{PublicAttribute.STUDENT_MAIN_ITEM_ID}{studentMainItemID}{PublicAttribute.AMPERSAND}{PublicAttribute.STUDENT_ID}{studentID}"); 
        }

        /// <summary>
        /// Builds only the relative URI and passes it to DataService together with fullPath and the
        /// base URL set on the next line. The logo value goes into the query unescaped.
        /// </summary>
        public async Task<byte[]> GetHealthcarePartnerLogoDetails(string healthCareLogo, string fullPath)
        {
            string requestUri = $"{StudentEndpointPublic.STUDENT_GET_HEALTHCARE_PARTNER_LOGO_DETAILS}{PublicAttribute.QUESTION_MARK}{PublicAttribute.HEALTHCARE_PARTNER_LOGO}{healthCareLogo}";
            string apiUrl = "https://api.sportsdata.example/apiv31/";
            return await DataService.getByteArrayFromService(requestUri , fullPath , apiUrl);
        }

        /// <summary>
        /// Sends the bare route with no query string.
        /// </summary>
        public async Task<string> GetStudentMiniByParentID()
        {
            return await RestService.Get(StudentEndpointPublic.STUDENT_GET_STUDENT_MINI_BY_PARENT_ID);
        }

        public async Task<string> GetSchoolSports(string studentId, string districtId)
        {
            return await RestService.Get($"{StudentEndpointPublic.STUDENT_GET_SCHOOL_SPORTS}{PublicAttribute.QUESTION_MARK}{PublicAttribute.STUDENT_ID}{studentId}{PublicAttribute.AMPERSAND}{PublicAttribute.DISTRICT_ID}{districtId}");
        }
        /// <summary>
        /// Posts content as the request body without changing it and returns whatever PostDynamic
        /// gives back, untyped.
        /// </summary>
        public async Task<object> SaveGeneralActivities(string content)
        {
            return await RestService.PostDynamic(StudentEndpointPublic.STUDENT_SAVE_GENERAL_ACTIVITIES, content);
        }

        /// <summary>
        /// The method takes a district ID and sends it under DISTRICT_ID, and the raw response
        /// comes back as a string.
        /// </summary>
        public async Task<string> GetStudentDistrictGuidByID(string districtId)
        {
            return await RestService.Get(StudentEndpointPublic.STUDENT_GET_STUDENT_DISTRICT_GUID_BY_ID + PublicAttribute.QUESTION_MARK + PublicAttribute.DISTRICT_ID + districtId);
        }
    }
}
