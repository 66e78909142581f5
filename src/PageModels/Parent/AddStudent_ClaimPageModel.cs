/*
 * Lets a parent link a student to their account using one of three identity combinations, chosen
 * at construction by the claim case: first name, last name and date of birth; student ID and last
 * name; or student ID and date of birth. The bindable fields start empty, and the date starts at a
 * fixed default. The unfocus and date-selected commands re-check the required fields, which either
 * enables the claim button or, in case 2, submits straight away. The claim command validates the
 * input, builds a payload for the chosen case, posts it to the register endpoint with a fresh
 * cancellation token, and turns the response text into an alert or a move to the home page.
 */
using Newtonsoft.Json;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Parent;
public class AddStudent_ClaimPageModel : BasePageModel
{
    /// <summary>
    /// Fixed for the page's lifetime; both the claim command and RequiredFieldsAreFilled switch on
    /// it to decide which fields matter.
    /// </summary>
    private int _claimCase;
    private string _selectedState;
    /// <summary>
    /// Its ID is converted to a string and sent as DistrictId in every claim payload.
    /// </summary>
    private GuidValuePair _selectedDistrict;
    public AddStudent_ClaimPageModel(string SelectedState, GuidValuePair SelectedDistrict, int ClaimCase = 1) : base(true)
    {
        IsNotRootPage = true;
        PageTitle = AppResources.AddAStudent;
        _selectedState = SelectedState;
        _selectedDistrict = SelectedDistrict;

        ClaimBtnEnabled = false;

        Lastname = string.Empty;
        FirstName = string.Empty;
        SID = string.Empty;
        DoB = Constants.DEFAULT_DATE_2000_1_1;
        _claimCase = ClaimCase;
        // Any ClaimCase outside 1–3 leaves all three sections hidden.
        Case1Visible = Case2Visible = Case3Visible = false;
        switch (ClaimCase)
        {
            case 1:
                Case1Visible = true;
                break;
            case 2:
                Case2Visible = true;
                break;
            case 3:
                Case3Visible = true;
                break;
        }

        // A source is created up front so the first Cancel call in the claim command has an
        // instance to act on.
        cancellationTokenSource = new CancellationTokenSource();
        cancellationToken = cancellationTokenSource.Token;
    }

