using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using LorvaRel.Objects.SignalR;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.Pages.Coach;
using AppResources = RalriVio.LanguageResource.AppResources;

namespace RalriVio.PageModels.Coach;

public partial class NewInjuryPageModel : BasePageModel
{
    public bool PlayerAbleToParticipate
    {
        get => _playerAbleToParticipate;
        set
        {
            _playerAbleToParticipate = value;
            onPropChange(nameof(PlayerAbleToParticipate));
            // The Yes/No text is derived from this flag, so it is raised here as well.
            onPropChange(nameof(PlayerAbleToParticipateText));
        }
    }

    public string RequireSurgeryText =>
        RequireSurgery ? AppResources.Yes : AppResources.No;

    public string PlayerAbleToParticipateText =>
        PlayerAbleToParticipate ? AppResources.Yes : AppResources.No;

    public DateTime EstimatedReturnToPlayDate
    {
        get => _estimatedReturnToPlayDate;
        set
        {
            _estimatedReturnToPlayDate = value;
            onPropChange(nameof(EstimatedReturnToPlayDate));
        }
    }

    #region Follow-up plan

    /// <summary>
    /// async void, so callers cannot await it; any failure is only logged and leaves FollowUpPlans
    /// unchanged.
    /// </summary>
    async void GetFollowUpPlans()
    {
        try
        {
            //Follow up plans
            await LoadInjuryRefList();
            // Only the follow-up plan entries from the shared reference list are kept.
            var followUps = App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.FollowUpPlan);
            FollowUpPlans = new ObservableCollection<InjuryRefDetail>(followUps);
        }
        catch (Exception e)
        {
            App.GlobalLog(e, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_FOLLOW_UP_PLANS);
        }
    }

    /// <summary>
    /// The potential follow-up plans
    /// </summary>
    public ObservableCollection<InjuryRefDetail> FollowUpPlans
    {
        get => _followUpPlans;
        set
        {
            _followUpPlans = value;
            onPropChange(nameof(FollowUpPlans));
        }
    }

    /// <summary>
    /// Selected follow-up plan
    /// </summary>
    public InjuryRefDetail SelectedFollowUpPlan
    {
        get => _selectedFollowUpPlan;
        set
        {
            _selectedFollowUpPlan = value;
            onPropChange(nameof(SelectedFollowUpPlan));
        }
    }


    #endregion

    #region SpecialTest

    /// <summary>
    /// Special tests conducted
    /// </summary>
    public ObservableCollection<SpecialTest> SpecialTests
    {
        get => _specialTests;
        set
        {
            // A null assignment is ignored and the previous list is kept.
            if (value is null)
                return;

            _specialTests           = value;
            onPropChange(nameof(SpecialTests));
            // Each special test row is given 61 units of height, so 3 tests give a row of 183 and
            // an empty list collapses it to 0.
            SpecialTestLVRowHeight = value.Count > 0 ? value.Count * 61 : 0;
        }
    }

    public GridLength SpecialTestLVRowHeight
    {
        get => _specialTestLVRowHeight;
        set
        {
            _specialTestLVRowHeight = value;
            onPropChange(nameof(SpecialTestLVRowHeight));
        }
    }

    /// <summary>
    /// Use to remove special test
    /// </summary>
    public Command DeleteSpTestCommand => _deleteSpTestCommand ??= new Command(async e =>
    {
        if (e is SpecialTest test)
        {
            var confirm = await UserDialogs.Instance.ConfirmAsync(AppResources.PleaseConfirmYouWouldLikeToRemoveThisSpecialTest, AppResources.Confirm, AppResources.Confirm, AppResources.Cancel);
            if (confirm)
            {
                // The height is recomputed after every add or remove, because changing the items
                // does not run this setter.
                SpecialTests.Remove(e as SpecialTest);
                onPropChange(nameof(SpecialTests));
                SpecialTestLVRowHeight = SpecialTests.Count > 0 ? SpecialTests.Count * 61 : 0;
            }
        }
    });
    
    public Command AddSpecialTestCommand => _addSpecialTestCommand ??= new Command(async () =>
    {
        try
        {
            AddSpecialTestPageModel page_model = new()
            {
                FollowUpAction = (selectedSpecialTest, testResult) =>
                {
                    // The modal page calls this callback with the chosen test and its result, and
                    // it appends the test to this screen's list.
                    SpecialTests.Add(new SpecialTest
                    {
                        TextValue   = testResult,
                        InjuryRefDetailId = selectedSpecialTest.InjuryRefDetailId,
                        RefValue    = selectedSpecialTest.PrimaryValue,
                    });
                    onPropChange(nameof(SpecialTests));
                    SpecialTestLVRowHeight = SpecialTests.Count > 0 ? SpecialTests.Count * 61 : 0;
                }
            };

            AddSpecialTestPage page = new() { BindingContext = page_model };

            await Navigation.PushModalAsync(page);
        }
        catch (Exception e)
        {
            App.GlobalLog(e, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ADD_SPECIAL_TEST_COMMAND);
        }
    });
    
    #endregion

    #region Note

    /// <summary>
    /// Note that will go to the MT, ATC, or team docs to keep a meidcal record
    /// </summary>
    public string MedicalNoteEntry
    {
        get => _medicalNoteEntry;
        set
        {
            _medicalNoteEntry = value;
            onPropChange(nameof(MedicalNoteEntry));
        }
    }

    /// <summary>
    /// Note that the provider will speak with the coach
    /// </summary>
    public string NoteToCochEntry
    {
        get => _noteToCochEntry;
        set
        {
            _noteToCochEntry = value;
            onPropChange(nameof(NoteToCochEntry));
        }
    }

    #endregion

    public Command SaveCommand => _saveCommand ??= new Command(async () =>
                                                      {
                                                          await SaveInjury();
                                                      });

    async Task<List<ProviderApproved>> GetApprovedProvidersBySchoolId()
    {
        // Offline returns an empty list without showing the loading indicator.
        if (!await IsInternetAvailableAsync()) return new List<ProviderApproved>();

        List<ProviderApproved> approvedProviders;

        try
        {
            ShowLoading();

            var t = await ChatApiCallCoach.Get()
                                          .GetApprovedProvidersBySchoolId(_student.School_ID);

            HideLoading();

            // A null response gives an empty list rather than null, so callers can always
            // enumerate the result.
            approvedProviders = t != null
                                    ? JsonConvert.DeserializeObject<List<ProviderApproved>>(
                                        CommonHelper.ConvertToString(t))
                                    : new List<ProviderApproved>();
        }
        catch (Exception e)
        {
            // On failure the list is empty, so callers cannot tell an error from a school with no
            // approved providers.
            approvedProviders = new List<ProviderApproved>();
            
            App.GlobalLog(e, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_APPROVED_PROVIDERS_BY_SCHOOL_ID);
        }
        
        return approvedProviders;
    }

    async Task AttachInjuryToChatAndNavigateBackToChatScreen(Guid injuryId)
    {
        try
        {
            if (!await IsInternetAvailableAsync())
                return;

            ShowLoading();

            // Takes the most recent ChatPage on the stack; when none is there, lastChatPageVM is
            // null and the first use of it throws into the catch below.
            var lastChatPageVM = Navigation.NavigationStack.Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, nameof(ChatPage)))
                                        .LastOrDefault()
                                        ?.BindingContext as ChatPageModel;
            
            var jsonStringObj = await ChatApiCallCoach.Get()
                                                 .AttachInjuryToGeneralChat(
                                                     lastChatPageVM.ChatID,
                                                     CommonHelper.ConvertToString(injuryId),
                                                     CommonHelper.ConvertToString(App.CurrentUser.UserGuid),
                                                     CommonHelper.ConvertToString(_student.AthleteGuid),
                                                     CommonHelper.ConvertToString(HaveParentalConsent));
            AthleteAndInjuryMini info;
            
            // Other chat users are notified only when the attach call returned data; otherwise the
            // chat gets an empty AthleteAndInjuryMini and no broadcast is sent.
            if (jsonStringObj != null)
            {
                info = JsonConvert.DeserializeObject<AthleteAndInjuryMini>(
                    CommonHelper.ConvertToString(jsonStringObj));

                // ChatID is parsed with new Guid, so a value that is not a Guid throws here, after
                // the injury has already been attached on the server.
                await App.SignalR?.InvokeAsync(SignalRMessageHubEvent.BroadcastInjuryAttachedToChat,
                                               new BroadcastInjuryAttachedPayload
                                               {
                                                   ChatId            = new Guid(lastChatPageVM.ChatID),
                                                   InjuryId          = injuryId,
                                                   AthleteGuid       = _student.AthleteGuid,
                                                   DistrictGuid      = lastChatPageVM._districtIdOfChat,
                                                   HaveParentalConsent = HaveParentalConsent
                                               });
            }
            else
                info = new AthleteAndInjuryMini();

            // The chat page model is updated before navigation so the chat shows the new injury as
            // soon as it is back on top.
            lastChatPageVM.StudentInfo            = info;
            lastChatPageVM._haveParentalConsent    = HaveParentalConsent;
            lastChatPageVM.RefreshStudentBubleThing();

            //Pope all page in navigation
            var navigationList = Application.Current.MainPage.Navigation.NavigationStack;

            //Finde object
            List<int> typeList = new();
            for (var i = 0; i < navigationList.Count; i++)
            {
                if(CommonHelper.AreStringsEqual(navigationList[i].GetType().Name, nameof(ChatPage)))
                    typeList.Add(i);
            }

            // The index just after the last ChatPage in the stack; a stack with no ChatPage throws
            // here and is caught below.
            var index = typeList.Last() + 1;
            List<Page> _pages = new();
            // Stops one short of the top so the current page is left in place for Pop to remove
            // afterwards.
            while (index < navigationList.Count - 1)
            {
                _pages.Add(navigationList[index]);
                index++;
            }

            // Pages are collected first and removed afterwards, so the stack is not changed while
            // it is being walked.
            foreach (var modelObj in _pages)
            {
                Navigation.RemovePage(modelObj);
            }
            
            // The chat's student info heights are reset before popping, so it is laid out for the
            // new student info.
            lastChatPageVM.StudentInfoStackHeight = lastChatPageVM.ShowStudentInfo ? 430 : 50;
            lastChatPageVM.StudentInfoFrameHeight = lastChatPageVM.ShowStudentInfo ? 420 : 40;
            lastChatPageVM.StudentInfoGridHeight  = 315;
            
            // HideLoading is not reached when an exception is thrown after ShowLoading.
            HideLoading();
            
            await Pop();
        }
        catch (Exception e)
        {
            App.GlobalLog(e, NewRelicConstant.NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ATTACH_INJURY_TO_CHAT_AND_NAVIGATE_BACK_TO_CHAT_SCREEN);
        }
    }

    public bool AddTreatmentSelected
    {
        get => _addTreatmentSelected;
        set
        {
            _addTreatmentSelected = value;
            onPropChange(nameof(AddTreatmentSelected));

            // Switching the treatment option clears the assessment text, whichever way it is
            // switched.
            CurrentAssessment = string.Empty;
            // Any expanded modality list (arg "2") or therapeutic exercise list (arg "3") is
            // toggled through the arrow command, which is expected to collapse it before the
            // section changes.
            if (ModalityLVHeight.Value > 0)
                ArrowClickedCmd?.Execute("2");

            if (TherapeuticExerciseLVHeight.Value > 0)
                ArrowClickedCmd?.Execute("3");

            if (value)
            {
                IsOptionalTreatmentFieldsVisible = true;
                TreatmentSectionRowHeight = GridLength.Auto;
            }
            else
            {
                IsOptionalTreatmentFieldsVisible = false;
                // A row height of 0 hides the treatment section, while Auto lets it size to its
                // contents.
                TreatmentSectionRowHeight = 0;
            }

            // Lets the page recompute its overall height after the section is shown or hidden.
            AddOrRemoveHeight?.Invoke();
        }
    }

    public GridLength TreatmentSectionRowHeight
    {
        get => _treatmentSectionRowHeight;
        set
        {
            _treatmentSectionRowHeight = value;
            onPropChange(nameof(TreatmentSectionRowHeight));
        }
    }

    /// <summary>
    /// Treatment latest clinical assessment
    /// </summary>
    public string CurrentAssessment
    {
        get => _currentAssessment;
        set
        {
            _currentAssessment = value;
            onPropChange(nameof(CurrentAssessment));
        }
    }

    /// <summary>
    /// Date for treatment session
    /// </summary>
    public DateTime TreatmentDate
    {
        get => _treatmentDate;
        set
        {
            _treatmentDate = value;
            onPropChange(nameof(TreatmentDate));
        }
    }

    /// <summary>
    /// Time for therapy session
    /// </summary>
    public TimeSpan TreatmentTime
    {
        get => _treatmentTime;
        set
        {
            _treatmentTime = value;
            onPropChange(nameof(TreatmentTime));
        }
    }
}
