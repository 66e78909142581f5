/*
 * Drives a coach screen for attaching an injury to a message about a student: the user either
 * starts a new injury record or picks one of the student's open injuries. The constructor reads
 * the flow (from a chat screen or from a new message) and sets the header and navigation flags. It
 * also stores the student and the injury history that the commands use later. BtnSelectCmd first
 * makes sure the injury reference data is loaded, then pushes either a new-injury page (an EMR or
 * a coach variant, chosen by the pro setting) or a list of open injuries built by GetInjuriesTask.
 * SkipCommand works only in the new-message flow: it loads the school's approved providers and
 * pushes the provider selection page.
 */
using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Controls;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using System.Collections.ObjectModel;

namespace RalriVio.PageModels.Coach
{
    public class AttachInjuryPageModel : BasePageModel
    {
        /// <summary>
        /// Chooses the branch taken by the constructor and both commands; a flow other than the two
        /// handled ones leaves every flag at its default, and BtnSelectCmd throws for it once an
        /// option is picked.
        /// </summary>
        NewInjuryViewModelFlow _currentFlow;
        public string StudentName { get; set; }
        public string SID { get; set; }

        public string DOB { get; set; }

        public string SubTitleText { get; set; }

        /// <summary>
        /// True only in the new-message flow; the setter raises a change notification so the bound
        /// view updates.
        /// </summary>
        private bool _showHeader;
        public bool ShowHeader
        {
            get => _showHeader;
            set
            {
                _showHeader = value;
                onPropChange(nameof(ShowHeader));
            }
        }
        /// <summary>
        /// Assigned only in the two handled flows; case 1 of BtnSelectCmd reads its Count, so it
        /// must be set before that option is used.
        /// </summary>
        private ObservableCollection<LorvaRel.Objects.InjuryInfo> PreExistingInjuryList { get; set; }
        AthleteMobile _student;

        /// <summary>
        /// Both branches store the same student and history and differ only in presentation: the
        /// chat flow shows a back button with no skip, title or header, while the new-message flow
        /// shows a title, skip and header with the optional subtitle. A null student is still
        /// stored, and the name, SID and DOB are then left null.
        /// </summary>
        public AttachInjuryPageModel(ObservableCollection<LorvaRel.Objects.InjuryInfo> injuryHistory, AthleteMobile student, NewInjuryViewModelFlow flow) : base()
        {
            _currentFlow = flow;

            if (flow == NewInjuryViewModelFlow.FromChatScreen)
            {
                IsNotRootPage = true;
                ShowLogo = false;
                ShowTitle = false;
                ShowSkip = false;
                ShowBackBtn = true;
                SubTitleText = AppResources.AttachAnInjury;
                PreExistingInjuryList = injuryHistory;
                _student = student;
                if (student != null)
                {
                    StudentName = student.Name;
                    SID = student.SID;
                    DOB = student.DoBToString;
                }
                ShowHeader = false;
            }
            else if (flow == NewInjuryViewModelFlow.FromNewMessage)
            {
                IsNotRootPage = true;
                ShowLogo = false;
                ShowTitle = true;
                PageTitle = AppResources.NewMessage;
                ShowSkip = true;
                ShowBackBtn = false;
                SubTitleText = AppResources.AttachAnInjuryOptional;
                PreExistingInjuryList = injuryHistory;
                _student = student;
                if (student != null)
                {
                    StudentName = student.Name;
                    SID = student.SID;
                    DOB = student.DoBToString;
                }
                ShowHeader = true;
            }
        }

