/*
 * Drives a two-step sign-in with a one-time code. SendEmailCmd asks the server to email a code to
 * the trimmed address and sets IsCodeSent on a success reply. ContinueCmd then checks the code and
 * email again and hands both to App.ContinueWithOneTimeLogin. Email, SixDigitCode and IsCodeSent
 * notify through onPropChange, so trimmed values are written back to the bound fields, and
 * BackButtonClicked pops the page.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.AppCenter.Crashes;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;

namespace RalriVio.PageModels.Parent
{
    public class OneTimeLoginPageModel : BasePageModel
    {
        private LorvaRelUserType _accountType;

        public OneTimeLoginPageModel(LorvaRelUserType AccountType) : base(false)
        {
            _accountType = AccountType;
            SixDigitCode = string.Empty;
            Email = string.Empty;
        }
        private string _email;
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                onPropChange(nameof(Email));
            }
        }

        private bool _isCodeSent;
        public bool IsCodeSent
        {
            get
            {
                return _isCodeSent;
            }
            set
            {
                _isCodeSent = value;
                onPropChange(nameof(IsCodeSent));
            }
        }

        private string _sixDigitCode;
        public string SixDigitCode
        {
            get
            {
                return _sixDigitCode;
            }
            set
            {
                _sixDigitCode = value;
                onPropChange(nameof(SixDigitCode));
            }
        }

        private Command _backToLoginCmd;
        public Command BackButtonClicked => _backToLoginCmd ?? (_backToLoginCmd = new Command(() =>
        {
            Pop();
        }));

        private Command _sendEmailCmd;
        public Command SendEmailCmd => _sendEmailCmd ?? (_sendEmailCmd = new Command(async () =>
        {
            // Trimming first and writing the result back means an address of only spaces becomes
            // empty and fails the check below without a network call.
            Email = CommonHelper.ConvertToTrimString(Email);

            if (string.IsNullOrEmpty(Email))
            {
                await AlertAsync(AppResources.PleaseEnterAValidEmail);
                return;
            }

            try
            {
                // The connectivity check comes before ShowLoading, so returning here leaves no
                // spinner to hide.
                if (!await IsInternetAvailableAsync())
                    return;

                ShowLoading();
                var rs = await AuthApiCallPublic.Get().CreateOneTimeLoginToken(Email);
                HideLoading();
                // The reply is lower-cased and searched for the substring "success" anywhere in
                // it; any other text takes the error alert. IsCodeSent is set only on this path
                // and is not cleared anywhere in this class.
                if (rs.ToLower().Contains("success"))
                {
                    await AlertAsync(AppResources.AOneTimeLoginCodeHasBeenSentTo + Email + AppResources.PleaseCheckYourEmailAndFollowTheInstructionsThereToContinue);
                    IsCodeSent = true;
                }
                else
                    await AlertAsync(AppResources.AnErrorOccurredPleaseTryAgainOrUseADifferentEmail);

            }
            catch (Exception e)
            {
                // Hides the spinner raised by ShowLoading, since an exception from the API call
                // skips the HideLoading above; the error is logged and reported, but no alert is
                // shown.
                HideLoading();
                App.GlobalLog(e, NewRelicConstant.ONE_TIME_LOGIN_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SEND_EMAIL_CMD);
                Crashes.TrackError(e);
            }
        }));

        private Command _continueCmd;
        public Command ContinueCmd => _continueCmd ?? (_continueCmd = new Command(async () =>
        {
            try
            {
                // The code is checked before the email, so when both are empty the user sees only
                // the code message.
                SixDigitCode = CommonHelper.ConvertToTrimString(SixDigitCode);

                if (string.IsNullOrEmpty(SixDigitCode))
                {
                    await AlertAsync(AppResources.LoginCodeCannotBeEmpty);
                    return;
                }

                // The email is trimmed and checked again here, since ContinueCmd does not depend
                // on SendEmailCmd having run.
                Email = CommonHelper.ConvertToTrimString(Email);

                if (string.IsNullOrEmpty(Email))
                {
                    await AlertAsync(AppResources.PleaseEnterAValidEmail);
                    return;
                }

                await App.ContinueWithOneTimeLogin(SixDigitCode, Email);
            }
            catch (Exception e)
            {
                App.GlobalLog(e, NewRelicConstant.ONE_TIME_LOGIN_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CONTINUE_CMD);
            }
        }));
    }
}
