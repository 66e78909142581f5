/*
 * Page model for the screen shown after a reset-password email is sent. It shows the address the
 * email went to, lets the user request the code again, and submits the code with a new password.
 * The account type picks the backend for both actions: the default LorvaRelUserType value goes to
 * CoachApiCall.AuthApiCallCoach, and any other value goes to AccountApiCallPublic. Each action
 * reads the address from the "Email" preference. A successful submit sets GoToLoginPageShow, which
 * GoToLoginPage then uses to choose where to navigate.
 */
using Newtonsoft.Json;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.PublicApiCall;

namespace RalriVio.PageModels.Shared
{
    public class ResetPasswordMessageSentModel : BasePageModel
    {
        #region PrivateMembers
        /// <summary>
        /// Set once in the constructor and never changed. Its default value selects the coach
        /// endpoints, and any other value selects the public endpoints and shows the
        /// parent-specific UI.
        /// </summary>
        private LorvaRelUserType _accountType;
        private bool _isUserLoggedIn;
        private string _ResendEmai;
        private string _headerMSG;
        private string _SubmitText;
        private bool _showParent;
        /// <summary>
        /// Validation messages are read from AppResources when the object is built.
        /// SubmitButtonClicked shows them in the order OTP, password, confirm password, then
        /// mismatch.
        /// </summary>
        private string OTPmsg = AppResources.ResetPasswordCodeIsRequired;
        private string PasswordMsg = AppResources.PasswordIsRequired;
        private string ConfirmPasswordMsg = AppResources.ConfirmPasswordIsRequired;
        private string PasswordMatchMsg = AppResources.PasswordAndConfirmPasswordDoNotMatch;
        private string _OTP;
        private string _Password;
        private string _confirmPassword;
        /// <summary>
        /// Starts true and is cleared only after a successful password update, so the user cannot
        /// resend a code once the reset has completed.
        /// </summary>
        private bool _showResendEmailButton = true;
        public string BackText { get; set; }
        /// <summary>
        /// Becomes true only after a successful submit. A later resend sets it back to false, and
        /// GoToLoginPage reads it to choose between logging out and popping the page.
        /// </summary>
        private bool _goToLoginPageShow;
        #endregion

        #region Constructor
        public ResetPasswordMessageSentModel(LorvaRelUserType AccountType, bool isUserLoggedIn = false) : base(false)
        {
            _accountType = AccountType;
            // ShowParent is true exactly when a non-default account type was passed.
            if (_accountType != default(LorvaRelUserType)) ShowParent = true;
            else ShowParent = false;
            ResendEmail = AppResources.ResendEmail;
            SubmitText = AppResources.SubmitWithCapital;
            _isUserLoggedIn = isUserLoggedIn;
            // A logged-in user sees the Back label, and anyone else sees Go Back. GoToLoginPage
            // follows the same split.
            BackText = _isUserLoggedIn ? AppResources.Back : AppResources.GoBack;
            if (_isUserLoggedIn)
            {
                Password = App.CurrentUser.UserName;
            }
            GoToLoginPageShow = false;
            // If no "Email" preference was stored, the header is built with an empty address
            // between the two resource strings.
            var Email = Preferences.Default.Get("Email", string.Empty);
            HeaderMSG = $"{AppResources.EmailSentTo} {Email} {AppResources.WithResetPasswordInstructions}";
        }
        #endregion

        #region PublicMembers
        public string ResendEmail
        {
            get => _ResendEmai;
            set
            {
                _ResendEmai = value.ConvertToTrimString();
                onPropChange(nameof(ResendEmail));
            }
        }

        public string HeaderMSG
        {
            get => _headerMSG;
            set
            {
                _headerMSG = value.ConvertToTrimString();
                onPropChange(nameof(HeaderMSG));
            }
        }
        public string SubmitText
        {
            get => _SubmitText;
            set
            {
                _SubmitText = value.ConvertToTrimString();
                onPropChange(nameof(SubmitText));
            }
        }
        public bool ShowParent
        {
            get => _showParent;
            set
            {
                _showParent = value;
                onPropChange(nameof(ShowParent));
            }
        }

        public string OTP
        {
            get => _OTP;
            set
            {
                // The OTP, Password and confirmPassword values that SubmitButtonClicked checks are
                // the ones stored after ConvertToTrimString, not the raw bound input.
                _OTP = value.ConvertToTrimString();
                onPropChange(nameof(OTP));
            }
        }
        public string Password
        {
            get => _Password;
            set
            {
                _Password = value.ConvertToTrimString();
                onPropChange(nameof(Password));
            }
        }
        public string confirmPassword
        {
            get => _confirmPassword;
            set
            {
                _confirmPassword = value.ConvertToTrimString();
                onPropChange(nameof(confirmPassword));
            }
        }

