/*
 * Wraps authentication calls behind one lazily created shared instance: login and one-time token
 * requests pass straight through to RestService, while the parent login global message is fetched
 * as a dynamic response, converted to a string and deserialized into a LoginGlobalMessage.
 */
using Newtonsoft.Json;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PublicApiCall.PublicEndpoint;
using System;
using System.Threading.Tasks;

namespace RalriVio.PublicApiCall
{
    public class AuthApiCallPublic
    {
        private static AuthApiCallPublic authApiCallPublic;
        public static AuthApiCallPublic Get()
        {
            if(authApiCallPublic == null)
            {
                authApiCallPublic = new AuthApiCallPublic();
            }
            return authApiCallPublic;
        }
        public async Task<string> LogUserIn(string username, string password)
        {
            return await RestService.LogUserIn(username, password);
        }
        public async Task<string> CreateOneTimeLoginToken(string email)
        {
            return await RestService.CreateOneTimeLoginToken(email);
        }
        public async Task<LoginGlobalMessage?> GetParentLoginGlobalMessage()
        {
            dynamic response = await RestService.GetDynamic(AccountEnpointPublic.ACCOUNT_GET_PARENT_LOGIN_GLOBAL_MESSAGE, true).ConfigureAwait(false);
            // A null response yields null rather than an empty message, so callers must check the
            // result before using it.
            if (response != null)
            {
                LoginGlobalMessage loginGlobalMessage = JsonConvert.DeserializeObject<LoginGlobalMessage>(CommonHelper.ConvertToString(response));
                return loginGlobalMessage;
            }
            return null;
        }
    }
}
