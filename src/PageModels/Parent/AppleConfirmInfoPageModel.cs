/*
 * Lets the user confirm or edit the email and name that came from an Apple sign-in before they are
 * stored. Continue checks the fields and saves them as a JSON credential in app settings. It then
 * passes them to the LoginPageModel found on the navigation stack and closes the modal. Cancel
 * closes the modal without saving anything.
 */
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Pages.Shared;
using RalriVio.PageModels.Shared;
using System;
using System.Linq;

namespace RalriVio.PageModels.Parent
{
    public class AppleConfirmInfoPageModel : BasePageModel
    {
        private string _email;
        private string _firstName;
        private string _lastName;
        private Command _continueCommand;
        private Command _cancelCommand;

        /// <summary>
        /// A null email or name becomes an empty string, so the EndsWith call and the later empty
        /// checks never see null; id is kept as given.
        /// </summary>
        public AppleConfirmInfoPageModel(string email, string first, string last, string id) : base(false)
        {
            Email = email ?? string.Empty;
            FirstName = first ?? string.Empty;
            LastName = last ?? string.Empty;
            Id = id;
            // The note shows only on iOS, and only when the email ends with appleid.com.
            IsiOSNoteVisible = App.isIOS && Email.EndsWith("appleid.com");
        }

        public bool IsiOSNoteVisible { get; set;}
        /// <summary>
        /// Not bindable; it is only carried into the saved credential and passed to the login page
        /// model.
        /// </summary>
        private string Id { get; set; }
        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                onPropChange(nameof(Email));
            }
        }
        public string FirstName
        {
            get => _firstName;
            set
            {
                _firstName = value;
                onPropChange(nameof(FirstName));
            }
        }
        public string LastName
        {
            get => _lastName;
            set
            {
                _lastName = value;
                onPropChange(nameof(LastName));
            }
        }

        public Command ContinueCommand => _continueCommand ??
                (_continueCommand = new Command(async () =>
                {
                    try
                    {
                        // The empty check runs before trimming, so an email made only of spaces
                        // gets past this check. It is then judged by the @ check after
                        // CommonHelper.ConvertToTrimString.
                        if (string.IsNullOrEmpty(FirstName) || string.IsNullOrEmpty(LastName) || string.IsNullOrEmpty(Email))
                        {
                            await SimpleAlert(LanguageResource.AppResources.PleaseEnterAValidEmailFirstNameAndLastNameToContinue);
                            return;
                        }
                        Email = CommonHelper.ConvertToTrimString(Email);
                        // Only the presence of @ is checked, so "a@b" is accepted while
                        // "user.example.com" shows the invalid-email alert.
                        if (!Email.Contains("@"))
                        {
                            await SimpleAlert(LanguageResource.AppResources.PleaseEnterAValidEmailToContinue);
                            return;
                        }
                        // First throws when no LoginPage is on the stack, which ends in the catch
                        // block. The else branch covers a LoginPage whose binding context is not a
                        // LoginPageModel.
                        var loginPageModel = Navigation.NavigationStack.First(x => x is LoginPage).BindingContext as LoginPageModel;
                        if (loginPageModel != null)
                        {
                            // This main-thread call is not awaited, so the pop below starts
                            // without waiting for the credential to be stored and handed over.
                            MainThread.InvokeOnMainThreadAsync(() =>
                            {
                                AppleSignInCredential info = new AppleSignInCredential() { Id = Id, Email = Email, First = FirstName, Last = LastName };
                                App.Settings.SetAppleSignInCreds(Newtonsoft.Json.JsonConvert.SerializeObject(info));
                                loginPageModel.SetAppleSignInCredentials(Email, FirstName, LastName, Id);
                            });
                            await Navigation.PopModalAsync();
                        }
                        else
                        {
                            await SimpleAlert(LanguageResource.AppResources.Error);
                        }
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.APPLE_CONFIRM_INFO_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CONTINUE_COMMAND);
                    }                  
                }));

        public Command CancelCommand => _cancelCommand ??
                (_cancelCommand = new Command(async () =>
                {
                    // Closes the modal without touching settings or the login page model.
                    await Navigation.PopModalAsync();
                }));
    }
}
