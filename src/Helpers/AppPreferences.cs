/*
 * Reads and writes the app's saved settings through one shared MAUI Preferences store, with a
 * typed get and set for each key. When a key has never been set, or holds nothing, each getter
 * returns a fixed default. Enums are stored as their numbers, and null strings and years are
 * stored as empty text or 0. Since every call goes straight to the store, instances hold nothing
 * of their own and all see the same values.
 */
using System;
using LorvaRel.Objects.Enums;
using Microsoft.Maui.Storage;
using RalriVio.Enums;

namespace RalriVio.Helpers
{
    /// <summary>
    /// What the app keeps between runs (App.Settings), stored in MAUI Preferences: the signed-in
    /// user and token, the app mode, device tokens, school years and display choices.
    /// </summary>
    public class AppPreferences
    {
        /// <summary>
        /// Each value is the name under which the setting is saved on the device, so changing one
        /// leaves the old entry unread and the getter falls back to its default.
        /// </summary>
        private const string AccessTokenKey = "AccessToken";
        private const string LastAccessTokenTimestampKey = "LastAccessTokenTimestamp";
        private const string CurrentUserNameKey = "CurrentUserName";
        private const string CurrentPasswordKey = "CurrentPassword";
        private const string CurrentUserGuidKey = "CurrentUserGuid";
        private const string CurrentUserIdKey = "CurrentUserId";
        private const string CurrentUserTypeKey = "CurrentUserType";
        private const string UserTypeKey = "UserType";
        private const string UserTypeIdAthleticsKey = "UserTypeIdAthletics";
        private const string UserTypeIdFAKey = "UserTypeIdFA";
        private const string CurrentProviderOrgGuidKey = "CurrentProviderOrgGuid";
        private const string AllowHealthMessengerKey = "AllowHealthMessenger";
        private const string AppModeKey = "AppMode";
        private const string CoachAppModeKey = "CoachAppMode";
        private const string DistrictModeKey = "DistrictMode";
        private const string AppLocaleKey = "AppLocale";
        private const string LoginTypeKey = "LoginType";
        private const string DeviceTokenKey = "DeviceToken";
        private const string OldDeviceTokenKey = "OldDeviceToken";
        private const string VoIPTokenKey = "VoIPToken";
        private const string OldVoIPTokenKey = "OldVoIPToken";
        private const string HomePreferenceKey = "HomePreference";
        private const string ProVersionKey = "ProVersion";
        private const string ShowNewUIKey = "ShowNewUI";
        private const string NewRelicStatusKey = "NewRelicStatus";
        private const string AppRatePopupShowKey = "AppRatePopupShow";
        private const string AppleSignInCredsKey = "AppleSignInCreds";
        private const string ShowUpdateEmailButtonKey = "ShowUpdateEmailButton";
        private const string DefaultYearKey = "DefaultYear";
        private const string DefaultYearTextKey = "DefaultYearText";
        private const string CurrentYearKey = "CurrentYear";
        private const string CurrentYearTextKey = "CurrentYearText";
        private const string FutureYearKey = "FutureYear";
        private const string FutureYearTextKey = "FutureYearText";

        /// <summary>
        /// The timestamp of a session that never signed in; callers test its year for 1900.
        /// </summary>
        private static readonly DateTime NoTimestamp = new DateTime(1900, 1, 1);

        /// <summary>
        /// Preferences.Default is shared by the whole app, so every AppPreferences instance, and
        /// anything else using Preferences.Default with the same key, reads and writes the same
        /// entries.
        /// </summary>
        private static IPreferences Store => Preferences.Default;

        #region User and session

        /// <summary>
        /// Gives an empty string, never null, when no token is saved; DataService.BearerToken falls
        /// back to this when App.CurrentUser has no token and sends no Authorization header when it
        /// is empty.
        /// </summary>
        public string GetAccessToken() => Store.Get(AccessTokenKey, string.Empty);
        /// <summary>
        /// Null is saved as an empty string, so clearing the token and reading it back gives ""
        /// rather than null.
        /// </summary>
        public void SetAccessToken(string value) => Store.Set(AccessTokenKey, value ?? string.Empty);