    #region Controles Visible
    public bool Case1Visible { get; set; }
    public bool Case2Visible { get; set; }
    public bool Case3Visible { get; set; }
    #endregion
    private CancellationToken cancellationToken;
    private CancellationTokenSource cancellationTokenSource;
    #region ClaimBtnEnabled
    private bool _claimBtnEnabled;
    public bool ClaimBtnEnabled
    {
        get { return _claimBtnEnabled; }
        set
        {
            _claimBtnEnabled = value;
            onPropChange(nameof(ClaimBtnEnabled));
            // Setting the enabled flag also swaps the button colour, so the colour never needs to
            // be set separately.
            ClaimBtnColor = _claimBtnEnabled ? AppColors.BUTTON_BLUE_COLOR : AppColors.EDIT_GAME_COLOR;
        }
    }
    #endregion
    #region ClaimBtnClicked
    Command _claimBtnClicked;
    public Command ClaimBtnClicked
    {
        get
        {
            return _claimBtnClicked ?? (_claimBtnClicked = new Command(async (e) =>
            {
                if (!await IsInternetAvailableAsync())
                    return;
                // Cancels any earlier request still in flight before a new one starts. The source
                // is replaced further down, so the new post gets a token that is not already
                // cancelled.
                cancellationTokenSource.Cancel();
                try
                {
                    // The command parameter must be a boxed bool. True runs the empty-field
                    // checks; false skips them and posts whatever has been entered.
                    bool notFuzzy = (bool)e;
                    // Stays an empty object when _claimCase is outside 1–3, so the post then
                    // carries only "{}".
                    dynamic obj = new { };
                    switch (_claimCase)
                    {
                        case 1:
                            if (notFuzzy)
                            {
                                if (string.IsNullOrEmpty(FirstName))
                                {
                                    await AlertAsync(AppResources.PleaseEnterFirstName);
                                    return;
                                }
                                if (string.IsNullOrEmpty(Lastname))
                                {
                                    await AlertAsync(AppResources.PleaseEnterLastName);
                                    return;
                                }
                            }

                            // Case 1 identifies the student by name and date of birth; the
                            // district and the current user's type travel with every case.
                            obj = new
                            {
                                DistrictId = CommonHelper.ConvertToString(_selectedDistrict.ID),
                                UserType = (int)App.CurrentUser.UserType,
                                FN = FirstName,
                                LN = Lastname,
                                DOB = DoB,
                            };
                            break;
                        case 2:
                            if (notFuzzy)
                            {
                                if (string.IsNullOrEmpty(Lastname))
                                {
                                    await AlertAsync(AppResources.PleaseEnterLastName);
                                    return;
                                }
                                if (string.IsNullOrEmpty(SID))
                                {
                                    await AlertAsync(AppResources.PleaseEnterStudentId);
                                    return;
                                }
                            }
                            // Case 2 identifies the student by student ID plus last name, with no
                            // date of birth.
                            obj = new
                            {
                                DistrictId = CommonHelper.ConvertToString(_selectedDistrict.ID),
                                UserType = (int)App.CurrentUser.UserType,
                                S = SID,
                                LN = Lastname,
                            };
                            break;
                        case 3:
                            if (notFuzzy && string.IsNullOrEmpty(SID))
                            {
                                await AlertAsync(AppResources.PleaseEnterStudentId);
                                return;
                            }
                            // Case 3 identifies the student by student ID plus date of birth, with
                            // no names.
                            obj = new
                            {
                                DistrictId = CommonHelper.ConvertToString(_selectedDistrict.ID),
                                UserType = (int)App.CurrentUser.UserType,
                                S = SID,
                                DOB = DoB,
                            };
                            break;
                    }
                    ShowLoading();
                    cancellationTokenSource = new CancellationTokenSource();
                    cancellationToken = cancellationTokenSource.Token;
                    // Curly apostrophes in the serialized JSON become plain ones, for example
                    // O’Neil becomes O'Neil.
                    string data = JsonConvert.SerializeObject(obj).Replace("’", "'");
                    string result = await RestService.PostCancellable(cancellationToken, "Account/RegisterStudent", data);
                    HideLoading();
                    // Strips every double quote so a response that arrives as a JSON-quoted string
                    // can still parse as a Guid.
                    result = result.Replace("\"", string.Empty);
                    // A Guid in the response is treated as success: the page shows a confirmation,
                    // enables the rate-app popup and switches to the parent home page.
                    if (Guid.TryParse(result, out Guid x))
                    {// Student Has Been Successfully Claimed.
                        await AlertAsync(AppResources.StudentClaimedSuccess);
                        App.Settings.SetAppRatePopupShow(true);
                        App.SwitchParentMainPage(Enums.ParentPageType.Home);
                    }// This Student Association Has Already Been Made With This Account.
                    else if (result == AppResources.ThisStudentAssociationHasAlreadyBeenMadeWithThisAccount)
                    {// Student has been claimed from this account.
                        Alert(AppResources.StudentHasBeenClaimedForThisAccount);
                    }// Requirements failed
                    else if (result == AppResources.RequirementsFailed)
                    {
                        Alert(AppResources.NoStudentMatchesWithProvidedInfo);
                    }// No Student Records Found With The Provided Information
                    else if (result.StartsWith(AppResources.NoStudentRecordsFoundWithTheProvidedInformation))
                    {
                        // Turns literal backslash-n sequences into real newlines, then inserts a
                        // blank line before each school-year label so every record stands apart.
                        result = result.Replace(@"\n", "\n");
                        result = result.Replace("\n" + AppResources.AthleteSchoolYear, "\n\n" + AppResources.AthleteSchoolYear);
                        Alert(result);
                    }
                    else
                    {
                        // Any other response is shown verbatim after an error prefix.
                        Alert(AppResources.ErrorWithColon + result);
                    }
                }
                catch (Exception ex)
                {
                    // Hides the spinner here too, because an exception thrown after ShowLoading
                    // would otherwise leave it on screen. The error is logged but not shown to the
                    // user.
                    HideLoading();
                    App.GlobalLog(ex, NewRelicConstant.ADD_STUDENT_CLAIM_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CLAIM_BTN_CLICKED);
                }
            }));
        }
    }
    #endregion
    #region ClaimBtnColor
    private Color _claimBtnColor;
    public Color ClaimBtnColor
    {
        get { return _claimBtnColor; }
        set
        {
            _claimBtnColor = value;
            onPropChange(nameof(ClaimBtnColor));
        }
    }
    #endregion
    #region SID
    private string _sID;
    public string SID
    {
        get { return _sID; }
        set
        {
            _sID = value;
            onPropChange(nameof(SID));
        }
    }
    #endregion

