/*
 * Backs a tab that shows one athlete's profile. It formats fields of the AthleteDetail passed in,
 * tracks which collapsible sections are expanded, and loads eligibility by season from the coach
 * API. The constructor starts the season load, which fills SeasonList with a placeholder followed
 * by the district seasons and then picks a season. Assigning a real season through SelectedSeason
 * is what fetches eligibility, and when no seasons come back eligibility is fetched directly with
 * season ID 0. The eligibility result decides which of the sport list, general-eligible view,
 * non-eligible view and season picker are shown, while tapped email, phone and map links go
 * through HyperLinkCommand.
 */
using System.Collections.ObjectModel;
using Microsoft.Maui.Devices.Sensors;
using Newtonsoft.Json;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using LorvaRel.Objects;

namespace RalriVio.PageModels.Coach;

/// <summary>
/// View model for one athlete's profile tab. Every property setter raises onPropChange with the
/// property's own name, so bound views refresh on each assignment.
/// </summary>
public class StudentProfileTabPageModel : BasePageModel
{
    #region constructor

    /// <summary>
    /// Fills the display values from the given detail and leaves every section expanded.
    /// AthleteInfo is assigned first because every later line reads from it.
    /// </summary>
    public StudentProfileTabPageModel(AthleteDetail _detail) : base(true)
    {
        AthleteInfo = _detail;
        // The returned Task is not awaited, so the rest of the constructor runs before the seasons
        // arrive. SeasonList and SelectedSeason are set later, when the call completes.
        GetDistrictSeasons();
        year = AthleteInfo.EnterYear;
        StudentInfoArrowRotation = 90;
        // The backing field starts false, so this makes the student section visible. Paired with
        // the 90-degree arrow above, it matches the state the toggle command gives the other
        // sections.
        StudentInfoVisible = !StudentInfoVisible;
        ShowForSport = App.CurrentAppMode == Enums.AppMode.Coach;
        Transfered = AthleteInfo.Transfered ? "Yes" : "No";
        // Only "M" and "F" are mapped. Any other value, null included, shows as "Non-Binary".
        Gender = AthleteInfo.Gender == "M" ? "Male" : AthleteInfo.Gender == "F" ? "Female" : "Non-Binary";

        // The row gets a fixed height of 20 only when both MedicalConditions and ListMedications
        // are null or empty. If either has text, the row sizes to its content.
        MedicalConditionHeight = string.IsNullOrEmpty(AthleteInfo.MedicalConditions) ? string.IsNullOrEmpty(AthleteInfo.ListMedications) ? 20 : GridLength.Auto : GridLength.Auto;
        StudentInfoLabel = AppResources.StudentInfo_ + App.SelectedYear;
        // Each call flips that section from hidden with a 0 arrow to visible with a 90 arrow, so
        // all seven sections open expanded. Calling any of these twice would collapse that section
        // again.
        SectionShowHideCommand.Execute("GUARDIAN 1 INFO");
        SectionShowHideCommand.Execute("GUARDIAN 2 INFO");
        SectionShowHideCommand.Execute("MEDICAL INFO");
        SectionShowHideCommand.Execute("PHYSICIAN AND INSURANCE");
        SectionShowHideCommand.Execute("EMERGENCY CONTACT");
        SectionShowHideCommand.Execute("STUDENT ELIGIBILITY");
    }

    #endregion

    #region Public Properties

    #region StudentInfoArrowRotation

    private double _studentInfoArrowRotation;

    public double StudentInfoArrowRotation
    {
        get { return _studentInfoArrowRotation; }
        set
        {
            _studentInfoArrowRotation = value;
            onPropChange("StudentInfoArrowRotation");
        }
    }

    #endregion

    #region GuardianInfo1ArrowRotation

    private double _guardianInfo1ArrowRotation;

    public double GuardianInfo1ArrowRotation
    {
        get { return _guardianInfo1ArrowRotation; }
        set
        {
            _guardianInfo1ArrowRotation = value;
            onPropChange("GuardianInfo1ArrowRotation");
        }
    }

