/*
 * Partial App members that keep the device's push token in step with the server and hold static
 * state for notification handling. When Firebase reports a refreshed token, the value stored under
 * the true flag of Settings is moved to the false slot, the new token is stored under true, and
 * ParentUpdateDeviceToken is called. UpdateDeviceTokenNotification sends a new/old token pair for
 * the signed-in user, and UpdateToken forwards its arguments to it. A separate call tells the
 * server that a VoIP video call has ended.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.Configuration;
using NewRelic.MAUI.Plugin;
using Plugin.Firebase.Auth;
using Plugin.Firebase.CloudMessaging;
using Plugin.Firebase.CloudMessaging.EventArgs;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.Models.APIModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
namespace RalriVio
{
    public partial class App : Application
    {
        public static IEnumerable<LorvaRel.Objects.InjuryRefDetail> InjuryRefDetails = Enumerable.Empty<LorvaRel.Objects.InjuryRefDetail>();
        public static List<Models.InjuryRefDetail> InjuryRefDetailsPro = new List<Models.InjuryRefDetail>();
        public static bool ProgrammaticallyToggled { get; set; } = false;
        public static bool IsPendingUpdateNewToken = false;

        /// <summary>
        /// Pending fields are static strings starting empty (the message starts null), so any code
        /// in the app can read or reset them between calls.
        /// </summary>
        public static string PendingIDToOpen = string.Empty;
        public static string PendingTypeID = string.Empty;
        public static string PendingAthlleticMainItemID = string.Empty;
        public static string PendingAthlleticName = string.Empty;
        public static string PendingAthleteSchoolID = string.Empty;
        public static Models.Message PendingMessage = null;

        static Logging _log = new Logging();

        /// <summary>
        /// Starts at -1 and Guid.Empty; a real message ID or game ID replaces these.
        /// </summary>
        public static int NewMessagedIDTapped = -1;
        public static Guid PendingGameIDTapped = Guid.Empty;
        public static bool isProcessingOnNotifOpened = false;
        public static bool isNoticationOpened = false;
        public static List<ComposeMessageUserModel> SearchResultList = new List<ComposeMessageUserModel>();
        /// <summary>
        /// Keys are localized display names read from the resources when the class is initialized;
        /// values are the culture codes for English and Spanish.
        /// </summary>
        private static readonly Dictionary<string, string> SupportedLocales = new()
        {
            { LanguageResource.AppResources.English, "en-US" },
            { LanguageResource.AppResources.Spanish, "es-ES" },
        };

        public static async Task OnFirebaseParentTokenRefreshed(object sender, FCMTokenChangedEventArgs e)
        {
            try
            {
                // Order matters: the current value is read before it is overwritten. For example,
                // if the stored token is A and Firebase sends B, the false slot becomes A and the
                // true slot becomes B.
                var oldToken = Settings.GetDeviceToken(true);
                var newToken = e.Token;
                Settings.SetDeviceToken(oldToken, false);
                Settings.SetDeviceToken(newToken, true);

                ParentUpdateDeviceToken(false);
            }
            catch (Exception exLoop)
            {
                // Exceptions are logged under an App-prefixed NewRelic key instead of being
                // rethrown to the Firebase event source.
                GlobalLog(exLoop, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.ON_FIREBASE_PARENT_TOKEN_REFRESH);
            }
        }

        /// <summary>
        /// Returns without a server call when no user is signed in, on an iOS simulator, or when
        /// newToken is null or empty. oldToken is passed through unchecked.
        /// </summary>
        public static async Task UpdateDeviceTokenNotification(string newToken, string oldToken, bool isVoIP = false, bool deleteOnly = false)
        {
            if (CurrentUser != null)
            {
                if (isIOS && IsSimulator)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(newToken))
                {
                    try
                    {
                        // isIos, isTablet and deleteOnly let the server tell device kinds apart
                        // and decide whether to replace the old token or only remove it.
                        var result = await UserApiCallCoach.Get().UpdateDeviceNotificationToken(new
                        {
                            userId = CommonHelper.ConvertToString(CurrentUser.UserGuid),
                            newToken = newToken,
                            oldToken = oldToken,
                            isIos = isIOS,
                            isTablet = IsTablet,
                            updateVOIP = isVoIP,
                            deleteOnly = deleteOnly
                        });

                        // A null result gives no alert; any other reply that does not equal "ok"
                        // as a string shows the push-setup error to the user.
                        if (result != null)
                        {
                            string stringResult = CommonHelper.ConvertToString(result);

                            if (!CommonHelper.AreStringsEqual(stringResult, "ok"))
                            {
                                SimpleAlert(LanguageResource.AppResources.ErrorWhileSetupPushNotifications);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Network or server failures are logged and swallowed, so callers never
                        // see an exception from this method.
                        GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.UPDATE_TOKEN);
                    }
                }
            }
        }

        /// <summary>
        /// Token swap for the signed-in user; updatingToken sends it as delete-only, as the account
        /// deletion does with the same token as old and new.
        /// </summary>
        public static Task UpdateToken(string newToken, string oldToken, bool isVoIP = false, bool updatingToken = false)
        {
            return UpdateDeviceTokenNotification(newToken, oldToken, isVoIP, updatingToken);
        }

        /// <summary>
        /// A parent's refreshed Firebase token, handed on by MainActivity.
        /// </summary>
        public static void OnFireBaseParentTokenRefresh(FCMTokenChangedEventArgs e)
        {
            OnFirebaseParentTokenRefreshed(null, e);
        }

        public static async Task UpdatevideocallvoipForend(string myVoIPToken, string CallUUID, string districtIdOfChat)
        {
            // IsUserOnHealth is true only when the app is in Health mode. The district string is
            // converted to a Guid before it is sent.
            await CoachApiCall.CoachEndpoints.NotificationApiCallCoach.Get().SendVideoCallVoIPForEndingCall(new
            {
                UserID = CurrentUser.UserGuid,
                IosToken = myVoIPToken,
                IsiOS = isIOS,
                IsUserOnHealth = CurrentAppMode == Enums.AppMode.Health,
                CallerName = CurrentUser.UserName,
                CallUUID = CallUUID,
                DistrictId = districtIdOfChat.ConvertToGuid()
            });
        }
    }
}