    #region Lastname
    private string _lastname;
    public string Lastname
    {
        get { return _lastname; }
        set
        {
            _lastname = value;
            onPropChange(nameof(Lastname));
        }
    }
    #endregion
    #region FirstName
    private string _firstName;
    public string FirstName
    {
        get { return _firstName; }
        set
        {
            _firstName = value;
            onPropChange(nameof(FirstName));
        }
    }
    #endregion
    #region DoB
    private DateTime _doB;
    public DateTime DoB
    {
        get { return _doB; }
        set
        {
            _doB = value;
            onPropChange(nameof(DoB));
        }
    }
    #endregion

    #region Unfocus Command
    private Command _unfocusCommand;
    public Command UnfocusCommand
    {
        get
        {
            return _unfocusCommand ?? (_unfocusCommand = new Command(() =>
            {
                RequiredFieldsAreFilled();
            }));
        }
    }
    #endregion

    #region DoB Selected Command
    private Command _doBSelectedCommand;
    public Command DoBSelectedCommand
    {
        get
        {
            return _doBSelectedCommand ?? (_doBSelectedCommand = new Command(() =>
            {
                RequiredFieldsAreFilled();
            }));
        }
    }
    #endregion

    #region Check Required Fields Are Filled
    /// <summary>
    /// Runs when a field loses focus or a date is picked. Case 1 needs both names to enable the
    /// button, and case 3 needs only the student ID; the date is never checked because it always
    /// has a value.
    /// </summary>
    async void RequiredFieldsAreFilled()
    {
        switch (_claimCase)
        {
            case 1:
                ClaimBtnEnabled = !string.IsNullOrEmpty(Lastname) && !string.IsNullOrEmpty(FirstName);
                break;
            case 2:
                if (!string.IsNullOrEmpty(Lastname) && !string.IsNullOrEmpty(SID))
                {
                    // Case 2 never enables the button. As soon as the last name and student ID are
                    // both filled, it submits with checks skipped, so every later unfocus with
                    // both fields filled posts again.
                    ClaimBtnClicked.Execute(false);
                }
                break;
            case 3:
                ClaimBtnEnabled = !(string.IsNullOrEmpty(SID));
                break;
        }
    }
    #endregion

    #region ResetButtonClickedEvent
    Command _resetBtnClicked;
    public Command ResetBtnClicked
    {
        get
        {
            // Restores the constructor's initial values and disables the button. The claim case
            // and district are left as they were.
            return _resetBtnClicked ?? (_resetBtnClicked = new Command(() =>
            {
                Lastname = string.Empty;
                FirstName = string.Empty;
                SID = string.Empty;
                DoB = Constants.DEFAULT_DATE_2000_1_1;
                ClaimBtnEnabled = false;
            }));
        }
    }
    #endregion
}
