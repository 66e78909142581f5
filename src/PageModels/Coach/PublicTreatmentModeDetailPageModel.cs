/*
 * Drives the public treatment sign-in screen: it finds an athlete, lists that athlete's sports,
 * collects an anatomical site and body side, and creates a treatment record through the coach
 * athlete API. The constructor picks the lookup mode (student ID, or last name plus date of birth)
 * from App.SelectedPublicTreatmentMode, and AthleteCheck runs whenever that mode's input changes.
 * A successful search fills SportList and stores the athlete in _AthleteInfo, which
 * SignInTreatment then sends together with the chosen sport, site, sub sites and side. Every step
 * branches on IsProVersion, which picks either the Pro or the basic reference lists and API calls.
 * ExitCommand clears the session and returns to the coach entry page.
 */
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.Pages.Coach;
using RalriVio.Pages.Shared;
using System.Collections.ObjectModel;
using System.Web;
using static RalriVio.Helpers.Constants;
using RalriVio.Pages.Emr.Injury;

namespace RalriVio.PageModels.Coach;

public class PublicTreatmentModeDetailPageModel : BasePageModel
{
    #region Constructor

    /// <summary>
    /// The three parts of the default date of birth, used both at construction and after a
    /// successful Pro sign-in.
    /// </summary>
    private const int DefaultDateYear = 1997;
    private const int DefaultDateMonth = 2;
    private const int DefaultDateDay = 2;

    /// <summary>
    /// Read once from settings when the model is created; from then on it picks the Pro or basic
    /// lists, pickers and create-treatment call throughout the class.
    /// </summary>
    bool IsProVersion = App.Settings.GetProVersion();

    /// <summary>
    /// Builds commands and default UI state, then starts init without waiting for it, so the
    /// constructor returns before the site and body-side lists exist.
    /// </summary>
    public PublicTreatmentModeDetailPageModel() : base(true)
    {
        this.IsNameAndDoBStackVisible = false;
        this.IsSIDStackVisible = true;

        this.SportList = new ObservableCollection<IDValuePair>();
        this.SIDText = string.Empty;
        // LNameText must be non-null before DoB is assigned, because the DoB setter reads
        // LNameText.Length; with the empty name (length 0) the setter returns early and no search
        // starts.
        this.LNameText = string.Empty;
        this.DoB = new DateTime(DefaultDateYear, DefaultDateMonth, DefaultDateDay);

       
        // Only the SID value shows the student ID inputs; any other mode shows the last name and
        // date of birth inputs instead.
        if (App.SelectedPublicTreatmentMode == PublicTreatmentMode.SID)
        {
            this.IsNameAndDoBStackVisible = false;
            this.IsSIDStackVisible = true;
        }
        else
        {
            this.IsNameAndDoBStackVisible = true;
            this.IsSIDStackVisible = false;
        }

        // Searches only once the name has at least two characters, so typing "L" does nothing
        // while "Li" triggers AthleteCheck.
        this._OnTextChangedCommand_NameDOB = new Command(e =>
        {
            if (Helpers.CommonHelper.ConvertToString(this.LNameText).Length < 2)
            {
                return;
            }

            this.AthleteCheck();
        });

        // Student ID mode searches when editing completes, with no length check on the ID.
        this._EditCompletedCommand_SID = new Command(async e =>
        {
            this.AthleteCheck();
        });

        // The result label starts empty and the sport picker starts disabled and gray until a
        // search returns a sport list.
        this.AthleteSearchResultTextColor = AppColors.ELIGIBLE_GREEN_COLOR;
        this.AthleteSearchResultText = string.Empty;

        this.SportPickerBGColor = AppColors.DISABLE_GRAY_COLOR;
        this.SportPickerEnabled = false;

        // The returned task is not awaited, so any picker list may still be null while the page
        // first binds.
        init();
    }
    /// <summary>
    /// The Pro or basic reference call is awaited first, and only then are the anatomical site and
    /// body side pickers built.
    /// </summary>
    private async Task init()
    {
        this.ShowProVersion = IsProVersion;
        await this.CallProOrBasicInjuryRefDetails(IsProVersion);

        this.GetAnatomicalSites();

        this.GetBodySides();

    }
    #endregion

    #region Properties

    /// <summary>
    /// Plain properties with no change notification; they are set only in the constructor, and
    /// IsNameAndDoBStackVisible also chooses the lookup mode and which sport picker SignInTreatment
    /// reads.
    /// </summary>
    public bool IsSIDStackVisible { get; set; }

    public bool IsNameAndDoBStackVisible { get; set; }

