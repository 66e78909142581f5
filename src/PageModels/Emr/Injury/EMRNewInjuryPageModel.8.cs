using Acr.UserDialogs;
using CommunityToolkit.Maui.Converters;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Coach;
using RalriVio.PageModels.Shared;
using RalriVio.Services;
using System.Collections.ObjectModel;

namespace RalriVio.PageModels.Emr.Injury;

public partial class EMRNewInjuryPageModel : BasePageModel
{
    /// <summary>
    /// The command is created on first access and cached, so the view always binds to the same
    /// instance.
    /// </summary>
    public Command<string> HasTwoCommunicationCommand =>
     _hasTwoCommunicationCommand ??
     (_hasTwoCommunicationCommand = new Command<string>(ExecuteHasTwoCommunicationCommand));
    /// <summary>
    /// Any argument other than "OneWayMessage" selects two-way messaging. The two check states
    /// therefore always stay mutually exclusive.
    /// </summary>
    private void ExecuteHasTwoCommunicationCommand(string args)
    {
        if (CommonHelper.AreStringsEqual(args, "OneWayMessage"))
        {
            IsOneWayMessagesChecked = true;
            IsTwoWayMessagesChecked = false;
        }
        else
        {
            IsOneWayMessagesChecked = false;
            IsTwoWayMessagesChecked = true;
        }
        // EnableTwoWayCommunication follows the two-way box. SaveInjury uses it to choose the
        // guardian note limit (500 for two-way, 5000 for one-way).
        EnableTwoWayCommunication = IsTwoWayMessagesChecked;
    }

    public Command<TextChangedEventArgs> GuardianTextChangedCommand =>
        _guardianTextChangedCommand ??
        (_guardianTextChangedCommand = new Command<TextChangedEventArgs>(ExecuteGuardianTextChangedCommand));
    /// <summary>
    /// Input of 500 characters or more raises an alert, and NoteToGuardianDesc keeps its previous
    /// value. For example, typing the 500th character leaves the stored note at 499 characters.
    /// </summary>
    private void ExecuteGuardianTextChangedCommand(TextChangedEventArgs args)
    {
        // NewTextValue is dereferenced directly, so this assumes the entry never reports null
        // text.
        if (args.NewTextValue.Length >= 500)
        {
            SimpleAlert($"{AppResources.TheCharacterLimitForAMessageIsX} {500}");
            return;
        }
        NoteToGuardianDesc = args.NewTextValue;
    }

    /// <summary>
    /// This only alerts and does not change any state. Null or empty text passes without an alert.
    /// </summary>
    private void CheckGuardianTextLength(string newText)
    {
        if (!string.IsNullOrEmpty(newText) && newText.Length >= 500)
        {
            SimpleAlert($"{AppResources.TheCharacterLimitForAMessageIsX} {500}");
            return;
        }
    }

    public Command<ToggledEventArgs> ThreadCloseCheckedChangeCommand =>
        _threadCloseCheckedChangeCommand ??
        (_threadCloseCheckedChangeCommand = new Command<ToggledEventArgs>(ExecuteThreadCloseCheckedChangeCommand));
    /// <summary>
    /// The switch state drives two things in SaveInjury: the thread-close path and the OutOfCare
    /// flag on the injury.
    /// </summary>
    private void ExecuteThreadCloseCheckedChangeCommand(ToggledEventArgs args)
    {
        IsMessageThreadOrInjuryClosed = args.Value;
    }


    public ObservableCollection<InjuryRefDetailSelectedPro> Palpations
    {
        get { return _palpations; }
        set
        {
            _palpations = value;
            onPropChange(nameof(Palpations));
        }
    }

    public double PalpationArrowRotation
    {
        get { return _palpationArrowRotation; }
        set
        {
            _palpationArrowRotation = value;
            onPropChange(nameof(PalpationArrowRotation));
        }
    }

    public GridLength PalpationLVHeight
    {
        get { return _palpationLVHeight; }
        set
        {
            _palpationLVHeight = value;
            onPropChange(nameof(PalpationLVHeight));
        }
    }

    public string SelectedPalpation
    {
        get { return _selectedPalpation; }
        set
        {
            _selectedPalpation = value;
            onPropChange(nameof(SelectedPalpation));
        }
    }

    public Color SelectedPalpationTextColor
    {
        get { return _selectedPalpationTextColor; }
        set
        {
            _selectedPalpationTextColor = value;
            onPropChange(nameof(SelectedPalpationTextColor));
        }
    }

    public double SelectedPalpationRowHeight
    {
        get { return _selectedPalpationRowHeight; }
        set
        {
            _selectedPalpationRowHeight = value;
            onPropChange(nameof(SelectedPalpationRowHeight));
        }
    }

    public bool SelectedPalpationIsNotVisible
    {
        get { return _selectedPalpationIsNotVisible; }
        set
        {
            _selectedPalpationIsNotVisible = value;
            onPropChange(nameof(SelectedPalpationIsNotVisible));
        }
    }

