/*
 * Checks two typed e-mail addresses, asks a server to send a password reset code, and on success
 * pushes the page that continues the reset. The account type and the signed-in flag are fixed in
 * the constructor. The account type picks the service to call, and both values are handed
 * unchanged to the next page. The confirmed address travels separately, through preferences.
 */
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.PublicApiCall;

namespace RalriVio.PageModels.Shared
{
    /// <summary>
    /// Recover password (ForgotPasswordPage): the user types the e-mail twice and a reset code is
    /// sent to it, through the coach auth service for the default (school) account type and the
    /// public account service for any other, as ResetPasswordMessageSentModel does after it. Then
    /// the page where the code and the new password are entered opens.
    /// </summary>
    public class ForgotPasswordPageModel : BasePageModel
    {
        private readonly LorvaRelUserType _accountType;
        private readonly bool _isUserLoggedIn;

        public ForgotPasswordPageModel(LorvaRelUserType accountType, bool isUserLoggedIn = false) : base(false)
        {
            _accountType = accountType;
            _isUserLoggedIn = isUserLoggedIn;
            // ShowParent is false only for the default account type, the same test that later
            // sends the request to the coach service.
            ShowParent = _accountType != default(LorvaRelUserType);
            ShowAccountHolderCheck = false;
            PasswordText = AppResources.ResetPassword;
            BackText = AppResources.BackToLogin;
            // A signed-in user resets the password of the account in use.
            if (_isUserLoggedIn && App.CurrentUser != null)
            {
                EmailAddress = App.CurrentUser.UserName;
                ConfirmEmailAddress = App.CurrentUser.UserName;
            }
        }

        private string _emailAddress;
        public string EmailAddress
        {
            get => _emailAddress;
            set => SetProperty(ref _emailAddress, value);
        }

        private string _confirmEmailAddress;
        public string ConfirmEmailAddress
        {
            get => _confirmEmailAddress;
            set => SetProperty(ref _confirmEmailAddress, value);
        }

        private bool _showParent;
        public bool ShowParent
        {
            get => _showParent;
            set => SetProperty(ref _showParent, value);
        }

        private bool _showAccountHolderCheck;
        public bool ShowAccountHolderCheck
        {
            get => _showAccountHolderCheck;
            set => SetProperty(ref _showAccountHolderCheck, value);
        }

        private bool _chekStaff;
        public bool ChekStaff
        {
            get => _chekStaff;
            set => SetProperty(ref _chekStaff, value);
        }

        private string _passwordText;
        public string PasswordText
        {
            get => _passwordText;
            set => SetProperty(ref _passwordText, value);
        }

        private string _backText;
        public string BackText
        {
            get => _backText;
            set => SetProperty(ref _backText, value);
        }

        private Command _checkStaffClicked;
        public Command CheckStaffClicked => _checkStaffClicked ??= new Command(() =>
        {
            // Each tap inverts the flag, so two taps restore it.
            ChekStaff = !ChekStaff;
        });

        private Command _backToLoginButtonClicked;
        public Command BackToLoginButtonClicked => _backToLoginButtonClicked ??= new Command(async () =>
        {
            await Pop();
        });

        private Command _resetAccountButtonClicked;
        public Command ResetAccountButtonClicked => _resetAccountButtonClicked ??= new Command(async () =>
        {
            try
            {
                // Without a connection the command stops before any validation or loading
                // indicator.
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                var email = CommonHelper.ConvertToTrimString(EmailAddress);
                var confirmEmail = CommonHelper.ConvertToTrimString(ConfirmEmailAddress);
                // The checks run in a fixed order: empty address, empty confirmation, then a
                // mismatch. The first failure shows its own alert and ends the command.
                if (string.IsNullOrEmpty(email))
                {
                    SimpleAlert(AppResources.PleaseEnterEmail);
                    return;
                }
                if (string.IsNullOrEmpty(confirmEmail))
                {
                    SimpleAlert(AppResources.PleaseConfirmEmail);
                    return;
                }
                if (!CommonHelper.AreStringsEqual(email, confirmEmail))
                {
                    SimpleAlert(AppResources.EmailNotMatch);
                    return;
                }

                // The loading indicator goes up only after every check passes, so a validation
                // alert never appears behind it.
                ShowLoading();
                // The reset page reads the address back from preferences under "Email".
                Preferences.Default.Set("Email", email);
                ForgotModelRoot result;
                // The default account type goes to the coach auth service and every other type
                // goes to the public account service.
                if (_accountType == default(LorvaRelUserType))
                {
                    result = await AuthApiCallCoach.Get().ResetPasswordCode(email);
                }
                else
                {
                    result = await AccountApiCallPublic.Get().ResetPasswordCode(email);
                }
                // The indicator is hidden before the result is inspected, so either alert below
                // shows without it.
                HideLoading();

                // A null answer gets the generic error, while a non-200 answer shows the server's
                // own message.
                if (result == null)
                {
                    SimpleAlert(AppResources.ErrorPleaseTryAgain);
                    return;
                }
                if (result.ResponseCode != 200)
                {
                    SimpleAlert(result.ResponseMessage);
                    return;
                }

                // The account type and the signed-in flag are passed in that order as constructor
                // arguments of the next page model.
                var resetPage = App.ViewFactory.CreatePage(App.CurrentAppMode, ".Shared.ResetPasswordMessageSentModel", ".Shared.ResetPasswordMessageSentPage", false, new object[] { _accountType, _isUserLoggedIn });
                if (resetPage != null)
                {
                    await Navigation.PushAsync(resetPage);
                }
            }
            catch (Exception ex)
            {
                // The indicator is hidden again here because an exception thrown by either call
                // skips the HideLoading above.
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.FORGOT_PASSWORD_PAGEMODEL + NewRelicConstant.DOT + nameof(ResetAccountButtonClicked));
                SimpleAlert(AppResources.ErrorPleaseTryAgain);
            }
        });
    }
}
