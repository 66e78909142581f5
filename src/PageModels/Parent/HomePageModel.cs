/*
 * Backs the home screen, with one of two layouts chosen by user type. Parents and students get a
 * students card and an upcoming-events card. The constructor starts both loaders without awaiting
 * them; each fills its collection from the API and recomputes the heights the view binds to, and a
 * shared countdown clears the loading state once both finish. A stored home preference decides
 * which card takes the top row, and so which of the two row-height properties each loader writes.
 * Fans get a favorite-schedules list instead, while commands push detail pages by name and two
 * helpers read the New Relic switch and the storage permission.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Newtonsoft.Json.Linq;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.Enums;
using RalriVio.PublicApiCall;
using RalriVio.PublicApiCall.PublicEndpoint;
using RalriVio.PageModels.Shared;
using RalriVio.Helpers;
using Newtonsoft.Json;
using Microsoft.AppCenter.Crashes;

namespace RalriVio.PageModels.Parent
{
    public class HomePageModel : BasePageModel
    {
        public delegate void EventAction();
        /// <summary>
        /// Raised after the events list height changes so the view can resize around it. The loader
        /// checks for a subscriber first, but ViewCloseCommand calls it directly.
        /// </summary>
        public event EventAction AddOrRemoveHeight;
        /// <summary>
        /// Height of one event row. The events list is this times the event count and never less
        /// than one row, so 3 events give 270.
        /// </summary>
        const int RowHeight = 90;
        const int RowHeightForOneRow = 90;
        /// <summary>
        /// Added to a list's height to get its card's height. An empty students card is 90 + 40 =
        /// 130, and 2 events give 180 + 40 = 220.
        /// </summary>
        const int ExtraSpaceInRow = 40;
        /// <summary>
        /// Height of the events footer while it shows the no-upcoming message; it drops to 0 once
        /// events arrive.
        /// </summary>
        const int FooterHeight = 60;
        /// <summary>
        /// Row index of the students card: 0 when the home preference is 1, otherwise 2.
        /// Next5EventsFrameRow always takes the other index, so the cards swap places together.
        /// </summary>
        int _yourStudentFrameRow;
        public int YourStudentFrameRow { get { return _yourStudentFrameRow; } set { _yourStudentFrameRow = value; onPropChange("YourStudentFrameRow"); } }
        int _next5EventsFrameRow;
        public int Next5EventsFrameRow { get { return _next5EventsFrameRow; } set { _next5EventsFrameRow = value; onPropChange("Next5EventsFrameRow"); } }
        /// <summary>
        /// Height of whichever card sits in row 0; Row2FrameHeight is the card in row 2. The
        /// loaders pick which one to write from the home preference, so each property follows the
        /// card in its row.
        /// </summary>
        double _row1FrameHeight;
        public double Row1FrameHeight { get { return _row1FrameHeight; } set { _row1FrameHeight = value; onPropChange("Row1FrameHeight"); } }
        double _row2FrameHeight ;
        public double Row2FrameHeight { get { return _row2FrameHeight; } set { _row2FrameHeight = value; onPropChange("Row2FrameHeight"); } }
        /// <summary>
        /// Gap between the two cards. It starts at 20 and is set again only when TaskCount reaches
        /// zero.
        /// </summary>
        double _frameMiddleSpace;
        public double FrameMiddleSpace { get { return _frameMiddleSpace; } set { _frameMiddleSpace = value; onPropChange("FrameMiddleSpace"); } }
        /// <summary>
        /// Mirrors StudentListFooterVisible, so it is true only while no students are shown.
        /// </summary>
        bool _placeHolderTextVisible;
        public bool PlaceHolderTextVisible { get { return _placeHolderTextVisible; } set { _placeHolderTextVisible = value; onPropChange("PlaceHolderTextVisible"); } }
        int _taskCount = 0;
        /// <summary>
        /// Loading is counted down rather than flagged. The constructor sets this to 2, one for
        /// each parent loader, and each loader subtracts 1 at the end of its try block or when it
        /// returns early while offline. Only
        /// the transition to zero clears IsLoading and sets the middle gap: 0 when the student
        /// footer is showing, otherwise 20.
        /// </summary>
        private int TaskCount { get { return _taskCount; } set { _taskCount = value; if(_taskCount == 0) { IsLoading = false; FrameMiddleSpace = StudentListFooterVisible ? 0 : 20; } } }
        bool _isLoading;
        public bool IsLoading { get { return _isLoading; } set { _isLoading = value; onPropChange("IsLoading"); } }

        public HomePageModel() : base(true)
        {
            IsNotRootPage = false;
            PageTitle = "Home";
            ShowLogo = true;
            ShowTitle = false;
            IsAddVisible = App.showAds;
            // Parents and students share the same two-card layout; fans get the favorites layout;
            // any other user type gets neither and only the language flag below.
            if (App.CurrentUser.UserType == LorvaRelUserType.Parent || App.CurrentUser.UserType == LorvaRelUserType.Student)
            {
                ShowFanHomePage = false;
                ShowParentHomePage = true;
                BodyWrapperThickness = new Thickness(20,0,20,0);
                // Preference 1 puts the students card on top. Any other value, including 0, puts
                // the events card on top.
                int preference = App.Settings.GetHomePreference();
                StudentListHeight = 50;
                StudentListFooterVisible = true;
                StudentListFooterHeight = 50;
                StudentListFooterText = string.Empty;
                Next5EventListHeight = RowHeight;
                Next5EventsFooterVisible = true;
                Next5EventsFooterHeight = FooterHeight;
                Next5EventsFooterText = string.Empty;
                FrameMiddleSpace = 20;
                IsLoading = true;
                // Set before either loader starts, because each loader decrements it and may do so
                // before the constructor returns if it finds no connection.
                TaskCount = 2;
                // Gives the events card a placeholder height of 100 in whichever row it will
                // occupy, until GetNext5Events sets the real height.
                if (preference == 1)
                    Row2FrameHeight = 100;
                else
                    Row1FrameHeight = 100;
                StudentList = new ObservableCollection<StudentCell>();
                // Not awaited: the loader runs until its first await and then finishes in the
                // background, so both loaders can be in flight at once.
                GetStudentList();
                ViewCloseN5EText = AppResources.Close;
                // A rotation of -90 marks the events list as expanded. ViewCloseCommand tests this
                // value to decide whether to collapse or expand.
                ViewCloseN5ERotation = -90;
                Next5EventsFrameVisible =false;
                Next5Events = new ObservableCollection<ScheduleCell>();
                GetNext5Events();
                _didIt = false;
                YourStudentFrameRow = preference == 1 ? 0 : 2;
                Next5EventsFrameRow = preference == 1 ? 2 : 0;
            }
            else if (App.CurrentUser.UserType == LorvaRelUserType.Fan)
            {
                ShowFanHomePage = true;
                ShowParentHomePage = false;
                BodyWrapperThickness = new Thickness(0, 0, 0, 0);
                // Set to a no-op before GetFavoriteSchedules runs, because that method calls
                // RefreshAdView after loading.
                RefreshAdView = () => { };
                GetFavoriteSchedules();
            }
            IsLanguageImageVisible = true;
            string appLocale = App.Settings.GetAppLocale();

            // Only these two locales pick a flag. Any other locale leaves LanguageImageSource as
            // the base class left it.
            if (CommonHelper.AreStringsEqual(appLocale, "en-US"))
                LanguageImageSource = "flag_usa.png";
            else if (CommonHelper.AreStringsEqual(appLocale, "es-ES"))
                LanguageImageSource = "flag_spain.png";

        }

        bool _didIt = false;
        public override void OnAppearing(params object[] o)
        {
            base.OnAppearing(o);
            // Runs on every appearance, before the one-time flag check below.
            ShowRatePopup();
            if (_didIt)
                return;
            _didIt = true;
        }

        async Task InitPN()
        {
            App.InitPushNotif?.Invoke();
        }

        /// <summary>
        /// Called after the fan favorites load, whether it succeeds or fails; the constructor
        /// assigns a no-op for fans.
        /// </summary>
        public Action RefreshAdView { get; set; }

        ObservableCollection<StudentCell> _studentList;
        public ObservableCollection<StudentCell> StudentList { get { return _studentList; } set { _studentList = value; onPropChange("StudentList"); } }

        
        bool _studentListFooterVisible;

        public bool StudentListFooterVisible { get { return _studentListFooterVisible; } set { _studentListFooterVisible = value; onPropChange("StudentListFooterVisible"); } }
        double _studentListFooterHeight;
        public double StudentListFooterHeight { get { return _studentListFooterHeight; } set { _studentListFooterHeight = value; onPropChange("StudentListFooterHeight"); } }
        double _studentListHeight;
        public double StudentListHeight { get { return _studentListHeight; } set { _studentListHeight = value; onPropChange("StudentListHeight"); } }
        string _studentListFooterText;
        public string StudentListFooterText { get { return _studentListFooterText; } set { _studentListFooterText = value; onPropChange("StudentListFooterText"); } }
        
        /// <summary>
        /// Recomputes the students card from StudentList.Count. With none, the list is 50, the
        /// footer is 50 and the card is 130. With 3 students, the list is 180, the footer is 0 and
        /// the card is 3 * 60 + 80 = 260. It writes the card height to Row1 or Row2 to match
        /// YourStudentFrameRow.
        /// </summary>
        private void AdjustUIOnStudentListChanged()
        {
            StudentListFooterVisible = StudentList.Count == 0;
            StudentListHeight = StudentListFooterVisible ? 50 : StudentList.Count * 60;
            StudentListFooterHeight = StudentListFooterVisible ? 50 : 0;
            if (App.Settings.GetHomePreference() == 1)
                Row1FrameHeight = StudentListFooterVisible ? RowHeight + ExtraSpaceInRow : StudentList.Count * 60 + 80;
            else
                Row2FrameHeight = StudentListFooterVisible ? RowHeight + ExtraSpaceInRow : StudentList.Count * 60 + 80;
            PlaceHolderTextVisible = StudentListFooterVisible;
        }
        /// <summary>
        /// Loads the parent's students and updates the layout. If the response is blank or is not a
        /// JSON array, the list stays empty and the footer shows the add prompt.
        /// </summary>
        async Task GetStudentList()
        {
            try
            {
                // Offline still counts as finished, so the loading countdown can reach zero.
                if (!await IsInternetAvailableAsync())
                {
                    TaskCount = TaskCount - 1;
                    return;
                }
                string str_students = await StudentApiCallPublic.Get().GetStudentMiniByParentID();
                if (!String.IsNullOrWhiteSpace(str_students))
                {
                    //handle edge case where the server return code message
                    //server code response should start with { or [ based on the type of response which really should be a list
                    if (JToken.Parse(str_students).Type == JTokenType.Array)
                    {
                        StudentList = JsonConvert.DeserializeObject<ObservableCollection<StudentCell>>(str_students);
                        // Shares the same collection instance with App.ClaimedStudents, so later
                        // changes to one are seen through the other.
                        App.ClaimedStudents = StudentList;
                        StudentListFooterText = StudentList.Count > 0 ? string.Empty : "\nNo Student Claimed - Please Add Below";
                    }
                    else
                    {
                        // Any non-array JSON, such as an object carrying a server message, is
                        // treated as no students.
                        StudentList = new ObservableCollection<StudentCell>();
                        StudentListFooterText = "\nNo Student Claimed - Please Add Below";
                    }  
                }
                else
                    StudentListFooterText = "\nNo Student Claimed - Please Add Below";

                
                // Layout is updated before the decrement, so when the count reaches zero its
                // middle-gap choice reads the new footer visibility.
                AdjustUIOnStudentListChanged();

                TaskCount = TaskCount - 1;
            }
            catch (Exception ex)
            {
                // Invalid JSON from JToken.Parse or DeserializeObject lands here. The layout is
                // recomputed from whatever StudentList currently holds, and TaskCount is left
                // unchanged.
                StudentListFooterText = AppResources.ErrorWhileTryingToLoadStudents;
                AdjustUIOnStudentListChanged();
                Crashes.TrackError(ex);
                App.GlobalLog(ex, NewRelicConstant.HOME_PAGEMODEL + "." + NewRelicConstant.GET_STUDENT_LIST);
            }
            
        }

        Command _addStudent;
        public Command AddStudent
        {
            get
            {
                // Created on first read and cached, so the view always binds to the same Command
                // instance.
                return _addStudent ?? (_addStudent = new Command( async() =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                            return;
                        // Taps are ignored while the version popup is showing.
                        if (IsVersionPopupVisible)
                            return;
                        // Push is not awaited here, unlike the event-detail push, so its
                        // exceptions do not reach this catch.
                        Push(".Parent.AddStudent_SelectStateDistrictPageModel", true, null, null, true, true);
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.HOME_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ADD_STUDENT);
                    }

                }));
            }
        }

        StudentCell _selectedStudent;
        public StudentCell SelectedStudent { get { return _selectedStudent; } set { _selectedStudent = value; onPropChange("SelectedStudent"); } }
        Command _studentTapCommand;
        public Command StudentTapCommand
        {
            get
            {
                return _studentTapCommand ?? (_studentTapCommand = new Command(async (e) =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                            return;
                        if (IsVersionPopupVisible)
                            return;
                        // If the parameter is not a StudentCell, SelectedStudent becomes null and
                        // null is still passed to the detail page.
                        SelectedStudent = e as StudentCell;
                        Push(".Parent.StudentDetailPageModel", true, new object[] { SelectedStudent }, null, true, true);
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.HOME_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.STUDENT_TAP_COMMAND);
                    }
                }));
            }
        }
        /// <summary>
        /// Height of the events card when collapsed, enough for its header only.
        /// </summary>
        const int FrameHeight = 30;
        const int EventFooterHeight = 60;

        string _viewCloseN5EText;
        public string ViewCloseN5EText { get { return _viewCloseN5EText; } set { _viewCloseN5EText = value; onPropChange("ViewCloseN5EText"); } }
        double _viewCloseN5ERotation;
        public double ViewCloseN5ERotation { get { return _viewCloseN5ERotation; } set { _viewCloseN5ERotation = value; onPropChange("ViewCloseN5ERotation"); } }
        /// <summary>
        /// Remembered expanded height of the row-0 card. Zero means not yet captured.
        /// </summary>
        double next5EventFrameHeight = 0;
        Command _viewCloseCommand;
        public Command ViewCloseCommand
        {
            get
            {
                return _viewCloseCommand ?? (_viewCloseCommand = new Command(() =>
                {
                    try
                    {
                        // -90 means expanded, so this branch collapses; 90 means collapsed, so the
                        // else branch expands.
                        if (ViewCloseN5ERotation == -90)
                        {
                            // Captured only on the first collapse. Later collapses reuse the
                            // stored value even if Row1FrameHeight has changed since.
                            if(next5EventFrameHeight == 0)
                            {
                                next5EventFrameHeight = Row1FrameHeight;
                            }

                            ViewCloseN5ERotation = 90;
                            ViewCloseN5EText = AppResources.View;
                            Next5EventListHeight = 0;
                            // The card is shrunk only when events occupy row 0. In row 2 only the
                            // list height drops to 0.
                            if (Next5EventsFrameRow == 0)
                            {
                                Row1FrameHeight = FrameHeight;
                            }
                        }
                        else
                        {
                            // Restores row 0 on every expand, even when events sit in row 2, using
                            // the height captured at the first collapse.
                            Row1FrameHeight = next5EventFrameHeight;
                            ViewCloseN5ERotation = -90;
                            ViewCloseN5EText = AppResources.Close;
                            Next5EventListHeight = RowHeight;
                            
                            // Same height rule as the loader: one row minimum, otherwise count *
                            // 90.
                            if (Next5Events.Count > 1)
                            {
                                Next5EventListHeight = Next5Events.Count*RowHeight;
                            }
                        }
                        // Invoked without a null check, so a handler must already be subscribed.
                        // If none is, the exception is logged by the catch below.
                        AddOrRemoveHeight();
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.HOME_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.VIEW_CLOSE_COMMAND);
                    }
                }));
            }
        }


        

        /// <summary>
        /// Loads the upcoming events and sizes the events card. The card is then count * 90 + 40
        /// high, at least 130, or 0 when there are no events.
        /// </summary>
        private async Task GetNext5Events()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    TaskCount = TaskCount - 1;
                    return;
                }
                // Rebuilds the current user if it is missing, since its UserGuid is needed for the
                // request.
                if (App.CurrentUser == null)
                    App.CurrentUser = App.PopulateCurrentUser();
                string str_events = await EventApiCallPublic.Get().GetNext5EventsByAccountID(App.CurrentUser.UserGuid);
                // Clears the spinner as soon as the events response arrives, even if students are
                // still loading. TaskCount reaching zero sets it false again, along with the
                // middle gap.
                IsLoading = false;
               // A response exactly equal to this literal skips parsing. Next5Events then keeps
               // its previous collection, the constructor's empty one on first load, and only the
               // heights below are recomputed.
               if (!CommonHelper.AreStringsEqual(str_events, "{\"name\":\"value\"}"))
                {
                    List<ScheduleModel> list_schedule_model = JsonConvert.DeserializeObject<List<ScheduleModel>>(str_events);
                    ObservableCollection<ScheduleCell> list_schedule_cell = new ObservableCollection<ScheduleCell>();
                    foreach (ScheduleModel sm in list_schedule_model)
                    {
                        list_schedule_cell.Add(ScheduleCell.ConvertToScheduleCell(sm));
                    }


                    // The old collection is cleared and released before a new one is assigned,
                    // rather than being refilled in place.
                    if (Next5Events != null)
                    {
                        Next5Events.Clear();
                        Next5Events = null;
                    }

                    Next5Events = new ObservableCollection<ScheduleCell>(list_schedule_cell);
                    Next5EventListHeight = RowHeight;
                    // Next5EventsFrameVisible is only ever set to true here. With no events the
                    // frame keeps its constructor value, and only the footer shows the no-upcoming
                    // text.
                    if (Next5Events.Count > 0)
                    {
                        Next5EventsFrameVisible = true;
                        if (Next5Events.Count > 1)
                        {
                            Next5EventListHeight = Next5Events.Count * RowHeight;
                        }
                        Next5EventsFooterVisible = false;
                        Next5EventsFooterHeight = 0;
                        Next5EventsFooterText = string.Empty;
                    }
                    else
                    {
                        Next5EventsFooterVisible = true;
                        Next5EventsFooterHeight = FooterHeight;
                        Next5EventsFooterText = AppResources.NoUpcoming;
                    }
                    // The events may come before the page has appeared and subscribed.
                    AddOrRemoveHeight?.Invoke();
                }
                // Recomputed outside the sentinel branch so both paths set the card height. For
                // example, 4 events give 360 + 40 = 400 and 1 event gives 130.
                int maxRowHeight = RowHeight;
                if (Next5Events.Count > 1)
                {
                    maxRowHeight = Next5Events.Count * RowHeight;
                }
                int n5eFrameHeight = Next5Events.Count == 0 ? 0 : maxRowHeight + ExtraSpaceInRow;
                // Preference 1 puts events in row 2, so Row2FrameHeight is set; otherwise events
                // are in row 0.
                if (App.Settings.GetHomePreference() == 1)
                    Row2FrameHeight = n5eFrameHeight;
                else
                    Row1FrameHeight = n5eFrameHeight;

                TaskCount = TaskCount - 1;
            }
            catch(Exception)
            {
                // On failure the list is reset to empty and the spinner cleared. Card heights keep
                // their earlier values and TaskCount is not decremented.
                Next5Events = new ObservableCollection<ScheduleCell>();
                IsLoading = false;
            }
        }

        ObservableCollection<ScheduleCell> _next5Events;
        public ObservableCollection<ScheduleCell> Next5Events { get { return _next5Events; } set { _next5Events = value; onPropChange("Next5Events"); } }

        ScheduleCell _selectedEvent;
        public ScheduleCell SelectedEvent { get { return _selectedEvent; } set { _selectedEvent = value; onPropChange("SelectedEvent"); } }


        Command _eventSelectedCommand;
        public Command EventSelectedCommand
        {
            get
            {
                return _eventSelectedCommand ?? (_eventSelectedCommand = new Command(async (e) =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                            return;
                        if (IsVersionPopupVisible)
                            return;
                        SelectedEvent = e as ScheduleCell;

                        // Practice events open the practice detail page. Any other non-null event
                        // opens the game detail page, and a null parameter does nothing.
                        if (SelectedEvent != null && SelectedEvent.IsPractice)
                        {
                            Push(".Parent.PracticeGameDetailPageModel", true, new object[] { SelectedEvent }, null, true, false);
                        }
                        else if (SelectedEvent != null && !SelectedEvent.IsPractice)
                        {
                            // Case-sensitive test on the title, so only the exact text "Event"
                            // marks it as an events-page item.
                            bool isEventsPage = SelectedEvent.Title.Contains("Event");
                            // Passes the event, 0, the events-page flag, null, false and true as
                            // positional arguments that the detail page reads in order.
                            await Push(".Parent.NewGameDetailPageModel", true, new object[] { SelectedEvent, 0, isEventsPage, null, false, true }, null, true, false);
                        }
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.HOME_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EVENT_SELECTED_COMMAND);
                    }
                }));
            }
        }

        double _next5EventListHeight;
        public double Next5EventListHeight { get { return _next5EventListHeight; } set { _next5EventListHeight = value; onPropChange("Next5EventListHeight"); } }

        double _next5EventsFooterHeight;
        public double Next5EventsFooterHeight { get { return _next5EventsFooterHeight; } set { _next5EventsFooterHeight = value; onPropChange("Next5EventsFooterHeight"); } }

        bool _next5EventsFooterVisible;
        public bool Next5EventsFooterVisible { get { return _next5EventsFooterVisible; } set { _next5EventsFooterVisible = value; onPropChange("Next5EventsFooterVisible"); } }

        string _next5EventsFooterText;
        public string Next5EventsFooterText { get { return _next5EventsFooterText; } set { _next5EventsFooterText = value; onPropChange("Next5EventsFooterText"); } }

        bool _next5EventsFrameVisible;
        public bool Next5EventsFrameVisible { get { return _next5EventsFrameVisible; } set { _next5EventsFrameVisible = value; onPropChange("Next5EventsFrameVisible"); } }
        
        public Thickness BodyWrapperThickness { get; set; }

        /// <summary>
        /// Set only in the constructor and without change notification, so the view must read this
        /// and ShowFanHomePage after construction.
        /// </summary>
        public bool ShowParentHomePage { get; set; }

        public bool ShowFanHomePage { get; set; }

        Command _goToSearchScheduleCmd;
        public Command GoToSearchScheduleCmd
        {
            get
            {
                return _goToSearchScheduleCmd ?? (_goToSearchScheduleCmd = new Command(async() =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                            return;
                        // No version-popup check here, unlike the other navigation commands.
                        Push(".Parent.Schedule_DistrictSearchPageModel", true, null, null, true, true);
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.HOME_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GO_TO_SEARCH_SCHEDULE_CMD);
                    }
                }));
            }
        }

        /// <summary>
        /// True only when the favorites request returned a list with no entries.
        /// </summary>
        bool _showFavoriteScheduleFooter;
        public bool ShowFavoriteScheduleFooter { get { return _showFavoriteScheduleFooter; } set { _showFavoriteScheduleFooter = value; onPropChange("ShowFavoriteScheduleFooter"); } }
        ObservableCollection<FavoriteScheduleCell> _favoriteScheduleList;
        public ObservableCollection<FavoriteScheduleCell> FavoriteScheduleList { get { return _favoriteScheduleList; } set { _favoriteScheduleList = value; onPropChange("FavoriteScheduleList"); } }
        FavoriteScheduleCell _selectedFavoriteSchedule;
        public FavoriteScheduleCell SelectedFavoriteSchedule { get { return _selectedFavoriteSchedule; } set { _selectedFavoriteSchedule = value; onPropChange("SelectedFavoriteSchedule"); } }

        Command _favoriteScheduleSelectedCommand;
        public Command FavoriteScheduleSelectedCommand
        {
            get
            {
                return _favoriteScheduleSelectedCommand ?? (_favoriteScheduleSelectedCommand = new Command(async (e) =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                            return;
                        ShowLoading();
                        // This local variable shadows the property of the same name, so the bound
                        // SelectedFavoriteSchedule property is not updated here.
                        FavoriteScheduleCell SelectedFavoriteSchedule = e as FavoriteScheduleCell;
                        // If the parameter is not a FavoriteScheduleCell, dereferencing its TeamID
                        // throws. The catch then hides the loader and shows the error alert.
                        var _list_team_model = await GroupApiCallPublic.Get().GetTeamById(SelectedFavoriteSchedule.TeamID.ConvertToString());
                        HideLoading();
                        if(_list_team_model == null)
                        {
                            AlertAsync(AppResources.ErrorWhileLoadingTeamSchedule);
                            return;
                        }
                        // Only a single matching team opens the schedule. An empty list, or more
                        // than one team, falls through to the error alert.
                        if(_list_team_model.Count == 1)
                        {
                            TeamModel tm =  _list_team_model[0];
                            // Appends the gender to the sport name for display, so "Soccer" and
                            // "Boys" become "Soccer (Boys)". This changes the model object passed
                            // to the next page.
                            tm.SportName += " (" + tm.Gender + ")";
                            // Copies the integer team ID from the favorite onto the model, because
                            // the team schedule page receives the model rather than the favorite.
                            tm.TeamIDInt = SelectedFavoriteSchedule.TeamID;
                            await Push(".Parent.TeamSchedulePageModel", true, new object[] { tm.SchoolName, tm.FullAddress, tm, true }, null, true, true);
                            return;
                        }
                        AlertAsync(AppResources.ErrorWhileLoadingTeamSchedule);

                    }
                    catch (Exception ex)
                    {
                        // Hides the loader in case the exception came after ShowLoading, so the
                        // spinner does not stay up.
                        HideLoading();
                        AlertAsync(AppResources.ErrorWhileLoadingTeamSchedule);
                        App.GlobalLog(ex, NewRelicConstant.HOME_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.FAVORITE_SCHEDULE_SELECTED_COMMAND);
                    }
                }));
            }
        }

        /// <summary>
        /// Fan-only loader. It sets FavoriteScheduleList from the API and shows the empty footer
        /// when the list has no entries. A null result shows an alert instead.
        /// </summary>
        public async Task GetFavoriteSchedules()
        {
            try
            {
                // Returning while offline skips RefreshAdView, unlike the success and error paths.
                if (!await IsInternetAvailableAsync())
                    return;
                FavoriteScheduleList = await EventApiCallPublic.Get().GetFavoriteSchedules();
                if (FavoriteScheduleList != null)
                {
                    // The footer flag is set on the main thread, and the call is not awaited, so
                    // the code below may run before the flag changes.
                    Microsoft.Maui.ApplicationModel.MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        ShowFavoriteScheduleFooter = FavoriteScheduleList.Count == 0;
                    });
                    
                }
                else
                    AlertAsync(AppResources.ErrorWhileLoadingYourFavoriteSchedules);
                // Runs after either outcome of the request, so the ad view refreshes once the
                // favorites area has settled.
                if (RefreshAdView != null)
                    RefreshAdView();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.HOME_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_FAVORITE_SCHEDULES);
                AlertAsync(AppResources.ErrorWhileLoadingYourFavoriteSchedules);
                if (RefreshAdView != null)
                    RefreshAdView();
            }
        }

        /// <summary>
        /// The latest app version that GetAppVersion read; HomePage hands it to VersionCheck.
        /// </summary>
        public string LatestAppVersion { get; set; }

        /// <summary>
        /// Reads from the API whether New Relic logging is on and keeps it in the settings, where
        /// App.GlobalLog reads it.
        /// </summary>
        public async Task GetNewRelicStatus()
        {
            try
            {
                string result = await RestService.Get(AccountEnpointPublic.ACCOUNT_GET_SYSTEM_NEW_RELIC_SETTINGS);
                // A blank response leaves the previously stored status as it was.
                if (String.IsNullOrWhiteSpace(result))
                    return;
                var settings = JsonConvert.DeserializeObject<NewRelicSettingsModel>(result);
                // Only a parsed, non-null settings object overwrites the stored flag.
                if (settings != null)
                    App.Settings.SetNewRelicStatus(settings.IsNewRelicEnabled);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.HOME_PAGEMODEL + NewRelicConstant.DOT + nameof(GetNewRelicStatus));
            }
        }

        /// <summary>
        /// Returns a message to show when read-storage access stays denied after asking. It returns
        /// null when access is granted, already or after the request, and also when the check
        /// throws.
        /// </summary>
        public async Task<string> storagePermissionCheck()
        {
            try
            {
                // Asks the user only when the permission is not already granted, so repeat calls
                // after a grant do not prompt again.
                if (await Permissions.CheckStatusAsync<Permissions.StorageRead>() != PermissionStatus.Granted)
                {
                    if (await Permissions.RequestAsync<Permissions.StorageRead>() != PermissionStatus.Granted)
                    {
                        return AppResources.StoragePermissionForAttachments;
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.HOME_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.STORAGE_PERMISSION_CHECK);
            }
            // Null means there is nothing to tell the user, including the error path, which only
            // logs.
            return null;
        }
    }
}