    /// <summary>
    /// This builds the palpation options from the cached reference details, keeping only rows whose
    /// header converts to the PalpationsPro value. Each row is wrapped so its selection can be
    /// tracked. On failure the exception is logged and Palpations keeps its previous value.
    /// </summary>
    private void GetPalpations()
    {
        try
        {
            List<InjuryRefDetailSelectedPro> temp = new List<InjuryRefDetailSelectedPro>();

            foreach (var InjuryRefDetail in App.InjuryRefDetailsPro
                .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.PalpationsPro)))
            {
                // Each wrapper is a new object per load, so selection state does not carry over
                // between calls.
                temp.Add(new InjuryRefDetailSelectedPro(InjuryRefDetail));
            }
            Palpations = new ObservableCollection<InjuryRefDetailSelectedPro>(temp);
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_PALPATIONS);
        }
    }

    public ObservableCollection<InjuryRefDetailSelectedPro> InitialTreatments
    {
        get { return _initialTreatments; }
        set
        {
            _initialTreatments = value;
            onPropChange(nameof(InitialTreatments));
        }
    }

    public double InitialTreatmentsArrowRotation
    {
        get { return _initialTreatmentsArrowRotation; }
        set
        {
            _initialTreatmentsArrowRotation = value;
            onPropChange(nameof(InitialTreatmentsArrowRotation));
        }
    }

    public GridLength InitialTreatmentsLVHeight
    {
        get { return _initialTreatmentsLVHeight; }
        set
        {
            _initialTreatmentsLVHeight = value;
            onPropChange(nameof(InitialTreatmentsLVHeight));
        }
    }

    public string SelectedInitialTreatments
    {
        get { return _selectedInitialTreatments; }
        set
        {
            _selectedInitialTreatments = value;
            onPropChange(nameof(SelectedInitialTreatments));
        }
    }

    public Color SelectedInitialTreatmentsTextColor
    {
        get { return _selectedInitialTreatmentsTextColor; }
        set
        {
            _selectedInitialTreatmentsTextColor = value;
            onPropChange(nameof(SelectedInitialTreatmentsTextColor));
        }
    }

    public double SelectedInitialTreatmentsRowHeight
    {
        get { return _selectedInitialTreatmentsRowHeight; }
        set
        {
            _selectedInitialTreatmentsRowHeight = value;
            onPropChange(nameof(SelectedInitialTreatmentsRowHeight));
        }
    }

    public bool SelectedInitialTreatmentsIsNotVisible
    {
        get { return _selectedInitialTreatmentsIsNotVisible; }
        set
        {
            _selectedInitialTreatmentsIsNotVisible = value;
            onPropChange(nameof(SelectedInitialTreatmentsIsNotVisible));
        }
    }

    /// <summary>
    /// This uses the same header filter as GetPalpations, keyed on InitialTreatmentPro. On failure
    /// it logs and leaves InitialTreatments unchanged.
    /// </summary>
    private void GetInitialTreatments()
    {
        try
        {
            InitialTreatments = new ObservableCollection<InjuryRefDetailSelectedPro>(
                        App.InjuryRefDetailsPro
                        .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InitialTreatmentPro))
                        .Select(o => new InjuryRefDetailSelectedPro(o)));
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INITIAL_TREATMENTS);
        }
    }

    public ObservableCollection<IDValuePairForCB> ReferredTo
    {
        get { return _referredTo; }
        set
        {
            _referredTo = value;
            onPropChange(nameof(ReferredTo));
        }
    }

    public double ReferredToArrowRotation
    {
        get { return _referredToArrowRotation; }
        set
        {
            _referredToArrowRotation = value;
            onPropChange(nameof(ReferredToArrowRotation));
        }
    }

    public GridLength ReferredToLVHeight
    {
        get { return _referredToLVHeight; }
        set
        {
            _referredToLVHeight = value;
            onPropChange(nameof(ReferredToLVHeight));
        }
    }

    public string SelectedReferredTo
    {
        get { return _selectedReferredTo; }
        set
        {
            _selectedReferredTo = value;
            onPropChange(nameof(SelectedReferredTo));
        }
    }
    public Color SelectedReferredToTextColor
    {
        get { return _selectedReferredToTextColor; }
        set
        {
            _selectedReferredToTextColor = value;
            onPropChange(nameof(SelectedReferredToTextColor));
        }
    }
    public double SelectedReferredToRowHeight
    {
        get { return _selectedReferredToRowHeight; }
        set
        {
            _selectedReferredToRowHeight = value;
            onPropChange(nameof(SelectedReferredToRowHeight));
        }
    }
    public bool SelectedReferredToIsNotVisible
    {
        get { return _selectedReferredToIsNotVisible; }
        set
        {
            _selectedReferredToIsNotVisible = value;
            onPropChange(nameof(SelectedReferredToIsNotVisible));
        }
    }
    /// <summary>
    /// Offline, on a null response, or on any exception, ReferredTo becomes an empty list, so the
    /// picker is never left bound to stale providers.
    /// </summary>
    private async Task GetReferredTo()
    {
        try
        {
            // The connectivity check runs before ShowLoading, so the offline path never shows the
            // loader.
            if (!await IsInternetAvailableAsync())
            {
                ReferredTo = new ObservableCollection<IDValuePairForCB>();
                return;
            }
            ShowLoading();
            string response = await ChatApiCall.Get().GetApprovedProvidersBySchoolId(_student.School_ID);

            HideLoading();
            if (response != null)
            {
                // The response is compressed and must be decompressed before it is parsed.
                List<LorvaRel.Objects.ProviderApproved> providers = JsonConvert.DeserializeObject<List<LorvaRel.Objects.ProviderApproved>>(CommonHelper.Decompress(response));
                List<IDValuePairForCB> idValuePairs = new List<IDValuePairForCB>();
                foreach (LorvaRel.Objects.ProviderApproved providerApproved in providers)
                {
                    // The ID is the provider's District_ID. The label combines type and name, e.g.
                    // "Physician - Smith".
                    idValuePairs.Add(new IDValuePairForCB
                    {
                        ID = providerApproved.District_ID,
                        Value = $"{providerApproved.ProviderTypeName} - {providerApproved.ProviderName}"
                    });
                }
                ReferredTo = new ObservableCollection<IDValuePairForCB>(idValuePairs);
            }
            else
            {
                ReferredTo = new ObservableCollection<IDValuePairForCB>();
            }
        }
        catch (Exception ex)
        {
            // The loader is not hidden on this path. ShowLoading has already run if the failure
            // came from the call or the parse.
            ReferredTo = new ObservableCollection<IDValuePairForCB>();
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_REFERRED_TO);
        }
    }

    public ObservableCollection<IDValuePairForCB> ReferredLocation
    {
        get { return _referredLocation; }
        set
        {
            _referredLocation = value;
            onPropChange(nameof(ReferredLocation));
        }
    }

    public double ReferredLocationArrowRotation
    {
        get { return _referredLocationArrowRotation; }
        set
        {
            _referredLocationArrowRotation = value;
            onPropChange(nameof(ReferredLocationArrowRotation));
        }
    }

    public GridLength ReferredLocationLVHeight
    {
        get { return _referredLocationLVHeight; }
        set
        {
            _referredLocationLVHeight = value;
            onPropChange(nameof(ReferredLocationLVHeight));
        }
    }

    public string SelectedReferredLocation
    {
        get { return _selectedReferredLocation; }
        set
        {
            _selectedReferredLocation = value;
            onPropChange(nameof(SelectedReferredLocation));
        }
    }
    public Color SelectedReferredLocationTextColor
    {
        get { return _selectedReferredLocationTextColor; }
        set
        {
            _selectedReferredLocationTextColor = value;
            onPropChange(nameof(SelectedReferredLocationTextColor));
        }
    }
    public double SelectedReferredLocationRowHeight
    {
        get { return _selectedReferredLocationRowHeight; }
        set
        {
            _selectedReferredLocationRowHeight = value;
            onPropChange(nameof(SelectedReferredLocationRowHeight));
        }
    }
    public bool SelectedReferredLocationIsNotVisible
    {
        get { return _selectedReferredLocationIsNotVisible; }
        set
        {
            _selectedReferredLocationIsNotVisible = value;
            onPropChange(nameof(SelectedReferredLocationIsNotVisible));
        }
    }

    /// <summary>
    /// Unlike GetReferredTo, a null response or an exception leaves ReferredLocation at its
    /// previous value. Only the offline path clears it.
    /// </summary>
    private async Task GetReferredLocations()
    {
        try
        {
            if (!await IsInternetAvailableAsync())
            {
                ReferredLocation = new ObservableCollection<IDValuePairForCB>();
                return;
            }
            ShowLoading();
            string response = await ChatApiCallRO.Get().GetDistrictFacilitiesForProviders(CurrentUser.School_ID, CurrentUser.Id);

            HideLoading();
            if (response != null)
            {
                List<LorvaRel.Objects.DistrictFacilityForProviders> locations = JsonConvert.DeserializeObject<List<LorvaRel.Objects.DistrictFacilityForProviders>>(CommonHelper.Decompress(response));
                List<IDValuePairForCB> idValuePairs = new List<IDValuePairForCB>();
                foreach (LorvaRel.Objects.DistrictFacilityForProviders location in locations)
                {
                    // Facilities with no district IDs are skipped. When a facility has several,
                    // only the first is used as the ID.
                    if (location.District_IDs?.Count > 0)
                    {
                        idValuePairs.Add(new IDValuePairForCB
                        {
                            ID = location.District_IDs[0],
                            Value = $"{location.FacilityName}"
                        });
                    }
                }
                ReferredLocation = new ObservableCollection<IDValuePairForCB>(idValuePairs);
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_REFERRED_LOCATIONS);

        }
    }

    /// <summary>
    /// The setter also raises the derived Yes/No text so the label updates together with the
    /// switch.
    /// </summary>
    public bool RequireSurgery
    {
        get { return _requireSurgery; }
        set
        {
            _requireSurgery = value;
            onPropChange(nameof(RequireSurgery));
            onPropChange(nameof(RequireSurgeryText));
        }
    }

    public bool PlayerAbleToParticipate
    {
        get { return _playerAbleToParticipate; }
        set
        {
            _playerAbleToParticipate = value;
            onPropChange(nameof(PlayerAbleToParticipate));
            onPropChange(nameof(PlayerAbleToParticipateText));
        }
    }
    /// <summary>
    /// These map false to No and true to Yes for display.
    /// </summary>
    public string RequireSurgeryText => RequireSurgery == false ? AppResources.No : AppResources.Yes;
    public string PlayerAbleToParticipateText => PlayerAbleToParticipate == false ? AppResources.No : AppResources.Yes;

    public DateTime EstimatedReturnToPlayDate
    {
        get { return _estimatedReturnToPlayDate; }
        set
        {
            _estimatedReturnToPlayDate = value;
            onPropChange(nameof(EstimatedReturnToPlayDate));
        }
    }

    public ObservableCollection<InjuryRefDetail> FollowUpPlans
    {
        get { return _followUpPlans; }
        set
        {
            _followUpPlans = value;
            onPropChange(nameof(FollowUpPlans));
        }
    }

    public InjuryRefDetail SelectedFollowUpPlan
    {
        get { return _selectedFollowUpPlan; }
        set
        {
            _selectedFollowUpPlan = value;
            onPropChange(nameof(SelectedFollowUpPlan));
        }
    }

    /// <summary>
    /// Unlike palpations and treatments, this compares the enum directly and keeps the raw
    /// InjuryRefDetail items without wrapping them.
    /// </summary>
    private void GetFollowUpPlans()
    {
        try
        {
            var data = App.InjuryRefDetailsPro
                .Where(x => x.InjuryRefHeader == LorvaRel.Objects.Enums.InjuryRefHeader.FollowUpPlan);

            FollowUpPlans = new ObservableCollection<InjuryRefDetail>(data);
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_FOLLOW_UP_PLANS);
        }
    }

    /// <summary>
    /// Null assignments are ignored, so the collection and the row height keep their previous
    /// values.
    /// </summary>
    public ObservableCollection<SpecialTest> SpecialTests
    {
        get { return _specialTests; }
        set
        {
            if (value == null)
                return;
            _specialTests = value;
            onPropChange(nameof(SpecialTests));
            // Each test row is 61 units tall, so 3 tests give a height of 183 and an empty list
            // gives 0. The double converts implicitly to an absolute GridLength.
            SpecialTestLVRowHeight = value.Count > 0 ? value.Count * 61 : 0;
        }
    }

    public GridLength SpecialTestLVRowHeight
    {
        get { return _specialTestLVRowHeight; }
        set
        {
            _specialTestLVRowHeight = value;
            onPropChange(nameof(SpecialTestLVRowHeight));
        }
    }

    /// <summary>
    /// Only a SpecialTest parameter is acted on, and nothing is removed until the user confirms.
    /// The height is recomputed with the same 61-per-row rule used in the setter.
    /// </summary>
    public Command DeleteSpTestCommand =>
        _deleteSpTestCommand ??
        (_deleteSpTestCommand = new Command(async (e) =>
        {
            if (e is SpecialTest)
            {
                if (await UserDialogs.Instance.ConfirmAsync(AppResources.PleaseConfirmYouWouldLikeToRemoveThisSpecialTest, AppResources.Confirm, AppResources.Confirm, AppResources.Cancel, default))
                {
                    SpecialTests.Remove(e as SpecialTest);
                    onPropChange(nameof(SpecialTests));
                    SpecialTestLVRowHeight = SpecialTests.Count > 0 ? SpecialTests.Count * 61 : 0;
                }
            }
        }));


    /// <summary>
    /// The modal page reports the chosen test through EMRFollowUpAction. The callback appends the
    /// test here and resizes the list, so nothing is added if the user never completes the modal.
    /// </summary>
    public Command AddSpecialTestCommand =>
        _addSpecialTestCommand ??
        (_addSpecialTestCommand = new Command(async () =>
        {
            try
            {
                var sp = new EMRAddSpecialTestPageModel();
                sp.EMRFollowUpAction = new Action<InjuryRefDetail, string>((selectedSpecialTest, testResult) =>
                {
                    // RefValue stores the reference detail's PrimaryValue, and TextValue holds the
                    // entered result.
                    SpecialTests.Add(new SpecialTest()
                    {
                        TextValue = testResult,
                        InjuryRefDetailId = selectedSpecialTest.InjuryRefDetailId,
                        RefValue = selectedSpecialTest.PrimaryValue
                    });

                    onPropChange(nameof(SpecialTests));
                    SpecialTestLVRowHeight = SpecialTests.Count > 0 ? SpecialTests.Count * 61 : 0;
                });

                var specialTestPg = new EMRAddSpecialTestPage()
                {
                    BindingContext = sp
                };
                await Navigation.PushModalAsync(specialTestPg);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ADD_SPECIAL_TEST_COMMAND);
            }
        }));

    public string MedicalNoteEntry
    {
        get { return _medicalNoteEntry; }
        set
        {
            _medicalNoteEntry = value;
            onPropChange(nameof(MedicalNoteEntry));
        }
    }
    public string NoteToCochEntry
    {
        get { return _noteToCochEntry; }
        set
        {
            _noteToCochEntry = value;
            onPropChange(nameof(NoteToCochEntry));
        }
    }

    public Command SaveCommand =>
        _saveCommand ??
        (_saveCommand = new Command(async () =>
        {
            await SaveInjury();
        }));

    /// <summary>
    /// This posts an HTML-formatted medical note for the given chat and district. It returns false
    /// on any exception and true only when the server returns an ID other than Guid.Empty.
    /// </summary>
    private async Task<bool> CreateMedicalNoteAsync(Guid ChatID, Guid districtId)
    {
        try
        {
            // The user name, student name and note text are HTML-encoded before they are placed in
            // markup, so typed characters such as '<' display as text.
            var md = new MedicalNote()
            {
                ID = Guid.Empty,
                Chat_ID = ChatID,
                Note = $"<div id='markdownView' style='font-weight: 400; font-family: system-ui; font-size: 0.9rem; line-height: 1.5;'{Environment.NewLine}>" +
                        $"<h1 style='margin-bottom: 0.5rem; padding-bottom: var(--lib-content-padding-bottom); margin-top: 0; font-weight: 500; line-height: 1.2;'><strong> Dr. {System.Net.WebUtility.HtmlEncode(CurrentUser.SortName)}</strong>," +
                        $" <em style='font-size: 0.95rem; font-weight: 500'>repondió a {System.Net.WebUtility.HtmlEncode(_student.ShortName)} ...</em></h1>" +
                        $"<div style='padding: .7rem 1rem; border: 1px solid #e3e6ea; border-radius: 3px; flex: 1; font-size: 0.9rem; font-weight: 400; font-style: normal; background-color: inherit;" +
                        $" padding-bottom: 25px; padding-top: 25px; word-break: break-word; max-width: 90%; line-height: 1.5; margin-bottom: 1rem;' title='{DateTime.Now}'>{System.Net.WebUtility.HtmlEncode(MedicalNoteEntry)}" +
                        $"<span style= 'font-weight: 500; font-style: normal; font-size: 0.85rem; text - decoration:'></span><span style='float: right; font-size: 12px; color: #8c8c8c; ' >{App.PrintDateWithTimeZone(DateTime.Now)}</span></div >" +
                        $"</div >",
                DistrictID = districtId,
                IsDeleted = false,
                ModifiedBy = CurrentUser.Id,
            };


            // Guid.Parse throws on a response that is not a GUID. The catch below turns that into
            // a false result.
            md.ID = Guid.Parse(await ChatApiCall.Get().CreateMedicalNoteAsync(CommonHelper.SerializeToJsonObject(md)));
            if (md.ID != Guid.Empty)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CREATE_MEDICAL_NOTE_ASYNC);
            return false;
        }
    }

    /// <summary>
    /// Steps run in this order: validate the guardian note, load the injury template, fill
    /// defaults, save the injury, create the medical note, optionally close the thread, notify,
    /// archive if needed, and close the modal. Each early return hides the loader it showed.
    /// </summary>
    private async Task SaveInjury()
    {
        try
        {
            ShowLoading();
            // Closing the thread requires a guardian note. Without one the save stops before
            // anything is sent to the server.
            if (IsMessageThreadOrInjuryClosed && string.IsNullOrEmpty(NoteToGuardianDesc))
            {
                SimpleAlert(AppResources.PleaseEnterANoteToTheParentGuardian);
                HideLoading();
                return;
            }

            // The limit depends on the messaging mode. For example, a 600-character note fails in
            // two-way mode (limit 500) but passes in one-way mode (limit 5000).
            var limitMsg = EnableTwoWayCommunication ? $"{AppResources.TheMessageLimitPerThreadX} {500}"
               : $"{AppResources.TheMessageLimitPerThreadX} {5000}";

            // This reads NoteToGuardianDesc.Length even when the thread is not being closed, so it
            // expects the note to be non-null at this point.
            if (NoteToGuardianDesc.Length > (EnableTwoWayCommunication ? 500 : 5000))
            {
                SimpleAlert(limitMsg);
                HideLoading();
                return;
            }


            var injuryStatusID = await ChatApiCallCoach.Get().GetAthleteInjuryStatusIdAsync();
            var injuryTemplateData = await ChatApiCallRO.Get().GetInjuryChatTemplate(_student.School_ID);

            // The template JSON must contain "MessageThread_ID". Otherwise the user is asked to
            // choose the chat, and nothing is saved.
            if (injuryTemplateData == null || !injuryTemplateData.Contains("MessageThread_ID"))
            {
                SimpleAlert(AppResources.PleaseSelectThe + HomePage.ChatName);
                HideLoading();
                return;
            }

            var injuryTemplate = CommonHelper.DeserializeObject<SportInjuryChatTemplate>(injuryTemplateData);

            // A blank medical note is replaced with the two-part default text. This makes the note
            // sent below never empty.
            if (string.IsNullOrWhiteSpace(MedicalNoteEntry))
            {
                MedicalNoteEntry = $"{AppResources.InjuryNoteInitPart1}{Environment.NewLine}{AppResources.InjuryNoteInitPart2}";
            }

            // When the body part is not found, the display value renders as empty text inside the
            // return-to-play sentence.
            var bodyPart = App.BodyPartsPro.FirstOrDefault(b => b.BodyPart_ID == _injury.BodyPart_ID);
            // The special type selects the return-to-play wording, e.g. "Return to <body part> on
            // <date>". Any other type leaves DetailRefValue unchanged.
            if (_injury.Injury_Ref_Detail_ID_SpecialType == CommonHelper.ConvertEnumToInt(InjuryRefDetailOptionsPro.ReturnToPlayDate))
            {
                _injury.DetailRefValue = $"{AppResources.ReturnTo} {bodyPart?.BodyPart_Display_Value} {AppResources.On} {CommonHelper.PrintDate(EstimatedReturnToPlayDate)}";
            }
            else if (_injury.Injury_Ref_Detail_ID_SpecialType == CommonHelper.ConvertEnumToInt(InjuryRefDetailOptionsPro.ReturnToPlayNotDetermined))
            {
                _injury.DetailRefValue = $"{AppResources.ReturnTo} {bodyPart?.BodyPart_Display_Value} {AppResources.On} {AppResources.NotDetermined}";
            }
            else if (_injury.Injury_Ref_Detail_ID_SpecialType == CommonHelper.ConvertEnumToInt(InjuryRefDetailOptionsPro.ReturnToPlayNextGameDate))
            {
                _injury.DetailRefValue = $"{AppResources.ReturnTo} {bodyPart?.BodyPart_Display_Value} {AppResources.On} {AppResources.NextGame}";
            }
            else if (_injury.Injury_Ref_Detail_ID_SpecialType == CommonHelper.ConvertEnumToInt(InjuryRefDetailOptionsPro.ReturnToPlayDateTBD))
            {
                _injury.DetailRefValue = $"{AppResources.ReturnTo} {bodyPart?.BodyPart_Display_Value} {AppResources.On} {AppResources.TBD}";
            }

            // Closing the thread marks the injury out of care before it is saved. That flag then
            // skips the injury-template message and coach event below.
            if (IsMessageThreadOrInjuryClosed)
            {
                _injury.OutOfCare = true;
            }

            // Everything after this runs only when the injury save reports success. A false result
            // falls through without an alert and without hiding the loader.
            var injuryState = await _injury.CreateUpdateInjury();

            if (injuryState)
            {
                // This resolves the ID used for the injury event and for archiving.
                long currentInjuryID = App.GetCurrentInjuryID(injuryState, _injury.Injury_ID);

                // The network time supplies both the offset and the ChangedOn stamp for the
                // close-thread record.
                var neoTime = (await ChatApiCallRO.Get().GetNTPNetTimeAsync()).FromDateTimeISOString();

                // The medical note is attached to the existing thread's ID under the template's
                // district. If it fails, the user gets an alert and the modal stays open.
                if (injuryState && await CreateMedicalNoteAsync(_messageThread.ID, injuryTemplate.District_ID))
                {
                    if (IsMessageThreadOrInjuryClosed && !string.IsNullOrEmpty(NoteToGuardianDesc))
                    {

                        // The close request copies the current thread and casts nullable IDs
                        // directly, so a null profile, system or report status ID throws here and
                        // reaches the outer catch.
                        MessageThread closeThreadMessage = new MessageThread()
                        {
                            ID = _messageThread.ID,
                            Sport_ID = _messageThread.Sport_ID,
                            Coach_ID = _messageThread.Coach_ID,
                            Team_ID = _messageThread.Team_ID,
                            System_ID = (Guid)_systemIds.AboveSchool_ID,
                            Trainer_ID = _messageThread.Trainer_ID,
                            Football_Player_ID = _messageThread.Football_Player_ID,
                            Football_Player_Profile_ID = (Guid)_messageThread.Football_Player_Profile_ID,
                            Guardian_ID = _messageThread.Guardian_ID,
                            Injury_ID = _injury.Injury_IDCompressed,
                            Guardian_Profile_ID = (Guid)_messageThread.Guardian_Profile_ID,
                            Injury_Status_ID_Transition = injuryStatusID,
                            Injury_Status_ID = injuryStatusID,
                            Report_Status_ID = (Guid)_messageThread.Report_Status_ID,
                            NeoTBase = Properties.APITimes.NeoTBase,
                            TimeStampOffset = neoTime.Offset,
                            ClientOffset = neoTime.Offset,
                            ChangedOn = neoTime.CurrentTime,
                            MarkedForArchive = false,
                            MarkedForDeletion = !_injury.OutOfCare,
                            Scope = _messageThread.Scope,
                            Private_Thread_Type = _messageThread.Private_Thread_Type,
                            EnableTwoWayCommunication = _messageThread.EnableTwoWayCommunication
                        };

                        // The thread's guardian type decides the recipient. An athlete thread
                        // addresses the student, and any other thread addresses the parent.
                        if (_messageThread.GuardianTypeName.IndexOf($"{AppResources.Athlete} - ") > -1)
                        {
                            closeThreadMessage.xGuardianDescription = $"{AppResources.Athlete} - {_student.ShortName}";
                            _guardian.Guardian_ID = _student.ID;
                        }
                        else
                        {
                            closeThreadMessage.xGuardianDescription = $"{AppResources.Parent} - {_guardian.ShortName}";
                            _guardian.Guardian_ID = _guardian.ID;
                        }

                        var guardianProfile = await _guardian.GetGuadianProfileByEducationRec_ID();

                        var response1 = await ChatApiCall.Get().IsValidThreadCreation(closeThreadMessage.Sport_ID, closeThreadMessage.Coach_ID, closeThreadMessage.Guardian_ID, closeThreadMessage.ID);

                        // The close goes ahead when the server validates the thread or when there
                        // is no source chat.
                        if (Convert.ToBoolean(response1) == true || _sourceChatID == default)
                        {
                            var closeThreadState = await ChatApiCall.Get().ThreadCloseV2(closeThreadMessage, NoteToGuardianDesc, EnableTwoWayCommunication, _neoPacific.SourceChatTemplateId);

                            if (closeThreadState)
                            {
                                #region Message Thread Event
                                // The coach notification state is set before the event data is
                                // built, and the injury event below overwrites the same fields.
                                coachNotificationState.ApplicationName = AppMessageHandlerTxt.Coachapp_message;
                                coachNotificationState.CollectionPath = AppMessageHandlerTxt.Messagingthreadsynccollectionpath_notification;
                                coachNotificationState.EventName = AppMessageHandlerTxt.Messagingthreadsyncevent_notification;
                                coachNotificationState.NotificationResetCount = AppMessageHandlerTxt.Notificationresetcount;

                                var guardianFireBaseIdState = await ChatApiCallCoach.Get().GetAdditionalDataByuserId(_student.Guardian_1_ID.ToString(), CommonHelper.GlobalLoginRefreshStatus);

                                coachNotificationData = new CloudEventNotificationData
                                {
                                    Data = new Data
                                    {
                                        MessageThreadBody = new CloudEvents.MessageThreadBody
                                        {
                                            Thread = new CloudEvents.Thread
                                            {
                                                LastMessage = new LastMessage
                                                {
                                                    Author = App.CurrentUser.FullName,
                                                    Body = NoteToGuardianDesc,
                                                    Client_offset = closeThreadMessage.xLastMessageTimeDate,
                                                    Created_by = Convert.ToString(CommonHelper.CurrentLoginID),
                                                    Created_on = closeThreadMessage.xLastMessageTimeDate
                                                },
                                                Last_comment_added = closeThreadMessage.LastCommentAdded.ToString(),
                                                Last_message_content = NoteToGuardianDesc,
                                                Last_message_created_by = Convert.ToString(CommonHelper.CurrentLoginID),
                                                Last_message_created_on = App.CurrentDateTime,
                                                Scope = new Scope
                                                {
                                                    Coach = Convert.ToString(closeThreadMessage.Coach_ID),
                                                    Guardian = Convert.ToString(closeThreadMessage.Guardian_ID),
                                                    School = Convert.ToString(closeThreadMessage.System_ID),
                                                    Sport = Convert.ToString(closeThreadMessage.Sport_ID),
                                                    Team = Convert.ToString(closeThreadMessage.Team_ID),
                                                    Trainer = Convert.ToString(closeThreadMessage.Trainer_ID),
                                                    Player = Convert.ToString(closeThreadMessage.Football_Player_ID)
                                                },
                                                Thread_Topic = $"{AppResources.InjuryCloseSubject} - {_student.ShortName}"
                                            }
                                        },
                                        DataType = AppMessageHandlerTxt.Datatype_messagethreadcoach,
                                        EventType = AppMessageHandlerTxt.Eventtype_microservice,
                                        InsertedDateTime = App.CurrentDateTime,
                                        NotificationBody = $"{AppResources.MessageThreadUpdatedBy} {App.CurrentUser.FullName}",
                                        NotificationTitle = AppMessageHandlerTxt.Notificationtitle_threadupdated,
                                        OriginalDocId = closeThreadMessage.Thread_ID,
                                        PublishedTime = App.CurrentDateTime,
                                        SequenceNumber = AppMessageHandlerTxt.Sequencenumber,
                                    },
                                    EventAction = EventAction.UPDATE_QUEUED
                                };
                                #endregion  

                                // The coach and guardian payloads are sent in one call. The
                                // response is not checked.
                                var cloudEventResponse = await ChatApiCall.Get().PostCloudEventNotificationWithMultipleAccessTokens(closeThreadMessage.DataToken, default,
                                closeThreadMessage.FeatureUsed, default, injuryStatusID.ToString(), CommonHelper.NotificationTitle, $"{AppResources.MessageThreadUpdatedBy} {_guardian.FullName}", _student.ToString(), _student.ID.ToString(), _student.Guardian_1_ID.ToString(),
                                CommonHelper.GlobalLoginRefreshStatus, coachNotificationData, guardianNotificationData);
                            }
                            else
                            {
                                // A failed close keeps the thread. The message distinguishes a
                                // thread with no ID from one that failed to close.
                                closeThreadMessage.MarkedForDeletion = false;

                                if (closeThreadMessage.ID == Guid.Empty)
                                {
                                    closeThreadMessage.ThreadFailedMessage = AppResources.ThreadNotClosedForMessagingContinues;
                                }
                                else
                                {
                                    closeThreadMessage.ThreadFailedMessage = AppResources.ErrorWhileClosingThread;
                                }
                            }
                        }
                        else
                        {
                            // When validation fails, a second server check chooses between
                            // "already closed" and "not created". Any conversion error leaves the
                            // message unset.
                            closeThreadMessage.MarkedForDeletion = false;

                            MessagingThreadSports sport;
                            // The sport is looked up from the student's football sport ID and
                            // sanitized for the current user before its IDs are cast.
                            sport = MessageThreadSports.Sanitize(
                                App.Sports.FirstOrDefault(s => s.Sport_ID == _student.ToFootballPlayerSport_ID()),
                                App.CurrentUser);

                            var valThreadResponse = await ChatApiCall.Get().ValThread((Guid)_student.School_ID,
                                (Guid)sport.Sport_ID,
                                (Guid)sport.Coach_ID,
                                (Guid)_student.Guardian_1_ID,
                                (Guid)_student.ID);

                            try
                            {
                                if (Convert.ToBoolean(valThreadResponse) == true)
                                {
                                    closeThreadMessage.ThreadFailedMessage = AppResources.ErrorYouHaveAlreadyClosedThisThread;
                                }
                                else
                                {
                                    closeThreadMessage.ThreadFailedMessage = AppResources.ThreadNotCreatedForMessagingContinues;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }

                    // The injury message and coach event are sent only while the injury stays in
                    // care, i.e. when the thread was not closed here.
                    if (!_injury.OutOfCare)
                    {
                        // The special tests are attached before the template message is built, so
                        // the message includes them.
                        _injury.InjurySpecialTestsCollectionInfo = SpecialTests;

                        _injury.CreateInjuryMessageFromTemplate(_messageThread, injuryTemplate.MessageThread_ID);

                        #region Injury Event
                        coachNotificationState.ApplicationName = AppMessageHandlerTxt.Coachapp_message;
                        coachNotificationState.CollectionPath = AppMessageHandlerTxt.Injuringuardiancollectionpath;
                        coachNotificationState.EventName = AppMessageHandlerTxt.Injuringuardianevent;
                        coachNotificationState.NotificationResetCount = AppMessageHandlerTxt.Notificationresetcount;

                        var playerFireBaseIdState = await ChatApiCallCoach.Get().GetAdditionalDataByuserId(_injury.Student_ID.ToString(), CommonHelper.GlobalLoginRefreshStatus);

                        coachNotificationData = new CloudEventNotificationData
                        {
                            Data = new Data
                            {
                                DataType = AppMessageHandlerTxt.Datatype_injuring,
                                EventType = AppMessageHandlerTxt.Eventtype_microservice,
                                InjurySport_ID = Convert.ToString(_messageThread.Sport_ID),
                                InsertedDateTime = Convert.ToString(App.CurrentDateTime),
                                Injuring = new Injuring
                                {
                                    Deactivated = false,
                                    InjuryID = Convert.ToString(currentInjuryID),
                                    MessageThreadBody = GetInjuryMessageData(_messageThread, 0),
                                    NeoTBase = Convert.ToString(Properties.APITimes.NeoTBase),
                                    OriginalID = injuryTemplate.MessageThread_ID.ToString(),
                                    Scope = new Scope
                                    {
                                        Coach = GetCoachName(_messageThread.ID),
                                        School = Convert.ToString(_messageThread.System_ID),
                                        Sport = Convert.ToString(_messageThread.Sport_ID),
                                        Team = Convert.ToString(_messageThread.Team_ID)
                                    },
                                    SrcId = injuryTemplate.MessageThread_ID.ToString(),
                                    Status = AppMessageHandlerTxt.Status,
                                    Transition = Convert.ToString(injuryStatusID)
                                },
                                NotificationBody = $"{AppResources.AInjuryReportHasBeenFiledBy} {App.CurrentUser.FullName}",
                                NotificationTitle = AppMessageHandlerTxt.Notificationtitle_injuryreport,
                                OriginalDocId = injuryTemplate.MessageThread_ID.ToString(),
                                PublishedTime = App.CurrentDateTime,
                                SequenceNumber = AppMessageHandlerTxt.Sequencenumber
                            },
                            EventAction = EventAction.UPDATE_QUEUED
                        };
                        #endregion

                        // This notifies through the student's messaging token. The response is not
                        // checked.
                        var cloudEventResponse1 = await ChatApiCall.Get().PostCloudEventNotificationWithMultipleAccessTokens(_student.Fb_Msg_App_Token, default, default,
                            AppMessageHandlerTxt.Injuringcoachevent, injuryStatusID.ToString(), CommonHelper.NotificationTitle, $"{AppResources.AInjuryReportHasBeenFiledBy} {App.CurrentUser.FullName}", _student.ToString(), _student.ID.ToString(), _student.Guardian_1_ID.ToString(),
                            CommonHelper.GlobalLoginRefreshStatus, coachNotificationData, default);

                        // The caller's callback runs only on the in-care path.
                        if (_delegateAction != null)
                            _delegateAction();
                    }

                    // Injuries opened from the out-of-care list are marked for archive after a
                    // successful save.
                    if (_isFromOutOfCareList)
                    {
                        await ChatApiCallRO.Get().UpdateInjuryMarkForArchive(currentInjuryID.ToString());
                    }

                    // The modal is closed before the loader is hidden.
                    await CoreMethods.PopModal();

                    HideLoading();
                }
                else
                {
                    SimpleAlert(AppResources.ErrorWhileCreatingMedicalNote);
                    HideLoading();
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception hides the loader, logs, and shows a generic error. The modal stays
            // open.
            HideLoading();
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_INJURY);
            SimpleAlert(AppResources.ErrorOccurred);
            return;
        }
    }

    /// <summary>
    /// This returns an empty list when offline, on a null response, or on an exception. Unlike
    /// GetReferredTo, it converts the response to a string rather than decompressing it.
    /// </summary>
    private async Task<List<LorvaRel.Objects.ProviderApproved>> GetApprovedProvidersBySchoolId()
    {
        if (!await IsInternetAvailableAsync())
        {
            return new List<LorvaRel.Objects.ProviderApproved>();
        }
        try
        {
            ShowLoading();
            var response = await ChatApiCallCoach.Get().GetApprovedProvidersBySchoolId(_student.School_ID);

            HideLoading();
            if (response != null)
            {
                return JsonConvert.DeserializeObject<List<LorvaRel.Objects.ProviderApproved>>(CommonHelper.ConvertToString(response));
            }
            else
            {
                return new List<LorvaRel.Objects.ProviderApproved>();
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_APPROVED_PROVIDERS_BY_SCHOOL_ID);
            return new List<LorvaRel.Objects.ProviderApproved>();
        }
    }

}