    /// <summary>
    /// Holds the athlete from the most recent search, set only when that search returned both an
    /// athlete and a sport list; SignInTreatment passes it to the create-treatment call.
    /// </summary>
    private SimpleAthleteInfo _AthleteInfo { get; set; }

    private ObservableCollection<IDValuePair> _SportList;
    /// <summary>
    /// One list feeds both sport pickers; it is replaced as a whole, never edited in place, so each
    /// replacement raises a single change notification.
    /// </summary>
    public ObservableCollection<IDValuePair> SportList
    {
        get => this._SportList;
        set
        {
            this._SportList = value;
            this.onPropChange("SportList");
        }
    }

    private IDValuePair _SelectedSport_SID;
    /// <summary>
    /// Sport chosen in student ID mode; SignInTreatment rejects null or the ID -1 entry.
    /// </summary>
    public IDValuePair SelectedSport_SID
    {
        get => this._SelectedSport_SID;
        set
        {
            this._SelectedSport_SID = value;
            this.onPropChange("SelectedSport_SID");
        }
    }

    private string _SIDText;
    public string SIDText
    {
        get => this._SIDText;
        set
        {
            this._SIDText = value;
            this.onPropChange("SIDText");
        }
    }

    private Command _EditCompletedCommand_SID;
    public Command EditCompletedCommand_SID => this._EditCompletedCommand_SID;

    /// <summary>
    /// Sport chosen in name and date of birth mode, checked the same way as SelectedSport_SID.
    /// </summary>
    private IDValuePair _SelectedSport_NameAndDoB;
    public IDValuePair SelectedSport_NameAndDoB
    {
        get => this._SelectedSport_NameAndDoB;
        set
        {
            this._SelectedSport_NameAndDoB = value;
            this.onPropChange("SelectedSport_NameAndDoB");
        }
    }

    private string _LNameText;
    public string LNameText
    {
        get => this._LNameText;
        set
        {
            this._LNameText = value;
            this.onPropChange("LNameText");
        }
    }

    private DateTime _DoB;
    public DateTime DoB
    {
        get => this._DoB;
        set
        {
            this._DoB = value;
            this.onPropChange("DoB");

            // A new date starts a search only when at least two name characters are present,
            // matching the rule in OnTextChangedCommand_NameDOB.
            if (this.LNameText.Length < 2)
            {
                return;
            }
            this.AthleteCheck();
        }
    }

    private Command _OnTextChangedCommand_NameDOB;
    public Command OnTextChangedCommand_NameDOB => this._OnTextChangedCommand_NameDOB;

    private string _AthleteSearchResultText;
    public string AthleteSearchResultText
    {
        get => this._AthleteSearchResultText;
        set
        {
            this._AthleteSearchResultText = value;
            this.onPropChange("AthleteSearchResultText");
        }
    }

    private Color _AthleteSearchResultTextColor;
    public Color AthleteSearchResultTextColor
    {
        get => this._AthleteSearchResultTextColor;
        set
        {
            this._AthleteSearchResultTextColor = value;
            this.onPropChange("AthleteSearchResultTextColor");
        }
    }

    private Color _SportPickerBGColor;
    public Color SportPickerBGColor
    {
        get => this._SportPickerBGColor;
        set
        {
            this._SportPickerBGColor = value;
            this.onPropChange("SportPickerBGColor");
        }
    }

    private bool _SportPickerEnabled;
    public bool SportPickerEnabled
    {
        get => this._SportPickerEnabled;
        set
        {
            this._SportPickerEnabled = value;
            this.onPropChange("SportPickerEnabled");
        }
    }
    /// <summary>
    /// Text for the sub-site selector; CLICK_TO_SELECT means nothing is chosen, and the label color
    /// is derived from that comparison.
    /// </summary>
    private string _selectedAnaSubSites = CLICK_TO_SELECT;
    public string SelectedAnaSubSites
    {
        get => this._selectedAnaSubSites;
        set
        {
            this._selectedAnaSubSites = value;
            this.onPropChange("SelectedAnaSubSites");

        }
    }