    #endregion

    #region GuardianInfo2ArrowRotation

    private double _gardianInfo2ArrowRotation;

    public double GardianInfo2ArrowRotation
    {
        get { return _gardianInfo2ArrowRotation; }
        set
        {
            _gardianInfo2ArrowRotation = value;
            onPropChange("GardianInfo2ArrowRotation");
        }
    }

    #endregion

    #region MedicalInfoArrowRotation

    private double _medicalInfoArrowRotation;

    public double MedicalInfoArrowRotation
    {
        get { return _medicalInfoArrowRotation; }
        set
        {
            _medicalInfoArrowRotation = value;
            onPropChange("MedicalInfoArrowRotation");
        }
    }

    #endregion

    #region PhysicianAndInsuranceArrowRotation

    private double _physicianAndInsuranceArrowRotation;

    public double PhysicianAndInsuranceArrowRotation
    {
        get { return _physicianAndInsuranceArrowRotation; }
        set
        {
            _physicianAndInsuranceArrowRotation = value;
            onPropChange("PhysicianAndInsuranceArrowRotation");
        }
    }

    #endregion

    #region EmergencyContactArrowRotation

    private double _emergencyContactArrowRotation;

    public double EmergencyContactArrowRotation
    {
        get { return _emergencyContactArrowRotation; }
        set
        {
            _emergencyContactArrowRotation = value;
            onPropChange("EmergencyContactArrowRotation");
        }
    }

    #endregion

	#region StudentEligibilityArrowRotation

	private double _studentEligibilityArrowRotation;

	public double StudentEligibilityArrowRotation
	{
		get { return _studentEligibilityArrowRotation; }
		set
		{
			_studentEligibilityArrowRotation = value;
			onPropChange("StudentEligibilityArrowRotation");
		}
	}

	#endregion

    #region SectionShowHideCommand

    private Command _sectionShowHideCommand;

    /// <summary>
    /// Created on first access and reused after that. The parameter is the section's title string,
    /// and it must match a case exactly, including upper case.
    /// </summary>
    public Command SectionShowHideCommand
    {
        get => _sectionShowHideCommand ?? (_sectionShowHideCommand = new Command(
        s =>
        {
            // A null or non-string parameter, or an unknown title, matches no case, so nothing
            // changes.
            switch (s as string)
            {
                case "STUDENT INFO":
                    // Any rotation other than 0 becomes 0, and 0 becomes 90. Because the
                    // constructor sets each arrow and its visibility flag together, an arrow at 90
                    // goes with a visible section.
                    StudentInfoArrowRotation = StudentInfoArrowRotation == 0 ? 90 : 0;
                    StudentInfoVisible =  !StudentInfoVisible;
                    break;
                case "GUARDIAN 1 INFO":
                    GuardianInfo1ArrowRotation = GuardianInfo1ArrowRotation == 0 ? 90 : 0;
                    GuardianInfo1Visible =  !GuardianInfo1Visible;
                    break;
                case "GUARDIAN 2 INFO":
                    GardianInfo2ArrowRotation = GardianInfo2ArrowRotation == 0 ? 90 : 0;
                    GuardianInfo2Visible = !GuardianInfo2Visible;
                    break;
                case "MEDICAL INFO":
                    MedicalInfoArrowRotation = MedicalInfoArrowRotation == 0 ? 90 : 0;
                    MedicalInfo = !MedicalInfo;
                    break;
                case "PHYSICIAN AND INSURANCE":
                    PhysicianAndInsuranceArrowRotation = PhysicianAndInsuranceArrowRotation == 0 ? 90 : 0;
                    PhysicianAndInsurance = !PhysicianAndInsurance;
                    break;
                case "EMERGENCY CONTACT":
                    EmergencyContactArrowRotation = EmergencyContactArrowRotation == 0 ? 90 : 0;
                    EmergencyContact = !EmergencyContact;
                    break;
				case "STUDENT ELIGIBILITY":
					StudentEligibilityArrowRotation = StudentEligibilityArrowRotation == 0 ? 90 : 0;
					Eligibility = !Eligibility;
					break;
			}
        }));
    }

