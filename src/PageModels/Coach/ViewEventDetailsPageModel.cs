/*
 * Drives the coach's event detail page for the schedule held in App.SelectedSchedule, including
 * its list of itinerary entries (GamesXref). The constructor decides whether editing is allowed
 * and starts loading the entries from the server. Deleted entries are moved from GameXrefs into
 * RemoveGameXrefs, and new entries are read from NewGameXrefs. Nothing is sent until UpdateCommand
 * runs, which first deletes the removed entries and then saves the new ones. After a successful
 * save it closes the page and refreshes the search results and main pages still on the navigation
 * stack.
 */
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Pages.Coach;
using RalriVio.PageModels.Shared;
using Command = Microsoft.Maui.Controls.Command;
using Application = Microsoft.Maui.Controls.Application;

namespace RalriVio.PageModels.Coach
{
    public class ViewEventDetailsPageModel : BasePageModel
    {
        private string _AlertText;
        private Command _CancelCommand;
        private Command _UpdateCommand;
        private Command _addItinerary;
        private ObservableCollection<GamesXref> _gameXrefs;
        private ObservableCollection<GamesXref> _newGameXrefs;
        private ObservableCollection<GamesXref> _removeGameXrefs;
        private double _listHeight;
        private Command _deletleXref;

        /// <summary>
        /// Editing (SaveCancelVisible) is allowed only when the schedule belongs to the user's
        /// district and App.SchoolsAndSports lists its sport under its school. A canceled game
        /// turns editing off regardless. Game notes show only for the same district, at height 40
        /// on tablets and 25 on phones; otherwise the height is 0.
        /// </summary>
        public ViewEventDetailsPageModel() : base(true)
        {
            IsNotRootPage = true;
            PageTitle = AppResources.EventDetail;
            ShowLogo = false;
            ShowTitle = true;
            RemoveGameXrefs = new ObservableCollection<GamesXref>();
            NewGameXrefs = new ObservableCollection<GamesXref>();
            GameXrefs = new ObservableCollection<GamesXref>();
            _SelectedSchedule = App.SelectedSchedule;
            ListHeight = 250;
            if (App.DistrictID == _SelectedSchedule.DistrictID)
            {
                IsGameNoteVisible = true;
                GameNoteHeight = App.IsTablet ? 40 : 25;
                if (!App.SchoolsAndSports.ContainsKey(_SelectedSchedule.SchoolID))
                {
                    SaveCancelVisible = false;
                }
                else if (App.SchoolsAndSports[_SelectedSchedule.SchoolID].Contains(_SelectedSchedule.SportID))
                {
                    SaveCancelVisible = true;
                }
                else
                {
                    SaveCancelVisible = false;
                }
            }
            else
            {
                IsGameNoteVisible = false;
                GameNoteHeight = 0;
                SaveCancelVisible = false;
            }
            // This message is set before the cancel check, so a canceled game replaces it with the
            // canceled message.
            AlertText = AppResources.YouDoNotHaveAccessToEditEventDetails;

            if (_SelectedSchedule.IsCanceledGame)
            {
                SaveCancelVisible = false;
                AlertText = AppResources.ThisEventHasBeenCanceled;
            }
            // This call is not awaited: GameXrefs starts as an empty collection and is replaced
            // once the server answers.
            GetGameXrefs();
        }


        public string AlertText
        {
            get { return _AlertText; }
            set
            {
                _AlertText = value;
                onPropChange(nameof(AlertText));
            }
        }
        public double GameNoteHeight { get; set; }

        public Models.ScheduleMobile _SelectedSchedule { get; set; }
        /// <summary>
        /// These flags are set only in the constructor and raise no change notification, so they
        /// reflect the state at construction.
        /// </summary>
        public bool SaveCancelVisible { get; set; }
        public bool IsGameNoteVisible { get; set; }
        public double ListHeight
        {
            get { return _listHeight; }
            set
            {
                _listHeight = value;
                onPropChange(nameof(ListHeight));
            }
        }
        /// <summary>
        /// Leaves the page without sending anything, so pending additions and removals are not
        /// saved.
        /// </summary>
        public Command CancelCommand => _CancelCommand ??= new Command(() =>
        {
            Navigation.PopAsync();
        });

        /// <summary>
        /// Starts ExecuteUpdateCommand without awaiting it; errors are handled inside that method.
        /// </summary>
        public Command UpdateCommand => _UpdateCommand ??= new Command(() =>
        {
            ExecuteUpdateCommand();
        });

