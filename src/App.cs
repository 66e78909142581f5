/*
 * Loads one game or one practice for the current user from the coach schedule API by its GUID,
 * then opens the matching page on the navigation stack. For a game, the JSON becomes a Schedule,
 * is copied field by field into the shared static SelectedSchedule, and a GameAlertPage is pushed
 * on the main thread. For a practice, the JSON becomes a PracticeMobile, EditMode_Schedule is set,
 * and a page built by ViewFactory is pushed with the practice as its argument. Failures show a
 * localized alert through SimpleAlert, and caught exceptions are also passed to GlobalLog.
 */
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using Microsoft.Maui.Graphics.Platform;
using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Coach;
using RalriVio.Pages.Coach;

namespace RalriVio;
public partial class App : Microsoft.Maui.Controls.Application
{
    /// <summary>
    /// The API call sits outside the try block, so an exception from the fetch itself reaches the
    /// caller. A null result shows a fetch error. An exception while parsing or mapping is logged
    /// and shows a loading error.
    /// </summary>
    public static async Task GetSingleGameMobileByGuid(string gameGUID)
    {
        // json of Single Game Mobile
        var result = await ScheduleApiCallCoach.Get().GetSingleGameMobileByGuid(CurrentUser.UserGuid.ConvertToString(), gameGUID);
        if (result != null)
        {
            try
            {
                // Parse data
                Schedule parsedSchedule = JsonConvert.DeserializeObject<Schedule>(CommonHelper.ConvertToString(result));
                // A deserialized ID of 0 counts as a game that does not exist. The alert is sent
                // to the main thread without being awaited, and SelectedSchedule keeps its
                // previous value.
                if (parsedSchedule.ID == 0)
                {
                    MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.SelectedGameDoesNotExist, null, null, null);
                    });
                    return;
                }
                // Set Schedule
                SelectedSchedule = new ScheduleMobile();
                SelectedSchedule.ID = parsedSchedule.ID;
                SelectedSchedule.AdminID = parsedSchedule.AdminID;
                SelectedSchedule.CreatorID = parsedSchedule.CreatorID;
                SelectedSchedule.StartDate = parsedSchedule.StartDate;
                SelectedSchedule.EndDate = parsedSchedule.EndDate;
                // StartTime and EndTime keep only the time of day. For example, a StartDate at
                // 18:30 gives a StartTime of 18:30:00.
                SelectedSchedule.StartTime = parsedSchedule.StartDate.TimeOfDay;
                SelectedSchedule.EndTime = parsedSchedule.EndDate.TimeOfDay;
                SelectedSchedule.StartTBD = parsedSchedule.StartTBD;
                SelectedSchedule.EndTBD = parsedSchedule.EndTBD;
                SelectedSchedule.FacilityName = parsedSchedule.FacilityName;
                SelectedSchedule.HomeVenueID = parsedSchedule.HomeVenueID;
                SelectedSchedule.AwayVenueID = parsedSchedule.AwayVenueID;
                // Address is followed by ", " and the other parts by single spaces. Parts A, C, S
                // and Z give "A, C S Z", and empty parts still leave their separators.
                SelectedSchedule.FullAddress = parsedSchedule.Address + ", " + parsedSchedule.City + " " + parsedSchedule.State + " " + parsedSchedule.Zip;
                SelectedSchedule.SportName = parsedSchedule.SportName;
                SelectedSchedule.SportID = parsedSchedule.SportID;
                SelectedSchedule.GameTitle = parsedSchedule.GameTitle;
                SelectedSchedule.TeamID = parsedSchedule.TeamID;
                SelectedSchedule.TeamName = parsedSchedule.TeamName;
                SelectedSchedule.OppTeamName = parsedSchedule.OppTeamName;
                SelectedSchedule.Record = parsedSchedule.Record;
                SelectedSchedule.Location = parsedSchedule.Location;
                SelectedSchedule.SpecialNotes = parsedSchedule.SpecialNotes;
                // GameType is built as an ID/value pair from the two flat fields GameTypeID and
                // GameType.
                SelectedSchedule.GameType = new() { ID = parsedSchedule.GameTypeID, Value = parsedSchedule.GameType };
                SelectedSchedule.Bus_Arrival_Time = parsedSchedule.Bus_Arrival_Time;
                SelectedSchedule.Bus_Departure_Time = parsedSchedule.Bus_Departure_Time;
                SelectedSchedule.Student_Dismissal_Time = parsedSchedule.Student_Dismissal_Time;
                SelectedSchedule.GameNotes = parsedSchedule.GameNotes;
                SelectedSchedule.SchoolName = parsedSchedule.SchoolName;
                SelectedSchedule.SchoolID = parsedSchedule.SchoolID;
                SelectedSchedule.LevelName = parsedSchedule.LevelName;
                SelectedSchedule.LevelID = parsedSchedule.LevelID;
                SelectedSchedule.OwnScore = parsedSchedule.OwnScore;
                SelectedSchedule.OppScore = parsedSchedule.OppScore;
                SelectedSchedule.GameSummary = parsedSchedule.GameSummary;
                SelectedSchedule.Televised = parsedSchedule.Televised;
                // The background color is always the app's view color and is not taken from the
                // server data.
                SelectedSchedule.BackgroundColor = AppColors.VIEW_BG_COLOR;
                // The Original* fields keep a second copy of the values as they were loaded, next
                // to the editable fields.
                SelectedSchedule.OriginalFacilityName = parsedSchedule.FacilityName;
                SelectedSchedule.OriginalOppTeamName = parsedSchedule.OppTeamName;
                SelectedSchedule.OriginalSpecialNotes = parsedSchedule.SpecialNotes;
                SelectedSchedule.OriginalStartDate = parsedSchedule.StartDate;
                SelectedSchedule.HaveSaveAccess = parsedSchedule.HaveSaveAccess;
                SelectedSchedule.SchoolLevel = parsedSchedule.SchoolLevel;
                SelectedSchedule.DistrictID = parsedSchedule.DistrictID;
                SelectedSchedule.LevelShortName = parsedSchedule.LevelShortName;
                SelectedSchedule.IsCanceledGame = parsedSchedule.IsCanceledGame;
                SelectedSchedule.GameAttachmentId = parsedSchedule.GameAttachmentId;