        Command btnSelectCmd;
        /// <summary>
        /// The command parameter is converted to an index: 0 creates a new injury and 1 opens the
        /// student's open injuries; any other index only runs the reference-data preload and does
        /// nothing further.
        /// </summary>
        public Command BtnSelectCmd => btnSelectCmd ?? (btnSelectCmd = new Command(async e =>
        {
            if (!await IsInternetAvailableAsync())
                return;

            // The pro setting picks which reference set is checked, and the loading indicator is
            // shown only while that set is actually fetched.
            bool ProState = App.Settings.GetProVersion();
            int index = CommonHelper.ConvertToInteger(e);
            if (ProState)
            {
                if (((App.InjuryRefDetailsPro == null) || (App.InjuryRefDetailsPro.Count() == 0)))
                {
                    ShowLoading();
                    await App.GetInjuryRefDetailsPro();
                    HideLoading();
                }
            }
            else
            {
                if (((App.InjuryRefDetails == null) || (App.InjuryRefDetails.Count() == 0)))
                {
                    ShowLoading();
                    await App.GetInjuryRefDetails();
                    HideLoading();
                }
            }
            switch (index)
            {
                case 0:
                    // The pro setting is read again here instead of reusing ProState; it picks the
                    // EMR new-injury page over the coach one.
                    if (App.Settings.GetProVersion())
                    {
                        Page page;
                        // Both recognised flows build the same page and pass the flow along, so
                        // the pushed page receives its origin; any other flow throws before a page
                        // is created.
                        if (_currentFlow == NewInjuryViewModelFlow.FromChatScreen)
                            page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Emr.Injury.EMRNewInjuryPageModel", ".Emr.Injury.EMRNewInjuryPage", addBackOption: true, _student, _currentFlow);
                        else if (_currentFlow == NewInjuryViewModelFlow.FromNewMessage)
                            page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Emr.Injury.EMRNewInjuryPageModel", ".Emr.Injury.EMRNewInjuryPage", addBackOption: true, _student, _currentFlow);
                        else
                            throw new Exception("Only NewInjuryViewModelFlow.FromChatScreen or NewInjuryViewModelFlow.FromNewMessage is allowed");
                        // The as cast yields null if the binding context is of another type, and
                        // the resulting exception is caught and logged here, so nothing is pushed.
                        try
                        {
                            ((page.BindingContext as Emr.Injury.EMRNewInjuryPageModel)).ScrollTo = ((index, type) => { ScrollToPosition(page, index, type); });
                            // Rechecked because the preload above can leave the set empty; this
                            // retry runs without the loading indicator.
                            if (App.InjuryRefDetailsPro == null || App.InjuryRefDetailsPro?.Count() == 0)
                                await App.GetInjuryRefDetailsPro();
                            await Push(page);
                        }
                        catch (Exception ex)
                        {
                            App.GlobalLog(ex, "AttachInjuryPageModel.BtnSelectCmd");
                        }
                    }
                    else
                    {
                        Page page;
                        if (_currentFlow == NewInjuryViewModelFlow.FromChatScreen)
                            page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.NewInjuryPageModel", ".Coach.NewInjuryPage", addBackOption: true, _student, _currentFlow);
                        else if (_currentFlow == NewInjuryViewModelFlow.FromNewMessage)
                            page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.NewInjuryPageModel", ".Coach.NewInjuryPage", addBackOption: true, _student, _currentFlow);
                        else
                            throw new Exception("Only NewInjuryViewModelFlow.FromChatScreen or NewInjuryViewModelFlow.FromNewMessage is allowed");

                        ((page.BindingContext as NewInjuryPageModel)).ScrollTo = ((index, type) => { ScrollToPosition(page, index, type); });
                        // Same retry as the pro branch, but this branch has no try block around
                        // the wiring and push.
                        if (App.InjuryRefDetails == null || App.InjuryRefDetails?.Count() == 0)
                            await App.GetInjuryRefDetails();
                        await Push(page);
                    }
                    break;
                case 1:
                    // The open injuries are fetched before the history check below, so the request
                    // is made even when that check then stops the flow.
                    ObservableCollection<InjuryInfoMobile> injuryObservableList = await GetInjuriesTask();

                    // The decision uses the history given to the constructor, not the list just
                    // fetched; for example, an empty history shows the alert and returns even if
                    // the fetch found open injuries.
                    if (PreExistingInjuryList.Count == 0)
                    {
                        SimpleAlert(AppResources.TheStudentCurrentlyDoesNotHaveAnyPreExistingInjury);
                        return;
                    }
                    Page page1;
                    if (_currentFlow == NewInjuryViewModelFlow.FromChatScreen)
                        page1 = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.PreExistingInjuryListPageModel", ".Coach.PreExistingInjuryListPage", addBackOption: true, injuryObservableList, _student, _currentFlow);
                    else if (_currentFlow == NewInjuryViewModelFlow.FromNewMessage)
                        page1 = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.PreExistingInjuryListPageModel", ".Coach.PreExistingInjuryListPage", addBackOption: true, injuryObservableList, _student, _currentFlow);
                    else
                        throw new Exception("Only NewInjuryViewModelFlow.FromChatScreen or NewInjuryViewModelFlow.FromNewMessage is allowed");

                    await Push(page1);
                    break;
            }
        }));

