/*
 * Backs a page where a coach records attendance for one date and one entry of a request. The
 * constructor seeds the request, its entries and its date, then picks the entry whose ID matches
 * the request's current entry; changing the date or the entry reloads the roster through
 * GetStudents. GetStudents fetches the athletes and, for each one, either locks the row to its
 * stored status or opens it for input, which also sets CanEdit, ShowEdit and the save button
 * color. EditCmd unlocks a stored roster, ResetCmd clears the marks, and SaveCmd checks every
 * athlete has a mark, sends the list, refreshes an AttendanceOverviewPage on the stack and goes
 * back.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Acr.UserDialogs;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.PageModels.Shared;
using RalriVio.Models;

namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// TakeAttendancePageModel page.
    /// </summary>
    public class TakeAttendancePageModel : BasePageModel
    {
        /// <summary>
        /// Request shared with the API calls; the date setter writes into it, so it must be set
        /// before the date.
        /// </summary>
        AttendanceRequestInfo _info;
        /// <summary>
        /// CanEdit gates ResetCmd and SaveCmd; ShowEdit is turned on when a stored roster is shown
        /// locked.
        /// </summary>
        bool _canEdit, _showEdit;
        DateTime _attendaceDate;
        bool _allPresent;
        /// <summary>
        /// Save button color, switched between the green and the gray values from AppColors.
        /// </summary>
        Color _saveEnable;
        ObservableCollection<IDValuePair> _entriesList;
        IDValuePair _selectedEntry;
        /// <summary>
        /// Roster for the chosen date and entry, replaced on each GetStudents call.
        /// </summary>
        ObservableCollection<StudentAttendanceInfo> _AthleteList;
        Command _editCmd,_resetCmd,_saveCmd;

        /// <summary>
        /// binds dataat page.
        /// </summary>
        public TakeAttendancePageModel(AttendanceRequestInfo request,bool canEdit) : base(true)
        {
            // Order matters here: Info must exist before AttendaceDate, because that setter writes
            // into it. EntriesList must exist before SelectedEntry is set, and setting
            // SelectedEntry last is what triggers the roster load.
            IsNotRootPage = true;
            ShowLogo = true;
            ShowTitle = false;
            Info = request;
            EntriesList = Info.EntriesList;
            // SelectedEntry is still null at this point, so this assignment only stores the date
            // and does not load students.
            AttendaceDate = Info.AttendanceDate;
            // First throws if no entry in the list has the ID of the request's
            // AttendanceLevelRepeatEntry, so the request must carry a matching entry.
            SelectedEntry = EntriesList.Where(x => x.ID == Info.AttendanceLevelRepeatEntry.ID).First();
        }

        /// <summary>
        /// Gets or sets the info.
        /// </summary>
        /// <value>The info.</value>
        public AttendanceRequestInfo Info
        {
            get { return _info; }
            set
            {
                _info = value;
                onPropChange("Info");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can edit.
        /// </summary>
        /// <value><c>true</c> if this instance can edit; otherwise, <c>false</c>.</value>
        public bool CanEdit
        {
            get
            {
                return _canEdit;
            }
            set
            {

                _canEdit = value;
                onPropChange("CanEdit");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the edit button is shown.
        /// </summary>
        /// <value><c>true</c> if the edit button is shown; otherwise, <c>false</c>.</value>
        public bool ShowEdit
        {
            get
            {
                return _showEdit;
            }
            set
            {

                _showEdit = value;
                onPropChange("ShowEdit");
            }
        }

        /// <summary>
        /// Gets or sets the attendace date.
        /// </summary>
        /// <value>The attendace date.</value>
        public DateTime AttendaceDate
        {
            get { return _attendaceDate; }
            set
            {
                _attendaceDate = value;
                // A future date is replaced by the current time. The alert is shown without
                // waiting for it. For example, picking tomorrow at 14:00 stores now, and Info
                // keeps only today's date part.
                if (value > DateTime.Now)
                {
                    UserDialogs.Instance.AlertAsync(AppResources.CanNotChooseFutureDate);
                    value = DateTime.Now;
                    _attendaceDate = value;
                }

                // Only the date part goes to the request, so the time of day never reaches the API
                // call.
                Info.AttendanceDate = value.Date;
                // No reload until an entry is chosen, because GetStudents reads SelectedEntry.ID.
                if (SelectedEntry != null)
                {
                    GetStudents(Info);
                }
                onPropChange("AttendaceDate");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether all persent.
        /// </summary>
        /// <value><c>true</c> if all persent; otherwise, <c>false</c>.</value>
        public bool AllPresent
        {
            get { return _allPresent; }
            set
            {
                _allPresent = value;
                // Marks or clears Present on every athlete at once. With no roster loaded, only
                // the flag itself changes.
                if (AthleteList != null && AthleteList.Any())
                {
                    if (value)
                    {
                        foreach (var item in AthleteList)
                        {
                            item.PersentSelected = true;
                        }
                    }
                    else
                    {
                        foreach (var item in AthleteList)
                        {
                            item.PersentSelected = false;
                        }
                    }
                }
                onPropChange("AllPersent");
            }
        }

        /// <summary>
        /// Gets or sets the save enable.
        /// </summary>
        /// <value>The save enable.</value>
        public Color SaveEnable
        {
            get { return _saveEnable; }
            set
            {
                _saveEnable = value;
                onPropChange("SaveEnable");
            }
        }


        /// <summary>
        /// Gets or sets the entries list.
        /// </summary>
        /// <value>The entries list.</value>
        public ObservableCollection<IDValuePair> EntriesList
        {
            get
            {
                return _entriesList;
            }
            set
            {
                _entriesList = value;
                onPropChange("EntriesList");
            }
        }

        /// <summary>
        /// Gets or sets the selected entry.
        /// </summary>
        /// <value>The selected entry.</value>
        public IDValuePair SelectedEntry
        {
            get => _selectedEntry;
            set
            {

                _selectedEntry = value;
                // Skips loading while the date still converts to the same string as DateTime's
                // default value, meaning no real date has been set yet. In the constructor the
                // date is already set by the time this runs, so setting the entry loads the
                // roster.
                if (!CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(AttendaceDate.Date), "01/01/0001"))
                {
                    if (value != null)
                    {
                        GetStudents(Info);
                    }

                }

                onPropChange("SelectedEntry");
            }
        }

        /// <summary>
        /// Gets or sets the athlete list.
        /// </summary>
        /// <value>The athlete list.</value>
        public ObservableCollection<StudentAttendanceInfo> AthleteList
        {
            get
            {
                return _AthleteList;
            }
            set
            {
                _AthleteList = value;
                // Turns the save color green as soon as any athlete has any of the three marks. If
                // no athlete has a mark, SaveEnable keeps whatever value it had before.
                if (value != null && value.Count != 0)
                {
                    foreach (var item in value)
                    {
                        if (item.PersentSelected)
                        {
                            SaveEnable = AppColors.SAVE_BUTTON_GREEN_COLOR;
                            break;
                        }
                        else if (item.ExcusedSelected)
                        {
                            SaveEnable = AppColors.SAVE_BUTTON_GREEN_COLOR;
                            break;
                        }
                        else if (item.UnexcusedSelected)
                        {
                            SaveEnable = AppColors.SAVE_BUTTON_GREEN_COLOR;
                            break;
                        }
                    }
                }
                onPropChange("AthleteList");
            }
        }

        /// <summary>
        /// Fetches the roster for the request and the selected entry, then sets each row's state.
        /// It catches its own exceptions, logs them and hides the loading indicator on both paths.
        /// </summary>
        private async Task GetStudents(AttendanceRequestInfo info)
        {
            try
            {
                var internet = await IsInternetAvailableAsync();
                // With no connection it returns before ShowLoading, so there is no indicator to
                // hide.
                if (!internet)
                {
                    return;
                }
                ShowLoading();
                // Assigning through the property runs its setter, which may turn the save color
                // green before the loop below overrides it.
                AthleteList = await UserApiCallCoach.Get().GetStudentsForAttendanceTracker(info, SelectedEntry.ID);
                if (AthleteList != null)
                {
                    if (AthleteList.Count != 0)
                    {
                        foreach (var item in AthleteList)
                        {

                            // A non-empty stored status means attendance was already taken for
                            // this date, so the row is shown locked with that status. CanEdit,
                            // ShowEdit and SaveEnable are page-wide but are set per row, so the
                            // last row wins. For example, if the first row has "P" and the last
                            // row is empty, the page ends up editable and green.
                            if (!string.IsNullOrEmpty(item.AttendanceStatusForDate))
                            {
                                CanEdit = false;
                                ShowEdit = true;
                                SaveEnable = AppColors.DISABLE_GRAY_COLOR;
                                item.CheckboxColor = AppColors.DISABLE_GRAY_COLOR;
                                // Each flag is set true and then false, so all three end cleared
                                // before the stored code picks one.
                                item.UnexcusedSelected = item.PersentSelected = item.ExcusedSelected = true;
                                item.UnexcusedSelected = item.ExcusedSelected = item.PersentSelected = false;
                                // The trimmed code "P", "E" or "U" selects Present, Excused or
                                // Unexcused. Any other code leaves all three unmarked.
                                switch (CommonHelper.ConvertToTrimString(item.AttendanceStatusForDate))
                                {
                                    case "P":
                                        item.PersentSelected = true;
                                        break;
                                    case "E":
                                        item.ExcusedSelected = true;
                                        break;
                                    case "U":
                                        item.UnexcusedSelected = true;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                // A row with no stored status opens for input with all three marks
                                // cleared.
                                SaveEnable = AppColors.SAVE_BUTTON_GREEN_COLOR;
                                CanEdit = true;
                                item.IsEnable = true;
                                ShowEdit = false;
                                item.CheckboxColor = AppColors.SAVE_BUTTON_GREEN_COLOR;
                                item.UnexcusedSelected = item.PersentSelected = item.ExcusedSelected = true;
                                item.UnexcusedSelected = item.ExcusedSelected = item.PersentSelected = false;
                            }
                            // The notification status, passed through ConvertStringToLower,
                            // chooses a row icon. Unknown values leave Image as it was.
                            switch (CommonHelper.ConvertStringToLower(item.AttendanceNotificationStatus))
                            {
                                case "mobile":
                                    item.Image = "phone_icon.png";
                                    break;
                                case "email":
                                    item.Image = "message_icon.png";
                                    break;
                                case "no_notification":
                                    item.Image = "no_notification_icon.png";
                                    break;
                                case "computer":
                                    item.Image = "desktop_icon.png";
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // An empty roster leaves nothing to save, so the save button turns gray
                        // and editing is off. A null result changes neither.
                        SaveEnable = AppColors.DISABLE_GRAY_COLOR;
                        CanEdit = false;
                    }
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.TAKE_ATTENDANCE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_STUDENTS);
                HideLoading();
            }
        }

        /// <summary>
        /// Gets the edit cmd.
        /// </summary>
        /// <value>The edit cmd.</value>
        public Command EditCmd
        {
            get
            {
                return _editCmd ??
                    (_editCmd = new Command(() => {
                        try
                        {
                            // Unlocks a stored roster on the main thread. Each row is re-enabled
                            // and its selection is restored from the stored code. ShowEdit is not
                            // changed here.
                            MainThread.InvokeOnMainThreadAsync(() =>
                            {
                                foreach (var item in AthleteList)
                                {
                                    item.IsEnable = true;
                                    item.CheckboxColor = AppColors.SAVE_BUTTON_GREEN_COLOR;
                                    item.UnexcusedSelected = item.PersentSelected = item.ExcusedSelected = true;
                                    // As in GetStudents, all three marks are cleared first so that
                                    // only the stored code's mark remains set.
                                    item.UnexcusedSelected = item.ExcusedSelected = item.PersentSelected = false;
                                    switch (CommonHelper.ConvertToTrimString(item.AttendanceStatusForDate))
                                    {
                                        case "P":
                                            item.PersentSelected = true;
                                            break;
                                        case "E":
                                            item.ExcusedSelected = true;
                                            break;
                                        case "U":
                                            item.UnexcusedSelected = true;
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                SaveEnable = AppColors.SAVE_BUTTON_GREEN_COLOR;
                                CanEdit = true;
                            });
                        }
                        catch (Exception ex)
                        {
                            App.GlobalLog(ex, NewRelicConstant.TAKE_ATTENDANCE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EDIT_CMD);
                        }
                    }));
            }
        }

        /// <summary>
        /// Gets the reset cmd.
        /// </summary>
        /// <value>The reset cmd.</value>
        public Command ResetCmd
        {
            get
            {
                return _resetCmd ??
                    (_resetCmd = new Command(async () => {
                        try
                        {
                            // Clears every mark, but only while editing is allowed. Nothing is
                            // sent to the server.
                            if (CanEdit)
                            {
                                if (AthleteList.Count != 0)
                                {
                                    foreach (var item in AthleteList)
                                    {
                                        item.PersentSelected = false;
                                        item.UnexcusedSelected = false;
                                        item.ExcusedSelected = false;
                                    }
                                    
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            App.GlobalLog(ex, NewRelicConstant.TAKE_ATTENDANCE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.RESET_CMD);
                        }
                    }));
            }
        }

        /// <summary>
        /// Gets the save cmd.
        /// </summary>
        /// <value>The save cmd.</value>
        public Command SaveCmd
        {
            get
            {
                return _saveCmd ??
                    (_saveCmd = new Command(async () => {
                        try
                        {
                            // Checks run in this order: connection, edit permission, and then a
                            // mark on every athlete. Any failure returns before the loading
                            // indicator is shown.
                            var internet = await IsInternetAvailableAsync();
                            if (!internet)
                            {
                                return;
                            }
                            if (!CanEdit)
                            {
                                return;
                            }
                            else
                            {
                                foreach (var item in AthleteList)
                                {
                                    // A single athlete with none of the three marks blocks the
                                    // whole save and shows an alert.
                                    if (!item.ExcusedSelected &&
                                        !item.PersentSelected &&
                                        !item.UnexcusedSelected)
                                    {
                                        await UserDialogs.Instance.AlertAsync(AppResources.EnterAttendanceForAllStudentsBeforeSaving);
                                        return;
                                    }
                                }
                            }
                            ShowLoading();
                            var modifyAttendanceResult = await UserApiCallCoach.Get().ModifyAttendance(AthleteList, Info);
                            // The API result is converted to a string and compared with "true";
                            // any other value is treated as a failed save.
                            if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(modifyAttendanceResult), ("true")))
                            {
                                await UserDialogs.Instance.AlertAsync(AppResources.DataSaved);

                                // Looks for an AttendanceOverviewPage on the navigation stack by
                                // type name. If found, its model is refreshed before going back,
                                // so that page shows the new entry.
                                Page currentPage = Application.Current.MainPage.Navigation.NavigationStack.Where(p =>
                                    CommonHelper.AreStringsEqual(p.GetType().Name, "AttendanceOverviewPage")).FirstOrDefault();
                                if (currentPage != null)
                                {
                                    // This cast assumes the overview page's BindingContext is an
                                    // AttendanceOverviewPageModel.
                                    var model = (AttendanceOverviewPageModel)currentPage.BindingContext;
                                    await model.GetAttendanceLevelRepeatMaxEntry();
                                }

                                // Sets the flag for the app rating popup only after a successful
                                // save, and then pops this page.
                                App.Settings.SetAppRatePopupShow(true);
                                await Navigation.PopAsync();
                            }
                            else
                            {
                                await UserDialogs.Instance.AlertAsync(AppResources.DataSaveError);
                            }
                            // Runs after both the success and the error alert. Exceptions skip it,
                            // which is why the catch hides the indicator itself.
                            HideLoading();
                        }
                        catch (Exception ex)
                        {
                            HideLoading();
                            App.GlobalLog(ex, NewRelicConstant.TAKE_ATTENDANCE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_CMD);
                        }
                    }));
            }
        }
    }
}
