/*
 * Builds a tabbed screen for one student, where the content area shows one tab's view at a time.
 * The constructor builds only the view for the requested starting tab. TabClicked then sets
 * SelectedTab, which restyles the tab icons, and calls ChangeTabAsync, which builds any other tab
 * view the first time it is needed. Each built view is cached in _viewList under a string key, so
 * its page model is reused on later visits. Every child page model gets the athlete and the chat
 * district id passed to the constructor. The back command clears temporary photo, injury and PDF
 * files before popping the page.
 */
using LorvaRel;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Pages.Coach;
using RalriVio.PageModels.Shared;
using RalriVio.Models;
using RalriVio.PageModels.Emr.Injury;
using RalriVio.Pages.Emr.Injury;

namespace RalriVio.PageModels.Coach
{
    public class NewStudentOverviewPageModel : BasePageModel, IDisposable
    {
        /// <summary>
        /// Public alias of _athleteMini, set to the same object in the constructor.
        /// </summary>
        public AthleteMini AthleteMiniCont;
        public List<InjuryTreatmentModel> TreatmentList;
        public bool IsSportApp { get; set; }
        public bool IsHealthApp { get; set; }
        public string StudentName { get; set; }
        public string SID { get; set; }
        public string DOB { get; set; }
        

        #region Constructor
        readonly AthleteMini _athleteMini;
        AthleteDetail _athleteDetail;
        /// <summary>
        /// Non-nullable copy of the chat district id, Guid.Empty when none was passed, used for
        /// constructing child tab page models.
        /// </summary>
        Guid _districtIdOfChat = new();
        /// <summary>
        /// Keeps the district id as passed, so null stays distinguishable from Guid.Empty.
        /// </summary>
        public Guid? DistrictIdOfChat;

