/*
 * Attaches an athlete to an existing chat. SearchCommand checks for at least two trimmed
 * characters and for a connection, works out the enter year, calls GetAllAthletes and replaces
 * Students with the results. TapCmd then finds the ChatPageModel under this page in the navigation
 * stack and requires it to have a ChatID. It asks about parental consent, passes the athlete's
 * guid and the answer to AttachStudentToChat, and closes this page only when that returns true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Maui.Controls;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// Links an athlete to a general chat (one opened without a student): the user searches by
    /// name or ID, taps an athlete, answers whether there is parental consent, and the chat page
    /// under this page attaches the athlete (ChatPageModel.AttachStudentToChat) before this page
    /// closes.
    /// </summary>
    public class AttachStudentToChatPageModel : BasePageModel
    {
        private readonly List<ChatUser> _chatParticipants;
        private readonly bool _fromChat;
        private string _studentNameOrID;
        private ObservableCollection<AthleteMobileModel> _students;
        private Command _searchCommand;
        private Command _tapCmd;

        public AttachStudentToChatPageModel(List<ChatUser> chatParticipants, bool fromChat) : base(false)
        {
            IsNotRootPage = true;
            ShowLogo = false;
            ShowTitle = true;
            PageTitle = "Attach Athlete";
            // A null participant list is replaced by an empty one, so the field is never null.
            _chatParticipants = chatParticipants ?? new List<ChatUser>();
            _fromChat = fromChat;
            Students = new ObservableCollection<AthleteMobileModel>();
        }

        public string StudentNameOrID
        {
            get => _studentNameOrID;
            set
            {
                _studentNameOrID = value;
                onPropChange(nameof(StudentNameOrID));
            }
        }

        public ObservableCollection<AthleteMobileModel> Students
        {
            get => _students;
            set
            {
                _students = value;
                onPropChange(nameof(Students));
            }
        }

        public Command SearchCommand
        {
            get
            {
                return _searchCommand ?? (_searchCommand = new Command(async () =>
                {
                    try
                    {
                        // The length is checked after trimming, so " ab " passes and "a " fails.
                        // The alert is not awaited before returning.
                        if (string.IsNullOrEmpty(StudentNameOrID) || StudentNameOrID.Trim().Length < 2)
                        {
                            SimpleAlert(AppResources.PleaseEnterAtLeastXCharactersForStudentNameOrID);
                            return;
                        }
                        if (!await IsInternetAvailableAsync())
                        {
                            return;
                        }
                        ShowLoading();
                        // The school year starts in July, as in the student search.
                        int enterYear = (DateTime.Now.Month > 6) ? DateTime.Now.Year : DateTime.Now.Year - 1;
                        // With the flag off, the calendar year replaces the school-year result.
                        if (!App.DefaultDateFormatFlag)
                            enterYear = DateTime.Now.Year;
                        var response = await AthleteApiCallCoach.Get().GetAllAthletes(new AthleteSearchInfo()
                        {
                            NameOrSID = CommonHelper.ConvertToTrimString(StudentNameOrID),
                            UserGuid = App.CurrentUser.UserGuid,
                            EnterYear = enterYear,
                            ModeType = (int)App.CoachAppMode
                        });
                        // A null response becomes an empty list, which clears any earlier results.
                        Students = new ObservableCollection<AthleteMobileModel>(response ?? new List<AthleteMobileModel>());
                        HideLoading();
                    }
                    catch (Exception ex)
                    {
                        HideLoading();
                        App.GlobalLog(ex, nameof(AttachStudentToChatPageModel) + NewRelicConstant.DOT + nameof(SearchCommand));
                    }
                }));
            }
        }

        public Command TapCmd
        {
            get
            {
                return _tapCmd ?? (_tapCmd = new Command(async (e) =>
                {
                    try
                    {
                        // A tap whose parameter is not an athlete does nothing.
                        if (e is not AthleteMobileModel athlete)
                        {
                            return;
                        }
                        // The chat this page was opened from is the last ChatPage under it.
                        var chatPageModel = Navigation.NavigationStack.LastOrDefault(x => CommonHelper.AreStringsEqual(x.GetType().Name, "ChatPage"))?.BindingContext as ChatPageModel;
                        // Without a ChatID there is no chat to attach to, so the user is alerted
                        // and nothing is sent.
                        if (chatPageModel == null || string.IsNullOrEmpty(chatPageModel.ChatID))
                        {
                            SimpleAlert(AppResources.PleaseSendThisMessageFirstAdditionalRecipients);
                            return;
                        }
                        // Both answers go on to the attach call; the answer only sets the consent
                        // flag it carries.
                        bool parentConsent = await Confirm("Does " + athlete.Name + " have parental consent?", "Attach Athlete", AppResources.Yes, AppResources.No);
                        ShowLoading();
                        bool attached = await chatPageModel.AttachStudentToChat(athlete.AthleteGuid, parentConsent);
                        HideLoading();
                        // On failure the page stays open, so the user can try again or pick
                        // another athlete.
                        if (attached)
                        {
                            await Pop();
                        }
                        else
                        {
                            SimpleAlert(AppResources.AnErrorHasOccurred);
                        }
                    }
                    catch (Exception ex)
                    {
                        HideLoading();
                        App.GlobalLog(ex, nameof(AttachStudentToChatPageModel) + NewRelicConstant.DOT + nameof(TapCmd));
                    }
                }));
            }
        }
    }
}
