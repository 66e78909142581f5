using System;
using System.Threading.Tasks;
using Microsoft.Maui.Authentication;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Parent
{
    /// <summary>
    /// Sign-in with Facebook (App.SwitchParentMainPage(ParentPageType.FacebookAuth)): when the
    /// page appears it opens Facebook's sign-in in the browser and signs in on the server with the
    /// token that comes back. Without a token the sign-in failed: the app says so and returns to
    /// the entry page, as the login page does.
    /// </summary>
    public class FacebookAuthenticationPageModel : BasePageModel
    {
        private readonly LorvaRelUserType _accountType;
        private bool _started;

        public FacebookAuthenticationPageModel(LorvaRelUserType accountType) : base(false)
        {
            _accountType = accountType;
        }

        public override void OnAppearing(params object[] args)
        {
            base.OnAppearing(args);
            // The sign-in runs once, not again when the page reappears.
            if (_started)
            {
                return;
            }
            _started = true;
            _ = SignInAsync();
        }

        private async Task SignInAsync()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                var result = await WebAuthenticator.AuthenticateAsync(
                    new WebAuthenticatorOptions
                    {
                        Url = Constants.GenerateFacebookAuthUrl(),
                        CallbackUrl = new Uri("fb000000000000000://authorize"),
                        PrefersEphemeralWebBrowserSession = true
                    });

                ShowLoading();
                var describeResponse = await RestService.ExternalLogUserIn("facebook", result?.AccessToken, (int)_accountType);
                HideLoading();
                if (!CommonHelper.AreStringsEqual(describeResponse, "success"))
                {
                    App.SwitchParentMainPage(ParentPageType.Entry);
                    Alert(AppResources.ErrorWhileLoggingInViaFacebook);
                    return;
                }

                App.Settings.SetLoginType(LoginType.Facebook);
                App.Settings.SetAppMode(AppMode.Parent);
                App.CurrentAppMode = AppMode.Parent;
                await App.GetUserExtraFields();
                App.SwitchParentMainPage(ParentPageType.Home);
                App.ParentInitPushNotif();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.LOGIN_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.FACEBOOK_LOGIN_COMMAND);
                App.SwitchParentMainPage(ParentPageType.Entry);
                Alert(AppResources.ErrorWhileLoggingInViaFacebook);
            }
        }
    }
}