        /// <summary>
        /// defaultPage picks the single view built here; the other tabs are created later by
        /// ChangeTabAsync. Any exception is logged and swallowed, so a failure part way through can
        /// leave _viewList null or SelectedView unset.
        /// </summary>
        public NewStudentOverviewPageModel(AthleteMini athleteMini, StudentTabViewType defaultPage = StudentTabViewType.Profile, List<InjuryTreatmentModel> treatmentList = null,
            List<InjuryInfo> injuryList = null, Guid InjuryGUID = new(), bool IsFromChatPage = false, AthleteDetail athleteDetail = null, Guid? districtIdOfChat = null) : base(true)
        {
            try
            {
                // Sport mode is true only when the app runs in Coach mode; health mode is simply
                // its negation.
                this.IsSportApp = App.CurrentAppMode == AppMode.Coach;
                this.IsHealthApp = !IsSportApp;

                _athleteMini = athleteMini;
                StudentName = _athleteMini.Name;
                SID = _athleteMini.SID;
                DOB = _athleteMini.DoBToString;
                _districtIdOfChat = districtIdOfChat.GetValueOrDefault();
                AthleteMiniCont = _athleteMini;
                TreatmentList = treatmentList;
                DistrictIdOfChat = districtIdOfChat;

                #region Command Initialization
                // Cleanup runs before Pop: the temp photo list is cleaned (an empty list is used
                // when it is null) and reset, then the InjuryFiles and PDFFiles temp folders are
                // deleted.
                BackBtnPressed = new Command(() =>
                {
                    App.Utility.CleanUpTempFolder(App.TempPhotoFiles == null ? new List<string>() : App.TempPhotoFiles);
                    App.TempPhotoFiles = new List<string>();
                    App.Utility.DeleteTempFolder("InjuryFiles");
                    App.Utility.DeleteTempFolder("PDFFiles");
                    Pop();
                });
                #endregion Command Initialization

                // Cache keys are "Profile", "Forms", "Health", "Treatments", "FILES" and
                // "MESSAGES"; the Files and Messages tab names differ from their keys, so both
                // here and in ChangeTabAsync the tab "Files" must map to "FILES" and "Messages" to
                // "MESSAGES".
                _viewList = new Dictionary<string, ContentView>();
                switch (defaultPage)
                {
                    case StudentTabViewType.Profile:
                        // The Profile view is built with whatever detail was passed, even null;
                        // because its key is then cached, ChangeTabAsync will not fetch the detail
                        // later.
                        _athleteDetail = athleteDetail;
                        StudentProfileTabPageModel profilePageModel = new StudentProfileTabPageModel(_athleteDetail);
                        StudentProfileTabPage profilePage = new StudentProfileTabPage { BindingContext = profilePageModel };
                        _viewList.Add("Profile", profilePage);
                        SelectedView = _viewList["Profile"];
                        SelectedTab = "Profile";

                        break;
                    case StudentTabViewType.Forms:
                        StudentFormsTabPageModel formsPageModel = new StudentFormsTabPageModel();
                        StudentFormsTabPage formsPage = new StudentFormsTabPage { BindingContext = formsPageModel };
                        _viewList.Add("Forms", formsPage);
                        SelectedView = _viewList["Forms"];
                        SelectedTab = "Forms";

                        break;
                    case StudentTabViewType.Health:
                        // Coming from chat with an injury list, the Health tab opens one injury's
                        // overview instead of the injuries list. That view is not cached, so a
                        // later Health click builds and caches the list view.
                        if (IsFromChatPage && injuryList != null)
                        {
                            // The pro version shows the EMR injury overview; otherwise the
                            // standard one is used.
                            if (App.Settings.GetProVersion())
                            {
                                // Doing this for EMR
                                var newInjuryOverviewPageModel = new EMRNewInjuryOverviewPageModel(injuryList.FirstOrDefault(i => i.InjuryGuid == InjuryGUID), treatmentList, _districtIdOfChat);
                                EMRNewInjuryOverviewPage newInjuryOverviewPage = new EMRNewInjuryOverviewPage { BindingContext = newInjuryOverviewPageModel };
                                SelectedView = newInjuryOverviewPage;
                            }
                            else
                            {
                                var newInjuryOverviewPageModel = new NewInjuryOverviewPageModel(injuryList.FirstOrDefault(i => i.InjuryGuid == InjuryGUID), treatmentList, _districtIdOfChat);
                                NewInjuryOverviewPage newInjuryOverviewPage = new NewInjuryOverviewPage { BindingContext = newInjuryOverviewPageModel };
                                SelectedView = newInjuryOverviewPage;
                            }
                        }
                        else
                        {
                            StudentInjuriesTabPageModel injuriesPageModel = new StudentInjuriesTabPageModel(_athleteMini, treatmentList, _districtIdOfChat);
                            StudentInjuriesTabPage injuriesPage = new StudentInjuriesTabPage { BindingContext = injuriesPageModel };
                            _viewList.Add("Health", injuriesPage);
                            SelectedView = _viewList["Health"];
                        }
                        // Set for both Health paths, so the injuries icon is marked either way.
                        SelectedTab = "Health";

                        break;
                    case StudentTabViewType.Files:
                        StudentFilesTabPageModel filesPageModel = new StudentFilesTabPageModel(_athleteMini, _districtIdOfChat);
                        StudentFilesTabPage filesPage = new StudentFilesTabPage { BindingContext = filesPageModel };
                        _viewList.Add("FILES", filesPage);
                        SelectedView = _viewList["FILES"];
                        SelectedTab = "Files";

                        break;
                    case StudentTabViewType.Messages:
                        StudentMessagesTabPageModel messagesPageModel = new StudentMessagesTabPageModel(_athleteMini, _districtIdOfChat);
                        StudentMessagesTabPage messagesPage = new StudentMessagesTabPage { BindingContext = messagesPageModel };
                        _viewList.Add("MESSAGES", messagesPage);
                        SelectedView = _viewList["MESSAGES"];
                        SelectedTab = "Messages";

                        break;
                    // An unlisted tab type leaves SelectedTab and SelectedView unset, so every
                    // icon keeps its initial empty name.
                    default:
                        break;
                }


            }
            catch (Exception e)
            {
                App.GlobalLog(e, "LorvaRel.PageModels.Coach.NewStudentOverviewPageModel.Constructor");
            }
        }

