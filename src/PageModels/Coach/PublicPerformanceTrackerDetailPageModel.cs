/*
 * Shows and edits performance-tracker results for a team's athletes over a date range inside a
 * season that runs from July to June. The constructor reads the search info, sets the header text
 * and the date-picker state, then starts a fetch. In add-new mode the fetch covers only today;
 * otherwise it covers the whole season. Each fetch stores the API's athletes in a dictionary keyed
 * by ID and turns it into display rows, and the save command sends those rows, the dictionary and
 * EntryDate back through the API. Fetches read StartDate and EndDate when they are called, so
 * those dates must be set before any fetch starts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Linq;

using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Maui.Controls;
using Acr.UserDialogs;

using RalriVio.CoachApiCall;
using RalriVio.Controls;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;

using LorvaRel.Objects;
using Microsoft.Maui.Graphics;

namespace RalriVio.PageModels.Coach
{
    public class PublicPerformanceTrackerDetailPageModel : BasePageModel
    {
        /// <summary>
        /// These constants build the season window used by ResetFilter. A season Year Y runs from 1
        /// July Y to 30 June Y+1, so Year 2023 gives 2023-07-01 to 2024-06-30.
        /// </summary>
        const int MONTH_JULY = 7;
        const int MONTH_JUNE = 6;
        const int DAY_FIRST = 1;
        const int DAY_THIRTY = 30;
        const int ADDING_ONE_YEAR = 1;

        /// <summary>
        /// Search info from the first fetch that gets past the internet check. It is only set while
        /// it is null, so later fetches with other arguments never replace it. Apply and Reset
        /// prefer it over pptSearchInfo.
        /// </summary>
        PublicPerformanceTrackerSearchInfo _pptsi;

        #region Properties
        string _Header2ndColumn;
        bool _DatePickerEnabled;
        bool _isDatePickerVisible;
        Color _DatePickerBGC;
        string _TrackedItemLabel;
        /// <summary>
        /// Starts as an empty instance and is replaced by the constructor argument when one is
        /// given. The row builder and the save command read AthleticSelected and other values from
        /// this object, not from the argument passed to a fetch.
        /// </summary>
        PublicPerformanceTrackerSearchInfo pptSearchInfo = new PublicPerformanceTrackerSearchInfo();

        /// <summary>
        /// Title of the second list column: Result when team athletic tracking is selected, Value
        /// otherwise. It is set in the constructor.
        /// </summary>
        public string Header2ndColumn
        {
            get => _Header2ndColumn;
            set
            {
                _Header2ndColumn = value;

                onPropChange("Header2ndColumn");
            }
        }

        public bool DatePickerEnabled
        {
            get => _DatePickerEnabled;
            set
            {
                _DatePickerEnabled = value;

                onPropChange("DatePickerEnabled");
            }
        }

        public bool IsDatePickerVisible { get => _isDatePickerVisible;
                                        set { _isDatePickerVisible = value;
                                              onPropChange("IsDatePickerVisible");
                                        }
                                      }


        public Color DatePickerBGC
        {
            get => _DatePickerBGC;
            set
            {
                _DatePickerBGC = value;

                onPropChange("DatePickerBGC");
            }
        }

        public string TrackedItemLabel
        {
            get => _TrackedItemLabel;
            set
            {
                _TrackedItemLabel = value;

                onPropChange("TrackedItemLabel");
            }
        }

        PerformanceTrackerItemDisplayRow _SelectedRow;
        public PerformanceTrackerItemDisplayRow SelectedRow { get => _SelectedRow; set { _SelectedRow = value; onPropChange("SelectedRow"); } }

        Command _TapCommand;
        /// <summary>
        /// Created lazily and then reused. It ignores its parameter and only clears SelectedRow,
        /// which drops any highlighted row.
        /// </summary>
        public Command TapCommand => _TapCommand ?? (_TapCommand = new Command((e) =>
        {
            SelectedRow = null;
        }));

       
        #endregion

        #region New Design Properties and logic
        /// <summary>
        /// Latest athletes from the API, keyed by athlete ID. It is rebuilt on each successful
        /// fetch and passed unchanged to the save call together with the display rows.
        /// </summary>
        Dictionary<int, PerformanceTrackerListItemMobile> _PerfTrackerRawList;
        /// <summary>
        /// Flat list bound to the view. Header rows and entry rows share one type and are told
        /// apart by IsHeader.
        /// </summary>
        ObservableCollection<PerformanceTrackerItemDisplayRow> _PerformanceTrackerListItemSource;
        DateTime _EntryDate, _StartDate, _EndDate, _MinDate, _MaxDate;

        public Dictionary<int, PerformanceTrackerListItemMobile> PerfTrackerRawList
        {
            get { return _PerfTrackerRawList; }
            set {
                _PerfTrackerRawList = value; onPropChange("PerfTrackerRawList");
            }
        }

        public ObservableCollection<PerformanceTrackerItemDisplayRow> PerformanceTrackerListItemSource {
            get { return _PerformanceTrackerListItemSource; }
            set {
                _PerformanceTrackerListItemSource = value; onPropChange("PerformanceTrackerListItemSource");
            }
        }


        public DateTime EntryDate {
            get { return _EntryDate; }
            // Unlike the other date setters, this one raises no change notification when the value
            // is unchanged.
            set
            {
                if (_EntryDate == value)
                    return;

                _EntryDate = value;
                onPropChange("EntryDate");
            }
        }

        public DateTime StartDate {
            get { return _StartDate; }
            set
            {
                _StartDate = value;
                onPropChange("StartDate");
            }
        }

        public DateTime EndDate {
            get { return _EndDate; }
            set
            {
                _EndDate = value;
                onPropChange("EndDate");
            }
        }

        public DateTime MinDate {
            get { return _MinDate; }
            set
            {
                _MinDate = value;
                onPropChange("MinDate");
            }
        }

        public DateTime MaxDate {
            get { return _MaxDate; }
            set
            {
                _MaxDate = value;
                onPropChange("MaxDate");
            }
        }



        /// <summary>
        /// Same flow as getPerfTrackerRawListByDate, but it asks the API by team, year, tracked
        /// item and athletic flag with no date range, and it shows only the activity indicator, not
        /// the loading dialog.
        /// </summary>
        async Task getPerfTrackerRawList(PublicPerformanceTrackerSearchInfo pptsi)
        {
            // With no internet the method returns at once, so the list, the raw dictionary and
            // _pptsi all stay as they were.
            if (!await IsInternetAvailableAsync())
                return;

            ShowActivity = true;
            try
            {
                if (_pptsi == null)
                    _pptsi = pptsi;

                List<PerformanceTrackerListItemMobile> ptl = 
                    await UserApiCallCoach.Get().GetAthletePerformanceTrackedList(pptsi.TeamID, pptsi.Year,
                                                                        pptsi.TrackedItemID,
                                                                        pptsi.AthleticSelected ? "true" : "false");

                if (ptl != null)
                {
                    Dictionary<int, PerformanceTrackerListItemMobile> rawList = new Dictionary<int, PerformanceTrackerListItemMobile>();

                    int count = 0;
                    // Each athlete is copied into a new object whose BGColor alternates by
                    // position: count 0 gets the grey even-row colour, count 1 the view
                    // background, and so on. A repeated ID makes Dictionary.Add throw; the catch
                    // then logs the error and leaves the list unchanged.
                    foreach (PerformanceTrackerListItemMobile ptlm in ptl)
                    {
                        rawList.Add(ptlm.ID, new PerformanceTrackerListItemMobile()
                        {
                            ID = ptlm.ID,
                            SID = ptlm.SID,
                            FullName = ptlm.FullName,
                            NewEntryValue = ptlm.NewEntryValue,
                            TrackerEntryList = ptlm.TrackerEntryList,
                            BGColor = count % 2 == 0 ? AppColors.LIST_BG_EVEN_ROW_GREY_COLOR : AppColors.VIEW_BG_COLOR
                        });
                        count++;
                    }
                    PerfTrackerRawList = rawList;
                }
       
                // This runs even when the API returned null. In that case the display rows are
                // rebuilt from the previous PerfTrackerRawList.
                if (pptsi.AddNewSelected)
                {
                    PerformanceTrackerListItemSource = buildPerformanceTrackerListHistoryItemSource(PerfTrackerRawList,true);
                }
                else
                    PerformanceTrackerListItemSource = buildPerformanceTrackerListHistoryItemSource(PerfTrackerRawList, false);

            }
            catch (Exception ex)
            {
                ShowActivity = false;
                App.GlobalLog(ex, NewRelicConstant.PRACTICE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_PERF_TRACKER_RAW_LIST);
            }

            ShowActivity = false;
        }


        /// <summary>
        /// Fetches results between StartDate and EndDate, each sent as yyyy-MM-dd. Whatever else
        /// differs, the API call, the dictionary copy and the row rebuild follow
        /// getPerfTrackerRawList. Every caller in this class starts it without awaiting it.
        /// </summary>
        async Task getPerfTrackerRawListByDate(PublicPerformanceTrackerSearchInfo pptsi)
        {
			if (!await IsInternetAvailableAsync())
				return;

			// Both the loading dialog and the activity flag are turned off again on the catch path
			// and after the try block, so a failed call does not leave them showing.
			ShowLoading();
            ShowActivity = true;

            try
            {
                if (_pptsi == null)
                    _pptsi = pptsi;

                List<PerformanceTrackerListItemMobile> ptl = await UserApiCallCoach.Get().GetAthlete_PerformanceTrackerListByDate(pptsi.TeamID, pptsi.Year,
                                                                        pptsi.TrackedItemID,
                                                                    pptsi.AthleticSelected ? "true" : "false",
                                                                    StartDate.ToString("yyyy-MM-dd"),
                                                                    EndDate.ToString("yyyy-MM-dd"));

                if (ptl != null)
                {
                    Dictionary<int, PerformanceTrackerListItemMobile> rawList = new Dictionary<int, PerformanceTrackerListItemMobile>();

                    int count = 0;
                    foreach (PerformanceTrackerListItemMobile ptlm in ptl)
                    {
                        rawList.Add(ptlm.ID, new PerformanceTrackerListItemMobile()
                        {
                            ID = ptlm.ID,
                            SID = ptlm.SID,
                            FullName = ptlm.FullName,
                            NewEntryValue = ptlm.NewEntryValue,
                            TrackerEntryList = ptlm.TrackerEntryList,
                            BGColor = count % 2 == 0 ? AppColors.LIST_BG_EVEN_ROW_GREY_COLOR : AppColors.VIEW_BG_COLOR
                        });
                        count++;
                    }
                    PerfTrackerRawList = rawList;
                }
                    

                if (pptsi.AddNewSelected)
                {
                    PerformanceTrackerListItemSource = buildPerformanceTrackerListHistoryItemSource(PerfTrackerRawList, true);
                }
                else
                    PerformanceTrackerListItemSource = buildPerformanceTrackerListHistoryItemSource(PerfTrackerRawList, false);
            }
            catch (Exception ex)
            {
                ShowActivity = false;
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.PRACTICE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_PERF_TRACKER_RAW_LIST);
            }

            ShowActivity = false;
            HideLoading();
        }

        /// <summary>
        /// Turns the raw dictionary into display rows. Without addNew, team athletic mode adds one
        /// bold header per athlete followed by one row per entry, while individual mode adds one
        /// editable row per athlete built from its first entry. With addNew, the method adds one
        /// bold editable row per athlete, pre-filled with a value. Any exception is logged and an
        /// empty collection is returned.
        /// </summary>
        ObservableCollection<PerformanceTrackerItemDisplayRow> buildPerformanceTrackerListHistoryItemSource(
                                                Dictionary<int, PerformanceTrackerListItemMobile> rawSource, 
                                                bool addNew)
        {
            try
            {
                ObservableCollection<PerformanceTrackerItemDisplayRow> pertfItemDisplayRowList = new ObservableCollection<PerformanceTrackerItemDisplayRow>();

                if (!addNew)
                {
                    // The mode comes from pptSearchInfo, which the constructor set, not from the
                    // info passed to the fetch.
                    if (pptSearchInfo.AthleticSelected) // team athletic
                    {
                        foreach (var kvp in rawSource)
                        {
                            PerformanceTrackerListItemMobile perfTrackerListItemMobile = kvp.Value;

                            // The header row carries only the athlete's name. It is not editable
                            // and has no AthleteID, so entry rows below it are matched to the
                            // athlete through their own AthleteID.
                            pertfItemDisplayRowList.Add(new PerformanceTrackerItemDisplayRow()
                            {
                                IsHeader = true,
                                AthleteName = perfTrackerListItemMobile.FullName,
                                ItemDisplayFontAtt = "Bold",
                                EntryVisible = false,
                                AddNewView = false,
                                IsPersonalData = false
                            });

                            foreach (TrackerEntry te in perfTrackerListItemMobile.TrackerEntryList)
                            {
                                // Entries whose Date is the literal text ItemDate get no row. Each
                                // other entry becomes an editable row, and RecordResultOriginal
                                // keeps the loaded value next to the editable RecordResult.
                                if (!CommonHelper.AreStringsEqual(te.Date, "ItemDate"))
                                {
                                    pertfItemDisplayRowList.Add(new PerformanceTrackerItemDisplayRow()
                                    {
                                        IsHeader = false,
                                        AthleteID = perfTrackerListItemMobile.ID,
                                        RecordDate = te.Date,
                                        ItemDisplayFontAtt = "None",
                                        RecordResult = te.Value,
                                        EntryVisible = true,
                                        AddNewView = true,
                                        RecordResultOriginal = te.Value,
                                        IsPersonalData = false
                                    });
                                }
                            }
                        }
                    }
                    else // individual tracking
                    {
                        foreach (var kvp in rawSource)
                        {
                            PerformanceTrackerListItemMobile perfTrackerListItemMobile = kvp.Value;
                            // First throws when an athlete has no entries. The catch then makes
                            // the whole method return an empty list, not a partial one.
                            TrackerEntry te = perfTrackerListItemMobile.TrackerEntryList.First();

                            pertfItemDisplayRowList.Add(new PerformanceTrackerItemDisplayRow()
                            {
                                IsHeader = true,
                                AthleteName = perfTrackerListItemMobile.FullName,
                                AthleteID = perfTrackerListItemMobile.ID,
                                RecordDate = te.Date,
                                RecordResult = te.Value,
                                RecordResultOriginal = te.Value,
                                ItemDisplayFontAtt = "None",
                                EntryVisible = true,
                                AddNewView = true,
                                IsPersonalData = true
                            });
                        }
                    }
    

                }
                else
                {
                    // This pre-fills the value shown for a new entry. In team athletic mode the
                    // loop runs to the end, so the last entry's value wins. In individual mode it
                    // stops at the entry dated today in MM/dd/yyyy form. If no entry matches, the
                    // row starts empty.
                    foreach (var kvp in rawSource)
                    {
                        PerformanceTrackerListItemMobile perfTrackerListItemMobile = kvp.Value;
                        string recordResultValue = string.Empty;

                        foreach (TrackerEntry te in perfTrackerListItemMobile.TrackerEntryList)
                        {
                            if (pptSearchInfo.AthleticSelected)
                                recordResultValue = te.Value;
                            else
                            {
                                if (CommonHelper.AreStringsEqual(te.Date, DateTime.Now.ToString("MM/dd/yyyy")))
                                {
                                    recordResultValue = te.Value;
                                    break;
                                }

                            }
                        }

                        // Unlike the history rows, the add-new row has no RecordDate and no
                        // RecordResultOriginal.
                        pertfItemDisplayRowList.Add(new PerformanceTrackerItemDisplayRow()
                        {
                            IsHeader = true,
                            AthleteName = perfTrackerListItemMobile.FullName,
                            AthleteID = perfTrackerListItemMobile.ID,
                            ItemDisplayFontAtt = "Bold",
                            RecordResult = recordResultValue,
                            EntryVisible = true,
                            AddNewView = true,
                            IsPersonalData = false
                        });
                    }
                }
         

                return pertfItemDisplayRowList;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.PRACTICE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.BUILD_PERFORMANCE_TRACKER_LIST_HISTORY_ITEM_SOURCE);
                return new ObservableCollection<PerformanceTrackerItemDisplayRow>();
            }
        }



        #endregion
        /// <summary>
        /// The base is constructed with true, and the page is marked as non-root. In order: set the
        /// defaults, apply the argument's labels and picker colours, set EntryDate to today, and
        /// then choose the fetch mode. With a null argument no fetch starts and the dates stay at
        /// their defaults.
        /// </summary>
        public PublicPerformanceTrackerDetailPageModel(PublicPerformanceTrackerSearchInfo arg = null) : base(true)
        {
            IsNotRootPage = true;
            PageTitle = AppResources.Result;
            ShowLogo = true;
            ShowTitle = false;
            Header2ndColumn = string.Empty;
            DatePickerEnabled = true;
            DatePickerBGC = AppColors.PICKER_ENABLE_COLOR;
            TrackedItemLabel = string.Empty;

            if (arg != null)
            {
                pptSearchInfo = arg;
                Header2ndColumn = pptSearchInfo.AthleticSelected ? AppResources.Result : AppResources.Value;
                // In team athletic mode the picker is white and enabled; otherwise it is grey and
                // disabled. The branches below may override both values again.
                DatePickerEnabled = pptSearchInfo.AthleticSelected ? true : false;
                DatePickerBGC = pptSearchInfo.AthleticSelected ? (Color)Microsoft.Maui.Controls.Application.Current.Resources["WhiteColor"] : (Color)Microsoft.Maui.Controls.Application.Current.Resources["GreyColor"];
                TrackedItemLabel = AppResources.ItemColon + pptSearchInfo.TrackedItem;
            }

            PerfTrackerRawList = new Dictionary<int, PerformanceTrackerListItemMobile>();
            // The time part is dropped, so EntryDate holds midnight of today. This same value is
            // sent with the save call.
            EntryDate = DateTime.Now.Date;


            // Add-new mode: ResetFilter first sets the season bounds for MinDate and MaxDate.
            // Start and end are then narrowed to today before the fetch reads them, so only
            // today's results load, and the picker is locked in grey.
            if (arg != null && arg.AddNewSelected)
            {
                ResetFilter(arg);
                StartDate = EntryDate;
                EndDate = EntryDate;
                getPerfTrackerRawListByDate(arg);
                DatePickerEnabled = false;
                DatePickerBGC = (Color)Microsoft.Maui.Controls.Application.Current.Resources["GreyColor"];
            }
            else
            if (arg != null && !arg.AddNewSelected)
            {
                ResetFilter(arg);
                // History mode keeps the full season range from ResetFilter, so the fetch covers 1
                // July to 30 June of the selected season.
                getPerfTrackerRawListByDate(arg);
                DatePickerEnabled = true;//Because hides the refresh button and the list title if the data is empty
                DatePickerBGC = (Color)Microsoft.Maui.Controls.Application.Current.Resources["WhiteColor"];
            }
          
            IsDatePickerVisible = true;

        }


        #region commands

        Command _SaveCommand;
        /// <summary>
        /// Each command is created on first access and reused after that. The lambdas start the
        /// async handlers without awaiting them.
        /// </summary>
        public Command SaveCommand => _SaveCommand ?? (_SaveCommand = new Command(() => ExecuteSaveCommand()));

        Command _ApplyFilterCommand;
        public Command ApplyFilterCommand => _ApplyFilterCommand ?? (_ApplyFilterCommand = new Command(() => ExecuteApplyFilterCommand()));
        
        Command _ResetFilterCommand;
        public Command ResetFilterCommand => _ResetFilterCommand ?? (_ResetFilterCommand = new Command(() => ExcuteResetFilterCommand()));
        
        /// <summary>
        /// Compares only the calendar date and ignores the time. For example, 2024-03-05 08:00 and
        /// 2024-03-05 23:59 match, while 2024-03-05 and 2024-03-06 do not.
        /// </summary>
        bool dayMatch(DateTime a, DateTime b)
        {
            bool value = false;

            if (a.Year == b.Year && a.Month == b.Month && a.Day == b.Day)
                value = true;

            return value;
        }


        async Task ExecuteSaveCommand()
        {
            if (!await IsInternetAvailableAsync())
                return;
            
            // An empty or missing list ends the method before the loading dialog appears, so
            // nothing is sent.
            if (PerformanceTrackerListItemSource == null || PerformanceTrackerListItemSource.Count == 0)
                return; 

            ShowLoading();

            try
            {
                // The API result is dynamic. It counts as success only when its string form equals
                // true; a null result or any other value shows the save error alert.
                dynamic featureVisible = await UserApiCallCoach.Get().ModifyPerformanceTrackerItem(pptSearchInfo, PerformanceTrackerListItemSource, PerfTrackerRawList, EntryDate);

                if (featureVisible != null)
                {

                    if (CommonHelper.AreStringsEqual((string)CommonHelper.ConvertToString(featureVisible), "true"))
                    {
                        HideLoading();
                        await UserDialogs.Instance.AlertAsync(AppResources.SaveDataSuccess);
               
						// On tablets the page stays open and the list is cleared. On phones a flag
						// is set to show the app rating popup and the page is popped. The success
						// alert is awaited first in both cases.
						if (App.IsTablet)
						{
							PerformanceTrackerListItemSource = null;
						}
						else
                        {
							App.Settings.SetAppRatePopupShow(true);
                            await Navigation.PopAsync();
                        }

                    }
                    else
                    {
                        HideLoading();
                        await UserDialogs.Instance.AlertAsync(AppResources.SaveDataError);
                    }
                }
                else
                {
                    HideLoading();
                    await UserDialogs.Instance.AlertAsync(AppResources.SaveDataError);

                }
            }
            catch (Exception ex)
            {
                // The exception is only logged and no alert is shown. HideLoading runs again after
                // the try block on every path, so the dialog is always dismissed.
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.PRACTICE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EXECUTE_SAVE_COMMAND);
            }

            HideLoading();
        }

        async Task ExecuteApplyFilterCommand()
        {
            // Refetches using whatever StartDate and EndDate the pickers hold now. It uses _pptsi
            // when set, else the constructor's search info.
            getPerfTrackerRawListByDate(_pptsi ?? pptSearchInfo);
        }

        /// <summary>
        /// Resets the range to the whole season and then refetches. These steps must stay in this
        /// order, because the fetch reads the dates when it is called.
        /// </summary>
        async Task ExcuteResetFilterCommand()
        {
            ResetFilter(_pptsi ?? pptSearchInfo);
            getPerfTrackerRawListByDate(_pptsi ?? pptSearchInfo);
        }


        void ResetFilter(PublicPerformanceTrackerSearchInfo pptsi)
        {
            // pptsi must not be null. Reset and Apply pass _pptsi, which is set only once a fetch
            // has got past the internet check, or else the page's own search info.
            MinDate = new DateTime(pptsi.Year, MONTH_JULY, DAY_FIRST);
            // MinDate and MaxDate limit the pickers to the season, and StartDate and EndDate are
            // set to the same two dates. With Year 2023 all four come out as 2023-07-01 and
            // 2024-06-30.
            MaxDate = new DateTime(pptsi.Year + ADDING_ONE_YEAR, MONTH_JUNE, DAY_THIRTY);
            StartDate = new DateTime(pptsi.Year, MONTH_JULY, DAY_FIRST);
            EndDate = new DateTime(pptsi.Year + ADDING_ONE_YEAR, MONTH_JUNE, DAY_THIRTY);

            // The setters above already raise these two notifications, so each one fires a second
            // time here.
            onPropChange("StartDate");
            onPropChange("EndDate");
        }

        #endregion
    }
}
