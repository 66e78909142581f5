/*
 * Wraps the coach-side authentication requests: login validation, a school login message, a
 * password reset code, and a token check with password update. Each method builds a JSON payload
 * with Newtonsoft, sends it through DataService to an AuthEndPointCoach endpoint, and, except the
 * last, converts the response to a string and deserializes it into a model. One shared instance is
 * handed out by Get.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RalriVio;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.CoachApiCall;
using RalriVio.CoachApiCall.CoachEndpoints;
using RestSharp;
using static System.Net.WebRequestMethods;
namespace RalriVio.CoachApiCall
{
    public class AuthApiCallCoach
    {
        /// <summary>
        /// Created on the first call to Get and returned by every later call.
        /// </summary>
        static AuthApiCallCoach authApiCall;
        public static AuthApiCallCoach Get()
        {
            if (authApiCall == null)
            {
                authApiCall = new AuthApiCallCoach();
            }
            return authApiCall;

        }
        
        public async Task<LoginModel> ValidateUser(string username, string password)
        {
            // The anonymous property names username and pass become the JSON keys, so renaming
            // them changes the request body.
            var obj = new { username = username, pass = password };
            string jsonString = JsonConvert.SerializeObject(obj);
            var response = await DataService.postDataToServiceWithBasic(AuthEndPointCoach.AUTH_VALIDATE_USER, jsonString).ConfigureAwait(false);
            // A null response makes the method return null instead of a LoginModel.
            if (response != null)
            {
                var respObj = (LoginModel)JsonConvert.DeserializeObject<LoginModel>(CommonHelper.ConvertToString(response));

                return respObj;
            }
            return null;
        }

        public async Task<LoginGlobalMessage> GetSchoolLoginGlobalMessage()
        {
            var response = await DataService.GetRequestWithBasicToken(AuthEndPointCoach.AUTH_GET_SCHOOL_LOGIN_GLOBAL_MESSAGE);
           
            if (response != null)
            {
                var respObj = (LoginGlobalMessage)JsonConvert.DeserializeObject<LoginGlobalMessage>(CommonHelper.ConvertToString(response));

                return respObj;
            }
            return null;
        }

        public async Task<PageModels.Shared.ForgotModelRoot> ResetPasswordCode(string EmailAddress)
        {
            var endpoint = AuthEndPointCoach.AUTH_RESET_PASSWORD_CODE;
            var obj = new { Email = EmailAddress };
            // nameof yields the key "Email", and the address is saved before the request is sent,
            // so it stays stored whatever the server answers.
            Preferences.Default.Set<string>(nameof(StudentPageModels.SignUpModel.Email), EmailAddress);
            string jsonString = JsonConvert.SerializeObject(obj);

            var response = await DataService.postDataToServiceWithBasicForgot(endpoint, jsonString);
            var respObj = (PageModels.Shared.ForgotModelRoot)JsonConvert.DeserializeObject<PageModels.Shared.ForgotModelRoot>(CommonHelper.ConvertToString(response));

            return respObj;
        }

        public async Task<object> CheckTokenAndUpdatePassword(object temp)
        {
            var endpoint = AuthEndPointCoach.AUTH_CHECK_TOKEN_AND_UPDATE_PASSWORD;
            // The caller's object is serialized as it is, and the raw response is returned without
            // deserializing it.
            string jsonString = JsonConvert.SerializeObject(temp);
            var response = await DataService.postDataToServiceWithBasicForgot(endpoint, jsonString);
            return response;
        }
        
    }
}
