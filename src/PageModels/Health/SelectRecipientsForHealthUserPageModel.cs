/*
 * Lets the signed-in user pick chat recipients from the providers the server approves for a
 * district, then either starts a new chat or adds them to the open one. The constructor starts the
 * load, which fills Recipients, leaving out the user and any current participants, and records a
 * chat type for each provider in _types. The tap and deselect commands move people between
 * Recipients and SelectedPeople. ContinueCommand reads _types for each chosen person, defaulting
 * to SportEmployee, and either sends them to the server for the ChatPageModel found in the
 * navigation stack or builds a new ChatPageModel and pushes its page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Health
{
    /// <summary>
    /// Recipients of a health chat. The server gives the users that the chat's district (or the
    /// signed-in user's, for Guid.Empty) shares with its health partner; the chosen ones start a
    /// new chat, or, when opened from a chat, join that chat.
    /// </summary>
    public class SelectRecipientsForHealthUserPageModel : BasePageModel
    {
        /// <summary>
        /// The district sent to the provider query and, when adding, as AthleteDistrictId.
        /// </summary>
        private readonly Guid _districtIdOfChat;
        /// <summary>
        /// Chooses both the titles and which branch ContinueCommand takes.
        /// </summary>
        private readonly bool _addToExistingChat;
        // The chat's kind of each offered user, from the server's ProviderTypeName (a general
        // chat is linked to its trainer, see ChatPageModel.CreateNewChat).
        private readonly Dictionary<Guid, ChatRecipientType> _types = new Dictionary<Guid, ChatRecipientType>();

        public SelectRecipientsForHealthUserPageModel(Guid districtIdOfChat, bool addToExistingChat) : base(true)
        {
            IsNotRootPage = true;
            ShowLogo = false;
            ShowTitle = true;
            PageTitle = addToExistingChat ? AppResources.AddContacts : AppResources.NewMessage;
            ButtonText = addToExistingChat ? AppResources.ADD : AppResources.Continue;

            _districtIdOfChat = districtIdOfChat;
            _addToExistingChat = addToExistingChat;
            Recipients = new ObservableCollection<SelectedPerson>();
            SelectedPeople = new ObservableCollection<SelectedPerson>();

            // Not awaited: the page opens with empty lists, and Recipients is replaced when the
            // load ends.
            MainThread.InvokeOnMainThreadAsync(async () => await GetRecipients());
        }

        public string ButtonText { get; set; }

        ObservableCollection<SelectedPerson> _recipients;
        /// <summary>
        /// The users that can still be picked.
        /// </summary>
        public ObservableCollection<SelectedPerson> Recipients
        {
            get => _recipients;
            set { _recipients = value; onPropChange("Recipients"); }
        }

        ObservableCollection<SelectedPerson> _selectedPeople;
        public ObservableCollection<SelectedPerson> SelectedPeople
        {
            get => _selectedPeople;
            set
            {
                _selectedPeople = value;
                // Adds and removes done by the commands bypass this setter, so those commands
                // raise ContinueEnabled themselves.
                onPropChange("SelectedPeople");
                onPropChange("ContinueEnabled");
            }
        }

        public bool ContinueEnabled => SelectedPeople != null && SelectedPeople.Count > 0;

        /// <summary>
        /// The ChatPageModel of the chat this page adds to, when opened from one (the most recent
        /// ChatPage, matched by name).
        /// </summary>
        dynamic CurrentChat => Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault(x => x.GetType().Name == "ChatPage")?.BindingContext;

        async Task GetRecipients()
        {
            // Without internet, or with a null result, the lists stay empty and no message is
            // shown here.
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            try
            {
                ShowLoading();
                var result = await ChatApiCallCoach.Get().GetApprovedProvidersBySchoolIdWithDistrictGuid("null", _districtIdOfChat);
                HideLoading();
                if (result == null)
                {
                    return;
                }

                var providers = JsonConvert.DeserializeObject<List<ProviderApproved>>(CommonHelper.ConvertToString(result));
                // People already in the chat, and the signed-in user, are not offered.
                var taken = new HashSet<Guid> { App.CurrentUser.UserGuid };
                // Participants are left out only when adding to an open chat; a new chat offers
                // everyone but the signed-in user.
                var chat = _addToExistingChat ? CurrentChat : null;
                if (chat != null && chat.ChatParticipants != null)
                {
                    foreach (ChatUser participant in chat.ChatParticipants)
                    {
                        if (participant.RecipientId != null)
                        {
                            // A RecipientId that does not parse as a Guid throws, and the catch
                            // logs it, leaving Recipients empty.
                            taken.Add(Guid.Parse(participant.RecipientId.ConvertToString()));
                        }
                    }
                }

                foreach (var x in providers)
                {
                    var typeName = x.ProviderTypeName ?? string.Empty;
                    // Matching is case-sensitive and Trainer is tested first: "Athletic Trainer"
                    // gives TRAINER, "Health Provider" gives HealthProvider, "Health Trainer"
                    // gives TRAINER, and null or "trainer" gives SportEmployee. Taken providers
                    // are recorded too.
                    _types[x.ProviderGuid] = typeName.Contains("Trainer") ? ChatRecipientType.TRAINER : typeName.Contains("Health") ? ChatRecipientType.HealthProvider : ChatRecipientType.SportEmployee;
                }
                // Only the untaken providers are offered, sorted by name.
                Recipients = new ObservableCollection<SelectedPerson>(providers
                    .Where(x => !taken.Contains(x.ProviderGuid))
                    .OrderBy(x => x.ProviderName)
                    .Select(x => new SelectedPerson { Id = x.ProviderGuid, Name = x.ProviderName, OrgGuid = x.OrgGuid }));
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.HEALTH_USER_CMD);
            }
        }

        Command _lVTapCommand;
        /// <summary>
        /// Moves the tapped user into the chosen ones.
        /// </summary>
        public Command LVTapCommand => _lVTapCommand ??= new Command(e =>
        {
            // Remove returns false for someone no longer in Recipients, so a repeated tap adds no
            // duplicate.
            if (e is SelectedPerson person && Recipients.Remove(person))
            {
                SelectedPeople.Add(person);
                onPropChange("ContinueEnabled");
            }
        });

        Command _deselectCommand;
        /// <summary>
        /// Puts a chosen user back into the list.
        /// </summary>
        public Command DeselectCommand => _deselectCommand ??= new Command(e =>
        {
            if (e is SelectedPerson person && SelectedPeople.Remove(person))
            {
                // The person goes back at the end of the list, not into name order.
                Recipients.Add(person);
                onPropChange("ContinueEnabled");
            }
        });

        Command _continueCommand;
        public Command ContinueCommand => _continueCommand ??= new Command(async () =>
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                if (!ContinueEnabled)
                {
                    await AlertAsync(AppResources.PleaseSelectAtLeast1Recipient);
                    return;
                }

                if (_addToExistingChat)
                {
                    var chat = CurrentChat;
                    // With no open chat or an empty ChatID the command ends without a message.
                    if (chat == null || string.IsNullOrEmpty((string)chat.ChatID))
                    {
                        return;
                    }

                    // Each chosen person becomes a recipient of the open chat, with their recorded
                    // type.
                    var chatRecipients = SelectedPeople.Select(x => new ChatRecipient
                    {
                        ChatId = Guid.Parse((string)chat.ChatID),
                        RecipientId = x.Id,
                        RecipientName = x.Name,
                        RecipientType = _types.GetValueOrDefault(x.Id, ChatRecipientType.SportEmployee)
                    }).ToList();

                    var result = await ChatApiCallCoach.Get().CreateChatRecipients(new
                    {
                        Recipients = chatRecipients,
                        AthleteDistrictId = _districtIdOfChat
                    });

                    // Only a non-null result updates the open chat's participants and initials and
                    // closes this page; a null result leaves the page open.
                    if (result != null)
                    {
                        ((List<ChatUser>)chat.ChatParticipants).AddRange(chatRecipients.Select(x => new ChatUser { RecipientId = x.RecipientId, RecipientName = x.RecipientName, RecipientType = x.RecipientType }));
                        chat.GetInitals();
                        await Pop();
                    }
                }
                else
                {
                    // A new chat: the signed-in health user first, then everyone chosen.
                    // ChatPageModel(student, districtIdOfChat, injuryGuid, HaveParentalConsent,
                    // HealthActionTaken, chatId, showNewChatHeader), with its page as the chat
                    // list opens a chat (the chat page has no top bar of ViewFactory's).
                    var chatPageModel = new Coach.ChatPageModel(Guid.Empty, _districtIdOfChat, null, false, HealthAction.NULL, null, false);
                    var chatPage = new Pages.Coach.ChatPage { BindingContext = chatPageModel };
                    // Hooks the page's appearance to OnAppearing, since the page is built and
                    // bound here.
                    chatPage.Appearing += (sender, ev) => chatPageModel.OnAppearing();

                    // The signed-in user leads the list as HealthProvider, followed by each chosen
                    // person in the order they were picked.
                    var participants = new List<ChatUser>
                    {
                        new ChatUser { RecipientId = App.CurrentUser.UserGuid, RecipientType = ChatRecipientType.HealthProvider, RecipientName = App.CurrentUser.UserName }
                    };
                    foreach (var person in SelectedPeople)
                    {
                        participants.Add(new ChatUser { RecipientId = person.Id, RecipientType = _types.GetValueOrDefault(person.Id, ChatRecipientType.SportEmployee), RecipientName = person.Name });
                    }

                    chatPageModel.ChatParticipants = participants;
                    chatPageModel.GetInitals();
                    chatPageModel.IsChatOpen = true;
                    // The new chat exists only on this page until it is pushed; nothing is sent to
                    // the server in this branch.
                    await Push(chatPage);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.HEALTH_USER_CMD);
            }
        });
    }
}
