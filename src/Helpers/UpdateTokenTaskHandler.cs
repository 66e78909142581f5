/*
 * Sends a device notification token change to the server once two things hold: the user is logged
 * in and an old/new token pair has arrived. Whichever of UserLoggedIn or NewTokensReady comes
 * second triggers the post, so they may be called in either order. UserLoggedOut only clears the
 * login flag. The stored tokens and _tokensAreReady are never reset, so each later UserLoggedIn
 * posts the same pair again.
 */
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using RalriVio.Models;
using System;
using System.Threading.Tasks;

namespace RalriVio.Helpers
{
    [Obsolete("Dont use this anymore")]
    public class UpdateTokenTaskHandler
    {

        public UpdateTokenTaskHandler()
        {
            _userIsLoggedIn = false;
            _tokensAreReady = false;
        }

        private bool _userIsLoggedIn { get; set; }

        private bool _tokensAreReady { get; set; }

        private string _oldToken { get; set; }

        private string _newToken { get; set; }

        public void UserLoggedOut()
        {
            _userIsLoggedIn = false;
        }

        public void UserLoggedIn()
        {
            _userIsLoggedIn = true;
            // Открылось приложение и мы зарегистрировались
            if (_userIsLoggedIn && _tokensAreReady)
            {
                // The task is discarded, so exceptions thrown by UpdateToken are not observed by
                // the caller.
                _ = UpdateToken();
            }
        }

        public void NewTokensReady(string OldToken, string NewToken)
        {
            _tokensAreReady = true;
            _oldToken = OldToken;
            _newToken = NewToken;
            // Открылось приложение и мы зарегистрировались
            if (_userIsLoggedIn && _tokensAreReady)
            {
                _ = UpdateToken();
            }
        }

        private async Task UpdateToken()
        {
            var info = new UpdateDeviceTokenInfo
            {
                ParentID = App.CurrentUser.UserGuid,
                IsIOS = App.isIOS,
                IsTablet = App.IsTablet,
                NewToken = _newToken,
                OldToken = _oldToken
            };

            var json = JsonConvert.SerializeObject(info);
            var result = await RestService.Post("Account/UpdateDeviceNotificationToken", json);

            // The response counts as a failure only when, after double quotes are stripped, it
            // compares equal to error. That case is reported to App Center Crashes, and any other
            // response is taken as success.
            if (result.ConvertToString().Replace("\"", string.Empty).AreStringsEqual("error"))
            {
                Crashes.TrackError(new Exception($"Error while updating user device token. IsIOS: {info.IsIOS}, IsTablet: {info.IsTablet}"));
            }

        }
    }
}
