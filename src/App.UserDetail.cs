/*
 * Loads the signed-in user's detail settings from the coach API and copies them into static App
 * state, some of them also into Settings. The reply is a JSON list of ID/value pairs. Each pair is
 * handled by its ID, and the school-and-sport list is parsed into a dictionary. Once every pair
 * has been read, the district mode, user type and fine-arts flag together choose CoachAppMode and
 * whether the fine-arts switch is shown. After that, the hamburger menu and icons of every page on
 * the navigation stack are rebuilt.
 */
using Newtonsoft.Json;

using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.PageModels.Coach;

namespace RalriVio
{
    public partial class App : Application
    {
        /// <summary>
        /// User type that, in an NA district running in Hybrid mode, shows the fine-arts switch
        /// while keeping Traditional mode.
        /// </summary>
        private const int FineArtsAdminUserType = 16;

        /// <summary>
        /// Any exception, from the API call or from any later step, goes to the outer catch, where
        /// it is logged and swallowed. Callers always see a completed task, and any state set
        /// before the failure stays set.
        /// </summary>
        public static async Task GetUserDetailInfo()
        {
            try
            {
                // If this call throws, SchoolsAndSports keeps its old contents. The reset below
                // runs only when the call returns.
                var response = await UserApiCallCoach.Get().GetUserDetailnfo(CommonHelper.ConvertToString(CurrentUser.UserGuid));
                // This is cleared before the null check, so a null response leaves an empty map
                // instead of the previous user's schools.
                SchoolsAndSports = new Dictionary<int, List<int>>();
                // Stays -1 when no DISTRICT_MODE_TYPE pair arrives. The mode switch after the loop
                // reads it.
                var district_mode_type = -1;
                // Stays empty when no SHOW_FINE_ARTS_SWITCH pair arrives. Empty matches neither
                // "true" nor "false", so the Traditional/Hybrid branch then leaves mode and switch
                // unchanged.
                var fineArtsUser = string.Empty;
                if (response != null)
                {
                    List<IDValuePair> recievedValues = JsonConvert.DeserializeObject<List<IDValuePair>>(CommonHelper.ConvertToString(response));

                    // Three separator levels: "-" between schools, ":" between a school and its
                    // sports, "," between sport IDs. For example, "5:1,2-7:3" becomes {5:[1,2],
                    // 7:[3]}.
                    string[] splitSportsMain = { "-" };
                    string[] splitSports = { ":" };
                    string[] splitSportsList = { "," };
                    // Repeated IDs overwrite the earlier value, except SchoolsAndSports, which
                    // appends. Pairs with unknown IDs are ignored.
                    foreach (var item in recievedValues)
                    {
                        switch (item.ID)
                        {
                            case (int)UserDetailAPI.GUID:
                                DistrictGuid = item.Value;
                                break;

                            case (int)UserDetailAPI.UsingMonthNameDateFormat:
                                // An empty or null value counts as true. Otherwise the value is
                                // converted to bool.
                                DefaultDateFormatFlag = string.IsNullOrEmpty(item.Value) || CommonHelper.ConvertToBool(item.Value);
                                break;

                            case (int)UserDetailAPI.AthleticDirectorID:
                                AthleticDirectorID = string.IsNullOrEmpty(item.Value) ? 0 : CommonHelper.ConvertToInteger(item.Value);
                                break;

                            case (int)UserDetailAPI.UserType:
                                UserType = string.IsNullOrEmpty(item.Value) ? 0 : CommonHelper.ConvertToInteger(item.Value);
                                // UserType is also stored in Settings, not only in the static
                                // field.
                                Settings.SetUserType(UserType);
                                break;

                            case (int)UserDetailAPI.DistrictID:
                                DistrictID = string.IsNullOrEmpty(item.Value) ? 0 : CommonHelper.ConvertToInteger(item.Value);
                                break;

                            //Set Schools and Sports
                            case (int)UserDetailAPI.SchoolsAndSports:
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    // RemoveEmptyEntries drops empty pieces, so "5:1--7:3" gives
                                    // two entries, not three.
                                    var arrayResult = item.Value.Split(splitSportsMain, StringSplitOptions.RemoveEmptyEntries);
                                    foreach (var obj in arrayResult)
                                    {
                                        var sports = obj.Split(splitSports, StringSplitOptions.RemoveEmptyEntries);
                                        // Each school entry has its own try. An entry without ":"
                                        // (for example "5") throws when reading sports[1], and
                                        // only that entry is logged and skipped.
                                        try
                                        {
                                            var schoolId = CommonHelper.ConvertToInteger(sports[0]);
                                            var sportsIdList = sports[1].Split(splitSportsList, StringSplitOptions.RemoveEmptyEntries);
                                            // A school listed twice has its sport lists merged
                                            // under one key, and duplicate sport IDs are kept.
                                            if (!SchoolsAndSports.ContainsKey(schoolId))
                                            {
                                                SchoolsAndSports.Add(schoolId, new List<int>());
                                            }
                                            foreach (var sportsId in sportsIdList)
                                            {
                                                SchoolsAndSports[schoolId].Add(CommonHelper.ConvertToInteger(sportsId));
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.GET_USER_DETAIL_INFO);
                                        }
                                    }
                                }
                                break;

                            case (int)UserDetailAPI.HEALTH_PARTNER:
                            {
                                // The value itself is JSON and is deserialized straight into
                                // DistrictHealthPartner.
                                HealthPartner = JsonConvert.DeserializeObject<DistrictHealthPartner>(item.Value);
                                break;
                            }

                            case (int)UserDetailAPI.MODE_TYPE:
                            {
                                CoachAppDistrictMode = (ModeType)CommonHelper.ConvertToInteger(item.Value);
                                // The mode is stored in Settings as its integer value.
                                Settings.SetDistrictMode(CommonHelper.ConvertToInteger(CoachAppDistrictMode));
                                break;
                            }

                            case (int)UserDetailAPI.DISTRICT_MODE_TYPE:
                                district_mode_type = CommonHelper.ConvertToInteger(item.Value);
                                break;

                            case (int)UserDetailAPI.SHOW_FINE_ARTS_SWITCH:
                                fineArtsUser = item.Value;
                                break;
                        }
                    }

                    // This runs after the loop, so the order of pairs in the reply does not
                    // matter. If UserType or CoachAppDistrictMode had no pair in this reply, their
                    // earlier values are used.
                    switch (district_mode_type)
                    {
                        case (int)DistrictModeType.NA:
                            // A non-Hybrid district mode is used as the app mode directly. Hybrid
                            // falls back to Traditional, and only FineArtsAdminUserType gets the
                            // switch.
                            if (CoachAppDistrictMode != ModeType.Hybrid)
                            {
                                CoachAppMode = CoachAppDistrictMode;
                                ShowFineArtsSwitch = false;
                            }
                            else
                            {
                                if (UserType == FineArtsAdminUserType)
                                {
                                    CoachAppMode = ModeType.Traditional;
                                    ShowFineArtsSwitch = true;
                                }
                                else
                                {
                                    CoachAppMode = ModeType.Traditional;
                                    ShowFineArtsSwitch = false;
                                }
                            }
                            break;

                        case (int)DistrictModeType.Fine_Arts:
                            CoachAppMode = ModeType.Fine_Arts;
                            ShowFineArtsSwitch = false;
                            break;

                        case (int)DistrictModeType.Traditional:
                        case (int)DistrictModeType.Hybrid:

                            // Only a "true" flag costs a second API call, which asks whether this
                            // user is active in fine arts.
                            if (CommonHelper.AreStringsEqual(fineArtsUser, "true"))
                            {
                                //Check if this user is Fine Arts Active
                                var checkResponse = await UserApiCallCoach.Get().CheckUserFineArtsActive(CommonHelper.ConvertToString(CurrentUser.UserId));
                                // An empty check reply shows the switch but starts in Traditional
                                // mode.
                                if (!string.IsNullOrEmpty(checkResponse))
                                {
                                    if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(checkResponse), "true"))
                                    {
                                        ShowFineArtsSwitch = true;
                                        // App mode which was set previously
                                        var previousMode = Settings.GetCoachAppMode();
                                        CoachAppMode = previousMode;
                                        CoachAppMode = previousMode;
                                    }
                                    else
                                    {
                                        ShowFineArtsSwitch = false;
                                        CoachAppMode = ModeType.Traditional;
                                    }
                                }
                                else
                                {
                                    ShowFineArtsSwitch = true;
                                    CoachAppMode = ModeType.Traditional;
                                }
                            }
                            else if (CommonHelper.AreStringsEqual(fineArtsUser, "false"))
                            {
                                // A "false" flag fixes the user in Fine_Arts mode with no switch.
                                ShowFineArtsSwitch = false;
                                CoachAppMode = ModeType.Fine_Arts;
                            }
                            break;
                    }

