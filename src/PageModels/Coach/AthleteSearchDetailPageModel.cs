/*
 * Runs an athlete roster search and shows the results as a bindable list with a result count, page
 * title and empty-state flag, then opens a student overview page when an athlete is tapped. The
 * constructor starts SearchAthleteTask without awaiting it, so the results arrive later through
 * property change notifications. A tap flows from TapCommand to TapHandler to
 * ExecuteSelectedAthleteItemTappedCommand. That method stores the athlete in App.SelectedAthlete
 * before calling GetStudentData and GetAthleteDetail, and GetAthleteDetail depends on this because
 * it reads App.SelectedAthlete itself. Both fetch helpers return a new empty object rather than
 * null when offline, on a null reply or on an exception.
 */
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using RalriVio.Models;
using RalriVio.Views;
 using System.Net.Http.Headers;
 using Newtonsoft.Json;
using RalriVio.Pages.Coach;
using RalriVio.Pages.Shared;
using RalriVio.Pages;
using RalriVio.Helpers;
using RalriVio.CoachApiCall;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach
{
    public class AthleteSearchDetailPageModel : BasePageModel, IDisposable
    {

        #region Constructors

        public delegate void OnNewResultCountDelegate(string s);
        public OnNewResultCountDelegate OnNewResultCount;

        /// <summary>
        /// Will display search results in list. This constructor will take AthleteSearchInfoMobile as parameter.
        /// It will initiate search and display result in list.
        /// </summary>
        /// <param name="searchInfo">AthleteSearchInfoMobile object</param>
        public AthleteSearchDetailPageModel(AthleteSearchInfoMobile searchInfo = null) : base(true)
		{
          
            IsNotRootPage = true;
            PageTitle = string.Empty;
            ShowLogo = false;
            ShowTitle = true;
            AthleteList = new ObservableCollection<AthleteMobile>();
                // DividerVisible is an auto-property with no change notification, so a view only
                // sees the value set here at construction.
                DividerVisible = App.IsTablet;
            if (searchInfo != null)
            {
                // The task is kept in a local and never awaited, so the constructor returns once
                // the search reaches its first await. An exception thrown by the search is handled
                // inside SearchAthleteTask, not here.
                var task = SearchAthleteTask(searchInfo);
            }
            // This runs while the search may still be pending, so the year is set no matter how
            // the search ends.
            SelectedYearForSearch = App.SelectedYear;
		}

        #endregion

        #region Public Properties

        public bool DividerVisible { get; set; }

        /// <summary>
        /// Holds text such as "3 " followed by the plural resource string; the value is built in
        /// SearchAthleteTask.
        /// </summary>
        public string ResultCount
        {
            get
            {
                return _ResultCount;
            }
            set
            {
                _ResultCount = value;
                onPropChange("ResultCount");
            }
        }

        string _ResultCount;
        bool disposedValue;

        public string SelectedYearForSearch
        {
            get { return _selectedYear; }
            set
            {
                _selectedYear = value;
                onPropChange("SelectedYearForSearch");
            }
        }

        public bool NoResultFound
        {
            get
            {
                return _noResultFound;
            }
            set
            {
                _noResultFound = value;
                onPropChange("NoResultFound");
            }
        }

        public string NewResultCount
        {
            get
            {
                return _NewResultCount;
            }

            set
            {
                _NewResultCount = value;
                onPropChange("NewResultCount");
            }
        }

        #endregion

        #region Private Fileds

        List<AthleteMobile> fullAthleteList = new List<AthleteMobile>();

        #endregion

        #region Methods

        /// <summary>
        /// When there is no connection, this returns before ShowLoading, so no loading indicator
        /// appears and the list keeps its current contents.
        /// </summary>
        async Task SearchAthleteTask(AthleteSearchInfoMobile searchInfo)
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            ShowLoading();

            try
            {
                object responseObject = await AthleteApiCallCoach.Get().GetAllRosters(searchInfo);


                // A null reply leaves AthleteList, ResultCount, PageTitle and NoResultFound
                // unchanged and goes straight to HideLoading.
                if (responseObject != null)
                {
                    // The reply object is converted to a string first, so the deserializer always
                    // receives JSON text.
                    var searchResult = JsonConvert.DeserializeObject<List<AthleteMobileModel>>(CommonHelper.ConvertToString(responseObject));

                    List<AthleteMobile> resultList = new List<AthleteMobile>();
                    int resultListCount = 0;
                    foreach (AthleteMobileModel item in searchResult)
                    {
                        // FormsIneligible is the inverse of IsFormsEligible. ShowSeparator is true
                        // only when searchInfo.SchoolID is 0. BackgroundColor and IsFlagged are
                        // computed by Constants helpers from the search info and the item.
                        resultList.Add(new AthleteMobile
                        {
                            ID = item.ID,
                            MainItem_ID = item.MainItem_ID,
                            SID = item.SID,
                            DoB = item.DoB,
                            Name = item.Name,
                            LastName = item.LastName,
                            Gender = item.Gender,
                            Grade = item.Grade,
                            School = item.School,
                            School_ID = item.School_ID,
                            SportDisplay = item.SportDisplay,
                            PerformanceSports = item.PerformanceSports,
                            Injured = item.Injured,
                            Eligible = item.Eligible,
                            PHY = item.PHY,
                            EnableConTexForInjuryInfo = item.EnableConTexForInjuryInfo,
                            BackgroundColor = Constants.GetRowBackgroundColor(searchInfo,item),
                            FormsIneligible = !item.IsFormsEligible,
                            IsInjuredUnableToParticipate = item.IsInjuredUnableToParticipate,
                            AthleteGuid = item.AthleteGuid,
                            ShowSeparator = (searchInfo.SchoolID == 0) ? true : false,
                            IsFlagged = Constants.HasWarningNotes(item)
                        });

                        resultListCount++;
                    }
                    
                    // Building the list first and then assigning a new collection raises a single
                    // AthleteList change instead of one change per added item.
                    AthleteList = new ObservableCollection<AthleteMobile>(resultList);
                    // The plural text is used only when the count is above 1. For example, 5 gives
                    // "5 " plus ResultsFound, while both 1 and 0 give the singular ResultFound.
                    ResultCount = AthleteList.Count.ToString() + ((AthleteList.Count > 1) ? " " + LanguageResource.AppResources.ResultsFound : " " + LanguageResource.AppResources.ResultFound); // "Results found";
                    // For 5 results, the title becomes the Results resource followed by " (5)".
                    PageTitle = LanguageResource.AppResources.Results + " (" + AthleteList.Count.ToString() + ")";

                    // Only an empty result turns on the no-results state. Any non-empty result
                    // clears a flag left over from an earlier search.
                    if (AthleteList.Count == 0)
                    {
                        NoResultFound = true;
                    }
                    else
                    {
                        NoResultFound = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception, HideLoading runs here and again after the catch block. After
                // logging, the list and counts keep whatever values they had before.
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.ATHLETE_SEARCH_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SEARCH_ATHLETE_TASK);
            }

            // This is reached on both the success path and the exception path, but not on the
            // offline early return.
            HideLoading();
        }

        #endregion

        #region Atheletes
        /// <summary>
        /// The setter raises a change for the whole collection. SearchAthleteTask replaces the
        /// collection instead of editing it.
        /// </summary>
        public ObservableCollection<AthleteMobile> AthleteList
        {
            get
            {
                return _AthleteList;
            }
            set
            {
                _AthleteList = value;
                onPropChange("AthleteList");
            }
        }

        public AthleteMobile SelectedAthlete { get; set; }

        /// <summary>
        /// Athlete item click/tap command
        /// </summary>
        public Command TapCommand
        {
            get
            {
                // The command is created on the first read and cached in _TapCommand, so every
                // later binding gets the same instance.
                return _TapCommand ?? (_TapCommand = new Command(e =>
                {
                    TapHandler(e);
                }));
            }
        }

        /// <summary>
        /// A null parameter keeps the previous SelectedAthlete. A parameter that is not an
        /// AthleteMobile sets it to null because of the "as" cast.
        /// </summary>
        void TapHandler(object e)
        {
            if (e != null)
            {
                SelectedAthlete = e as AthleteMobile;
            }

            // This call is not awaited, so the tap returns at once. Errors from the navigation are
            // logged inside the called method.
            ExecuteSelectedAthleteItemTappedCommand(SelectedAthlete);
        }

        async Task ExecuteSelectedAthleteItemTappedCommand(AthleteMobile selectedAthlete)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                // This must happen before GetAthleteDetail, which reads the ID from
                // App.SelectedAthlete rather than taking a parameter.
                App.SelectedAthlete = selectedAthlete;
                App.ReadyToCleanPdfTempFolder = true;

                // If selectedAthlete is null, reading AthleteGuid throws. The catch below logs it,
                // and no page is pushed.
                var StudentInfo = await GetStudentData(selectedAthlete.AthleteGuid);

                var athleteDetail = await GetAthleteDetail();

                var studentOverviewPageModel = new NewStudentOverviewPageModel(StudentInfo, Enums.StudentTabViewType.StuSearch, athleteDetail: athleteDetail);
                var page = new NewStudentOverviewPage
                {
                    BindingContext = studentOverviewPageModel
                };

                // Athletic trainers get their user details refreshed before the page is pushed.
                // Other user types skip this call.
                if (App.UserType == (int)UserTypeEnum.ATHLETIC_TRAINER)
                {
                    await App.GetUserDetailInfo();
                }
                // When the fetch helpers return empty objects, the overview page is still pushed,
                // only with empty data.
                await Push(page);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ATHLETE_SEARCH_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.TAP_HANDLER);
            }
        }

        /// <summary>
        /// The Guid is converted to a string for the API call. Going offline, a null reply or an
        /// exception all return a new empty AthleteAndInjuryMini instead of null.
        /// </summary>
        async Task<LorvaRel.Objects.AthleteAndInjuryMini> GetStudentData(Guid athlete)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return new LorvaRel.Objects.AthleteAndInjuryMini();
                }

                var studentData = await AthleteApiCallCoach.Get().GetAthleteAndInjuryMini(CommonHelper.ConvertToString(athlete));

                if (studentData != null)
                {
                    return studentData;
                }
                else
                {
                    return new LorvaRel.Objects.AthleteAndInjuryMini();
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ATHLETE_SEARCH_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_STUDENT_DATA);
                return new LorvaRel.Objects.AthleteAndInjuryMini();
            }
        }

        /// <summary>
        /// The athlete is taken from App.SelectedAthlete, so the caller must set it first. Failures
        /// return an empty AthleteDetail in the same way as GetStudentData.
        /// </summary>
        private async Task<LorvaRel.Objects.AthleteDetail> GetAthleteDetail()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return new LorvaRel.Objects.AthleteDetail();
                }

                var athlete = await AthleteApiCallCoach.Get().GetAthleteDetail(CommonHelper.ConvertToString(App.SelectedAthlete.ID));

                if (athlete != null)
                {
                    return athlete;
                }
                else
                {
                    return new LorvaRel.Objects.AthleteDetail();
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ATHLETE_SEARCH_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ATHLETE_DETAIL);
                return new LorvaRel.Objects.AthleteDetail();
            }
        }

        #endregion
        #region Dispose
        /// <summary>
        /// The method only records that disposal happened. The disposing argument is not read, and
        /// a repeat call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            // This stops the runtime from calling a finalizer for this object after the explicit
            // Dispose.
            GC.SuppressFinalize(this);
        }
        #endregion
        #region "Private Properties"

        /// <summary>
        /// This is the cached command instance that TapCommand creates on first use.
        /// </summary>
        private Command _TapCommand;

        private ObservableCollection<AthleteMobile> _AthleteList;
        
        private RalriVio.Models.AthleteMobile _SelectedAthlete;

        string _selectedYear;

        bool _noResultFound;

        string _NewResultCount;

        #endregion
    }
}