        /// <summary>
        /// Removals are sent before additions. A failed delete only shows an error, and the
        /// additions still go ahead. If there are no new entries, only the delete runs, and the
        /// page stays open with no success message.
        /// </summary>
        private async Task ExecuteUpdateCommand()
        {
            ShowLoading();
            try
            {
                //Remove GameXrefs
                if (RemoveGameXrefs.Count != 0)
                {
                    var ResponseRemoveGameXref = await ScheduleApiCallCoach.Get().DeleteGameXref(RemoveGameXrefs);
                    if (!ResponseRemoveGameXref)
                    {
                        await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.ErrorUpdatingItinerary);
                    }
                }

                if (NewGameXrefs.Count != 0)
                {
                    // Each new entry is stamped with this game's ID, its start date without time
                    // and the current user. Its type is Existing in schedule edit mode and New
                    // otherwise.
                    foreach (var m in NewGameXrefs)
                    {
                        m.CalendarGameID = _SelectedSchedule.ID;
                        m.NonCombinedStartDateTime = _SelectedSchedule.StartDate.Date;
                        m.Type = App.EditMode_Schedule ? AppResources.Existing : AppResources.New;
                        m.User_ID = App.CurrentUser.UserId;
                    }

                    var reponseGx = await ScheduleApiCallCoach.Get().AddEditGameXref(NewGameXrefs);

                    if (reponseGx != null)
                    {
                        HideLoading();
                        // The response counts as success when its lowercased text contains
                        // "success" anywhere.
                        if (CommonHelper.ConvertStringToLower(CommonHelper.ConvertToString(reponseGx)).Contains("success"))
                        {
                            //dismiss and refresh the search pages (ScheduleSearchResultPage and MainPage)
                            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.UpdateSuccess);
                            await Navigation.PopAsync();
                            // This runs only in schedule edit mode or when preset search values
                            // exist. After the pop, the stack is searched by page type name. Each
                            // page found is refreshed through its binding context: the search
                            // results re-run their search and the main page clears its cache.
                            if (App.EditMode_Schedule || App.SchedulePreSelectedValues != null)
                            {
                                var pages = Application.Current.MainPage.Navigation.NavigationStack;

                                var ScheduleSearchResultPage = pages
                                    .Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "ScheduleSearchResultPage"))
                                    .FirstOrDefault();

                                if (ScheduleSearchResultPage != null)
                                {
                                    (ScheduleSearchResultPage.BindingContext as ScheduleSearchDetailPageModel).SearchScheduleTask();
                                }

                                var mainPage = pages
                                    .Where(p => CommonHelper.AreStringsEqual(p.GetType().Name, "MainPage"))
                                    .FirstOrDefault();

                                if (mainPage != null)
                                {
                                    (mainPage.BindingContext as MainPageModel).resetCache();
                                }
                            }
                            // Returns early because the loading indicator was already hidden
                            // above.
                            return;
                        }
                        else
                        {
                            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.ErrorUpdatingItinerary);
                        }

                    }
                }

                HideLoading();
            }
            catch (Exception ex)
            {
                // Any exception from either server call ends the update: the indicator is hidden
                // and the error is logged, with no message to the user.
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.VIEW_EVENT_DETAILS_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EXECUTE_UPDATE_COMMAND);
            }

        }

        /// <summary>
        /// Shows the add-itinerary popup modally, with a fresh page model each time.
        /// </summary>
        public Command AddItinerary => _addItinerary ??= new Command(async () =>
        {
            AddItineraryPopUpPageModel model = new AddItineraryPopUpPageModel();
            AddItineraryPopUpPage popup = new AddItineraryPopUpPage();
            popup.BindingContext = model;
            await Navigation.PushModalAsync(popup);
        });

        public ObservableCollection<GamesXref> GameXrefs
        {
            get { return _gameXrefs; }
            set
            {
                _gameXrefs = value;
                onPropChange(nameof(GameXrefs));
            }
        }

        public ObservableCollection<GamesXref> NewGameXrefs
        {
            get { return _newGameXrefs; }
            set
            {
                _newGameXrefs = value;
                onPropChange(nameof(NewGameXrefs));
            }
        }

        public ObservableCollection<GamesXref> RemoveGameXrefs
        {
            get { return _removeGameXrefs; }
            set
            {
                _removeGameXrefs = value;
                onPropChange(nameof(RemoveGameXrefs));
            }
        }

        /// <summary>
        /// Moves the tapped entry from the shown list to the removal list; the server is only told
        /// when UpdateCommand runs.
        /// </summary>
        public Command DeletleXref => _deletleXref ??= new Command(async e =>
        {

            var xref = e as GamesXref;
            GameXrefs.Remove(xref);
            RemoveGameXrefs.Add(xref);
        });


        /// <summary>
        /// Requests the entries for the selected schedule's ID, sent as a string, deserializes the
        /// JSON response into a new collection and replaces GameXrefs with it. A null response
        /// leaves the current list unchanged, and any exception is logged rather than thrown.
        /// </summary>
        public async Task GetGameXrefs()
        {
            try
            {
                var GetGameXrefResponse = await ScheduleApiCallCoach.Get().GetGameXref(CommonHelper.ConvertToString(_SelectedSchedule.ID));

                if (GetGameXrefResponse != null)
                {
                    var gameResult = JsonConvert.DeserializeObject<ObservableCollection<GamesXref>>(CommonHelper.ConvertToString(GetGameXrefResponse));
                    GameXrefs = gameResult;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.VIEW_EVENT_DETAILS_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_GAME_XREFS);
            }

        }
    }

}