                    // The UI is refreshed only when the root page is a NavigationPage. Otherwise
                    // only the flag reset below runs.
                    if (Microsoft.Maui.Controls.Application.Current.MainPage != null && Microsoft.Maui.Controls.Application.Current.MainPage is NavigationPage)
                    {
                        var pages = (Microsoft.Maui.Controls.Application.Current.MainPage as NavigationPage)?.Navigation.NavigationStack;

                        if (pages != null && pages.Any())
                        {
                            // Matches on the runtime type name of the top page. Its buttons are
                            // rebuilt only when that page is MainPage.
                            if (CommonHelper.AreStringsEqual(pages.LastOrDefault().GetType().Name, "MainPage"))
                            {
                                var mainPage = pages.LastOrDefault();
                                (mainPage?.BindingContext as MainPageModel).InitButtons();
                            }

                            // Stays true while every page's menu and icons are rebuilt. It is
                            // cleared below on every path that reaches that line.
                            ProgrammaticallyToggled = true;
                            // Walks the whole stack, not just the top page. Each binding context
                            // is cast to BasePageModel before its menu and icons are rebuilt.
                            foreach (var page in pages)
                            {
                                PageModels.Shared.BasePageModel model = page.BindingContext as PageModels.Shared.BasePageModel;
                                model.InitHamburgerMenu();
                                model.UpdateImageIcons();
                            }
                        }
                    }
                    ProgrammaticallyToggled = false;
                }
            }
            catch (Exception ex)
            {
                // This shares the log key with the per-entry catch above, so a bad school entry
                // and a failure of the whole method are logged under the same name.
                GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.GET_USER_DETAIL_INFO);
            }
        }
    }
}
