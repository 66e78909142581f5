using System;
using System.Threading.Tasks;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Interfaces;
using RalriVio.LanguageResource;
using RalriVio.PageModels.Shared;
using RalriVio.Platforms.Android.Services;

namespace RalriVio.PageModels.Parent
{
    /// <summary>
    /// Sign-in with Google (App.SwitchParentMainPage(ParentPageType.GoogleAuth)): when the page
    /// appears it asks the device's Google account service for the user. Without one the sign-in
    /// failed: the app says so and returns to the entry page, as the login page does.
    /// </summary>
    public class GoogleAuthPageModel : BasePageModel
    {
        private readonly LorvaRelUserType _accountType;
        private readonly IGoogleAuthService _googleAuthService = new GoogleAuthService();
        private bool _started;

        public GoogleAuthPageModel(LorvaRelUserType accountType) : base(false)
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

                var user = await _googleAuthService.AuthenticateAsync();
                if (user == null)
                {
                    App.SwitchParentMainPage(ParentPageType.Entry);
                    SimpleAlert(AppResources.ErrorWhileLoggingInGoogle);
                    return;
                }

                // The account is signed in on the server by its e-mail and Google id.
                ShowLoading();
                var describeResponse = await RestService.ExternalLogUserIn("google", user.Id, (int)_accountType);
                HideLoading();
                if (!CommonHelper.AreStringsEqual(describeResponse, "success"))
                {
                    App.SwitchParentMainPage(ParentPageType.Entry);
                    SimpleAlert(AppResources.ErrorWhileLoggingInGoogle);
                    return;
                }

                App.Settings.SetLoginType(LoginType.Google);
                App.Settings.SetAppMode(AppMode.Parent);
                App.CurrentAppMode = AppMode.Parent;
                await App.GetUserExtraFields();
                App.SwitchParentMainPage(ParentPageType.Home);
                App.ParentInitPushNotif();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.LOGIN_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.LOGIN_GOOGLE_ASYNC);
                App.SwitchParentMainPage(ParentPageType.Entry);
                SimpleAlert(AppResources.ErrorWhileLoggingInGoogle);
            }
        }
    }
}