    #endregion
    #region StudentInfoVisible

    private bool _studentInfoVisible;

    public bool StudentInfoVisible
    {
        get { return _studentInfoVisible; }
        set
        {
            _studentInfoVisible = value;
            onPropChange("StudentInfoVisible");
        }
    }

    #endregion

    #region _guardianInfo1Visible

    private bool _guardianInfo1Visible;

    public bool GuardianInfo1Visible
    {
        get { return _guardianInfo1Visible; }
        set
        {
            _guardianInfo1Visible = value;
            onPropChange("GuardianInfo1Visible");
        }
    }

    #endregion

    #region GuardianInfo2Visible

    private bool _guardianInfo2Visible;

    public bool GuardianInfo2Visible
    {
        get { return _guardianInfo2Visible; }
        set
        {
            _guardianInfo2Visible = value;
            onPropChange("GuardianInfo2Visible");
        }
    }

    #endregion

    #region MedicalInfo

    private bool _medicalInfo;

    public bool MedicalInfo
    {
        get { return _medicalInfo; }
        set
        {
            _medicalInfo = value;
            onPropChange("MedicalInfo");
        }
    }

    #endregion

    #region PhysicianAndInsurance

    private bool _physicianAndInsurance;

    public bool PhysicianAndInsurance
    {
        get { return _physicianAndInsurance; }
        set
        {
            _physicianAndInsurance = value;
            onPropChange("PhysicianAndInsurance");
        }
    }

    #endregion
    #region Eligibility

    private bool _eligibility;

    public bool Eligibility
    {
        get { return _eligibility; }
        set
        {
            _eligibility = value;
            onPropChange("Eligibility");
        }
    }

    #endregion
    #region EmergencyContact

    private bool _emergencyContact;

    public bool EmergencyContact
    {
        get { return _emergencyContact; }
        set
        {
            _emergencyContact = value;
            onPropChange("EmergencyContact");
        }
    }

    #endregion

    /// <summary>
    /// Set from AthleteInfo.EnterYear in the constructor.
    /// </summary>
    private int year;

    #region MedicalConditionHeight

    private GridLength _medicalConditionHeight;

    public GridLength MedicalConditionHeight
    {
        get { return _medicalConditionHeight; }
        set
        {
            _medicalConditionHeight = value;
            onPropChange("MedicalConditionHeight");
        }
    }

    #endregion

    #region AthleteInfo

    private AthleteDetail _athlete;

    public AthleteDetail AthleteInfo
    {
        get { return _athlete; }
        set
        {
            _athlete = value;
            onPropChange("AthleteInfo");
        }
    }

    #endregion

    #region ShowEligibilityList

    private bool _showEligibilityList;

    public bool ShowEligibilityList
    {
        get { return _showEligibilityList; }
        set
        {
            _showEligibilityList = value;
            onPropChange("ShowEligibilityList");
        }
    }
    #endregion

    #region StudentInfoLabel

    private string _studentinfolabel;

    public string StudentInfoLabel
    {
        get { return _studentinfolabel; }
        set
        {
            _studentinfolabel = value;
            onPropChange("StudentInfoLabel");
        }
    }
    #endregion

    #region ShowNonEligible

    private bool _showNonEligible;

    public bool ShowNonEligible
    {
        get { return _showNonEligible; }
        set
        {
            _showNonEligible = value;
            onPropChange("ShowNonEligible");
        }
    }

	#endregion

	#region ShowSeasonPicker

	/// <summary>
	/// Starts true, so the picker is shown until an eligibility result hides it.
	/// </summary>
	private bool _showSeasonPicker = true;