        public bool GoToLoginPageShow
        {
            get => _goToLoginPageShow;
            set
            {
                _goToLoginPageShow = value;
                onPropChange(nameof(GoToLoginPageShow));
            }
        }
        public bool ShowResendEmailButton
        {
            get => _showResendEmailButton;
            set
            {
                _showResendEmailButton = value;
                onPropChange(nameof(ShowResendEmailButton));
            }
        }
        private Command _ResendButtonClicked;
        /// <summary>
        /// The command is created on first access and cached in the backing field, so bindings
        /// always get the same instance.
        /// </summary>
        public Command ResendButtonClicked => _ResendButtonClicked ?? (_ResendButtonClicked = new Command(async () =>
        {
            try
            {
                // The connectivity check runs before ShowLoading, so an offline return leaves no
                // loading indicator to hide.
                if (!await IsInternetAvailableAsync()) return;

                ShowLoading();
                var Email = Preferences.Default.Get("Email", string.Empty);
                // The coach branch clears the entry fields and shows the server message whatever
                // the response code is. The public branch below clears them only when the response
                // code is 200.
                if (_accountType == default(LorvaRelUserType))
                {
                    var result = await CoachApiCall.AuthApiCallCoach.Get().ResetPasswordCode(Email);
                    OTP = string.Empty;
                    Password = string.Empty;
                    confirmPassword = string.Empty;
                    HideLoading();
                    GoToLoginPageShow = false;
                    SimpleAlert(result.ResponseMessage);
                }
                else
                {
                    var ResendResult = await AccountApiCallPublic.Get().ResetPasswordCode(Email);
                    if (ResendResult.ResponseCode == 200)
                    {
                        OTP = string.Empty;
                        Password = string.Empty;
                        confirmPassword = string.Empty;
                        HideLoading();
                        GoToLoginPageShow = false;
                        SimpleAlert(ResendResult.ResponseMessage);
                    }
                    else
                    {
                        HideLoading();
                        SimpleAlert(ResendResult.ResponseMessage);
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception hides the indicator, shows its message and is logged under a key
                // built from the model name, a separator and the command name.
                HideLoading();
                SimpleAlert(ex.Message);
                App.GlobalLog(ex, NewRelicConstant.RESET_PASSWORD_MESSAGE_SENT_MODEL + NewRelicConstant.DOT + NewRelicConstant.RESEND_BUTTON_CLICKED);
            }
        }));

        private Command _submitButtonClicked;
        public Command SubmitButtonClicked => _submitButtonClicked ?? (_submitButtonClicked = new Command(async () =>
        {
            try
            {
                if (!await IsInternetAvailableAsync()) return;

                // Checks stop at the first failure. For example, with a code entered, Password
                // "abc" and confirmPassword "abd", the first three checks pass and only the
                // mismatch message is shown. String.Equals compares ordinally, so case differences
                // count as a mismatch.
                if (string.IsNullOrEmpty(OTP))
                {
                    SimpleAlert(OTPmsg);
                    return;
                }
                if (string.IsNullOrEmpty(Password))
                {
                    SimpleAlert(PasswordMsg);
                    return;
                }
                if (string.IsNullOrEmpty(confirmPassword))
                {
                    SimpleAlert(ConfirmPasswordMsg);
                    return;
                }
                if (!Password.Equals(confirmPassword))
                {
                    SimpleAlert(PasswordMatchMsg);
                    return;
                }
                ShowLoading();
                var Email = Preferences.Default.Get("Email", string.Empty);
                if (_accountType == default(LorvaRelUserType))
                {
                    // Only Email, OTP and Password are sent, because confirmPassword has already
                    // been verified as equal to Password.
                    dynamic EditMemberData = new
                    {
                        Email = Email,
                        OTP = OTP,
                        Password = Password,
                    };
                    var _result = await CoachApiCall.AuthApiCallCoach.Get().CheckTokenAndUpdatePassword(EditMemberData);
                    // The coach call result is turned into a string with
                    // CommonHelper.ConvertToString and parsed as ForgotModelRoot. A response that
                    // cannot be parsed throws and is handled by the catch block.
                    ForgotModelRoot result = JsonConvert.DeserializeObject<ForgotModelRoot>(CommonHelper.ConvertToString(_result));
                    if (result.ResponseCode == 200)
                    {
                        OTP = string.Empty;
                        Password = string.Empty;
                        confirmPassword = string.Empty;
                        HideLoading();
                        // On success the fields are cleared, the login action is revealed and the
                        // resend button is hidden, so the only remaining step is leaving the page.
                        GoToLoginPageShow = true;
                        ShowResendEmailButton = false;
                    }
                    else
                    {
                        HideLoading();
                        SimpleAlert(result.ResponseMessage);
                        return;
                    }
                }
                else
                {
                    dynamic EditMemberData = new
                    {
                        Email = Email,
                        OTP = OTP,
                        Password = Password,
                    };
                    // Unlike the coach branch, the public endpoint gets the payload already
                    // serialized to a JSON string.
                    string _result = JsonConvert.SerializeObject(EditMemberData);
                    dynamic _ResetresultResult = await AccountApiCallPublic.Get().CheckTokenAndUpdateParentPassword(_result);
                    // The public response is parsed the same way as the coach one, so both
                    // branches share the same 200 check and message handling.
                    ForgotModelRoot result = JsonConvert.DeserializeObject<ForgotModelRoot>(CommonHelper.ConvertToString(_ResetresultResult));
                    if (result.ResponseCode == 200)
                    {
                        OTP = string.Empty;
                        Password = string.Empty;
                        confirmPassword = string.Empty;
                        HideLoading();
                        GoToLoginPageShow = true;
                        ShowResendEmailButton = false;
                    }
                    else
                    {
                        HideLoading();
                        SimpleAlert(result.ResponseMessage);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                SimpleAlert(ex.Message);
                App.GlobalLog(ex, NewRelicConstant.RESET_PASSWORD_MESSAGE_SENT_MODEL + NewRelicConstant.DOT + NewRelicConstant.SUBMIT_BUTTON_CLICKED);
            }
        }));

        private Command _GoToLoginPage;
        public Command GoToLoginPage => _GoToLoginPage ?? (_GoToLoginPage = new Command(() =>
        {
            // Logged-in users are sent to "Home" through MenuOptionClicked. Other users go through
            // "LogOut" after a successful reset, or otherwise simply pop back to the previous
            // page.
            if (_isUserLoggedIn) MenuOptionClicked.Execute("Home");
            else
            {
                if (GoToLoginPageShow) MenuOptionClicked.Execute("LogOut");
                else Pop();
            }
        }));
        #endregion
    }
}