        /// <summary>
        /// Gives NoTimestamp until a timestamp is first saved.
        /// </summary>
        public DateTime GetLastAccessTokenTimestamp() => Store.Get(LastAccessTokenTimestampKey, NoTimestamp);
        public void SetLastAccessTokenTimestamp(DateTime value) => Store.Set(LastAccessTokenTimestampKey, value);

        public string GetCurrentUserName() => Store.Get(CurrentUserNameKey, string.Empty);
        public void SetCurrentUserName(string value) => Store.Set(CurrentUserNameKey, value ?? string.Empty);

        public string GetCurrentPassword() => Store.Get(CurrentPasswordKey, string.Empty);
        public void SetCurrentPassword(string value) => Store.Set(CurrentPasswordKey, value ?? string.Empty);

        public string GetCurrentUserGuid() => Store.Get(CurrentUserGuidKey, string.Empty);
        public void SetCurrentUserGuid(string value) => Store.Set(CurrentUserGuidKey, value ?? string.Empty);

        /// <summary>
        /// 0 until a user id is saved.
        /// </summary>
        public int GetCurrentUserId() => Store.Get(CurrentUserIdKey, 0);
        public void SetCurrentUserId(int value) => Store.Set(CurrentUserIdKey, value);

        /// <summary>
        /// Stored as the enum's number and cast back, so the default is Parent; a stored number the
        /// enum does not declare still casts, giving an undeclared value.
        /// </summary>
        public LorvaRelUserType GetCurrentUserType() => (LorvaRelUserType)Store.Get(CurrentUserTypeKey, (int)LorvaRelUserType.Parent);
        public void SetCurrentUserType(LorvaRelUserType value) => Store.Set(CurrentUserTypeKey, (int)value);

        /// <summary>
        /// The coach user's type id from the user details (App.UserType), used for edit rights.
        /// </summary>
        public int GetUserType() => Store.Get(UserTypeKey, 0);
        public void SetUserType(int value) => Store.Set(UserTypeKey, value);

        /// <summary>
        /// The Athletics and fine-arts type ids are saved separately and each reads 0 until set.
        /// </summary>
        public int GetUserTypeIdAthletics() => Store.Get(UserTypeIdAthleticsKey, 0);
        public void SetUserTypeIdAthletics(int value) => Store.Set(UserTypeIdAthleticsKey, value);

        public int GetUserTypeIdFA() => Store.Get(UserTypeIdFAKey, 0);
        public void SetUserTypeIdFA(int value) => Store.Set(UserTypeIdFAKey, value);

        public string GetCurrentProviderOrgGuid() => Store.Get(CurrentProviderOrgGuidKey, string.Empty);

        /// <summary>
        /// False until set.
        /// </summary>
        public bool GetAllowHealthMessenger() => Store.Get(AllowHealthMessengerKey, false);
        public void SetAllowHealthMessenger(bool value) => Store.Set(AllowHealthMessengerKey, value);

        /// <summary>
        /// Returns the stored number, not a LoginType, so callers compare it with the enum's
        /// number; unset gives Traditional's number.
        /// </summary>
        public int GetLoginType() => Store.Get(LoginTypeKey, (int)LoginType.Traditional);
        public void SetLoginType(LoginType value) => Store.Set(LoginTypeKey, (int)value);

        public void SetAppleSignInCreds(string value) => Store.Set(AppleSignInCredsKey, value ?? string.Empty);

        public void SetShowUpdateEmailButton(bool value) => Store.Set(ShowUpdateEmailButtonKey, value);

        #endregion User and session

        #region Modes

