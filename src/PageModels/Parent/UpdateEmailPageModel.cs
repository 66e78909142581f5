/*
 * Backs a page where a parent types a new email address twice and submits it. The command checks
 * connectivity, requires both fields, validates each one against the pattern, and calls the
 * account API only when the two strings are identical, passing the address and the current user's
 * Guid. The JSON reply is deserialized into EmailModel, its message is shown and the page is
 * popped. Only on a confirmed update are the stored user name and listeners updated. NewEmail and
 * VerifyEmail are bound fields that raise change notifications.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.AppCenter.Crashes;
using Microsoft.Maui.ApplicationModel;
using Newtonsoft.Json;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;

namespace RalriVio.PageModels.Parent
{
    public class UpdateEmailPageModel : BasePageModel
    {
        private const string EmailRegix = @"^([\w\.\-\+]+)@([\w\-]+)((\.(\w){2,})+)$";
        private bool _redCircleVisible;
        private string _newEmail;
        private string _verifyEmail;

        public UpdateEmailPageModel()
             : base(true)
        {
            try
            {
                // Header setup for a pushed, non-root page: logo and title shown, hamburger menu
                // hidden, red circle off.
                IsNotRootPage = true;
                ShowLogo = true;
                ShowTitle = true;
                HamBurgerIsVisible = false;
                RedCircleVisible = false;
            }
            catch (Exception error)
            {
                // Failures while setting header flags are logged rather than thrown, so the page
                // model is still constructed.
                App.GlobalLog(error, NewRelicConstant.UPDATE_EMAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.UPDATE_EMAIL_PAGEMODEL_CONSTRUCTOR);
            }
        }

        public bool RedCircleVisible
        {
            set
            {
                _redCircleVisible = value;
                // Passing the property name to onPropChange lets bound views refresh; the other
                // two properties follow the same pattern.
                onPropChange("RedCircleVisible");
            }
            get
            {
                return _redCircleVisible;
            }
        }

        public string NewEmail
        {
            set
            {
                _newEmail = value;
                onPropChange("NewEmail");
            }
            get
            {
                return _newEmail;
            }
        }

        public string VerifyEmail
        {
            set
            {
                _verifyEmail = value;
                onPropChange("VerifyEmail");
            }
            get
            {
                return _verifyEmail;
            }
        }

        public UpdateEmailModel EmailModel { get; set; }

        private Microsoft.Maui.Controls.Command _updateEmailCommand;

        public Microsoft.Maui.Controls.Command UpdateEmailCommand
        {
            get
            {
                // The command is built on the first get and cached, so every binding shares one
                // instance.
                return _updateEmailCommand
                   ?? (_updateEmailCommand = new Microsoft.Maui.Controls.Command(
                    async () =>
                    {
                        bool isInternetAvailable = await IsInternetAvailableAsync();
                        if (!isInternetAvailable)
                        {
                            // When offline, the command stops here, before any validation or API
                            // call.
                            HideLoading();
                            return;
                        }


                        if (string.IsNullOrEmpty(NewEmail) || string.IsNullOrEmpty(VerifyEmail))
                        {
                            Alert(AppResources.RequiredFields);
                            return;
                        }

                        //check email vaildation.
                        bool verifyNewEmail= Regex.IsMatch(NewEmail, EmailRegix);
                        bool verifyOldEmail= Regex.IsMatch(VerifyEmail, EmailRegix);

                        // The new address is checked first, so when both fields are invalid only
                        // the new-email alert appears.
                        if (!verifyNewEmail)
                        {
                            Alert(AppResources.NewEmailNotCorrect);
                            return;
                        }

                        if (!verifyOldEmail)
                        {
                            Alert(AppResources.VerifyEmailNotCorrect);
                            return;
                        }


                        //email match compare.
                        if (string.Equals(NewEmail, VerifyEmail))
                        {
                            try
                            {
                                ShowLoading();
                                // The user Guid is sent as a string produced by
                                // CommonHelper.ConvertToString.
                                var responce = await AccountApiCallPublic.Get().UpdateEmailAddress(NewEmail, CommonHelper.ConvertToString(App.CurrentUser.UserGuid));
                                HideLoading();
                                if (!string.IsNullOrEmpty(responce))
                                {
                                    EmailModel = JsonConvert.DeserializeObject<UpdateEmailModel>(responce);
                                    await AlertAsync(EmailModel.Message);
                                    App.Settings.SetAppRatePopupShow(true);
                                    // The page is popped after the message whatever the outcome;
                                    // the user name changes only when both Status and
                                    // IsEmailUpdated are true.
                                    await Navigation.PopAsync();
                                    if (EmailModel.Status == true && EmailModel.IsEmailUpdated == true)
                                    {
                                        MainThread.InvokeOnMainThreadAsync(() =>
                                        {
                                            // The in-memory user and the persisted setting are
                                            // both updated, and CurrentUserName is re-raised so
                                            // bound headers show the new address.
                                            App.CurrentUser.UserName = NewEmail;
                                            App.Settings.SetCurrentUserName(NewEmail);
                                            onPropChange(nameof(CurrentUserName));
                                            // Recipients registered for the
                                            // "EVENT_ON_UPDATE_EMAIL" token receive the new
                                            // address as the message.
                                            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send<string, string>(NewEmail, "EVENT_ON_UPDATE_EMAIL");
                                        });
                                    }

                                }
                            }
                            catch (Exception error)
                            {
                                // Covers the API call, deserialization, alert and navigation; the
                                // loading indicator is hidden and the error goes to both Crashes
                                // and the global log.
                                HideLoading();
                                Crashes.TrackError(error);
                                App.GlobalLog(error, NewRelicConstant.UPDATE_EMAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.UPDATE_EMAIL_COMMAND);
                            }
                        }
                        else
                        {
                            Alert(AppResources.EmailNotMatch);
                        }
                    }));
            }
        }
    }
}