                // The *_Date fields are copied only when the game is not canceled. For a canceled
                // game they keep whatever defaults a new ScheduleMobile has.
                if (!SelectedSchedule.IsCanceledGame)
                {
                    SelectedSchedule.StartDate_Date = parsedSchedule.StartDate_Date;
                    SelectedSchedule.StartTime_Date = parsedSchedule.StartTime_Date;
                    SelectedSchedule.StudentDissmissalTime_Date = parsedSchedule.StudentDissmissalTime_Date;
                    SelectedSchedule.OppTeamName_Date = parsedSchedule.OppTeamName_Date;
                    SelectedSchedule.SpecialNotes_Date = parsedSchedule.SpecialNotes_Date;
                    SelectedSchedule.BusDepartureTime_Date = parsedSchedule.BusDepartureTime_Date;
                    SelectedSchedule.BusReturnTime_Date = parsedSchedule.BusReturnTime_Date;
                    SelectedSchedule.FieldID_Date = parsedSchedule.FieldID_Date;
                    SelectedSchedule.OppFieldAwayID_Date = parsedSchedule.OppFieldAwayID_Date;
                }
                // Navigation is dispatched to the main thread without being awaited, so this
                // method can return before the page has been pushed.
                MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    var navigation = Microsoft.Maui.Controls.Application.Current.MainPage.Navigation;
                    // ViewGameDetailNoMenu is set to true before the page model and page are
                    // created.
                    ViewGameDetailNoMenu = true;
                    GameAlertPageModel model = new GameAlertPageModel();
                    GameAlertPage page = new GameAlertPage() { BindingContext = model };
                    await App.PushPage(page);
                });
            }
            catch (Exception ex)
            {
                GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.GET_SINGLE_GAME_MOBILE_BY_GUID);
                SimpleAlert(AppResources.ThereAnErrorWhileLoadingGame);
            }
        }
        else
        { 
            SimpleAlert(AppResources.ThereAnErrorWhileFetchingGameInfo);
        }
    }
    /// <summary>
    /// Unlike the game method, the API call is inside the try block here, so an exception from the
    /// fetch is also logged and shown as a practice loading error.
    /// </summary>
    public static async Task GetSinglePracticeMobileByGuid(string PracticeGuid)
    {
        try
        {
            // json of Single Practice Mobile
            var result = await ScheduleApiCallCoach.Get().GetSinglePracticeMobileByGuid(CurrentUser.UserGuid.ConvertToString(), PracticeGuid);
            if (result != null)
            {
                // The deserialized practice is passed to ViewFactory.CreatePage as the only item
                // of the argument array, together with the coach mode and the page model and page
                // names.
                var practiceMobile = JsonConvert.DeserializeObject<PracticeMobile>(CommonHelper.ConvertToString(result));
                // Set Schedule
                EditMode_Schedule = true;
                // Open Editing Page
                await App.PushPage(ViewFactory.CreatePage(AppMode.Coach, ".Coach.PracticePageModel", ".Coach.PracticePage", true, new object[] { practiceMobile }, null, null, false, false));
            }
            else
            {
                // A null response shows the alert and returns without logging.
                SimpleAlert(AppResources.ThereAnErrorWhileLoadingPractice);
                return;
            }
        }
        catch (Exception ex)
        {
            // The log key joins the App constant, DOT and the method's constant, the same pattern
            // the game method uses.
            GlobalLog(ex, NewRelicConstant.App + NewRelicConstant.DOT + NewRelicConstant.GET_SINGLE_PRACTICE_MOBILE_BY_GUID);
            SimpleAlert(AppResources.ThereAnErrorWhileLoadingPractice);
        }
    }

}