        /// <summary>
        /// Parent until a mode is saved; the coach mode is the one CurrentAppMode.Notification
        /// names.
        /// </summary>
        public AppMode GetAppMode() => (AppMode)Store.Get(AppModeKey, (int)AppMode.Parent);
        public void SetAppMode(AppMode value) => Store.Set(AppModeKey, (int)value);

        /// <summary>
        /// Entry until a coach mode is saved.
        /// </summary>
        public ModeType GetCoachAppMode() => (ModeType)Store.Get(CoachAppModeKey, (int)ModeType.Entry);
        public void SetCoachAppMode(ModeType value) => Store.Set(CoachAppModeKey, (int)value);

        public void SetDistrictMode(int value) => Store.Set(DistrictModeKey, value);

        /// <summary>
        /// An empty string means no locale has been chosen.
        /// </summary>
        public string GetAppLocale() => Store.Get(AppLocaleKey, string.Empty);
        public void SetAppLocale(string value) => Store.Set(AppLocaleKey, value ?? string.Empty);

        #endregion Modes

        #region Device tokens

        /// <summary>
        /// latest true gives the current push token, false the one it replaced.
        /// </summary>
        public string GetDeviceToken(bool latest = false) => Store.Get(latest ? DeviceTokenKey : OldDeviceTokenKey, string.Empty);
        /// <summary>
        /// The defaults differ from GetDeviceToken: SetDeviceToken("a") writes the current token,
        /// but GetDeviceToken() with no argument reads the replaced one, so reading back the token
        /// just set needs GetDeviceToken(true).
        /// </summary>
        public void SetDeviceToken(string value, bool latest = true) => Store.Set(latest ? DeviceTokenKey : OldDeviceTokenKey, value ?? string.Empty);

        /// <summary>
        /// latest true gives the current VoIP token, false the one it replaced.
        /// </summary>
        public string GetVoIPToken(bool latest = false) => Store.Get(latest ? VoIPTokenKey : OldVoIPTokenKey, string.Empty);

        #endregion Device tokens

        #region Display

        /// <summary>
        /// 1 until a home choice is saved.
        /// </summary>
        public int GetHomePreference() => Store.Get(HomePreferenceKey, 1);
        public void SetHomePreference(int value) => Store.Set(HomePreferenceKey, value);

        public bool GetProVersion() => Store.Get(ProVersionKey, false);
        public void SetProVersion(bool value) => Store.Set(ProVersionKey, value);

        /// <summary>
        /// Unlike the other flags here, this one is true until set.
        /// </summary>
        public bool GetShowNewUI() => Store.Get(ShowNewUIKey, true);
        public void SetShowNewUI(bool value) => Store.Set(ShowNewUIKey, value);

        /// <summary>
        /// False until set.
        /// </summary>
        public bool GetNewRelicStatus() => Store.Get(NewRelicStatusKey, false);
        public void SetNewRelicStatus(bool value) => Store.Set(NewRelicStatusKey, value);

        public void SetAppRatePopupShow(bool value) => Store.Set(AppRatePopupShowKey, value);

        #endregion Display

        #region School years

        /// <summary>
        /// A null year is saved as 0, so 0 stands for no year; the Default, Current and Future
        /// years each keep a number and a separate display text, and the two are set independently.
        /// </summary>
        public void SetDefaultYear(int? value) => Store.Set(DefaultYearKey, value ?? 0);
        /// <summary>
        /// Null text is saved as an empty string.
        /// </summary>
        public void SetDefaultYearText(string value) => Store.Set(DefaultYearTextKey, value ?? string.Empty);

        public void SetCurrentYear(int? value) => Store.Set(CurrentYearKey, value ?? 0);
        public void SetCurrentYearText(string value) => Store.Set(CurrentYearTextKey, value ?? string.Empty);

        public void SetFutureYear(int? value) => Store.Set(FutureYearKey, value ?? 0);
        public void SetFutureYearText(string value) => Store.Set(FutureYearTextKey, value ?? string.Empty);

        #endregion School years
    }
}