        /// <summary>
        /// Offline, it returns an empty collection without calling the server. Otherwise it
        /// requests the student's injury summary with both ids converted to strings and keeps only
        /// entries whose status matches "Injury Open". A null response, a null student or any
        /// thrown exception also ends in an empty collection.
        /// </summary>
        public async Task<ObservableCollection<InjuryInfoMobile>> GetInjuriesTask()
        {
            if (!await IsInternetAvailableAsync())
                return new ObservableCollection<RalriVio.Models.InjuryInfoMobile>();

            System.Collections.Generic.List<InjuryInfoMobile> resultList = new List<InjuryInfoMobile>();
            try
            {
                var webresult = await AthleteApiCallCoach.Get().GetInjuryListSummary(CommonHelper.ConvertToString(_student.MainItem_ID), CommonHelper.ConvertToString(_student.AthleteGuid));
                if (webresult != null)
                {
                    resultList = JsonConvert.DeserializeObject<System.Collections.Generic.List<InjuryInfoMobile>>(CommonHelper.ConvertToString(webresult));
                    // If deserialization yields null, Where throws and the catch below returns an
                    // empty collection.
                    resultList = resultList.Where(i => CommonHelper.AreStringsEqual(i.DescriptiveStatus, "Injury Open")).ToList();
                    return new ObservableCollection<InjuryInfoMobile>(resultList);
                }
            }
            catch (Exception ex)
            {
                // Resets the list so a failure never returns partly built data.
                resultList = new List<InjuryInfoMobile>();
                App.GlobalLog(ex, "LorvaRel.PageModels.Coach.ChatPageModel.GetInjuriesTask");
            }
            return new ObservableCollection<InjuryInfoMobile>(resultList);
        }
        /// <summary>
        /// Set by the constructor: true only in the new-message flow, where skipping the attachment
        /// is allowed.
        /// </summary>
        private bool _showSkip;
        public bool ShowSkip
        {
            get => _showSkip;
            set
            {
                _showSkip = value;
                onPropChange(nameof(ShowSkip));
            }
        }
        /// <summary>
        /// Set by the constructor: true only in the chat flow.
        /// </summary>
        private bool _showBackBtn;
        public bool ShowBackBtn
        {
            get => _showBackBtn;
            set
            {
                _showBackBtn = value;
                onPropChange(nameof(ShowBackBtn));
            }
        }

        Command _skipCommand;
        /// <summary>
        /// Does nothing outside the new-message flow, which is the only flow where the constructor
        /// shows the skip button.
        /// </summary>
        public Command SkipCommand => _skipCommand ?? (_skipCommand = new Command(async e =>
        {
            if (_currentFlow == NewInjuryViewModelFlow.FromNewMessage)
            {
                if (!await IsInternetAvailableAsync())
                    return;

                // May be empty when offline or when the request fails; the provider page is still
                // pushed with that empty list.
                List<ProviderApproved> approvedSchoolList = await GetApprovedProvidersBySchoolId();

                Page page1;
                page1 = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.SelectProvidersPageModel", ".Coach.SelectProvidersPage", addBackOption: true, _student, _currentFlow, false, approvedSchoolList, null);
                await Push(page1);
            }
        }));

        /// <summary>
        /// Returns an empty list when offline, on a null response or on any exception, including a
        /// bad JSON payload. HideLoading runs on both the success and failure paths so the
        /// indicator does not stay visible, and failures are not logged here.
        /// </summary>
        private async Task<List<ProviderApproved>> GetApprovedProvidersBySchoolId()
        {
            if (!await IsInternetAvailableAsync())
                return new List<ProviderApproved>();

            try
            {
                ShowLoading();
                var webresult = await ChatApiCallCoach.Get().GetApprovedProvidersBySchoolId(_student.School_ID);
                HideLoading();
                if (webresult != null)
                    return JsonConvert.DeserializeObject<List<ProviderApproved>>(CommonHelper.ConvertToString(webresult));
                else
                    return new List<ProviderApproved>();
            }
            catch (Exception)
            {
                HideLoading();
                return new List<ProviderApproved>();
            }
        }
    }
}