	public bool ShowSeasonPicker
	{
        get { return _showSeasonPicker; }
        set
        {
            _showSeasonPicker = value;
            onPropChange("ShowSeasonPicker");
        }
    }

    #endregion

    #region ShowGeneralEligible

    private bool _showGeneralEligible;

    public bool ShowGeneralEligible
    {
        get { return _showGeneralEligible; }
        set
        {
            _showGeneralEligible = value;
            onPropChange("ShowGeneralEligible");
        }
    }

    #endregion

    #region SelectedSeason

    private IDValuePair _selectedSeason;

    /// <summary>
    /// The season chosen in the picker. GetDistrictSeasons also assigns it, choosing either the
    /// placeholder with ID -1 or the first in-range season.
    /// </summary>
    public IDValuePair SelectedSeason
    {
        get { return _selectedSeason; }
        set
        {
            // Assigning a value equal to the current one under == raises no notification and
            // starts no new fetch.
            if (_selectedSeason == value) return;

            _selectedSeason = value;
            onPropChange("SelectedSeason");

            // The placeholder's ID of -1 never triggers a fetch. Any other season starts
            // GetStudentEligibility without waiting for it. The value must not be null, because
            // its ID is read here.
            if (value.ID != -1) GetStudentEligibility();
        }
    }

    #endregion

    #region SeasonList

    private ObservableCollection<IDValuePair> _seasonList;

    public ObservableCollection<IDValuePair> SeasonList
    {
        get { return _seasonList; }
        set
        {
            _seasonList = value;
            onPropChange("SeasonList");
        }
    }

    #endregion
    /// <summary>
    /// Loads the district seasons into SeasonList and selects one. That selection, or the fallback
    /// below, leads to the eligibility fetch. Any exception is logged and leaves the current lists
    /// as they were.
    /// </summary>
    public async Task GetDistrictSeasons()
    {
        try
        {
            // Without a connection it returns before touching SeasonList or eligibility, so
            // neither is loaded.
            var isInternetAvailable = await IsInternetAvailableAsync();
            if (!isInternetAvailable) return;

            dynamic resp = await MainApiCallCoach.Get().GetDistrictSeasons();
            // The response is dynamic, so Count is resolved at run time. A response with no Count
            // member throws and is logged by the catch below.
            if (resp != null && resp.Count != 0)
            {
                // The response is turned into a string and then parsed as a list of Season
                // records.
                List<Season> data = JsonConvert.DeserializeObject<List<Season>>(CommonHelper.ConvertToString(resp));
                var seasonList = new ObservableCollection<IDValuePair>();
                // A placeholder entry is placed first so the picker has a "Select Season" choice.
                // Its ID of -1 is what the SelectedSeason setter uses to skip fetching.
                var seasonSelect = new IDValuePair
                {
                    ID = -1,
                    Value = "Select Season",
                    Active = false
                };
                seasonList.Add(seasonSelect);
                // Each season keeps its ID and name, and InRange becomes Active.
                foreach (var item in data)
                {
                    var season = new IDValuePair
                    {
                        ID = item.SeasonId,
                        Value = item.SeasonName,
                        Active = item.InRange
                    };
                    seasonList.Add(season);
                }
                SeasonList = seasonList;
                // Picks the first active entry. The placeholder is never active, so it is chosen
                // only when no season is in range. Example: seasons Fall (not in range) and Winter
                // (in range) give the list [Select Season, Fall, Winter], Winter is selected, and
                // its ID starts the eligibility fetch.
                SelectedSeason = SeasonList.Count((x => x.Active)) == 0 ? seasonSelect : SeasonList.Where((x => x.Active)).FirstOrDefault();
            }
			else
            {
                // With a null or empty season response, SelectedSeason and SeasonList stay null.
                // The fetch therefore uses season ID 0, and a non-empty sport list then hides the
                // picker.
                GetStudentEligibility();
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.STUDENT_PROFILE_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_DISTRICT_SEASONS);
        }
    }

