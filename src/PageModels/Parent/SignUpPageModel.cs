/*
 * Backs a sign-up page that collects a name, email and password for an account type fixed when the
 * page model is built. Bound properties store their values after passing them through a trimming
 * helper and raise change notifications. The register command checks connectivity and then
 * validates the fields locally. Only after that does it call the account API. A reply that parses
 * as a GUID counts as success and closes the page. Otherwise the first model-state error found is
 * shown, or a generic message.
 */
using Newtonsoft.Json;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;
using System;

namespace RalriVio.PageModels.Parent
{
    public class SignUpPageModel : BasePageModel
    {
        /// <summary>
        /// SubText is picked from the account type, so a Parent page shows AppResources.NotAParent;
        /// any other enum value leaves SubText null.
        /// </summary>
        public SignUpPageModel(LorvaRelUserType AccountType) : base(false)
        {
            _accountType = AccountType;

            switch (_accountType)
            {
                case LorvaRelUserType.Fan:
                    SubText = AppResources.NotAFan;
                    break;
                case LorvaRelUserType.Parent:
                    SubText = AppResources.NotAParent;
                    break;
                case LorvaRelUserType.Student:
                    SubText = AppResources.NotAStudent;
                    break;
            }
        }

        /// <summary>
        /// Set once in the constructor and used twice: to choose SubText and as the integer account
        /// type in the register call.
        /// </summary>
        private LorvaRelUserType _accountType;
        /// <summary>
        /// Each field setter stores the helper-trimmed value and then raises the notification, so
        /// the bound view reads back the stored value and validation works on that same value.
        /// </summary>
        public string FirstName
        {
            get { return _firstName; }
            set
            {
                _firstName = CommonHelper.ConvertToTrimString(value);
                onPropChange(nameof(FirstName));
            }
        }
        public string LastName
        {
            get { return _lastName; }
            set
            {
                _lastName = CommonHelper.ConvertToTrimString(value);
                onPropChange(nameof(LastName));
            }
        }
        public string Email
        {
            get { return _email; }
            set
            {
                _email = CommonHelper.ConvertToTrimString(value);
                onPropChange(nameof(Email));
            }
        }
        public string Password
        {
            get { return _password; }
            set
            {
                _password = CommonHelper.ConvertToTrimString(value);
                onPropChange(nameof(Password));
            }
        }
        public string PasswordConfirm
        {
            get { return _passwordConfirm; }
            set
            {
                _passwordConfirm = CommonHelper.ConvertToTrimString(value);
                onPropChange(nameof(PasswordConfirm));
            }
        }
        /// <summary>
        /// Raises no change notification, so it is only reliable when set in the constructor,
        /// before the view binds.
        /// </summary>
        public string SubText { get; set; }

        /// <summary>
        /// Fields start as empty strings rather than null.
        /// </summary>
        private string _firstName = "";
        private string _lastName = "";
        private string _email = "";
        private string _password = "";
        private string _passwordConfirm = "";

        #region Commands
        private Command _backToLoginButtonClicked;
        private Command _registerButtonClicked;
        /// <summary>
        /// The ??= builds the command on first access and returns that same instance afterwards.
        /// </summary>
        public Command RegisterButtonClicked => _registerButtonClicked ??= new Command(async () =>
        {
            try
            {
                #region Check Internet Connection
                // When offline the handler returns here, before validation, without showing an
                // alert of its own.
                bool isInternetAvailable = await IsInternetAvailableAsync();
                if (!isInternetAvailable)
                    return;
                #endregion

                #region Check Value Valid
                // The required-field check runs before the match check, so a blank confirm field
                // reports missing fields rather than a mismatch.
                if (String.IsNullOrEmpty(FirstName) || string.IsNullOrEmpty(LastName) || string.IsNullOrEmpty(Email) || string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(PasswordConfirm))
                {
                    Alert(AppResources.AllFieldsAreRequiredPleaseTryAgain);
                    return;
                }

                if (CommonHelper.AreStringsEqual(Password, PasswordConfirm) == false)
                {
                    Alert(AppResources.ConfirmPasswordDoesNotMatchPleaseTryAgain);
                    return;
                }
                #endregion

                #region Register User
                ShowLoading();
                // The account type is sent as the enum's integer value, so the LorvaRelUserType
                // numbering must match the codes the service expects.
                var response = await AccountApiCallPublic.Get().RegisterNewUser(FirstName, LastName, Email, (int)_accountType,
                    Password, PasswordConfirm, true, "https://district-test.example/");
                HideLoading();

                // Parsed before the GUID test so the error branches can index modelState by field
                // key.
                dynamic eventObject = JsonConvert.DeserializeObject<dynamic>(response);

                //There is probably a much better way to check for GUIDs, but this will do!
                Guid resultGuid;
                // A JSON string reply keeps its surrounding quotes, which would make the parse
                // fail, so they are stripped first.
                bool isResultGuid = Guid.TryParse(response.Replace("\"", string.Empty), out resultGuid);

                String sMessage = "";
                // On success the alert is awaited before Pop, and the return skips the shared
                // Alert at the end.
                if (isResultGuid)
                {
                    await AlertAsync(AppResources.NewAccountHasBeenCreatedPleaseConfirmYourAccountViaEmail);
                    Pop();

                    return;
                }
                else if (eventObject.modelState["userModel.FirstName"] != null)
                {
                    // Checked in a fixed order, and only the first message of the first key found
                    // is shown. If both LastName and Password have errors, the user sees only the
                    // LastName message.
                    sMessage = eventObject.modelState["userModel.FirstName"][0];
                }
                else if (eventObject.modelState["userModel.LastName"] != null)
                {
                    sMessage = eventObject.modelState["userModel.LastName"][0];
                }
                else if (eventObject.modelState["userModel.UserName"] != null)
                {
                    sMessage = eventObject.modelState["userModel.UserName"][0];
                }
                else if (eventObject.modelState["userModel.Password"] != null)
                {
                    sMessage = eventObject.modelState["userModel.Password"][0];
                }
                else if (eventObject.modelState[""] != null)
                {
                    // The empty key holds model-state errors not tied to one field.
                    sMessage = eventObject.modelState[""][0];
                }
                else
                {
                    sMessage = AppResources.ErrorCreatingAccount;
                }
                #endregion

                Alert(sMessage);
            }
            catch (Exception ex)
            {
                // Any exception lands here, including a dynamic lookup on a reply that has no
                // modelState. The user gets a generic message, and the error is logged under a key
                // joined from constants.
                Alert(AppResources.ErrorWhileCreatingANewAccount);
                App.GlobalLog(ex, NewRelicConstant.SETTING_PAGEMODEL_PARENT + NewRelicConstant.DOT + NewRelicConstant.REGISTER_BUTTON_CLICKED);
            }
        });

        /// <summary>
        /// Leaves without confirming, and does not clear the entered values.
        /// </summary>
        public Command BackToLoginButtonClicked => _backToLoginButtonClicked ??= new Command(() =>
        {
            Pop();
        });

        #endregion
    }
}
