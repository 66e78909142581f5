/*
 * Replaces the application's root page according to a page-type value, with one path for coach
 * mode and one for health mode. It also writes mode-dependent theme values into the application
 * resource dictionary and loads the attendance tracker permission into the shared static
 * Attendance. Most pages are built by ViewFactory from a page-model name string and a page name
 * string, then wrapped in a new NavigationPage. In coach mode, a switch can first be stopped by a
 * connectivity check on the visible page. InitColors reads CurrentAppMode and CoachAppMode, so
 * both must be set before it runs.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using LorvaRel.Objects;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Pages;
using RalriVio.Pages.Shared;
using RalriVio.PageModels;
using RalriVio.PageModels.Shared;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace RalriVio
{
    public partial class App : Microsoft.Maui.Controls.Application
    {
        /// <summary>
        /// This is async void, so callers cannot await it or catch its exceptions. Each page case
        /// assigns a new NavigationPage to Current.MainPage, which replaces the whole existing
        /// navigation stack rather than pushing onto it.
        /// </summary>
        public static async void SwitchCoachMainPage(CoachPageType pageType, object[] ConstructorObjects = null, object[] OnAppearingObjects = null)
        {
            // The guard only runs when a main page exists and its stack has at least one page. On
            // first launch, when MainPage is null, the switch goes ahead with no connectivity
            // check and no status bar change.
            if (Current.MainPage != null && Current.MainPage.Navigation.NavigationStack != null && Current.MainPage.Navigation.NavigationStack.Any())
            {
                // The last entry of the navigation stack is the page currently shown, and its
                // binding context supplies the connectivity check.
                Page lastPage = Current.MainPage.Navigation.NavigationStack.LastOrDefault();
                if (lastPage == null)
                    return;

                // If the visible page's binding context is not a BasePageModel, the check is
                // skipped and the switch proceeds. If the check reports no connection, the method
                // returns and the current page stays in place.
                var basepagemodel = lastPage.BindingContext as BasePageModel;
                if (basepagemodel != null && !await basepagemodel.IsInternetAvailableAsync())
                    return;
                // The status bar colour and light-content style are set only in this branch, after
                // the connectivity check has passed.
                CommunityToolkit.Maui.Core.Platform.StatusBar.SetColor(Color.FromArgb(AppColors.APP_STATUS_BAR_COLOR));
                CommunityToolkit.Maui.Core.Platform.StatusBar.SetStyle(CommunityToolkit.Maui.Core.StatusBarStyle.LightContent);
            }
            // About and ContactUs hand off to the system launcher and leave MainPage unchanged.
            // Any value without a case does nothing.
            switch (pageType)
            {
                case CoachPageType.Home:
                    if (isIOS)
                    {
                        // Home is the only coach case that forwards ConstructorObjects to
                        // ViewFactory. Every other coach case passes null in that position.
                        Current.MainPage = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.MainPageModel", ".Coach.MainPage", true, ConstructorObjects, null, null, true, true));
                    }
                    else
                    {
                        Current.MainPage = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.MainPageModel", ".Coach.MainPage", true, ConstructorObjects, null, null, true, true));
                    }
                    break;

                case CoachPageType.Entry:
                    // The entry page is built directly with a parameterless model instead of
                    // through ViewFactory, so none of the factory flags apply to it.
                    var entrypagemodel = new EntryPageModel();
                    var entrypage = new EntryPage
                    {
                        BindingContext = entrypagemodel
                    }; Current.MainPage = new NavigationPage(entrypage);
                    break;

               
                case CoachPageType.HealthMsg:
                    var newviewx = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.NewChatHistoryPageModel", ".Coach.NewChatHistoryPage", true, null, null, null, true, true));
                    Current.MainPage = newviewx;
                    break;

                case CoachPageType.SportMsg:
                    // The shared Inbox_SelectedPage is reset to 0 before either messenger variant
                    // is built, so both variants see the same starting value.
                    Inbox_SelectedPage = 0;

                    // The stored GetShowNewUI setting picks between the Messenger and SportMsg
                    // page pairs. Both pairs are built with the same arguments.
                    if (App.Settings.GetShowNewUI())
                    {
                        var newview = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.MessengerViewModel", ".Coach.MessengerPage", true, null, null, null, true, true));
                        Current.MainPage = newview;
                    }
                    else
                    {
                        var newview = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.SportMsgPageModel", ".Coach.SportMsgPage", true, null, null, null, true, true));
                        Current.MainPage = newview;
                    }

                    break;

                case CoachPageType.Schedule:
                    var scheduleview = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.ScheduleSearchMasterPageModel", ".Coach.ScheduleSearchPage", true, null, null, null, true, true));
                    Current.MainPage = scheduleview;
                    break;

                case CoachPageType.Athlete:
                    var athleteview = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.AthleteSearchMasterPageModel", ".Coach.AthleteSearchPage", true, null, null, null, true, true));
                    Current.MainPage = athleteview;
                    break;

                case CoachPageType.PublicTreatment:
                    // This is the only coach page built with false as the last factory flag. All
                    // the other CreatePageWithGrid calls in this method pass true there.
                    var publictreatmentview = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.PublicTreatmentModePageModel", ".Coach.PublicTreatmentModePage", true, null, null, null, true, false));
                    Current.MainPage = publictreatmentview;
                    break;

                case CoachPageType.PerformanceTracker:
                    var publicperformanceview = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.PublicPerformanceTrackerMasterPageModel", ".Coach.PublicPerformanceTrackerMasterPage", true, null, null, null, true, true));
                    Current.MainPage = publicperformanceview;
                    break;

                case CoachPageType.About:
                    // The launcher call is not awaited, so the method reaches break and ends
                    // without waiting for the external link to open.
                    Launcher.OpenAsync(new Uri("https://www.coachapp.example"));
                    break;

                case CoachPageType.ContactUs:
                    // On a simulator, the method returns without opening the mail client, and the
                    // main page stays as it was.
                    if (IsSimulator)
                    {
                        return;
                    }
                    Launcher.OpenAsync(new Uri("mailto:support@coachapp.example"));
                    break;

                case CoachPageType.Attendance:
                    var attendanceview = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.SearchRosterPageModel", ".Coach.SearchRosterPage", true, null, null, null, true, true));
                    Current.MainPage = attendanceview;
                    break;

                case CoachPageType.Inventory:
                    var inventoryview = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.EquipmentTrackerPageModel", ".Coach.EquipmentTrackerPage", true, null, null, null, true, true));
                    Current.MainPage = inventoryview;
                    break;

                case CoachPageType.Setting:
                    var setting = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.SettingPageModel", ".Coach.SettingPage", true, null, null, null, true, true));
                    Current.MainPage = setting;
                    break;

                case CoachPageType.ComposeMessage:
                    var message = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.TwoWayComposeMessagePageModel", ".Coach.TwoWayComposeMessagePage", true, null, null, null, true, true));
                    Current.MainPage = message;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// This has no connectivity check and no status bar change. It handles HealthMsg, the
        /// health login (Entry and HealthLogin), HealthForgotPassword, About and ContactUs, and any
        /// other value is ignored. The coach message model names are reused here with
        /// AppMode.Health.
        /// </summary>
        public static void SwitchHealthMainPage(CoachPageType pageType, object[] ConstructorObjects = null, object[] OnAppearingObjects = null)
        {
            switch (pageType)
            {
                // A health user has no entry page of their own: both go to the health login.
                case CoachPageType.Entry:
                case CoachPageType.HealthLogin:
                    // The login page gets LorvaRelUserType.HealthProvider as its only constructor
                    // argument. It is built with CreatePage rather than CreatePageWithGrid.
                    Current.MainPage = new NavigationPage(ViewFactory.CreatePage(AppMode.Health, ".Shared.LoginPageModel", ".Shared.LoginPage", false, new object[] { LorvaRelUserType.HealthProvider }));
                    break;

                case CoachPageType.HealthForgotPassword:
                    // The forgot-password page gets two constructor arguments: the HealthProvider
                    // user type followed by false.
                    Current.MainPage = new NavigationPage(ViewFactory.CreatePage(AppMode.Health, ".Shared.ForgotPasswordPageModel", ".Shared.ForgotPasswordPage", false, new object[] { LorvaRelUserType.HealthProvider, false }));
                    break;

                case CoachPageType.HealthMsg:
                    // This reuses the coach chat-history model and page names but with
                    // AppMode.Health, and it passes false as the last flag, where the coach
                    // HealthMsg case passes true.
                    var newviewx = new NavigationPage(ViewFactory.CreatePageWithGrid(AppMode.Health, ".Coach.NewChatHistoryPageModel", ".Coach.NewChatHistoryPage", true, null, null, null, true, false));
                    Current.MainPage = newviewx;
                    break;

                case CoachPageType.About:
                    Launcher.OpenAsync(new Uri("https://www.healthapp.example"));
                    break;

                case CoachPageType.ContactUs:
                    // As in the coach path, a simulator returns before the mail client is
                    // launched.
                    if (IsSimulator)
                    {
                        return;
                    }
                    Launcher.OpenAsync(new Uri("mailto:support@healthapp.example"));
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The method writes directly into Application.Current.Resources, so any page that looks up
        /// these keys reads the values set here. It overwrites whatever values those keys held
        /// before.
        /// </summary>
        public static void InitColors()
        {
            if (CurrentAppMode == AppMode.Coach)
            {
                // In coach mode, every colour key below gets the same value. CoachAppMode equal to
                // ModeType.CoachApp gives ATHLETE_BLUE_COLOR, and any other ModeType gives
                // FINE_ART_RED_COLOR.
                Application.Current.Resources["menuTextColor"] = CoachAppMode == LorvaRel.Objects.Enums.ModeType.CoachApp ? AppColors.ATHLETE_BLUE_COLOR : AppColors.FINE_ART_RED_COLOR;
                Application.Current.Resources["BackgroundColor"] = CoachAppMode == LorvaRel.Objects.Enums.ModeType.CoachApp ? AppColors.ATHLETE_BLUE_COLOR : AppColors.FINE_ART_RED_COLOR;
                Application.Current.Resources["BackgroundColor2"] = CoachAppMode == LorvaRel.Objects.Enums.ModeType.CoachApp ? AppColors.ATHLETE_BLUE_COLOR : AppColors.FINE_ART_RED_COLOR;
                Application.Current.Resources["BackgroundColor3"] = CoachAppMode == LorvaRel.Objects.Enums.ModeType.CoachApp ? AppColors.ATHLETE_BLUE_COLOR : AppColors.FINE_ART_RED_COLOR;
                Application.Current.Resources["BackgroundColor4"] = CoachAppMode == LorvaRel.Objects.Enums.ModeType.CoachApp ? AppColors.ATHLETE_BLUE_COLOR : AppColors.FINE_ART_RED_COLOR;
                Application.Current.Resources["BackgroundColor5"] = CoachAppMode == LorvaRel.Objects.Enums.ModeType.CoachApp ? AppColors.ATHLETE_BLUE_COLOR : AppColors.FINE_ART_RED_COLOR;
                Application.Current.Resources["GradientColor"] = CoachAppMode == LorvaRel.Objects.Enums.ModeType.CoachApp ? AppColors.ATHLETE_BLUE_COLOR : AppColors.FINE_ART_RED_COLOR;
                Application.Current.Resources["textColor"] = CoachAppMode == LorvaRel.Objects.Enums.ModeType.CoachApp ? AppColors.ATHLETE_BLUE_COLOR : AppColors.FINE_ART_RED_COLOR;
                Application.Current.Resources["textColor2"] = CoachAppMode == LorvaRel.Objects.Enums.ModeType.CoachApp ? AppColors.ATHLETE_BLUE_COLOR : AppColors.FINE_ART_RED_COLOR;
                Application.Current.Resources["textColor3"] = CoachAppMode == LorvaRel.Objects.Enums.ModeType.CoachApp ? AppColors.ATHLETE_BLUE_COLOR : AppColors.FINE_ART_RED_COLOR;
                Application.Current.Resources["buttonColor"] = CoachAppMode == LorvaRel.Objects.Enums.ModeType.CoachApp ? AppColors.ATHLETE_BLUE_COLOR : AppColors.FINE_ART_RED_COLOR;
                Application.Current.Resources["Color1"] = CoachAppMode == LorvaRel.Objects.Enums.ModeType.CoachApp ? AppColors.ATHLETE_BLUE_COLOR : AppColors.FINE_ART_RED_COLOR;
                Application.Current.Resources["buttonBorderColor"] = CoachAppMode == LorvaRel.Objects.Enums.ModeType.CoachApp ? AppColors.ATHLETE_BLUE_COLOR : AppColors.FINE_ART_RED_COLOR;
                // The body wrapper padding is 0 in coach mode and 20 in the other branch.
                Application.Current.Resources["BodyWrapperPadding"] = 0;
            }
           
            else
            {
                // The non-coach branch writes only buttonBorderColor, buttonColor and
                // BodyWrapperPadding. The other colour keys keep any values they already held,
                // including ones left from an earlier coach-mode call.
                Application.Current.Resources["buttonBorderColor"] = AppColors.TABS_AND_ICON_BG_COLOR; //this is the color of the border

                Application.Current.Resources["buttonColor"] = AppColors.FINE_ART_RED_COLOR; //this is the button color itself


                Application.Current.Resources["BodyWrapperPadding"] = 20;
            }
        }

        /// <summary>
        /// The attendance tracker permission is fetched through the coach user API and stored in
        /// the shared static Attendance for other code to read.
        /// </summary>
        public static async Task GetAttendanceTrackerPermissions()
        {
            var model = await CoachApiCall.UserApiCallCoach.Get().GetUserAttendanceTrackerPermission();
            // When the API returns null, Attendance keeps its previous value, which may be null or
            // a result from an earlier call.
            if (model != null)
            {
                // After these two lines, Attendance refers to the model object returned by the API
                // call.
                Attendance = new AttendanceTrackerEligibility();
                Attendance = model;
            }
        }
    }

}