    #region EligibilityListHeight
	private double _eligibilityListHeight;

	public double EligibilityListHeight
	{
    	get { return _eligibilityListHeight; }
    	set
    	{
        	_eligibilityListHeight = value;
        	onPropChange("EligibilityListHeight");
    	}
	}

    #endregion

    #region StudentEligibility

    private AthleteEligibility _athleteEligibility;

    public AthleteEligibility StudentEligibility
    {
        get { return _athleteEligibility; }
        set
        {
            _athleteEligibility = value;
            onPropChange("StudentEligibility");
        }
    }

    #endregion

    #region EligibilityList

    private List<AthleteSportMobile> _eligibilityList;

    public List<AthleteSportMobile> EligibilityList
    {
        get { return _eligibilityList; }
        set
        {
            _eligibilityList = value;
            onPropChange("EligibilityList");
        }
    }

    #endregion

    /// <summary>
    /// Fetches eligibility for the selected season and switches the views between the sport-level
    /// list, the general-eligible message and the non-eligible message. Offline it returns without
    /// changing anything, and any exception is logged.
    /// </summary>
    public async Task GetStudentEligibility()
    {
        try
        {
            var isInternetAvailable = await IsInternetAvailableAsync();
            if (!(isInternetAvailable)) { return; }

            // No selection means season 0. This is the path GetDistrictSeasons takes when the API
            // returns no seasons.
            var seasonId = SelectedSeason != null ? SelectedSeason.ID : 0;
            var resp = await AthleteApiCallCoach.Get().GetAthleteEligibility(seasonId);
            // A null response leaves StudentEligibility and every view flag as they were.
            if (resp != null)
            {
                StudentEligibility = JsonConvert.DeserializeObject<AthleteEligibility>(CommonHelper.ConvertToString(resp));
                // If SportLevelEligibility is null, reading Count throws, and the exception is
                // logged by the catch.
                if (StudentEligibility.SportLevelEligibility.Count > 0)
                {
                    // Serializing the sport-level entries and parsing them again turns them into
                    // AthleteSportMobile items, which is the type the list binds to.
                    var eligibilityList = JsonConvert.SerializeObject(StudentEligibility.SportLevelEligibility);
                    EligibilityList = JsonConvert.DeserializeObject<List<AthleteSportMobile>>(CommonHelper.ConvertToString(eligibilityList));
                    ShowNonEligible = false;
                    ShowEligibilityList = true;
                    // Gives each row 70 units of height. For example, 3 sports give a list 210
                    // tall.
                    EligibilityListHeight = EligibilityList.Count * 70;

                    // The picker stays visible whenever seasons were loaded. It is hidden only
                    // when no season list exists to choose from.
                    if (SeasonList == null)
                    {
                        ShowSeasonPicker = false;
                    }
                }
                else
                {
                    // With no sport-level entries, the general flag decides the view. In both
                    // outcomes the sport list and the picker are hidden.
                    if (StudentEligibility.GeneralEligible == false)
                    {
                        ShowNonEligible = true;
                        ShowSeasonPicker = false;
                        ShowEligibilityList = false;
                    }
                    else
                    {
						// Shows the general-eligible message in place of the sport list.
						ShowGeneralEligible = true;
                        ShowEligibilityList = false;
                        ShowSeasonPicker = false;

					}
				}
            }
        }
        catch(Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.STUDENT_PROFILE_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_STUDENT_ELIGIBILITY);
        }
    }

    #region ShowForSport

    private bool _showForSport;

    /// <summary>
    /// True only in Coach mode. This is set once in the constructor.
    /// </summary>
    public bool ShowForSport
    {
        get { return _showForSport; }
        set
        {
            _showForSport = value;
            onPropChange("ShowForSport");
        }
    }

    #endregion

    #region Transfered

    private string _transfered;

    /// <summary>
    /// Holds "Yes" or "No", taken from AthleteInfo.Transfered in the constructor.
    /// </summary>
    public string Transfered
    {
        get { return _transfered; }
        set
        {
            _transfered = value;
            onPropChange("Transfered");
        }
    }
    #endregion

    #region Gender

    private string _gender;

    public string Gender
    {
        get { return _gender; }
        set
        {
            _gender = value;
            onPropChange("Gender");
        }
    }
    #endregion

    #endregion

    #region Common Methods
    private Command _hyperLinkCommand;

    /// <summary>
    /// Created on first access. It forwards the tapped item's parameter to HyperLinkTapHandler,
    /// which expects a string starting with "EML", "TEL" or "MAP".
    /// </summary>
    public Command HyperLinkCommand
    {
        get => _hyperLinkCommand ?? (_hyperLinkCommand = new Command(
        e =>
        {
            HyperLinkTapHandler(e);
        }));
    }

    /// <summary>
    /// Acts on the link by its three-letter prefix. Because the method is async void, the caller
    /// cannot await it, so every failure is caught and logged here.
    /// </summary>
    private async void HyperLinkTapHandler(object e)
    {
        try
        {
            string link = string.Empty;

            // A parameter shorter than three characters makes Substring throw, and that is logged.
            // Any prefix other than the three below does nothing.
            switch (CommonHelper.ConvertToString(e).Substring(0, 3))
            {
                case "EML":
                    // Email links are acted on only in Coach mode. In other modes the tap is
                    // ignored.
                    if (App.CurrentAppMode == Enums.AppMode.Coach)
                    {
                        link = CommonHelper.ConvertToString(e).Replace("EML|", string.Empty);

                        // On devices where email compose is not supported, nothing happens.
                        if (Email.Default.IsComposeSupported)
                        {
                            // The draft opens with an empty subject and body in plain text, for
                            // the user to fill in.
                            string subject = string.Empty;
                            string body = string.Empty;
                            string[] recipients = new[] { link };

                            var message = new EmailMessage
                            {
                                Subject = subject,
                                Body = body,
                                BodyFormat = EmailBodyFormat.PlainText,
                                To = new(recipients)
                            };
                            Email.Default.ComposeAsync(message);
                        }
                    }
                    break;

                case "TEL":
                    // On Android the user confirms before dialing. On other platforms the stripped
                    // number is opened directly, without a prompt.
                    if (DeviceInfo.Platform == DevicePlatform.Android)
                    {
                        // The prompt shows the same stripped number that is dialed after the user
                        // confirms.
                        bool isConfirm = await Confirm(AppResources.AreYouSureYouWantToMakeThisCall + " " + Constants.RemoveTelFromObject(e) + "?" ,string.Empty , AppResources.Yes , AppResources.Cancel);
                        if (isConfirm)
                        {
                            link = Constants.RemoveTelFromObject(e);
                            if (PhoneDialer.Default.IsSupported)
                                PhoneDialer.Default.Open(link);
                        }
                    }
                    else
                    {
                        link = Constants.RemoveTelFromObject(e);
                        if (PhoneDialer.Default.IsSupported)
                            PhoneDialer.Open(link);
                    }
                    break;

                case "MAP":
                    // Removes every "MAP|" occurrence. For example, "MAP|Springfield" leaves
                    // "Springfield".
                    link = CommonHelper.ConvertToString(e).Replace("MAP|", string.Empty);

                    // Only Locality is filled, and the other address parts are empty. The map app
                    // therefore searches on the stripped text alone.
                    Microsoft.Maui.ApplicationModel.Map.Default.OpenAsync(new Placemark
                    {
                        CountryName = string.Empty,
                        AdminArea = string.Empty,
                        Thoroughfare = string.Empty,
                        Locality = link
                    }, new MapLaunchOptions
                    {
                        Name = string.Empty
                    });
                    break;
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.STUDENT_PROFILE_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.HYPERLINK_TAP_HANDLER);
        }
    }
    #endregion
}
