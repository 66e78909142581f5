/*
 * Drives a coach's attendance setup screen: it shows the team and sport, loads tracker settings
 * such as duration tracking, parent notes and default minutes, and builds numbered entries for the
 * chosen date. It then asks the API which attendance level type applies to the selected entry.
 * Assigning Date requests the entry count, which fills EntriesList and selects its first item;
 * selecting an entry in turn requests the level type. These calls start from the constructor and
 * from setters without being awaited, so their results land later through onPropChange.
 * TakeAttendanceCommand checks the choices, copies them into the shared AttendanceRequestInfo and
 * pushes the take-attendance page with it.
 */
using Acr.UserDialogs;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using System.Collections.ObjectModel;


namespace RalriVio.PageModels.Coach;

public class AttendanceOverviewPageModel : BasePageModel
{
    /// <summary>
    /// The request object passed on to the next page; TakeAttendanceCommand writes the chosen date,
    /// type, entry, duration and entries into it before navigating.
    /// </summary>
    private AttendanceRequestInfo _info;
    private bool _showSubTitle;
    private string _teamName;
    private string _sportDisplay;
    private ObservableCollection<AttendanceType> _eventTypesList;
    private AttendanceType _selectedEventType;
    private ObservableCollection<IDValuePair> _entriesList;
    private IDValuePair _selectedEntry;
    private bool _notifyParents;
    private bool _trackDuration;
    private bool _showHistoryText;
    private bool _showHistoryList;
    /// <summary>
    /// The colour of the take-attendance button, which stands in for its enabled state: grey until
    /// an entry is selected.
    /// </summary>
    private Color _takeAttendanceEnable;
    private Command _takeAttendanceCommand;
    private DateTime _date;
    private string _duration;
    private string _durationInfo;
    private string _durationPlaceHolder;
    private Color _durationEnable;
    public AttendanceOverviewPageModel(AttendanceRequestInfo request) : base(true)
    {

        IsNotRootPage = true;
        ShowLogo = true;
        ShowTitle = false;
        Info = request;

        // A missing team, or one with ID -1, hides the team and sport subtitle.
        if (Info.Team is null || Info.Team.ID == -1)
        {
            ShowSubTitle = false;
        }
        else
        {
            this.ShowSubTitle = true;
            this.TeamName = _info.Team.Value;
            this.SportDisplay = _info.Sport.Value;
        }
        // This call is not awaited, so the settings can arrive after the entry requests started by
        // the Date assignment below.
        GetAttendanceTrackerSettings();
        EventTypesList = new ObservableCollection<AttendanceType>()
        {
            AttendanceType.Pre,
            AttendanceType.Regular,
            AttendanceType.Post,
        };
        // Assigning through the property runs the Date setter, which starts loading the entry
        // count for now.
        Date = DateTime.Now;
        TakeAttendanceEnable = (Color)Application.Current.Resources["GreyColor"];
    }
    public override async void OnAppearing(params object[] o)
    {
        base.OnAppearing(o);
        ShowRatePopup();
    }
    public AttendanceRequestInfo Info
    {
        get => _info;
        set
        {
            _info = value;
            onPropChange();
        }
    }
    public bool ShowSubTitle
    {
        get => _showSubTitle;
        set
        {
            _showSubTitle = value;
            onPropChange();
        }
    }
    public string TeamName
    {
        get => _teamName;
        set
        {
            _teamName = value;
            onPropChange();
        }
    }
    public string SportDisplay
    {
        get => _sportDisplay;
        set
        {
            _sportDisplay = value;
            onPropChange();
        }
    }
    public ObservableCollection<AttendanceType> EventTypesList
    {
        get => _eventTypesList;
        set
        {
            _eventTypesList = value;
            onPropChange();
        }
    }
    public AttendanceType SelectedEventType
    {
        get => _selectedEventType;
        set
        {
            _selectedEventType = value;
            onPropChange();
        }
    }
    public ObservableCollection<IDValuePair> EntriesList
    {
        get => _entriesList;
        set
        {
            _entriesList = value;
            onPropChange();
        }
    }
    public IDValuePair SelectedEntry
    {
        get => _selectedEntry;
        set
        {
            // Setting the same entry again skips both the recolouring and the level-type request.
            if (_selectedEntry == value)
            {
                return;
            }
            _selectedEntry = value;
            // The button turns green unless duration tracking is on and Duration is blank; a
            // single space counts as blank here.
            TakeAttendanceEnable = TrackDuration ? string.IsNullOrWhiteSpace(Duration) ? (Color)Application.Current.Resources["GreyColor"] : (Color)Application.Current.Resources["GreenColor"] : (Color)Application.Current.Resources["GreenColor"];
            onPropChange();
            // A null selection only updates the colour, because GetAttendanceLevelType reads
            // SelectedEntry.ID.
            if (value is null)
            {
                return;
            }
            GetAttendanceLevelType();
        }
    }
    public bool NotifyParents
    {
        get => _notifyParents;
        set
        {
            _notifyParents = value;
            onPropChange();
        }
    }
    public bool TrackDuration
    {
        get => _trackDuration;
        set
        {
            _trackDuration = value;
            // Turning tracking off greys the field, clears its placeholder and sets Duration to a
            // single space. Turning it on restores the default minutes held in DurationInfo.
            DurationEnable = !value ? (Color)Application.Current.Resources["GreyColor"] : (Color)Application.Current.Resources["OffWhiteColor"];
            DurationPlaceHolder = !value ? string.Empty : "N/A";
            Duration = !value ? " " : DurationInfo;
            onPropChange();
        }
    }
    public bool ShowHistoryText
    {
        get => _showHistoryText;
        set
        {
            _showHistoryText = value;
            onPropChange();
        }
    }
    public bool ShowHistoryList
    {
        get => _showHistoryList;
        set
        {
            _showHistoryList = value;
            onPropChange();
        }
    }
    public Color TakeAttendanceEnable
    {
        get => _takeAttendanceEnable;
        set
        {
            _takeAttendanceEnable = value;
            onPropChange();
        }
    }
    public Command TakeAttendanceCommand
    {
        // The command is created on first read and then reused.
        get => _takeAttendanceCommand ?? (_takeAttendanceCommand = new Command(async () =>
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                // IDs built by GetAttendanceLevelRepeatMaxEntry start at 1, so 0 means no real
                // entry was chosen.
                if (SelectedEntry.ID == 0)
                {
                    await App.SimpleAlert(AppResources.PleaseSelectEntry);
                    return;
                }
                // IsNullOrEmpty does not treat the single space set by the TrackDuration setter as
                // empty, but that value only appears while tracking is off.
                if (TrackDuration && string.IsNullOrEmpty(Duration))
                {
                    await App.SimpleAlert(AppResources.PleaseSelectDuration);
                    return;
                }
                Info.AttendanceDate = Date;
                Info.AttendanceLevelType = SelectedEventType;
                Info.AttendanceLevelRepeatEntry = SelectedEntry;
                Info.Duration = Duration;
                Info.EntriesList = EntriesList;
                // The page model receives the filled Info and true as its arguments.
                var page = App.ViewFactory.CreatePageWithGrid(Enums.AppMode.Coach, ".Coach.TakeAttendancePageModel", ".Coach.TakeAttendancePage", true, new object[] { Info, true });
                await Push(page);
            }
            catch (Exception ex)
            {
                // Any exception, including one from a null SelectedEntry, is logged instead of
                // being shown.
                App.GlobalLog(ex, NewRelicConstant.ATTENDANCE_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.TAKE_ATTENDANCE_COMMAND);
            }
        }));
    }
    public DateTime Date
    {
        get => _date;
        set
        {
            // A future date is replaced with the current time; the alert is not awaited, so the
            // setter continues at once.
            if (value > DateTime.Now)
            {
                UserDialogs.Instance.AlertAsync(AppResources.CanNotChooseFutureDate);
                value = DateTime.Now;
            }
            _date = value;
            // Each date change rebuilds the entry list for that date without waiting for the
            // result.
            GetAttendanceLevelRepeatMaxEntry();
            onPropChange();
        }
    }
    public string Duration
    {
        get => _duration;
        set
        {
            _duration = value;
            onPropChange();
        }
    }
    public string DurationInfo
    {
        get => _durationInfo;
        set
        {
            _durationInfo = value;
            onPropChange();
        }
    }
    public string DurationPlaceHolder
    {
        get => _durationPlaceHolder;
        set
        {
            _durationPlaceHolder = value;
            onPropChange();
        }
    }
    public Color DurationEnable
    {
        get => _durationEnable;
        set
        {
            _durationEnable = value;
            onPropChange();
        }
    }
    private async Task GetAttendanceTrackerSettings()
    {
        try
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }
            AttendanceTrackerSettingsResponse result = await CoachApiCall.UserApiCallCoach.Get().GetAttendanceTrackerSettings(_info);
            if (result is not null)
            {
                TrackDuration = result.IsTrackMinutes == 1;
                NotifyParents = result.IsNoteToParent == 1;
                DurationInfo = CommonHelper.ConvertToString(result.DefaultMinutes);
                Duration = TrackDuration ? CommonHelper.ConvertToString(result.DefaultMinutes) : string.Empty;
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.ATTENDANCE_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ATTENDANCE_TRACKER_SETTINGS);
        }
    }
    public async Task GetAttendanceLevelRepeatMaxEntry()
    {
        try
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }
            dynamic result = await CoachApiCall.UserApiCallCoach.Get().GetAttendanceLevelRepeatMaxEntry(_info, Date);
            if (result != null)
            {
                // The API returns a count N, and the loop builds entries 1 to N+1. For example, N
                // = 2 gives Entry 1, Entry 2 and Entry 3; N = 0 gives only Entry 1.
                int numberOfEntries = CommonHelper.ConvertToInteger(result);
                ObservableCollection<IDValuePair> list = new ObservableCollection<IDValuePair>();
                for (int i = 1; i < numberOfEntries + 2; i++)
                {
                    list.Add(new IDValuePair()
                    {
                        ID = i,
                        Value = AppResources.Entry + " " + CommonHelper.ConvertToString(i)
                    });
                }
                EntriesList = list;
                // Selecting the first entry also runs the SelectedEntry setter, which starts its
                // own level-type request, before the awaited request below.
                SelectedEntry = EntriesList.First();
                await GetAttendanceLevelType();
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.ATTENDANCE_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ATTENDANCE_TRACKER_SETTINGS);
        }
    }
    public async Task GetAttendanceLevelType()
    {
        try
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }
            // The level type depends on the team request, the date and the selected entry's ID.
            dynamic result = await CoachApiCall.UserApiCallCoach.Get().GetAttendanceLevelType(_info, Date, SelectedEntry.ID);
            if (result != null)
            {
                var tempEvent = CommonHelper.ConvertToInteger(result);
                // The returned integer is cast directly to AttendanceType, which updates the
                // selected event type.
                SelectedEventType = (AttendanceType)tempEvent;
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.ATTENDANCE_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ATTENDANCE_LEVEL_TYPE);
        }
    }
}