    /// <summary>
    /// Gray while the sub-site label equals CLICK_TO_SELECT, black once it shows real selections.
    /// </summary>
    private Color _selectedAnaSitesTextColor = AppColors.DISABLE_GRAY_COLOR;
    public Color SelectedAnaSitesTextColor
    {
        get => this._selectedAnaSitesTextColor;
        set
        {
            this._selectedAnaSitesTextColor = value;
            this.onPropChange("SelectedAnaSitesTextColor");
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Looks up an athlete for the active mode and, on a match, loads that athlete's sports into
    /// SportList and enables the picker; a miss or a failed sport fetch empties the list, shows a
    /// red message and disables the picker. It returns silently when there is no connection.
    /// </summary>
    private async Task AthleteCheck()
    {
        if (!await this.IsInternetAvailableAsync())
        {
            return;
        }

        this.ShowActivity = true;

        try
        {
            // The year sent to the API is the school year when App.DefaultDateFormatFlag is set,
            // otherwise the current calendar year, converted to a string.
            string year = Helpers.CommonHelper.ConvertToString(App.DefaultDateFormatFlag ? SchoolYear.GetSchoolYear() : DateTime.Now.Year);
            // The mode flag tells the API which lookup to run; the date goes as yyyyMMdd, so 5
            // March 2010 becomes "20100305", and the name and ID are trimmed.
            SimpleAthleteInfo _AthleteSeachResultList =
                await CoachApiCall.AthleteApiCallCoach
                .Get().AthleteCheck(this.IsNameAndDoBStackVisible, this.DoB.ToString("yyyyMMdd"), Helpers.CommonHelper.ConvertToTrimString(this.LNameText), Helpers.CommonHelper.ConvertToTrimString(this.SIDText), year);

            // A result counts as a match only if it is non-null with a positive ID; a returned
            // object with ID 0 is treated as not found.
            if (_AthleteSeachResultList != null && _AthleteSeachResultList.ID > 0)
            {
                var sportList = await CoachApiCall.AthleteApiCallCoach.Get().GetSportsForPublicTreatment(_AthleteSeachResultList, year);

                if (sportList != null)
                {
                    ObservableCollection<IDValuePair> newSportList = new ObservableCollection<IDValuePair>();
                    // A leading "--/--" entry with ID -1 is put first so that no real sport is
                    // preselected; SignInTreatment refuses that ID.
                    newSportList.Add(new IDValuePair()
                    {
                        ID = -1,
                        Value = "--/--"
                    });

                    foreach (var item in sportList)
                    {
                        newSportList.Add(item);
                    }

                    this.SportList = newSportList;
                    // The athlete is stored only here, after the sport list has loaded, so it
                    // always matches the sports on offer.
                    this._AthleteInfo = _AthleteSeachResultList;
                    // Both pickers are reset to the "--/--" entry, whichever mode is visible.
                    this.SelectedSport_NameAndDoB = this.SportList.First();
                    this.SelectedSport_SID = this.SportList.First();
                    this.AthleteSearchResultText = AppResources.Athlete + " \"" + this._AthleteInfo.FullName + "\" " + AppResources.FoundPleaseSelectSport;
                    this.AthleteSearchResultTextColor = AppColors.ELIGIBLE_GREEN_COLOR;
                    this.SportPickerBGColor = AppColors.PICKER_ENABLE_COLOR;
                    this.SportPickerEnabled = true;

                }
                else
                {
                    this.AthleteSearchResultText = AppResources.ErrorPleaseTryAgain;
                    this.AthleteSearchResultTextColor = AppColors.TRY_AGAIN_RED_COLOR;
                    this.SportPickerBGColor = AppColors.DISABLE_GRAY_COLOR;
                    this.SportPickerEnabled = false;

                    this.SportList = new ObservableCollection<IDValuePair>();
                }
            }
            else
            {
                // No match: the picker is disabled and emptied so no sport from an earlier search
                // can still be picked.
                this.AthleteSearchResultText = AppResources.AthleteNotFoundPleaseTryAgain;
                this.AthleteSearchResultTextColor = AppColors.TRY_AGAIN_RED_COLOR;
                this.SportPickerBGColor = AppColors.DISABLE_GRAY_COLOR;
                this.SportPickerEnabled = false;

                this.SportList = new ObservableCollection<IDValuePair>();
            }
        }
        catch (Exception e)
        {
            // Errors are logged under the athlete-check tag and the busy indicator is cleared; the
            // UI state set before the failure is kept.
            ShowActivity = false;
            App.GlobalLog(e, NewRelicConstant.PUBLIC_TREATMENT_MODE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ATHLETE_CHECK);
        }

        this.ShowActivity = false;
    }
    #endregion

    #region Command

    private Command _SignInTreatmentCommand;
    /// <summary>
    /// Created lazily on first access; it starts SignInTreatment without awaiting it.
    /// </summary>
    public Command SignInTreatmentCommand => this._SignInTreatmentCommand ?? (_SignInTreatmentCommand = new Command(() =>
    {
        SignInTreatment();
    }));

    private Command _OpenAnatominalSubSitesCommand;
    /// <summary>
    /// Opens the multi-select page for the sub sites of the chosen anatomical site and copies the
    /// user's choices back when the page reports them.
    /// </summary>
    public Command OpenAnatominalSubSitesCommand => this._OpenAnatominalSubSitesCommand ?? (_OpenAnatominalSubSitesCommand = new Command(async () =>
    {
        try
        {
            // AnatomicalSubSites is rebuilt by the SelectedAnatomicalSitePro setter, so an empty
            // list means no chosen site has child sub sites; the user is told to pick a site
            // first.
            if (this.AnatomicalSubSites == null || this.AnatomicalSubSites.Count == 0)
            {
                await this.AlertAsync(AppResources.PleaseSelectAnatomicalSites);
                return;
            }

            
            // The current sub-site list, including each item's IsSelected flag, is handed over as
            // JSON before the page is pushed, so earlier choices appear preselected; the title and
            // selection handler are set on its model after the push.
            var pageOptions = new MultiOptionsPagePro();
            (pageOptions.BindingContext as PageModels.Emr.Injury.MultiOptionsPageModelPro).ListJsonString = JsonConvert.SerializeObject(this.AnatomicalSubSites);
            await Navigation.PushAsync(pageOptions);
            (pageOptions.BindingContext as PageModels.Emr.Injury.MultiOptionsPageModelPro).Title = "Anatomical Sub Sites";
            (pageOptions.BindingContext as PageModels.Emr.Injury.MultiOptionsPageModelPro).OnItemSelect += (sender, sites) =>
            {
                // The returned collection replaces AnatomicalSubSites, and the label and the ID
                // string are both rebuilt from it so they stay in step.
                this.AnatomicalSubSites = sites;
                this.SelectedAnaSubSites = buildSelectedCheckboxesFromSourceAsString(this.AnatomicalSubSites);
                this.SelectedSubAnatomicalSitesIds = this.GetSubAnatomicalSiteIds(this.AnatomicalSubSites);

                // Gray only when no sub site is selected, which
                // buildSelectedCheckboxesFromSourceAsString reports by returning CLICK_TO_SELECT.
                this.SelectedAnaSitesTextColor = CommonHelper.AreStringsEqual(this.SelectedAnaSubSites, CLICK_TO_SELECT) ? AppColors.DISABLE_GRAY_COLOR : AppColors.BLACK_COLOR;
               
            }; 
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.PUBLIC_TREATMENT_MODE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.OPEN_ANATOMICAL_SUB_SITES_COMMAND);
        }
    }));

    /// <summary>
    /// Comma-separated IDs of the selected sub sites, sent as-is by both create-treatment calls;
    /// the anatomical site setter resets it to empty.
    /// </summary>
    public string SelectedSubAnatomicalSitesIds = String.Empty;

    /// <summary>
    /// Turns the selected items of a sub-site collection into an ID string; any other source type
    /// yields an empty string, and an exception is logged and also returns empty.
    /// </summary>
    private string GetSubAnatomicalSiteIds(Object _source)
    {
        try
        {
            string SubAnatomicalSiteIds = String.Empty;
            // Each selected ID is appended with a trailing comma, so IDs 12 and 30 give "12,30,"
            // before RemoveLastIndexFromString and a trim are applied.
            if (_source is ObservableCollection<InjuryRefDetailSelectedPro>)
            {
                foreach (var item in (_source as ObservableCollection<InjuryRefDetailSelectedPro>).Where(x => x.IsSelected))
                {
                    SubAnatomicalSiteIds = SubAnatomicalSiteIds + item.InjuryRefDetailId.ToString() + ",";
                }
            }
            SubAnatomicalSiteIds = CommonHelper.RemoveLastIndexFromString(SubAnatomicalSiteIds);

            return CommonHelper.ConvertToTrimString(SubAnatomicalSiteIds);
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.PUBLIC_TREATMENT_MODE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SUB_ANATOMICAL_SITE_IDS);
            return String.Empty;
        }
    }

