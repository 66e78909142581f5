/*
 * Backs a recipient picker where the user chooses health providers and sport employees, then
 * either opens a new chat with them or adds them to an existing chat. Approved providers passed to
 * the constructor are wrapped, grouped by organization and flattened into header and provider
 * rows, while employees come from a name search through the coach API. Two radio options swap
 * which of the two lists is bound to Recipients. Tapping a row moves that person into
 * SelectedPeople and keeps the removed row aside, so deselecting can put it back. Providers may
 * only come from one organization at a time, tracked by the chosen organization name and a count.
 * ContinueCommand reads the flow given to the constructor to decide between sending new recipients
 * for the current chat and pushing a fresh chat page.
 */
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.Pages.Coach;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RalriVio.PageModels.Coach
{
    public class SelectProvidersPageModel : BasePageModel
    {
        /// <summary>
        /// Row height used when the radio row is visible; RadioBtnRowHeight is either this value or
        /// 0.
        /// </summary>
        private const int RADIO_BUTTON_HEIGHT = 30;
        public delegate void Event();
        /// <summary>
        /// Raised after each selection or deselection so the view can resize for the changed
        /// SelectedPeople list.
        /// </summary>
        public event Event AddOrRemoveHeight;
        /// <summary>
        /// Milliseconds the loading indicator stays up after a tap or deselection, passed to
        /// Task.Delay.
        /// </summary>
        public const int MaximumDelayToReloadUI = 100;
        public bool ShowStudentOverview { get; set; }
        public double RadioBtnRowHeight { get; set; }
        public string StudentName { get; set; }
        public string SID { get; set; }
        public string DOB { get; set; }
        public bool HaveParentalConsent { get; set; }

        /// <summary>
        /// Working copy of the approved providers as cells. Rows are removed when picked or already
        /// in the chat and added back on deselection, and buildProviderList reads only from this
        /// list.
        /// </summary>
        private List<ProviderApprovedCell> ApprovedProvidersBySchoolId { get; set; }

        private NewInjuryViewModelFlow _currentFlow;

        private AthleteMobile _student = null;
        private InjuryInfo _existingInjury = null;

        public string ButtonText { get; set; }

        public List<ChatUser> ChatParticipants { get; set; }

        public string ChatID { get; set; }

        public string ProviderRadImage
        {
            get
            {
                if (!ProviderRadSelected) return "radio_unchecked.png";
                else return "radio_checked.png";
            }
        }

        public string EmployeeRadImage
        {
            get
            {
                if (!EmployeeRadSelected) return "radio_unchecked.png";
                else return "radio_checked.png";
            }
        }

        bool _providerRadSelected = false;
        public bool ProviderRadSelected
        {
            get => _providerRadSelected;
            // Raising ProviderRadImage keeps the bound image in step. Turning the option on swaps
            // the list to _providers, while turning it off leaves Recipients as it is so the other
            // option's setter can replace it.
            set
            {
                _providerRadSelected = value;
                onPropChange("ProviderRadSelected");
                onPropChange("ProviderRadImage");
                if (value) Recipients = _providers;
            }
        }

        bool _employeeRadSelected = false;
        public bool EmployeeRadSelected
        {
            get => _employeeRadSelected;
            // Mirror of ProviderRadSelected: turning this on shows _sportEmployees, which stays
            // empty until the first search returns results.
            set
            {
                _employeeRadSelected = value;
                onPropChange("EmployeeRadSelected");
                onPropChange("EmployeeRadImage");
                if (value) Recipients = _sportEmployees;
            }
        }

        Command _radBtnClickedCmd;
        public Command RadBtnClickedCmd => _radBtnClickedCmd ??= new Command(e =>
        {
            // The command parameter is "1" for providers and "2" for employees; any other value
            // changes neither option but still refreshes SelectRecipientsText.
            switch (e as string)
            {
                case "1":
                    // Tapping the option that is already chosen returns early, so neither
                    // Recipients nor the header text is refreshed.
                    if (ProviderRadSelected) return;
                    // The option being turned on is set first, and its setter swaps Recipients;
                    // clearing the other option afterwards leaves that list in place.
                    ProviderRadSelected = true;
                    EmployeeRadSelected = false;
                    break;
                case "2":
                    if (EmployeeRadSelected) return;
                    ProviderRadSelected = false;
                    EmployeeRadSelected = true;
                    break;
            }

            onPropChange("SelectRecipientsText");
        });

        /// <summary>
        /// The list bound to the view: always _providers, _sportEmployees, or a fresh empty
        /// collection when the employee search text is cleared.
        /// </summary>
        ObservableCollection<object> _recipients;
        public ObservableCollection<object> Recipients
        {
            get => _recipients;
            set
            {
                _recipients = value;
                onPropChange("Recipients");
            }
        }

        ObservableCollection<object> _providers;
        /// <summary>
        /// Provider and employee rows taken out when tapped, kept so DeselectFlexboxItemCommand can
        /// find them by id and return them.
        /// </summary>
        ObservableCollection<object> _tempRemovedProviders;
        ObservableCollection<object> _sportEmployees;
        ObservableCollection<object> _tempRemovedSportEmployees;

        /// <summary>
        /// Number of providers currently selected; while it is above zero, providers from
        /// organizations other than _currentOrgSelected are refused.
        /// </summary>
        int _providersFromSameOrgCounts = 0;

        public SelectProvidersPageModel(
                AthleteMobile student,
                NewInjuryViewModelFlow flow,
                bool haveParentalConsent,
                List<ProviderApproved> approvedProvidersBySchoolId,
                InjuryInfo existingInjury = null)
            : base(false)
        {
            // A null list is rejected at once; an empty list is accepted and gives an empty
            // provider view.
            if (approvedProvidersBySchoolId == null)
                throw new Exception("Provider list must be provided in the constructor");

            IsNotRootPage = true;
            ShowLogo = false;
            ShowTitle = true;

            PageTitle = AppResources.NewMessage;

            ButtonText = AppResources.Continue;

            _currentFlow = flow;
            // The radio row only shows in coach mode.
            RadioBtnRowHeight = App.CurrentAppMode == AppMode.Coach ? RADIO_BUTTON_HEIGHT : 0;

            // Without a student the overview card is hidden and _student stays null, so the
            // employee search uses school id 0 and a new chat uses Guid.Empty.
            if (student == null) ShowStudentOverview = false;
            else
            {
                ShowStudentOverview = true;
                _student = student;
                StudentName = student.Name;
                SID = student.SID;
                DOB = student.DoBToString;
            }

            _existingInjury = existingInjury;

            HaveParentalConsent = haveParentalConsent;

            // Each approved provider is wrapped in a cell so rows can be enabled, disabled,
            // removed and restored without touching the caller's list.
            ApprovedProvidersBySchoolId = new List<ProviderApprovedCell>();
            foreach (ProviderApproved item in approvedProvidersBySchoolId)
            {
                ApprovedProvidersBySchoolId.Add(new ProviderApprovedCell(item));
            }

            _sportEmployees = new ObservableCollection<object>();
            _tempRemovedSportEmployees = new ObservableCollection<object>();

            _tempRemovedProviders = new ObservableCollection<object>();

            // SelectedPeople must exist before FromChatScreen runs, because that method adds the
            // chat's current participants to it.
            SelectedPeople = new ObservableCollection<SelectedPerson>();

            // In the chat flow the existing participants are loaded and removed from the provider
            // list before buildProviderList runs, so they never appear as rows.
            if (_currentFlow == NewInjuryViewModelFlow.FromChatScreen)
            {
                PageTitle = AppResources.AddContacts;

                ButtonText = AppResources.ADD;

                FromChatScreen();
            }

            buildProviderList();
            // Selecting providers after the list is built binds the freshly built _providers to
            // Recipients.
            ProviderRadSelected = true; // will display Providers list
            EmployeeRadSelected = false;

            // Loads employees in the background without waiting; the result replaces Recipients
            // only if the employee option is chosen when it arrives.
            MainThread.InvokeOnMainThreadAsync(async () => await GetUsers_LorvaRel());
        }

        private void FromChatScreen()
        {
            try
            {
                // Finds the topmost ChatPage on the navigation stack, whose page model holds the
                // chat's participants and id.
                var chatPageFromStack = Application.Current.MainPage.Navigation.NavigationStack.Where(x => x.GetType().Name.AreStringsEqual("ChatPage")).LastOrDefault();
                if (chatPageFromStack != null)
                {
                    var chatPageModel = chatPageFromStack.BindingContext as ChatPageModel;
                    ChatParticipants = chatPageModel.ChatParticipants;

                    ChatID = chatPageModel.ChatID;

                    foreach (ChatUser participant in ChatParticipants)
                    {
                        // Each participant is shown as a selected person marked not removeable,
                        // and any approved provider with the same id is dropped. ToList iterates a
                        // copy, so removing during the loop is allowed; an id that does not parse
                        // as a Guid throws and is logged below.
                        SelectedPeople.Add(new SelectedPerson { Id = Guid.Parse(participant.RecipientId.ConvertToString()), Name = participant.RecipientName, Removeable = false });
                        foreach (ProviderApprovedCell provider in ApprovedProvidersBySchoolId.ToList())
                        {
                            if (participant.RecipientId == provider.ProviderGuid) ApprovedProvidersBySchoolId.Remove(provider);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                App.GlobalLog(e, NewRelicConstant.SEARCH_STUDENT_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.FROM_CHAT_SCREEN);
            }
        }

        private async Task GetUsers_LorvaRel()
        {
            try
            {

                // Returns quietly when offline, leaving the current employee list unchanged.
                if (!await IsInternetAvailableAsync()) return;

                // With no student (a chat without one), the staff of every school are searched.
                var sportEmployees = await UserApiCallCoach.Get().SearchByName(_student?.School_ID ?? 0, SearchText.ConvertToTrimString());

                if (sportEmployees != null)
                {
                    // Already-selected people (an existing chat's participants, or those picked
                    // here) are removed from the search results, so they cannot be picked twice.
                    // eliminate selected user from search result
                    foreach (var item in SelectedPeople)
                    {
                        // Matches on UserId and removes at most one result per selected person,
                        // after the inner loop ends, so the collection is not changed while it is
                        // enumerated.
                        bool found = false;
                        Models.UserFullNameSearchResultCell selectedItem = null;
                        foreach (var user in sportEmployees)
                        {
                            if (item.Id == user.UserId)
                            {
                                found = true;
                                selectedItem = user;
                                break;
                            }
                        }

                        if (found) sportEmployees.Remove(selectedItem);
                    }

                    // The signed-in user is filtered out, and the result replaces _sportEmployees
                    // as a new collection.
                    _sportEmployees = new ObservableCollection<object>(sportEmployees.Where(x => x.UserId != App.CurrentUser.UserGuid));
                    if (EmployeeRadSelected) Recipients = _sportEmployees;
                }
            }
            catch (Exception e)
            {
                App.GlobalLog(e, NewRelicConstant.SEARCH_STUDENT_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_USERS_LORVAREL);
            }
        }

        string _searchText = string.Empty;
        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                onPropChange("SearchText");
                // Searching starts at three characters. For example, typing "Jo" changes nothing,
                // while "Joh" runs the employee search or filters providers; one or two characters
                // leave the list as it was.
                if (_searchText.Length >= 3)
                {
                    if (EmployeeRadSelected)
                    {
                        // The search runs on the main thread without being awaited, and any
                        // exception from it is swallowed here.
                        MainThread.InvokeOnMainThreadAsync(async () =>
                        {
                            try
                            {
                                await GetUsers_LorvaRel();
                            }
                            catch (Exception)
                            {
                            }
                        });
                        return;
                    }

                    if (ProviderRadSelected)
                    {
                        buildProviderList(SearchText);
                        Recipients = _providers;
                        return;
                    }
                }
                else if (_searchText.Length == 0)
                {
                    if (EmployeeRadSelected)
                    {
                        Recipients = new ObservableCollection<object>();
                        return;
                    }

                    if (ProviderRadSelected)
                    {
                        buildProviderList();
                        Recipients = _providers;
                    }
                }
            }
        }

        /// <summary>
        /// Header colors cycle by organization index: with five organizations, the fifth header
        /// takes index 4 % 4 = 0 and gets the first color again.
        /// </summary>
        List<string> _colors = new List<string>() {
            "#3F6189",
            "#659F65",
            "#F27878",
            "#321987"
        };

        private void buildProviderList(string filter = "")
        {
            try
            {
                // Providers are grouped by organization id, name and sort value together, because
                // anonymous types compare by all their members; the groups are then ordered by
                // OrgSort.
                var grouped = ApprovedProvidersBySchoolId
                .GroupBy(x =>
                    new
                    {
                        OrgGuid = x.OrgGuid,
                        OrgName = x.OrgName,
                        OrgSort = x.OrgSort
                    })
                .ToDictionary(
                    g => g.Key,
                    g => g.ToList())
                .OrderBy(
                    x => x.Key.OrgSort
                );

                List<object> lstObj = new List<object>();
                int i = -1;
                foreach (var kv in grouped)
                {
                    var orgName = kv.Key.OrgName;
                    var providerList = kv.Value.OrderBy(x => x.ProviderName).ToList();
                    // The filter is a case-sensitive substring match on the provider name, applied
                    // only for three or more characters while the provider option is chosen.
                    if (!string.IsNullOrEmpty(filter) && filter.Length >= 3 && ProviderRadSelected)
                        providerList = providerList.Where(x => x.ProviderName.Contains(filter)).ToList();

                    // A row whose organization matches a non-empty _currentOrgSelected is enabled,
                    // and a row of any other organization is enabled only when no organization is
                    // chosen. For example, once a provider from organization A is picked, B's rows
                    // are disabled until every pick from A is removed.
                    foreach (var item in providerList)
                    {
                        if (orgName == _currentOrgSelected)
                        {
                            if (!string.IsNullOrEmpty(_currentOrgSelected))
                                item.IsEnabled = true;
                        }
                        else
                        {
                            item.IsEnabled = _currentOrgSelected.AreStringsEqual(String.Empty);
                        }
                    }

                    // The header is added even when the filter leaves the group without providers.
                    i++;
                    lstObj.Add(new OrgNameCell() { Name = orgName, Color = _colors[i % 4] });
                    lstObj.AddRange(providerList);
                }

                // _providers is replaced rather than updated in place, so callers must assign it
                // to Recipients again to show the change.
                _providers = new ObservableCollection<object>(lstObj);
            }
            catch (Exception e)
            {
                App.GlobalLog(e, NewRelicConstant.SEARCH_STUDENT_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.BUILD_PROVIDER_LIST);
            }
        }

        /// <summary>
        /// Organization name of the providers picked so far; empty when none are picked.
        /// </summary>
        string _currentOrgSelected = string.Empty;
        Command _lVTapCommand;
        public Command LVTapCommand => _lVTapCommand ??= new Command(async e =>
        {
            try
            {
                // String parameters are ignored as not selectable.
                if (e is string) //not clickable
                {
                    return;
                }
                else if (e is ProviderApprovedCell) //healthprovider
                {
                    var tappedProvider = e as ProviderApprovedCell;
                    // A provider from another organization is refused with an alert while any
                    // provider from the current one is selected. For example, with one provider
                    // from A picked, tapping one from B leaves everything unchanged.
                    if (tappedProvider.OrgName != _currentOrgSelected && !string.IsNullOrEmpty(_currentOrgSelected) && _providersFromSameOrgCounts > 0)
                    {
                        await AlertAsync(AppResources.SelectingProvidersFromDifferentOrganizationsIsNotAllowed);
                        return;
                    }

                    _currentOrgSelected = tappedProvider.OrgName;
                    _providersFromSameOrgCounts++;

                    // The tapped provider leaves the source list and is kept in
                    // _tempRemovedProviders. The list is then rebuilt so its row disappears and
                    // rows of other organizations turn disabled.
                    ApprovedProvidersBySchoolId.Remove(tappedProvider); //take out from provider list
                    _tempRemovedProviders.Add(tappedProvider);

                    buildProviderList();
                    Recipients = _providers;

                    SelectedPerson selectedPerson = new SelectedPerson()
                    {
                        Id = tappedProvider.ProviderGuid,
                        Name = tappedProvider.ProviderName,
                        IsHealthProvider = true
                    };

                    SelectedPeople.Add(selectedPerson);
                    onPropChange("SelectedPeople");
                    onPropChange("ContinueEnabled");
                    onPropChange("ContinueBtnOpacity");
                }
                else if (e is UserFullNameSearchResultCell) //SportEmployee
                {
                    var tappedEmployee = e as UserFullNameSearchResultCell;
                    // Employees are removed straight from the displayed list, which is
                    // _sportEmployees while the employee option is shown.
                    Recipients.Remove(tappedEmployee);
                    _tempRemovedSportEmployees.Add(tappedEmployee);

                    SelectedPerson selectedPerson = new SelectedPerson()
                    {
                        Id = tappedEmployee.UserId,
                        Name = tappedEmployee.FullName,
                        IsHealthProvider = false
                    };

                    SelectedPeople.Add(selectedPerson);
                    onPropChange("SelectedPeople");
                    onPropChange("ContinueEnabled");
                    onPropChange("ContinueBtnOpacity");
                }

                // Provider and employee taps both reach this point; after the resize, the loading
                // indicator is held for MaximumDelayToReloadUI milliseconds.
                AddOrRemoveHeight.Invoke();

                ShowLoading();
                await Task.Delay(MaximumDelayToReloadUI);
                HideLoading();
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.SEARCH_STUDENT_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.LV_TAP_COMMAND);
            }
        });

        Command _deselectFlexboxItemCommand;
        public Command DeselectFlexboxItemCommand => _deselectFlexboxItemCommand ??= new Command(async e =>
        {
            try
            {
                // The removed person's IsHealthProvider flag decides which stored list the row is
                // restored from.
                var selectedItem = e as SelectedPerson;

                SelectedPeople.Remove(selectedItem);
                onPropChange("SelectedPeople");
                onPropChange("ContinueEnabled");
                onPropChange("ContinueBtnOpacity");

                if (selectedItem.IsHealthProvider)
                {
                    ProviderApprovedCell providerToRollBack = null;
                    foreach (var item in _tempRemovedProviders)
                    {
                        var selectedProvider = item as ProviderApprovedCell;
                        // Providers are matched by ProviderGuid against the selected person's Id,
                        // which is the value set when the provider was tapped.
                        if (selectedProvider.ProviderGuid == selectedItem.Id)
                        {
                            providerToRollBack = selectedProvider;
                            break;
                        }
                    }

                    ApprovedProvidersBySchoolId.Add(providerToRollBack);

                    // When the count reaches zero the chosen organization is cleared, so the
                    // rebuild below enables other organizations' providers again.
                    _providersFromSameOrgCounts--;
                    if (_providersFromSameOrgCounts == 0) _currentOrgSelected = string.Empty;

                    buildProviderList();
                    // Recipients is reassigned only when the rebuilt list is the one on screen.
                    if (ProviderRadSelected) Recipients = _providers;
                }
                else
                {
                    UserFullNameSearchResultCell userToRollBack = null;
                    foreach (var item in _tempRemovedSportEmployees)
                    {
                        var user = item as UserFullNameSearchResultCell;
                        if (user.UserId == selectedItem.Id)
                        {
                            userToRollBack = user;
                            break;
                        }
                    }

                    _sportEmployees.Add(userToRollBack);
                    if (EmployeeRadSelected) Recipients = _sportEmployees;
                }

                AddOrRemoveHeight.Invoke();
                ShowLoading();
                await Task.Delay(MaximumDelayToReloadUI);
                HideLoading();

            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.SEARCH_STUDENT_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DESELECT_FLEX_BOX_ITEM_COMMAND);
            }
        });

        /// <summary>
        /// Assigning the collection raises change notifications for the list and for the two
        /// Continue properties derived from it; in-place additions and removals raise them
        /// explicitly instead.
        /// </summary>
        public ObservableCollection<SelectedPerson> SelectedPeople
        {
            get => _selectedPeople;
            set
            {
                _selectedPeople = value;
                onPropChange("SelectedPeople");
                onPropChange("ContinueEnabled");
                onPropChange("ContinueBtnOpacity");
            }
        }

        public string SelectRecipientsText
        {
            get
            {
                // The header text depends only on the provider option: anything other than
                // providers shows the employee text.
                if (!ProviderRadSelected) return AppResources.SelectEmployees;
                else return AppResources.SelectProviders;
            }
        }

        ObservableCollection<SelectedPerson> _selectedPeople = null;

        Command _continueCommand;
        public Command ContinueCommand => _continueCommand ??= new Command(async () =>
        {
            try
            {
                // When offline, the command does nothing.
                if (await IsInternetAvailableAsync())
                {
                    if (_currentFlow == NewInjuryViewModelFlow.FromChatScreen)
                    {
                        var chatRecipients = new List<ChatRecipient>();

                        // People who are already chat participants are dropped, leaving only new
                        // ones to send. The outer loop walks a copy because SelectedPeople is
                        // changed inside it.
                        var selectedPeopleTempList = SelectedPeople.ToList();
                        foreach (var selectedPerson in selectedPeopleTempList)
                        {
                            foreach (var participant in ChatParticipants)
                            {
                                if (selectedPerson.Id == participant.RecipientId) SelectedPeople.Remove(selectedPerson);
                            }
                        }

                        foreach (var selectedPerson in SelectedPeople)
                        {
                            // ChatID is parsed as a Guid for each recipient; a value that does not
                            // parse throws and is logged by the catch below.
                            chatRecipients.Add(new ChatRecipient()
                            {
                                ChatId = Guid.Parse(ChatID),
                                RecipientId = selectedPerson.Id,
                                RecipientName = selectedPerson.Name,
                                RecipientType = (selectedPerson.IsHealthProvider ? ChatRecipientType.HealthProvider : ChatRecipientType.SportEmployee)
                            });
                        }

                        var parameters = new
                        {
                            Recipients = chatRecipients,
                            AthleteDistrictId = App.CurrentAthleteDistrictId
                        };

                        // The recipients are serialized before the call so that, on success, the
                        // same data can be read back as ChatUser entries and appended to the chat
                        // page's participants.
                        string str = Newtonsoft.Json.JsonConvert.SerializeObject(chatRecipients);
                        var result = await ChatApiCallCoach.Get().CreateChatRecipients(parameters);
                        // A null result leaves the page open, with the already-chatting people
                        // removed from SelectedPeople.
                        if (result != null)
                        {
                            await MainThread.InvokeOnMainThreadAsync(async () =>
                            {
                                // The chat page is only updated, and this page only popped, when
                                // ChatPage is the page under this one and the call returned the
                                // boolean true. Otherwise the user stays here.
                                var stack = Application.Current.MainPage.Navigation.NavigationStack;
                                if (stack.ElementAtOrDefault(stack.Count - 2)?.GetType().Name == "ChatPage" && result is bool && (bool)result == true)
                                {
                                    var chatPageFromStack = Application.Current.MainPage.Navigation.NavigationStack.Where(x => x.GetType().Name == "ChatPage").LastOrDefault();
                                    if (chatPageFromStack != null)
                                    {
                                        (chatPageFromStack.BindingContext as ChatPageModel).ChatParticipants.AddRange(Newtonsoft.Json.JsonConvert.DeserializeObject<List<ChatUser>>(str));
                                        (chatPageFromStack.BindingContext as ChatPageModel).GetInitals();
                                    }

                                    await Navigation.PopAsync();
                                }
                            });
                        }

                        str = null;
                    }
                    else
                    {
                        // Without a student the chat is created for Guid.Empty, and without an
                        // existing injury the injury id passed is null.
                        Guid studentGuid = Guid.Empty;
                        if (_student != null) studentGuid = _student.AthleteGuid;

                        ChatPageModel chatPageModel = new ChatPageModel(studentGuid, Guid.Empty,
                            _existingInjury?.InjuryGuid.ConvertToString(),
                            HaveParentalConsent, HealthActionTaken: HealthAction.Add);

                        ChatPage chatPage = new ChatPage()
                        {
                            BindingContext = chatPageModel
                        };

                        // The chat page model's OnAppearing is wired to the page's Appearing
                        // event, since this page builds both the page and its model.
                        chatPage.Appearing += (object sender, EventArgs ev) =>
                        {
                            chatPageModel.OnAppearing();
                        };

                        // Gives the model a way to scroll the new page's ChatLV list to a row,
                        // looked up by name on that page.
                        chatPageModel.ScrollToLast = (int lastRowIndex) => (chatPage.FindByName("ChatLV") as RalriVio.Controls.CustomListView).NativeScrollToLast?.Invoke(lastRowIndex);

                        // The signed-in user is the first participant, as a sport employee,
                        // followed by each selected person in selection order.
                        chatPageModel.ChatParticipants = new List<ChatUser>() { new ChatUser() {
                            RecipientId = App.CurrentUser.UserGuid, RecipientType=ChatRecipientType.SportEmployee, RecipientName=App.CurrentUser.UserName,
                        }};

                        foreach (var participant in SelectedPeople)
                        {
                            chatPageModel.ChatParticipants.Add(new ChatUser()
                            {
                                RecipientId = participant.Id,
                                RecipientType = participant.IsHealthProvider ? ChatRecipientType.HealthProvider : ChatRecipientType.SportEmployee,
                                RecipientName = participant.Name
                            });
                        }

                        // Initials are computed after all participants are added, and the chat is
                        // marked open before the page is pushed.
                        chatPageModel.GetInitals();
                        chatPageModel.IsChatOpen = true;
                        await Push(chatPage);
                    }
                }
            }
            catch (Exception e)
            {
                App.GlobalLog(e, NewRelicConstant.SEARCH_STUDENT_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CONTINUE_COMMAND);
            }
        });

        public bool ContinueEnabled
        {
            get
            {
                // Continue is enabled once anyone is selected; in the chat flow that includes the
                // existing participants added at load.
                if (SelectedPeople != null && SelectedPeople.Count > 0) return true;
                else return false;
            }
        }

        public double ContinueBtnOpacity
        {
            get
            {
                // Half opacity marks the disabled state.
                if (SelectedPeople != null && SelectedPeople.Count > 0) return 1;
                else return 0.5;
            }
        }

        public override async void OnAppearing(params object[] o)
        {
            // The base handling runs first, then the rate popup is offered each time the page
            // appears.
            base.OnAppearing(o);

            ShowRatePopup();
        }
    }
}