        /// <summary>
        /// Only forwards to the base; nothing is awaited.
        /// </summary>
        public override async void OnAppearing(params object[] o)
        {
            base.OnAppearing(o);
        }

        #endregion Constructor

        #region Commands
        public Command BackBtnPressed { get; set; }
        #endregion Commands

        #region Properties
        /// <summary>
        /// The setter first resets all six icons to their normal image and color, then marks only
        /// the matching tab. For example "Messages" swaps in green_message.png and sets the gray
        /// color, while "Forms" only changes FormsIconColor. An unknown value leaves every tab in
        /// its normal state.
        /// </summary>
        private string SelectedTab
        {
            get => _selectedTab;
            set
            {
                _selectedTab = value;

                ProfileIcon = "profile_normal.png";
                ProfileIconColor = AppColors.TABS_AND_ICON_BG_COLOR;
                FormsIcon = "forms_normal.png";
                FormsIconColor = AppColors.TABS_AND_ICON_BG_COLOR;
                InjuriesIcon = "injuries_normal.png";
                InjuriesIconColor = AppColors.TABS_AND_ICON_BG_COLOR;
                TreatmentsIcon = "treatments_normal.png";
                TreatmentsIconColor = AppColors.TABS_AND_ICON_BG_COLOR;
                FilesIcon = "files_normal.png";
                FilesIconColor = AppColors.TABS_AND_ICON_BG_COLOR;
                MessagesIcon = "gray_message.png";
                MessagesIconColor = AppColors.TABS_AND_ICON_BG_COLOR;

                switch (value)
                {
                    case "Profile":
                        ProfileIconColor = AppColors.DISABLE_GRAY_COLOR;
                        break;
                    case "Forms":
                        FormsIconColor = AppColors.DISABLE_GRAY_COLOR;
                        break;
                    case "Health":
                        InjuriesIconColor = AppColors.DISABLE_GRAY_COLOR;
                        break;
                    case "Treatments":
                        TreatmentsIconColor = AppColors.DISABLE_GRAY_COLOR;
                        break;
                    case "Files":
                        FilesIconColor = AppColors.DISABLE_GRAY_COLOR;
                        break;
                    case "Messages":
                        MessagesIcon = "green_message.png";
                        MessagesIconColor = AppColors.DISABLE_GRAY_COLOR;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Created once on first access; the command parameter is expected to be the tab name as a
        /// string. Clicking the current tab is ignored, except for Health, so a Health click can
        /// swap the chat injury overview for the cached or newly built injuries list.
        /// </summary>
        public Command TabClicked => _tabClicked ?? (_tabClicked = new Command(async (e) =>
        {
             string tab = e as string;
            if (CommonHelper.AreStringsEqual(tab, _selectedTab) && !CommonHelper.AreStringsEqual(tab,StudentTabViewType.Health.ToString()))
                return;

            // The icons change before ChangeTabAsync runs, so if it returns early with no
            // connection the marked tab and the shown view can disagree.
            SelectedTab = tab;
            await ChangeTabAsync(tab);
        }));

        public async Task ChangeTabAsync(string tab)
        {
            // Without a connection nothing is built or shown.
            if (!await IsInternetAvailableAsync())
                return;

            switch (tab)
            {
                case "Profile":
                    ShowLoading();
                    // On the first visit the athlete detail is fetched only if the constructor did
                    // not already receive one; GetAthleteDetail never returns null.
                    if (!_viewList.ContainsKey("Profile"))
                    {
                        if (_athleteDetail == null)
                            _athleteDetail = await GetAthleteDetail();

                        StudentProfileTabPageModel profilePageModel = new StudentProfileTabPageModel(_athleteDetail);
                        StudentProfileTabPage profilePage = new StudentProfileTabPage { BindingContext = profilePageModel };
                        _viewList.Add("Profile", profilePage);
                    }
                    SelectedView = _viewList["Profile"];
                    HideLoading();
                    break;
                case "Forms":
                    ShowLoading();
                    await Task.Delay(2);
                    if (!_viewList.ContainsKey("Forms"))
                    {
                        StudentFormsTabPageModel formsPageModel = new StudentFormsTabPageModel();
                        StudentFormsTabPage formsPage = new StudentFormsTabPage { BindingContext = formsPageModel };
                        _viewList.Add("Forms", formsPage);
                    }
                    SelectedView = _viewList["Forms"];
                    HideLoading();
                    break;
                case "Health":
                    ShowLoading();
                    if (!_viewList.ContainsKey("Health"))
                    {
                        // A Health view built here always gets a new empty treatment list, not the
                        // TreatmentList given to the constructor.
                        var treatmentList = new List<InjuryTreatmentModel>();
                        StudentInjuriesTabPageModel injuriesPageModel = new StudentInjuriesTabPageModel(_athleteMini, treatmentList, _districtIdOfChat);
                        StudentInjuriesTabPage injuriesPage = new StudentInjuriesTabPage { BindingContext = injuriesPageModel };
                        _viewList.Add("Health", injuriesPage);
                    }
                    SelectedView = _viewList["Health"];
                    HideLoading();
                    break;
                case "Treatments":
                    ShowLoading();
                    if (!_viewList.ContainsKey("Treatments"))
                    {
                        // Treatments starts with empty treatment and injury lists.
                        StudentTreatmentsTabPageModel treatmentsPageModel = new StudentTreatmentsTabPageModel(_athleteMini,new List<InjuryTreatment>(), new List<InjuryInfo>(), _districtIdOfChat);
                        StudentTreatmentsTabPage treatmentsPage = new StudentTreatmentsTabPage { BindingContext = treatmentsPageModel };
                        _viewList.Add("Treatments", treatmentsPage);
                    }
                    SelectedView = _viewList["Treatments"];
                    HideLoading();
                    break;
                case "Files":
                    ShowLoading();
                    // Unlike the other tabs, a cached Files view is refreshed on every revisit by
                    // calling GetAllFiles on its page model.
                    if (!_viewList.ContainsKey("FILES"))
                    {
                        StudentFilesTabPageModel filesPageModel = new StudentFilesTabPageModel(_athleteMini, _districtIdOfChat);
                        StudentFilesTabPage filesPage = new StudentFilesTabPage { BindingContext = filesPageModel };
                        _viewList.Add("FILES", filesPage);
                    }
                    else
                    {
                        (_viewList["FILES"].BindingContext as StudentFilesTabPageModel).GetAllFiles();
                    }
                    SelectedView = _viewList["FILES"];
                    HideLoading();
                    break;
                case "Messages":
                    ShowLoading();
                    if (!_viewList.ContainsKey("MESSAGES"))
                    {
                        StudentMessagesTabPageModel messagesPageModel = new StudentMessagesTabPageModel(_athleteMini, _districtIdOfChat);
                        StudentMessagesTabPage messagesPage = new StudentMessagesTabPage { BindingContext = messagesPageModel };
                        _viewList.Add("MESSAGES", messagesPage);
                    }
                    SelectedView = _viewList["MESSAGES"];
                    HideLoading();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each icon and color property raises onPropChange with its own name, so bound tab images
        /// update when SelectedTab rewrites them.
        /// </summary>
        public string ProfileIcon
        {
            get { return _profileIcon; }
            set { _profileIcon = value; onPropChange("ProfileIcon"); }
        }
        public string FormsIcon
        {
            get { return _formsIcon; }
            set { _formsIcon = value; onPropChange("FormsIcon"); }
        }
        public string InjuriesIcon
        {
            get { return _injuriesIcon; }
            set { _injuriesIcon = value; onPropChange("InjuriesIcon"); }
        }
        public string TreatmentsIcon
        {
            get { return _treatmentsIcon; }
            set { _treatmentsIcon = value; onPropChange("TreatmentsIcon"); }
        }
        public string FilesIcon
        {
            get { return _filesIcon; }
            set { _filesIcon = value; onPropChange("FilesIcon"); }
        }
        public string MessagesIcon
        {
            get { return _messagesIcon; }
            set { _messagesIcon = value; onPropChange("MessagesIcon"); }
        }

        public Color ProfileIconColor
        {
            get { return _profileIconColor; }
            set { _profileIconColor = value; onPropChange("ProfileIconColor"); }
        }
        public Color FormsIconColor
        {
            get { return _formsIconColor; }
            set { _formsIconColor = value; onPropChange("FormsIconColor"); }
        }
        public Color InjuriesIconColor
        {
            get { return _injuriesIconColor; }
            set { _injuriesIconColor = value; onPropChange("InjuriesIconColor"); }
        }
        public Color TreatmentsIconColor
        {
            get { return _treatmentsIconColor; }
            set { _treatmentsIconColor = value; onPropChange("TreatmentsIconColor"); }
        }
        public Color FilesIconColor
        {
            get { return _filesIconColor; }
            set { _filesIconColor = value; onPropChange("FilesIconColor"); }
        }
        public Color MessagesIconColor
        {
            get { return _messagesIconColor; }
            set { _messagesIconColor = value; onPropChange("MessagesIconColor"); }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Returns an empty AthleteDetail when offline, when the API returns null, or when the call
        /// throws, so callers never see null. The ID sent comes from App.SelectedAthlete, not from
        /// the athlete passed to the constructor.
        /// </summary>
        private async Task<AthleteDetail> GetAthleteDetail()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return new AthleteDetail();

                AthleteDetail detail = await AthleteApiCallCoach.Get().GetAthleteDetail(CommonHelper.ConvertToString(App.SelectedAthlete.ID));

                if (detail != null)
                    return detail;
                    
                return new AthleteDetail();
            }
            catch (Exception e)
            {
                App.GlobalLog(e, NewRelicConstant.NEW_STUDENT_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ATHLETE_DETAIL);
                return new AthleteDetail();
            }
        }
        #endregion Methods

        #region Fields
        /// <summary>
        /// Cache of built tab views keyed as listed in the constructor; entries are added and never
        /// removed.
        /// </summary>
        public Dictionary<string, ContentView> _viewList;
        private View _selectedView;
        #endregion Fields

        #region SelectedView
        /// <summary>
        /// The view shown in the page's content area; setting it raises a change notification for
        /// SelectedView.
        /// </summary>
        public View SelectedView
        {
            get => _selectedView;
            set
            {
                _selectedView = value;
                onPropChange("SelectedView");
            }
        }
        #endregion SelectedView

        #region Fields
        /// <summary>
        /// _selectedTab starts null, so the first tab click is never treated as a repeat of the
        /// current tab.
        /// </summary>
        private string _selectedTab, _profileIcon = string.Empty, _formsIcon = string.Empty, _injuriesIcon = string.Empty, _treatmentsIcon = string.Empty
            , _filesIcon = string.Empty, _messagesIcon = string.Empty;

        private Command _tabClicked;
        private Color _profileIconColor = AppColors.TABS_AND_ICON_BG_COLOR, _formsIconColor = AppColors.TABS_AND_ICON_BG_COLOR, _injuriesIconColor = AppColors.TABS_AND_ICON_BG_COLOR
            , _treatmentsIconColor = AppColors.TABS_AND_ICON_BG_COLOR, _filesIconColor = AppColors.TABS_AND_ICON_BG_COLOR, _messagesIconColor = AppColors.TABS_AND_ICON_BG_COLOR;
        #endregion Fields

        #region Implement Dispose
        private bool disposedValue;

        /// <summary>
        /// Only records that disposal ran; cached views and page models are not released here.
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
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion Implement Dispose
    }
}