    /// <summary>
    /// Builds the display text for the selected sub sites, or CLICK_TO_SELECT when none are
    /// selected.
    /// </summary>
    private string buildSelectedCheckboxesFromSourceAsString(Object _source)
    {
        try
        {
            String valuesAsString = String.Empty;
            if (_source is ObservableCollection<InjuryRefDetailSelectedPro>)
            {
                var source = _source as ObservableCollection<InjuryRefDetailSelectedPro>;
                if (source != null)
                {
                    // Each selected item shows its PrimaryValue and IntValue, so two selected
                    // items read as "Knee 2, Ankle 1".
                    valuesAsString = string.Join(", ", source.Where(x => x.IsSelected).Select(x => (x.PrimaryValue + " " + x.IntValue.ToString())));
                }
            }

            valuesAsString = Helpers.Constants.TrimStringForCheckBox(valuesAsString);

            // An empty result, from no selections or a source of another type, falls back to
            // CLICK_TO_SELECT.
            return string.IsNullOrEmpty(valuesAsString) ? CLICK_TO_SELECT : valuesAsString;
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.PUBLIC_TREATMENT_MODE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.BUILD_SELECTED_CHECKBOXES_FROM_SOURCE_AS_STRING);
            // On an exception the label becomes an empty string rather than CLICK_TO_SELECT, so
            // its color turns black.
            return String.Empty;
        }
    }

    /// <summary>
    /// Checks that a real sport is chosen in the active mode, calls the Pro or basic
    /// create-treatment API, and on "success" shows a confirmation and clears the form for the next
    /// athlete.
    /// </summary>
    private async Task SignInTreatment()
    {
        if (!await this.IsInternetAvailableAsync())
        {
            return;
        }

        // Only the visible mode's picker is checked; the other picker's value is ignored.
        if (this.IsNameAndDoBStackVisible)
        {
            if (this.SelectedSport_NameAndDoB == null)
            {
                this.AlertAsync(AppResources.SportMustBeSelected);
                return;
            }

            // ID -1 is the "--/--" entry that AthleteCheck puts at the head of the list.
            if (this.SelectedSport_NameAndDoB.ID == -1)
            {
                this.AlertAsync(AppResources.SportMustBeSelected);
                return;
            }
        }
        else
        {
            if (this.SelectedSport_SID == null)
            {
                this.AlertAsync(AppResources.SportMustBeSelected);
                return;
            }

            if (this.SelectedSport_SID.ID == -1)
            {
                this.AlertAsync(AppResources.SportMustBeSelected);
                return;
            }
        }

        this.ShowLoading();
        try
        {
            dynamic result = null;
            // The Pro call sends the Pro site ID, the Pro body side and the sub-site ID string;
            // the basic call sends the basic site and side objects.
            if (IsProVersion)
            {
                
                // The sport ID comes from the picker of whichever lookup mode is visible.
                result = await CoachApiCall.AthleteApiCallCoach
               .Get().CreateNewTreatmentForPublicTreatmentPro(this._AthleteInfo
                                                            , (this.IsNameAndDoBStackVisible ? this.SelectedSport_NameAndDoB.ID : this.SelectedSport_SID.ID), IsProVersion ? this.SelectedAnatomicalSitePro.InjuryRefDetailId : this.SelectedAnatomicalSitePro.InjuryRefDetailId, this.SelectedBodySidePro, SelectedSubAnatomicalSitesIds);
            }
            else
            {
                result = await CoachApiCall.AthleteApiCallCoach
               .Get().CreateNewTreatmentForPublicTreatment(this._AthleteInfo
                                                            , (this.IsNameAndDoBStackVisible ? this.SelectedSport_NameAndDoB.ID : this.SelectedSport_SID.ID), IsProVersion ? this.SelectedAnatomicalSitePro.InjuryRefDetailId : this.SelectedAnatomicalSite.InjuryRefDetailId, this.SelectedBodySide, SelectedSubAnatomicalSitesIds);
            }

            // A null result and any reply other than "success" both show the same sign-in error.
            if (result != null)
            {
                this.HideLoading();
                // The reply is converted to a string and compared against "success" through
                // CommonHelper.AreStringsEqual.
                if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(result), "success"))
                {
                    await this.AlertAsync(AppResources.SignInTreatmentSuccess);

                    // The name is cleared before any later DoB change, so resetting DoB cannot
                    // start a new search.
                    this.LNameText = string.Empty;
                    this.SIDText = string.Empty;
                    this.AthleteSearchResultText = string.Empty;
                    this.AthleteSearchResultTextColor = AppColors.TRY_AGAIN_RED_COLOR;
                    this.SportPickerBGColor = AppColors.DISABLE_GRAY_COLOR;
                    this.SportPickerEnabled = false;
                    this.SportList = new ObservableCollection<IDValuePair>();
                    this.SelectedSport_SID = null;
                    this.SelectedSport_NameAndDoB = null;
                    // The date of birth and the sub-site label are reset only in the Pro branch;
                    // the basic branch resets just the site and side pickers.
                    if (IsProVersion)
                    {
                        this.DoB = new DateTime(DefaultDateYear, DefaultDateMonth, DefaultDateDay);
                        // Picking the first entry runs the SelectedAnatomicalSitePro setter, which
                        // also clears the sub-site IDs and rebuilds AnatomicalSubSites for the
                        // "--/--" entry.
                        this.SelectedAnatomicalSitePro = this.AnatomicalSitesPro.First();
                        this.SelectedAnaSubSites = CLICK_TO_SELECT;
                        this.SelectedBodySidePro = this.BodySidesPro.First();
                    }
                    else
                    {
                        this.SelectedAnatomicalSite = this.AnatomicalSites.First();
                        this.SelectedBodySide = this.BodySides.First();
                    }
                     
                }
                else
                {
                    this.AlertAsync(AppResources.SignInTreatmentError);
                }
            }
            else
            {
                this.HideLoading();
                this.AlertAsync(AppResources.SignInTreatmentError);
            }
        }
        catch (Exception ex)
        {
            this.HideLoading();
            App.GlobalLog(ex, NewRelicConstant.PUBLIC_TREATMENT_MODE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SIGN_IN_TREATMENT);
        }
    }

    private Command _ExitCommand;
    /// <summary>
    /// Signs out of the public treatment session: it clears the user and token, stores Coach mode
    /// with the Treatment sub-mode, resets the live hub connection and shows the entry page.
    /// </summary>
    public Command ExitCommand => this._ExitCommand ?? (this._ExitCommand = new Command(() =>
    {
       
        // The stored settings and the in-memory App values are both set, so the saved mode and the
        // current mode agree.
        App.CurrentUser = null;
        App.Settings.SetAccessToken(string.Empty);
        App.Settings.SetAppMode(AppMode.Coach);
        App.Settings.SetCoachAppMode(ModeType.Treatment);
        App.CurrentAppMode = AppMode.Coach;
        App.CoachAppMode = ModeType.Treatment;

        // CurrentAppMode was just set to Coach, so both this check and the later one take the
        // Coach branch.
        if (App.CurrentAppMode == AppMode.Coach)
        {
            App.SwitchCoachMainPage(CoachPageType.Entry);
        }
        else if (App.CurrentAppMode == AppMode.Health)
        {
            App.SwitchHealthMainPage(CoachPageType.HealthLogin);
        }

        // The null-conditional calls skip the hub when no SignalR client exists.
        App.SignalR?.ResetFlags();
        App.SignalR?.DisconnectFromMessageHub();

        if (App.CurrentAppMode == AppMode.Coach)
        {
            App.SwitchCoachMainPage(CoachPageType.Entry);
        }
        else
        {
            App.SwitchHealthMainPage(CoachPageType.HealthLogin);
        }
    }));
    #endregion

    #region Pro Or Basic
    private bool _showProVersion;

    /// <summary>
    /// Set from IsProVersion in init; the view binds to it to show either the Pro or the basic
    /// pickers.
    /// </summary>
    public bool ShowProVersion
    {
        get => this._showProVersion;
        set
        {
            this._showProVersion = value;
            this.onPropChange("ShowProVersion");
        }
    }
    private ObservableCollection<InjuryRefDetailSelected> _anatomicalSites;
    public ObservableCollection<InjuryRefDetailSelected> AnatomicalSites
    {
        get => this._anatomicalSites;
        set
        {
            this._anatomicalSites = value;
            this.onPropChange("AnatomicalSites");
        }
    }

    private InjuryRefDetailSelected _selectedAnatomicalSite;
    /// <summary>
    /// Assigning null stores it but raises no change notification, so the view keeps showing the
    /// earlier item.
    /// </summary>
    public InjuryRefDetailSelected SelectedAnatomicalSite
    {
        get => this._selectedAnatomicalSite;
        set
        {
            this._selectedAnatomicalSite = value;

            if (this._selectedAnatomicalSite == null)
            {
                return;
            }
            
            this.onPropChange("SelectedAnatomicalSite");
        }
    }
    private ObservableCollection<InjuryRefDetailSelectedPro> _anatomicalSitesPro;
    public ObservableCollection<InjuryRefDetailSelectedPro> AnatomicalSitesPro
    {
        get => this._anatomicalSitesPro;
        set
        {
            this._anatomicalSitesPro = value;
            this.onPropChange("AnatomicalSitesPro");
        }
    }
    private InjuryRefDetailSelectedPro _selectedAnatomicalSitePro;
    /// <summary>
    /// Choosing a Pro site marks only that entry as selected in AnatomicalSitesPro, resets the
    /// sub-site label, IDs and color, and rebuilds AnatomicalSubSites from that site's children;
    /// AnatomicalSitesPro must already be set, otherwise the error is caught and logged.
    /// </summary>
    public InjuryRefDetailSelectedPro SelectedAnatomicalSitePro
    {
        get => this._selectedAnatomicalSitePro;
        set
        {
            try
            {
                this._selectedAnatomicalSitePro = value;

                // Null is stored without notification or any rebuild of the sub sites.
                if (this._selectedAnatomicalSitePro == null)
                {
                    return;
                }
                // New wrapper objects are built from App.InjuryRefDetailsPro on every selection,
                // so no sub-site selection carries over from a previous site.
                var newAnatomicalSites = new List<InjuryRefDetailSelectedPro>();
               
                foreach (var site in App.InjuryRefDetailsPro.Where(x => { return CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SubSiteOfInjuryPro); }))
                {
                    newAnatomicalSites.Add(new InjuryRefDetailSelectedPro(site));
                }
                // i keeps the index of the entry whose ID matches the chosen site; it stays -1
                // when no entry matches, and then nothing is marked selected.
                int i = -1;
                for (int j = 0; j < AnatomicalSitesPro.Count; j++)
                {
                    AnatomicalSitesPro[j].IsSelected = false;
                    if (AnatomicalSitesPro[j].InjuryRefDetailId == _selectedAnatomicalSitePro.InjuryRefDetailId)
                    {
                        i = j;
                    }
                }
                foreach (var item in AnatomicalSitesPro)
                {
                    item.IsSelected = false;
                }
                if (i != -1)
                {
                    AnatomicalSitesPro[i].IsSelected = true;
                }

                // The sub-site label, the ID string and the label color are reset together so that
                // they agree with the new empty selection.
                this.SelectedAnaSubSites = CLICK_TO_SELECT;
                this.SelectedSubAnatomicalSitesIds = String.Empty;

                this.SelectedAnaSitesTextColor = AppColors.DISABLE_GRAY_COLOR;

                // Only sub sites whose ParentInjuryRefDetailID equals the chosen site's ID are
                // kept; for the "--/--" entry, ID 0, this is normally empty.
                this.AnatomicalSubSites = new ObservableCollection<InjuryRefDetailSelectedPro>(newAnatomicalSites.Where(x => { return x.ParentInjuryRefDetailID == this._selectedAnatomicalSitePro.InjuryRefDetailId; }).ToList());

                // The change notification is raised last, once the sub-site list is already
                // rebuilt.
                this.onPropChange("SelectedAnatomicalSitePro");
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.PUBLIC_TREATMENT_MODE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SELECTED_ANATOMICAL_SITE_PRO);
            }
        }
    }
    private ObservableCollection<InjuryRefDetailSelectedPro> _anatomicalSubSites;
    /// <summary>
    /// Filled only by the SelectedAnatomicalSitePro setter and the multi-select callback; the
    /// open-sub-sites command refuses to run while it is null or empty.
    /// </summary>
    public ObservableCollection<InjuryRefDetailSelectedPro> AnatomicalSubSites
    {
        get => this._anatomicalSubSites;
        set
        {
            this._anatomicalSubSites = value;
            this.onPropChange("AnatomicalSubSites");
        }
    }
    private InjuryRefDetailSelectedPro _selectedAnatomicalSubSitePro;
    public InjuryRefDetailSelectedPro SelectedAnatomicalSubSitePro
    {
        get => this._selectedAnatomicalSubSitePro;
        set
        {
            this._selectedAnatomicalSubSitePro = value;
            this.onPropChange("SelectedAnatomicalSubSitePro");
        }
    }
    List<InjuryTreatmentRefXref> _treatmentXrefs { get; set; }
    /// <summary>
    /// Builds the anatomical site picker, with a leading "--/--" entry of ID 0, from the Pro or
    /// basic reference data, then selects that entry.
    /// </summary>
    private void GetAnatomicalSites()
    {
        try
        {
            if (IsProVersion)
            {
                var InjuryRefDetailsPro = new List<InjuryRefDetailSelectedPro>();
                InjuryRefDetailsPro = new List<InjuryRefDetailSelectedPro>()
                {
                    new InjuryRefDetailSelectedPro() { PrimaryValue = "--/--",InjuryRefDetailId = 0}
                };
                // Pro headers are compared as integers against the SiteOfInjuryPro enum value,
                // while the basic branch compares the header enum directly.
                var anatominalSites = App.InjuryRefDetailsPro.Where(x => { return CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SiteOfInjuryPro); });
                foreach (var item in anatominalSites)
                {
                    InjuryRefDetailsPro.Add(new InjuryRefDetailSelectedPro(item));
                }
                this.AnatomicalSitesPro = new ObservableCollection<InjuryRefDetailSelectedPro>(InjuryRefDetailsPro);
                // Selecting the first entry here runs the Pro setter, which builds the initial,
                // normally empty, sub-site list.
                this.SelectedAnatomicalSitePro = AnatomicalSitesPro.First();
               
            }
            else
            {
                // The basic branch has no sub sites; its site setter only stores the value and
                // notifies.
                var anatominalSites = new List<InjuryRefDetailSelected>();
                anatominalSites = new List<InjuryRefDetailSelected>()
                {
                    new InjuryRefDetailSelected() { PrimaryValue = "--/--",InjuryRefDetailId = 0}
                };
                foreach (var item in App.InjuryRefDetails.Where(x => { return x.InjuryRefHeader == LorvaRel.Objects.Enums.InjuryRefHeader.SiteOfInjury; }))
                {
                    anatominalSites.Add(new InjuryRefDetailSelected(item));
                }
                this.AnatomicalSites = new ObservableCollection<InjuryRefDetailSelected>(anatominalSites);
                this.SelectedAnatomicalSite = AnatomicalSites.First();
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.PUBLIC_TREATMENT_MODE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ANATOMICAL_SITES);
        }
    }

    private ObservableCollection<InjuryRefDetailSelected> _bodysides;
    public ObservableCollection<InjuryRefDetailSelected> BodySides
    {
        get => this._bodysides;
        set
        {
            this._bodysides = value;
            this.onPropChange("BodySides");
        }
    }

    private InjuryRefDetailSelected _selectedBodySide;
    /// <summary>
    /// Basic body side, sent as an object to the basic create-treatment call.
    /// </summary>
    public InjuryRefDetailSelected SelectedBodySide
    {
        get => this._selectedBodySide;
        set
        {
            this._selectedBodySide = value;
            this.onPropChange("SelectedBodySide");
        }
    }
    private ObservableCollection<InjuryRefDetailSelectedPro> _bodysidesPro;
    public ObservableCollection<InjuryRefDetailSelectedPro> BodySidesPro
    {
        get => this._bodysidesPro;
        set
        {
            this._bodysidesPro = value;
            this.onPropChange("BodySidesPro");
        }
    }

    private InjuryRefDetailSelectedPro _selectedBodySidePro;
    public InjuryRefDetailSelectedPro SelectedBodySidePro
    {
        get => this._selectedBodySidePro;
        set
        {
            this._selectedBodySidePro = value;
            this.onPropChange("SelectedBodySidePro");
        }
    }
    /// <summary>
    /// Builds the body side picker the same way as the site picker, with a leading "--/--" entry of
    /// ID 0, and selects that entry.
    /// </summary>
    private void GetBodySides()
    {
        try
        {
            if (IsProVersion)
            {
                var bodySides = new List<InjuryRefDetailSelectedPro>();
                bodySides = new List<InjuryRefDetailSelectedPro>()
                {
                    new InjuryRefDetailSelectedPro() { PrimaryValue = "--/--",InjuryRefDetailId = 0}
                };
                // Pro entries are filtered by converting each header to an integer and matching
                // the BodySidePro enum value.
                foreach (var item in App.InjuryRefDetailsPro.Where(x => { return CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.BodySidePro); }))
                {
                    bodySides.Add(new InjuryRefDetailSelectedPro(item));
                }
                this.BodySidesPro = new ObservableCollection<InjuryRefDetailSelectedPro>(bodySides);
                // The "--/--" entry is selected at start and again after every successful sign-in.
                this.SelectedBodySidePro = BodySidesPro.First();
            }
            else
            {
                var bodySides = new List<InjuryRefDetailSelected>();
                bodySides = new List<InjuryRefDetailSelected>()
                {
                    new InjuryRefDetailSelected() { PrimaryValue = "--/--",InjuryRefDetailId = 0}
                };
                foreach (var item in App.InjuryRefDetails.Where(x => { return x.InjuryRefHeader == LorvaRel.Objects.Enums.InjuryRefHeader.BodySide; }))
                {
                    bodySides.Add(new InjuryRefDetailSelected(item));
                }
                this.BodySides = new ObservableCollection<InjuryRefDetailSelected>(bodySides);
                this.SelectedBodySide = BodySides.First();
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.PUBLIC_TREATMENT_MODE_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_BODY_SIDES);
        }
    }
    #endregion
}
