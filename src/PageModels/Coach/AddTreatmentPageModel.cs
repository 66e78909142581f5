/*
 * Backs the page that adds a treatment record for the selected athlete, or edits or deletes an
 * existing one. The constructor reads a package left by the sending page: a sport-picker flag, the
 * injury choices and the injury to select. It then either fetches the stored treatment when
 * App.SelectedInjuryTreatmentId is nonzero, or waits for the shared injury reference details
 * before building empty pick lists. Four selection lists (body sides, anatomical sites,
 * modalities, therapeutic exercises) are built from App.InjuryRefDetails and marked from
 * _treatmentXrefs. They are edited on a MultiOptionsPage, summarized by updateTempList and turned
 * into reference rows by SaveTreatment. Guardian-messaging state from GetGuardianDetails and the
 * Yes/No choice decide what the save sends in its messenger record, and saving or deleting
 * refreshes the student overview's current tab before the page is popped.
 */
using CommunityToolkit.Mvvm.Messaging;
using System;
using Acr.UserDialogs;
using CommunityToolkit.Mvvm.Input;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Text;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Controls.Xaml;
using Plugin.Firebase.CloudMessaging;
using System.Collections.ObjectModel;
using System.Text;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Pages.Coach;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// View model for the add/modify treatment page. The constructor picks one of two modes from
    /// App.SelectedInjuryTreatmentId. Zero means a new treatment with the current date and time and
    /// nothing selected. Any other value means the treatment with that ID is fetched, and its
    /// fields, notes, sport and reference selections are filled in. Most properties are bound
    /// fields whose setters raise onPropChange with their own name; the ones that carry rules are
    /// noted where they are declared.
    /// </summary>
    public class AddTreatmentPageModel : BasePageModel
    {
        bool _showNoteToGuardians;
        bool _showGuardianNote;
        bool _notifyToGuardian;
        bool _showInnerNote;

        /// <summary>
        /// Passed unchanged as the page-number argument of GetNoteToGuardianDetails, together with
        /// _pageId; nothing in this class changes it.
        /// </summary>
        int _pageNumber = 2;
        /// <summary>
        /// Holds the string form of the loaded treatment's DateTimeOffset. It stays empty for a new
        /// treatment, and SaveTreatment reads it only to choose how the picked date and time are
        /// joined.
        /// </summary>
        string TreatmentDateInString = string.Empty;

        /// <summary>
        /// InjuryId of the loaded treatment. SaveTreatment writes it into the request first, then
        /// replaces that InjuryId with the selected injury's ID, or with 0 when the placeholder is
        /// chosen.
        /// </summary>
        int _InjuryID_For_Existing_DailyTreatment;
        /// <summary>
        /// Set once from the constructor argument; sent both when the treatment is fetched and when
        /// it is saved.
        /// </summary>
        bool IsPublicTreatment;
        /// <summary>
        /// IDs of the loaded medical note (type 1) and note to coach (type 2). They stay 0 for a
        /// new treatment and are sent back as the InjuryTreatmentNoteId of the two notes in
        /// SaveTreatment.
        /// </summary>
        int MedicalNoteId;
        int NoteToCoachId;

        /// <summary>
        /// Reads the sender's package and the selected treatment ID from static App state, so the
        /// sending page must set App.PkgDelivery and App.SelectedInjuryTreatmentId before this page
        /// model is created. Data loads are started without being awaited, so the constructor
        /// returns with empty lists that fill in as the calls complete.
        /// </summary>
        public AddTreatmentPageModel(bool isPublicTreatment = false) : base(true)
        {
            IsPublicTreatment = isPublicTreatment;

            // The reference-detail load starts first so it can run while the package is read; only
            // the add branch waits for it, through InitAfter.
            var injuryRefLoad = App.GetInjuryRefDetails();

            // School mode labels the picker as sport and every other mode as activity;
            // SaveTreatment uses the same split for its required-field alert.
            PickerTitle =
                App.CoachAppMode == ModeType.School ? AppResources.Sport : AppResources.Activity;

            // Coming from New Injury page
            if (CommonHelper.AreStringsEqual(App.PkgDelivery.GetSender(), "NewInjuryOverviewPageModel"))
            {
                // The package is a List<object> with three slots: [0] the sport-picker flag, [1]
                // one InjuryMini, [2] the ID of the injury to select. The as cast gives null for
                // any other type, and indexing null throws.
                var retPkg = App.PkgDelivery.RetrievePackage(nameof(AddTreatmentPageModel)) as List<Object>;
                this.EnableSportPicker = Convert.ToBoolean(retPkg[0]);
                var defaultInjury = retPkg[1] as InjuryMini;

                // The placeholder with ID -1 stands for no injury. Its SportID of -1 matches the
                // sport placeholder, and the SelectedInjury setter makes the sport picker editable
                // only for an ID below zero.
                Injuries = new ObservableCollection<InjuryMini>
                {
                    new InjuryMini { ID = -1, Value = "--/--", SportID = -1 },
                };

                // Only positive IDs are matched below, and the list holds just the placeholder and
                // defaultInjury, so the selection ends as defaultInjury whether or not its ID
                // equals the package ID.
                var selectedInjuryObj = defaultInjury;
                var selectedInjuryId = CommonHelper.ConvertToInteger(retPkg[2]);

                // A null Value is given the text N/A so the picker row has a label.
                if (defaultInjury.Value == null)
                    defaultInjury.Value = "N/A";

                Injuries.Add(defaultInjury);

                foreach (var item in Injuries)
                {
                    if (selectedInjuryId > 0 && item.ID == selectedInjuryId)
                        selectedInjuryObj = item;
                }

                onPropChange("Injuries");

                // The backing field is set instead of the property, so EnableSportPicker keeps the
                // value from the package and no sport lookup runs; SportList is still null at this
                // point.
                _selectedInjury = selectedInjuryObj;
            }
            // Comgin from Student Injuries Tab
            else if (CommonHelper.AreStringsEqual(App.PkgDelivery.GetSender(), "StudentInjuriesTabPageModel") || CommonHelper.AreStringsEqual(App.PkgDelivery.GetSender(), "StudentTreatmentsTabPageModel"))
            {
                // Same three-slot package, except that slot [1] holds a List<InjuryMini> of the
                // student's injuries.
                var retPkg = App.PkgDelivery.RetrievePackage(nameof(AddTreatmentPageModel)) as List<Object>;

                this.EnableSportPicker = Convert.ToBoolean(retPkg[0]);

                var injuries = retPkg[1] as List<InjuryMini>;

                Injuries = new ObservableCollection<InjuryMini>
                {
                    new InjuryMini { ID = -1, Value = "--/--", SportID = -1 },
                };

                // Starts at the placeholder, so when slot [2] is 0 or matches no injury, nothing
                // is selected.
                var selectedInjuryObj = Injuries.First();

                var selectedInjuryId = CommonHelper.ConvertToInteger(retPkg[2]);

                // Each injury is added after the placeholder, and the one whose ID equals the
                // positive package ID becomes the selection. Example: injuries 4 and 9 with slot
                // [2] = 9 select injury 9, while slot [2] = 0 keeps the placeholder.
                foreach (var item in injuries)
                {
                    if (item.Value == null)
                        item.Value = "N/A";

                    Injuries.Add(item);

                    if (selectedInjuryId > 0 && item.ID == selectedInjuryId)
                        selectedInjuryObj = item;
                }

                // Both rebuilds keep the same InjuryMini objects, so selectedInjuryObj is still an
                // item of the new list. The filter drops entries whose Value is an empty string;
                // nulls were already turned into N/A above.
                this.Injuries = new ObservableCollection<InjuryMini>(Injuries.OrderBy(x => x.Value));
                Injuries = new ObservableCollection<InjuryMini>(Injuries.Where(x => !string.IsNullOrEmpty(x.Value)));
                onPropChange("Injuries");
                // As in the first branch, the field is set directly so that the package's
                // EnableSportPicker value stands.
                _selectedInjury = selectedInjuryObj;

            }

            // Cleared after either branch has read its package. For any other sender neither
            // branch runs, and Injuries and the selected injury stay null.
            App.PkgDelivery = null;

            // -1 marks a new treatment for GetNoteToGuardianDetails; an edit replaces it with the
            // treatment ID below.
            _pageId = -1;

            // Delete is offered only when editing, and CancelVisible is its inverse.
            DeleteVisible = App.SelectedInjuryTreatmentId != 0;

            if (App.SelectedInjuryTreatmentId != 0)
            {
                _pageId = App.SelectedInjuryTreatmentId;
                // Not awaited: the fetch fills the page when it returns. It loads guardian details
                // and rebuilds the four lists itself, so init is not called on this path.
                GetSingleTreatmentInfo(App.SelectedInjuryTreatmentId);
                Title = AppResources.ModifyTreatment;
            }
            else
            {
                // InitAfter awaits the reference load and then runs init; the constructor
                // continues without waiting.
                InitAfter(injuryRefLoad);
                Title = AppResources.AddTreatment;
                // The list builders treat null and empty alike and select nothing.
                _treatmentXrefs = new List<InjuryTreatmentRefXref>();
                // A new treatment starts at the current local date and time; SaveTreatment later
                // uses only the date part of AddTreatmentDate plus AddTreatmentTime.
                AddTreatmentDate = DateTime.Now;
                AddTreatmentTime = DateTime.Now.TimeOfDay;
            }


            // Guardian notification starts at No, with the choice enabled.
            // GetAthleteNotificationStatus may later disable it when the athlete has no
            // notification channel.
            NotifyToGuardian = false;
            EnableGuardian = true;
            IsNoChecked = true;
        }

        /// <summary>
        /// Runs init once the reference lists that its builders read have loaded.
        /// </summary>
        async void InitAfter(Task injuryRefLoad)
        {
            // Being async void, InitAfter returns to the constructor at this await, and an
            // exception from the load or from init is not passed back to any caller.
            await injuryRefLoad;
            init();
        }

        /// <summary>
        /// Shows the loader, starts the guardian and sport loads, and builds the four reference
        /// lists. GetGuardianDetails and GetSports return tasks that are not awaited. HideLoading
        /// therefore runs as soon as the four synchronous builders finish, while the two network
        /// loads may still be running and set their properties later. The builders read
        /// App.InjuryRefDetails, which is why InitAfter waits for the reference load first.
        /// </summary>
        public void init()
        {
            ShowLoading();
            GetGuardianDetails();
            GetSports();
            GetBodySides();
            GetAnatomicalSites();
            GetModalities();
            GetTherapeuticExercises();
            HideLoading();
        }



        /// <summary>
        /// -1 for a new treatment, otherwise the treatment ID; passed to GetNoteToGuardianDetails.
        /// </summary>
        public int _pageId { get; set; }

        /// <summary>
        /// Whether the note-to-guardian section is expanded; flipped together with its arrow by
        /// ArrowClickedCmd code 4.
        /// </summary>
        public bool ShowNoteToGuardians
        {
            get => _showNoteToGuardians;
            set
            {
                _showNoteToGuardians = value;
                onPropChange(nameof(ShowNoteToGuardians));
            }
        }

        /// <summary>
        /// Whether the inner guardian note is expanded; flipped together with its arrow by
        /// ShowHideInnerNoteMsgCommand.
        /// </summary>
        public bool ShowInnerNote
        {
            get => _showInnerNote;
            set
            {
                _showInnerNote = value;
                onPropChange(nameof(ShowInnerNote));
            }
        }

        public bool ShowGuardianNote
        {
            get => _showGuardianNote;
            set
            {
                _showGuardianNote = value;
                onPropChange(nameof(ShowGuardianNote));
            }
        }

        /// <summary>
        /// Yes/No choice for notifying guardians, set by ExecuteNotifyToGuardianCommand.
        /// SaveTreatment sends the guardian note and the two-way settings only while it is true.
        /// </summary>
        public bool NotifyToGuardian
        {
            get => _notifyToGuardian;
            set
            {
                _notifyToGuardian = value;
                onPropChange(nameof(NotifyToGuardian));
            }
        }

        string _title;
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                onPropChange(nameof(Title));
            }
        }

        string _pickerTitle;
        public string PickerTitle
        {
            get => _pickerTitle; set
            {
                _pickerTitle = value;
                onPropChange(nameof(PickerTitle));
            }
        }

        AthleteMini _athleteMini;
        public AthleteMini AthleteMini
        {
            get => _athleteMini;
            set
            {
                _athleteMini = value;
                onPropChange(nameof(AthleteMini));
            }
        }

        bool _deleteVisible;
        public bool DeleteVisible
        {
            get => _deleteVisible;
            set
            {
                _deleteVisible = value;
                onPropChange(nameof(DeleteVisible));
            }
        }
        /// <summary>
        /// Computed from DeleteVisible on every read; it raises no change notification of its own.
        /// </summary>
        public bool CancelVisible => !DeleteVisible;


        Command _cancelCommand;
        public Command CancelCommand
        {
            // The ?? assignment builds the command on its first read and returns the same instance
            // afterwards, and the other commands in this class follow the same pattern. Cancel
            // pops the page only when IsInternetAvailableAsync reports a connection.
            get => _cancelCommand ?? (_cancelCommand = new Command(async () =>
            {
                if (await IsInternetAvailableAsync() == false) return;

                await Navigation.PopAsync();
            }));
        }

        /// <summary>
        /// Fetches the guardian-messaging state for this user and treatment (_pageId is -1 when
        /// adding) and turns it into visibility flags. These cover whether past guardian messages
        /// exist, whether the thread is closed, and whether the guardian section and the two-way
        /// option show. A null reply leaves every flag unchanged. Errors are logged and the loader
        /// is hidden, so no exception reaches the caller.
        /// </summary>
        public async Task GetGuardianDetails()
        {
            try
            {
                if (await IsInternetAvailableAsync() == false) return;

                var retval = await AthleteApiCallCoach.Get().GetNoteToGuardianDetails(App.DistrictID, App.CurrentUser.UserId, _pageNumber, _pageId);

                if (retval != null)
                {
                    NoteToGuardianDetailsModel = retval;

                    if ((NoteToGuardianDetailsModel.PushNotificationInfos?.Any()) == true)
                    {
                        // These two flags are only ever raised to true in this loop.
                        // ShowThreadClosed is cleared again below when the server disables two-way
                        // messaging.
                        HasGuardianMessages = true;

                        if (NoteToGuardianDetailsModel.PushNotificationInfos.Any(x => x.EnableTwoWayCommunication))
                        {
                            ShowThreadClosed = true;
                        }
                    }

                    onPropChange(nameof(NoteToGuardianDetailsModel));
                    // Raises a notification under the name PushNotificationInfos as well as for
                    // the model itself.
                    onPropChange("PushNotificationInfos");

                    // Both closed flags start from the server's CloseThread.
                    // ThreadCloseCheckedChangeCommand later changes only
                    // IsMessageThreadOrInjuryClosed, which is the flag SaveTreatment reads.
                    IsMessageThreadClosed = retval.CloseThread;
                    IsMessageThreadOrInjuryClosed = retval.CloseThread;
                    ShowGuardianSection = retval.IsShowTwoWayControl;

                    if (NoteToGuardianDetailsModel != null)
                    {
                        // The two-way options show only when the server enables two-way messages
                        // and the user has chosen Yes. NotifyToGuardian stays false until the user
                        // answers, so on first load this is normally false;
                        // ExecuteNotifyToGuardianCommand recomputes it.
                        ShowTwoWay = NoteToGuardianDetailsModel.IsTwoWayMessageEnable && NotifyToGuardian;
                    }

                    // When the server disables two-way messages, the local two-way choice and the
                    // closed-thread indicator are cleared, overriding what the loop above set.
                    // Example: messages with EnableTwoWayCommunication true but
                    // IsTwoWayMessageEnable false end with ShowThreadClosed false.
                    if (!NoteToGuardianDetailsModel.IsTwoWayMessageEnable)
                    {
                        EnableTwoWayCommunication = false;
                        ShowThreadClosed = false;
                    }
                    

                    // The athlete's channel is fetched only after a non-null reply, so a failed
                    // details call also skips the status icon.
                    await GetAthleteNotificationStatus();
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "AddTreatmentViewModel.GetGuardianDetails");
            }
        }

        /// <summary>
        /// Maps the athlete's notification channel, compared in lower case, to a status icon. Only
        /// no_notification changes the form: it disables the guardian choice and forces No. An
        /// empty or unrecognized value leaves both the icon and the guardian choice unchanged.
        /// Failures are only logged.
        /// </summary>
        public async Task GetAthleteNotificationStatus()
        {
            try
            {
                if (await IsInternetAvailableAsync() == false) return;

                var retval = CommonHelper.ConvertToString(await AthleteApiCallCoach.Get().GetAthleteNotificationStatus(App.SelectedAthlete.ID));
                if (!string.IsNullOrEmpty(retval))
                {
                    
                    switch (CommonHelper.ConvertStringToLower(retval))
                    {
                        case "mobile":
                            AtheleteStatusImage = "phone_icon.png";
                            break;
                        case "email":
                            AtheleteStatusImage = "message_icon.png";
                            break;
                        case "no_notification":
                            AtheleteStatusImage = "no_notification_icon.png";
                            EnableGuardian = false;
                            IsNoChecked = true;
                            break;
                        case "computer":
                            AtheleteStatusImage = "desktop_icon.png";
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "AddTreatmentViewModel.GetAthleteNotificationStatus");
            }
        }

        /// <summary>
        /// IsYesChecked and IsNoChecked form a radio pair that ExecuteNotifyToGuardianCommand
        /// always sets opposite to each other; the constructor sets only IsNoChecked.
        /// </summary>
        bool _isYesChecked;
        public bool IsYesChecked
        {
            get => _isYesChecked;
            set
            {
                _isYesChecked = value;
                onPropChange(nameof(IsYesChecked));
            }
        }

        bool _isNoChecked;
        public bool IsNoChecked
        {
            get => _isNoChecked;
            set
            {
                _isNoChecked = value;
                onPropChange(nameof(IsNoChecked));
            }
        }

        /// <summary>
        /// The one-way and two-way choices form a pair that ExecuteHasTwoCommunicationCommand sets
        /// together.
        /// </summary>
        bool _isOneWayMessagesChecked;
        public bool IsOneWayMessagesChecked
        {
            get => _isOneWayMessagesChecked;
            set
            {
                _isOneWayMessagesChecked = value;
                onPropChange(nameof(IsOneWayMessagesChecked));
            }
        }

        bool _isTwoWayMessagesChecked;
        public bool IsTwoWayMessagesChecked
        {
            get => _isTwoWayMessagesChecked;
            set
            {
                _isTwoWayMessagesChecked = value;
                onPropChange(nameof(IsTwoWayMessagesChecked));
            }
        }

        NoteToGuardianDetailsModel _noteToGuardianDetailsModel;
        public NoteToGuardianDetailsModel NoteToGuardianDetailsModel
        {
            // The getter creates an empty model on first read, so code such as
            // ExecuteNotifyToGuardianCommand can read its flags before the server replies.
            // Creating it this way raises no change notification.
            get => _noteToGuardianDetailsModel ?? (_noteToGuardianDetailsModel = new NoteToGuardianDetailsModel());
            set
            {
                _noteToGuardianDetailsModel = value;
                onPropChange(nameof(NoteToGuardianDetailsModel));
            }
        }

        string _atheleteStatusImage;
        public string AtheleteStatusImage
        {
            get => _atheleteStatusImage;
            set
            {
                _atheleteStatusImage = value;
                onPropChange(nameof(AtheleteStatusImage));
            }
        }

        bool _showThreadClosed;
        public bool ShowThreadClosed
        {
            get => _showThreadClosed;
            set
            {
                _showThreadClosed = value;
                onPropChange(nameof(ShowThreadClosed));
            }
        }

        bool _hasGuardianMessages;
        public bool HasGuardianMessages
        {
            get => _hasGuardianMessages;
            set
            {
                _hasGuardianMessages = value;
                onPropChange(nameof(HasGuardianMessages));
            }
        }

        bool _enableSportPicker;
        public bool EnableSportPicker
        {
            get => _enableSportPicker;
            set
            {
                _enableSportPicker = value;
                onPropChange(nameof(EnableSportPicker));
                // SportPickerColor is computed from this flag, so its notification is raised here
                // as well.
                onPropChange(nameof(SportPickerColor));
            }
        }

        /// <summary>
        /// White while the sport picker is editable, grey while it is locked.
        /// </summary>
        public string SportPickerColor
        {
            get
            {
                if (EnableSportPicker)
                    return AppColors.WHITE_COLOR;

                return AppColors.GREY_COLOR;
            }
        }


        ObservableCollection<IDValuePair> _sportList;
        public ObservableCollection<IDValuePair> SportList
        {
            get => _sportList;
            set
            {
                _sportList = value;
                onPropChange(nameof(SportList));
            }
        }

        IDValuePair _selectedSport;
        public IDValuePair SelectedSport
        {
            get => _selectedSport; set
            {
                _selectedSport = value;
                onPropChange(nameof(SelectedSport));
            }
        }

        /// <summary>
        /// Loads the sport or activity list for the athlete's school and the current mode, puts a
        /// --/-- placeholder with ID -1 first, and selects an entry. sportID is the stored sport of
        /// an edited treatment, and 0 means none. A null reply keeps the previous list. Errors are
        /// only logged.
        /// </summary>
        async Task GetSports(int sportID = 0)
        {
            try
            {
                if (await IsInternetAvailableAsync() == false) return;

                // The school ID is passed as a string and the mode as its integer value; the reply
                // is JSON text, deserialized below.
                var SportInformation = await UserApiCallCoach.Get().GetSports(CommonHelper.ConvertToString(App.SelectedAthlete.School_ID), (int)App.CoachAppMode);

                if (SportInformation != null)
                {
                    var outputSportList = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<IDValuePair>>
                        (CommonHelper.ConvertToString(SportInformation));
                    SportList = new ObservableCollection<IDValuePair>
                    {
                        new IDValuePair { ID = -1, Value = "--/--" }
                    };

                    // In a single-mode district every returned item is listed. With ModeType.Both
                    // the Active flag splits the reply: activity mode lists the active items and
                    // any other mode lists the inactive ones. Any other district mode lists only
                    // the placeholder.
                    switch (App.CoachAppDistrictMode)
                    {
                        case ModeType.School:
                        case ModeType.Activity:
                            foreach (var item in outputSportList)
                            {
                                SportList.Add(item);
                            }
                            break;
                        case ModeType.Both:
                            if (App.CoachAppMode == ModeType.Activity)
                            {
                                foreach (var item in outputSportList)
                                {
                                    if (item.Active)
                                        SportList.Add(item);
                                }
                            }
                            else
                            {
                                foreach (var item in outputSportList)
                                {
                                    if (!item.Active)
                                        SportList.Add(item);
                                }
                            }
                            break;
                    }

                    onPropChange(nameof(SportList));

                    // An injury with a positive ID fixes the sport to that injury's SportID, or to
                    // null if that sport is not in the list. Without one, an edit selects its
                    // stored sportID after sorting by name, and a new treatment selects the
                    // placeholder. Example: no injury and sportID 7 give the sorted list with
                    // sport 7 selected. A null SelectedInjury throws here, and after the catch
                    // SelectedSport stays as it was.
                    if (SelectedInjury.ID > 0)
                    {
                        SelectedSport = SportList.FirstOrDefault(x => x.ID == SelectedInjury.SportID);
                    }
                    else
                    {
                        if (sportID > 0)
                        {
                            SportList = new ObservableCollection<IDValuePair>(SportList.OrderBy(x => x.Value));
                            SelectedSport = SportList.FirstOrDefault(x => x.ID == sportID);
                        }
                        else
                            SelectedSport = SportList.First();
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "AddTreatmentViewModel.GetSports");
            }
        }

        /// <summary>
        /// Injury choices for the picker, built once in the constructor from the sender's package
        /// with the placeholder first.
        /// </summary>
        ObservableCollection<InjuryMini> _injuries;
        public ObservableCollection<InjuryMini> Injuries
        {
            get => _injuries;
            set
            {
                _injuries = value;
                onPropChange(nameof(Injuries));
            }
        }

        InjuryMini _selectedInjury;
        /// <summary>
        /// Once SportList is loaded, changing the injury also changes the sport: the sport with the
        /// injury's SportID is chosen, or null when there is none, and the sport picker is editable
        /// only for the placeholder. Example: the placeholder, whose SportID is -1, selects the
        /// --/-- sport and unlocks the picker, while injury 9 with SportID 3 selects sport 3 and
        /// locks it. A null value throws when SportList is set.
        /// </summary>
        public InjuryMini SelectedInjury
        {
            get => _selectedInjury; set
            {
                _selectedInjury = value;
                onPropChange(nameof(SelectedInjury));

                if (SportList != null)
                {
                    SelectedSport = SportList.FirstOrDefault(s => s.ID == _selectedInjury.SportID);

                    EnableSportPicker = (_selectedInjury.ID < 0);
                }
            }
        }

        /// <summary>
        /// Reference rows of the treatment being edited. The four list builders mark an item
        /// selected when a row with the same header carries that item's InjuryRefDetailId.
        /// </summary>
        List<InjuryTreatmentRefXref> _treatmentXrefs { get; set; }

        /// <summary>
        /// Loads one treatment and fills the form. Guardian details are awaited first. The
        /// treatment is then fetched, and its date, time, assessment, notes and references are
        /// copied in before the sport and reference lists are rebuilt from them. The loader stays
        /// up until the method finishes or fails, and a null reply only hides it.
        /// </summary>
        public async Task GetSingleTreatmentInfo(int treatmentId)
        {
            try
            {
                if (await IsInternetAvailableAsync() == false) return;
                ShowLoading();
                await GetGuardianDetails();

                var retval = await AthleteApiCallCoach.Get().InjuryTreatmentInformationById(treatmentId, IsPublicTreatment);

                if (retval != null)
                {
                    // The reply is JSON text for an InjuryTreatment, whose TreatmentDate is a
                    // DateTimeOffset.
                    InjuryTreatment injuryTreatment = Newtonsoft.Json.JsonConvert.DeserializeObject<InjuryTreatment>
                        (CommonHelper.ConvertToString(retval));

                    _InjuryID_For_Existing_DailyTreatment = injuryTreatment.InjuryId;
                    // The string keeps the offset part of the stored value, which SaveTreatment
                    // checks.
                    TreatmentDateInString = CommonHelper.ConvertToString(injuryTreatment.TreatmentDate);
                    // The pickers show the stored moment converted to the device's local time
                    // zone, split into a date and a time of day.
                    AddTreatmentDate = injuryTreatment.TreatmentDate.LocalDateTime;
                    onPropChange("AddTreatmentDate");
                    AddTreatmentTime = injuryTreatment.TreatmentDate.LocalDateTime.TimeOfDay;
                    onPropChange("AddTreatmentTime");
                    // The setter reads value.Length, so a null assessment is replaced with an
                    // empty string.
                    CurrentAssessmentEntry = injuryTreatment.CurrentAssessment ?? string.Empty;
                    onPropChange("CurrentAssessmentEntry ");
                    // Set before the list builders below run, so that they mark the stored
                    // references.
                    _treatmentXrefs = injuryTreatment.TreatmentReferences;

                    // Each note is routed by NoteType: 1 fills the medical note and its ID, 2
                    // fills the note to coach and its ID, and any other type is skipped. If two
                    // notes share a type, the later one wins. A null Notes list throws and ends in
                    // the catch.
                    var notes = injuryTreatment.Notes;

                    var medicalNotes = CommonHelper.ConvertToString(notes.Where(s => s.NoteType == 1));
                    for (int i = 0; i < notes.Count; i++)
                    {
                        if (notes[i].NoteType == 1)
                        {
                            MedicalNoteId = notes[i].InjuryTreatmentNoteId;
                            MedicalNoteEntry = notes[i].Note ?? string.Empty;
                            onPropChange(nameof(MedicalNoteEntry));
                        }
                        else if (notes[i].NoteType == 2)
                        {
                            NoteToCoachId = notes[i].InjuryTreatmentNoteId;
                            NoteToCoachEntry = notes[i].Note ?? string.Empty;
                            onPropChange(nameof(NoteToCoachEntry));
                        }
                    }
                    // GetSports is not awaited. The four builders run synchronously with the new
                    // _treatmentXrefs, and updateTempList has to come after them so that the
                    // summaries describe the rebuilt lists.
                    GetSports(injuryTreatment.SportId);
                    GetBodySides();
                    GetAnatomicalSites();
                    GetModalities();
                    GetTherapeuticExercises();
                    updateTempList();
                    HideLoading();
                }
                else
                {
                    HideLoading();
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "AddTreatmentViewModel.GetSingleTreatmentInfo");
            }
        }

        bool _treatmentDateUnknown;
        /// <summary>
        /// Raises its own notification only when set to true, but always refreshes the derived
        /// enabled flag and text color.
        /// </summary>
        public bool TreatmentDateUnknown
        {
            get => _treatmentDateUnknown;
            set
            {
                _treatmentDateUnknown = value;

                if (value == true)
                {
                    onPropChange(nameof(TreatmentDateUnknown));
                }

                onPropChange(nameof(TreatmentDateEnabled));
                onPropChange(nameof(TreantmentDateTextColor));
            }
        }
        /// <summary>
        /// The date picker is enabled only while the date is not marked unknown.
        /// </summary>
        public bool TreatmentDateEnabled => !this.TreatmentDateUnknown;

        public string TreantmentDateTextColor
        {
            get
            {
                if (this.TreatmentDateUnknown == true)
                    return AppColors.TREATMENT_DISABLE_COLOR;

                return AppColors.TREATMENT_ENABLE_COLOR;
            }
        }

        bool _treatmentTimeUnknown;
        /// <summary>
        /// Unlike the date flag, this raises all three notifications on every set.
        /// </summary>
        public bool TreatmentTimeUnknown
        {
            get => _treatmentTimeUnknown;
            set
            {
                _treatmentTimeUnknown = value;

                onPropChange(nameof(TreatmentTimeUnknown));
                onPropChange(nameof(TreatmentTimeEnabled));
                onPropChange(nameof(TreatmentTimeTextColor));
            }
        }
        public bool TreatmentTimeEnabled => !this.TreatmentTimeUnknown;

        public string TreatmentTimeTextColor
        {
            get
            {
                if (this.TreatmentTimeUnknown == true)
                    return AppColors.TREATMENT_DISABLE_COLOR;

                return AppColors.TREATMENT_ENABLE_COLOR;
            }
        }

        DateTime _addTreatmentDate;
        /// <summary>
        /// Bound to the date picker. SaveTreatment uses only its Date part, so any time of day
        /// stored here is dropped.
        /// </summary>
        public DateTime AddTreatmentDate
        {
            get => _addTreatmentDate;
            set
            {
                _addTreatmentDate = value;
                onPropChange(nameof(AddTreatmentDate));
            }
        }



        TimeSpan _addTreatmentTime;
        /// <summary>
        /// Time of day that SaveTreatment joins to the picked date.
        /// </summary>
        public TimeSpan AddTreatmentTime
        {
            get => _addTreatmentTime;
            set
            {
                _addTreatmentTime = value;
                onPropChange(nameof(AddTreatmentTime));
            }
        }

        bool _isMessageThreadOrInjuryClosed;
        /// <summary>
        /// Starts from the server's CloseThread and then follows the thread-close toggle. While it
        /// is true, SaveTreatment turns two-way communication off, marks the thread closed and
        /// skips the required-note check.
        /// </summary>
        public bool IsMessageThreadOrInjuryClosed
        {
            get => _isMessageThreadOrInjuryClosed;
            set
            {
                _isMessageThreadOrInjuryClosed = value;
                onPropChange(nameof(IsMessageThreadOrInjuryClosed));
            }
        }

        string _noteToGuardianDesc;
        /// <summary>
        /// Guardian message text, updated only by GuardianTextChangedCommand and only while the
        /// text is under 500 characters.
        /// </summary>
        public string NoteToGuardianDesc
        {
            get => _noteToGuardianDesc;
            set
            {
                _noteToGuardianDesc = value;
                onPropChange(nameof(NoteToGuardianDesc));
            }
        }

        bool _isPdfAttached;
        public bool IsPdfAttached
        {
            get => _isPdfAttached;
            set
            {
                _isPdfAttached = value;
                onPropChange(nameof(IsPdfAttached));
            }
        }

        bool _enableTwoWayCommunication;
        /// <summary>
        /// Two-way choice from the radio buttons. It is cleared when the server disables two-way
        /// messaging, and it is sent as true only while the thread is open.
        /// </summary>
        public bool EnableTwoWayCommunication
        {
            get => _enableTwoWayCommunication;
            set
            {
                _enableTwoWayCommunication = value;
                onPropChange(nameof(EnableTwoWayCommunication));
            }
        }


        bool _isMessageThreadClosed;
        /// <summary>
        /// Copy of the server's CloseThread; the toggle changes IsMessageThreadOrInjuryClosed, not
        /// this.
        /// </summary>
        public bool IsMessageThreadClosed
        {
            get => _isMessageThreadClosed;
            set
            {
                _isMessageThreadClosed = value;
                onPropChange(nameof(IsMessageThreadClosed));
            }
        }

        bool _showGuardianSection;
        /// <summary>
        /// Comes from the server's IsShowTwoWayControl; the guardian note is required on save only
        /// while this is true.
        /// </summary>
        public bool ShowGuardianSection
        {
            get => _showGuardianSection;
            set
            {
                _showGuardianSection = value;
                onPropChange(nameof(ShowGuardianSection));
            }
        }

        bool _showTwoWay;
        public bool ShowTwoWay
        {
            get => _showTwoWay;
            set
            {
                _showTwoWay = value;
                onPropChange(nameof(ShowTwoWay));
            }
        }

        bool _enableGuardian;
        /// <summary>
        /// Starts true and is turned off when the athlete's channel is no_notification.
        /// </summary>
        public bool EnableGuardian
        {
            get => _enableGuardian;
            set
            {
                _enableGuardian = value;
                onPropChange(nameof(EnableGuardian));
            }
        }

        Command<ToggledEventArgs> _pdfAttachedCommand;
        public Command<ToggledEventArgs> PdfAttachedCommand
        {
            get => _pdfAttachedCommand ?? (_pdfAttachedCommand = new Command<ToggledEventArgs>(ExecutePdfAttachedCommand));
        }

        private void ExecutePdfAttachedCommand(ToggledEventArgs args)
        {
            IsPdfAttached = args.Value;
        }


        Command<string> _hasTwoCommunicationCommand;
        public Command<string> HasTwoCommunicationCommand
        {
            get => _hasTwoCommunicationCommand ?? (_hasTwoCommunicationCommand = new Command<string>(ExecuteHasTwoCommunicationCommand));
        }

        /// <summary>
        /// The parameter picks the message mode: OneWayMessage selects one-way, and any other
        /// value, null included, selects two-way. EnableTwoWayCommunication always ends equal to
        /// the two-way check.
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

            EnableTwoWayCommunication = IsTwoWayMessagesChecked;
        }


        Command<TextChangedEventArgs> _guardianTextChangedCommand;
        public Command<TextChangedEventArgs> GuardianTextChangedCommand
        {
            get => _guardianTextChangedCommand ?? (_guardianTextChangedCommand = new Command<TextChangedEventArgs>(ExecuteGuardianTextChangedCommand));
        }

        /// <summary>
        /// Text of 500 characters or more shows the limit alert and is not stored, so
        /// NoteToGuardianDesc keeps the last shorter text. Example: typing a 500th character after
        /// a stored 499-character note shows the alert, and the stored note stays at 499
        /// characters.
        /// </summary>
        private async void ExecuteGuardianTextChangedCommand(TextChangedEventArgs args)
        {
            if (args.NewTextValue.Length >= 500)
            {
                string textCountContent = $"{AppResources.TheCharacterLimitForAMessageIsX} {Constants.CHAR_COUNT_500}";
                await AlertAsync(textCountContent);
                return;
            }

            NoteToGuardianDesc = args.NewTextValue;
        }


        Command<ToggledEventArgs> _threadCloseCheckedChangeCommand;
        public Command<ToggledEventArgs> ThreadCloseCheckedChangeCommand
        {
            get => _threadCloseCheckedChangeCommand ?? (_threadCloseCheckedChangeCommand = new Command<ToggledEventArgs>(ExecuteThreadCloseCheckedChangeCommand));
        }

        private void ExecuteThreadCloseCheckedChangeCommand(ToggledEventArgs args)
        {
            IsMessageThreadOrInjuryClosed = args.Value;
        }


        public Command ChangedExample { get; set; }
        public string CurrentAssessmentLabel { get; set; }
        public string ChangeResult { get; set; }
        public Command EntryCurrentAssignemt { private get; set; }

        string _CurrentAssessmentEntry;
        /// <summary>
        /// Non-empty text shows the current-assessment floating label and empty text hides it. The
        /// label is a plain property, so its change is raised here. A null value throws on Length.
        /// </summary>
        public string CurrentAssessmentEntry
        {
            get => _CurrentAssessmentEntry;
            set
            {

                if (0 < value.Length)
                {
                    CurrentAssessmentLabel = AppResources.CurrentAssessment;
                    onPropChange(nameof(CurrentAssessmentLabel));
                }
                else
                {
                    CurrentAssessmentLabel = string.Empty;
                    onPropChange(nameof(CurrentAssessmentLabel));
                }

                _CurrentAssessmentEntry = value;
                onPropChange(nameof(CurrentAssessmentEntry));
            }
        }

        public string CurrentChangeResult { get; set; }
        public string ModalityLabel { get; set; }

        string _labelModalityEntry;
        /// <summary>
        /// Same label rule as CurrentAssessmentEntry, but the value itself is stored without a
        /// change notification.
        /// </summary>
        public string LabelModalityEntry
        {
            get => _labelModalityEntry;
            set
            {
                if (0 < value.Length)
                {
                    ModalityLabel = AppResources.Modality;
                    onPropChange(nameof(ModalityLabel));
                }
                else
                {
                    ModalityLabel = string.Empty;
                    onPropChange(nameof(ModalityLabel));
                }

                _labelModalityEntry = value;
            }
        }

        public string MedicalNoteLabel { get; set; }
        string _MedicalNoteEntry;
        /// <summary>
        /// Same label rule, using the notes label. The loader passes an empty string for a null
        /// note because Length is read on the value.
        /// </summary>
        public string MedicalNoteEntry
        {
            get => _MedicalNoteEntry;

            set
            {
                if (0 < value.Length)
                {
                    MedicalNoteLabel = AppResources.Notes;
                    onPropChange(nameof(MedicalNoteLabel));
                }
                else
                {
                    MedicalNoteLabel = string.Empty;
                    onPropChange(nameof(MedicalNoteLabel));
                }
                _MedicalNoteEntry = value;
                onPropChange(nameof(MedicalNoteEntry));
            }
        }
        public string NoteToCoachLabel { get; set; }

        string _NoteToCoachEntry;
        /// <summary>
        /// Same label rule, using the note-to-coach label and the same need for a non-null value.
        /// </summary>
        public string NoteToCoachEntry
        {
            get => _NoteToCoachEntry;
            set
            {
                if (0 < value.Length)
                {
                    NoteToCoachLabel = AppResources.NoteToCoach;
                    onPropChange(nameof(NoteToCoachLabel));
                }
                else
                {
                    NoteToCoachLabel = string.Empty;
                    onPropChange(nameof(NoteToCoachLabel));
                }
                _NoteToCoachEntry = value;
                onPropChange(nameof(NoteToCoachEntry));
            }
        }
        string _modalSelectedObj;
        /// <summary>
        /// Stored without any change notification.
        /// </summary>
        public string ModalSelectedObj
        {
            get => _modalSelectedObj;
            set
            {
                _modalSelectedObj = value;
            }
        }

        Command _addTreatmentSave;
        public Command AddTreatmentSave
        {
            // Each execution runs one SaveTreatment call.
            get => _addTreatmentSave ?? (_addTreatmentSave = new Command(async () =>
            {
                await SaveTreatment();
            }));
        }

        /// <summary>
        /// Validates the form, builds an InjuryTreatmentModel from it and posts it as JSON. On a
        /// non-null reply it confirms, refreshes the student overview's current tab and closes the
        /// page. A treatment ID of 0 marks a new record. Validation failures return early: an unset
        /// sport before the loader is shown, an empty guardian note after. Any exception hides the
        /// loader and is logged, and the page stays open.
        /// </summary>
        protected async Task SaveTreatment()
        {
            try
            {
                if (await IsInternetAvailableAsync() == false) return;

                // The --/-- placeholder has ID -1, so leaving it selected fails this check just as
                // null does. The alert wording follows the same School/Activity split as
                // PickerTitle.
                if (SelectedSport == null || SelectedSport.ID < 1)
                {
                    if (App.CoachAppMode == ModeType.School)
                        SimpleAlert(AppResources.SportIsRequired);
                    else
                        SimpleAlert(AppResources.ActivityIsRequired);

                    return;
                }

                ShowLoading();

                var medicalNote = new InjuryTreatmentNote();
                var noteToCoach = new InjuryTreatmentNote();
                var notes = new List<InjuryTreatmentNote>();
                var treatmentInfo = new InjuryTreatmentModel();

                treatmentInfo.IsPublicTreatment = IsPublicTreatment;

                if (App.SelectedInjuryTreatmentId != 0)
                {
                    treatmentInfo.InjuryTreatmentId = App.SelectedInjuryTreatmentId;
                }
                else
                {
                    treatmentInfo.InjuryTreatmentId = 0;
                }

                // Guid.Empty is sent in both add and edit mode.
                treatmentInfo.InjuryTreatmentGuid = Guid.Empty;

                // A new treatment has an empty TreatmentDateInString and always uses
                // StaticHelpers.DateAndTimeCombine. Only when the loaded date's text contains the
                // +05:00 offset are the date and time joined by plain addition.
                if (TreatmentDateInString.Contains("+05:00"))
                {
                    // Adding the TimeSpan to the midnight Date gives that day at the picked time.
                    // For example, 14:30 yields 14:30 on the chosen day, with no time-zone step.
                    DateTime addTreatmentDate = AddTreatmentDate.Date + this.AddTreatmentTime;
                    treatmentInfo.TreatmentDate = addTreatmentDate;
                }
                else
                {
                    treatmentInfo.TreatmentDate = StaticHelpers.DateAndTimeCombine(AddTreatmentDate.Date, this.AddTreatmentTime);
                }

                treatmentInfo.CurrentAssessment = CurrentAssessmentEntry;
                treatmentInfo.InjuryId = _InjuryID_For_Existing_DailyTreatment;

                // Both notes are always sent, even when empty. Type 1 carries the medical note and
                // type 2 the note to coach, each with the ID read at load time or 0.
                medicalNote.InjuryTreatmentNoteId = MedicalNoteId;
                medicalNote.Note = MedicalNoteEntry;
                medicalNote.NoteType = 1;
                noteToCoach.InjuryTreatmentNoteId = NoteToCoachId;
                noteToCoach.Note = NoteToCoachEntry;
                noteToCoach.NoteType = 2;
                treatmentInfo.ModifiedBy = App.CurrentUser.UserId;

                notes.Add(medicalNote);
                notes.Add(noteToCoach);
                treatmentInfo.Notes = notes;

                // Every selected item in the four lists becomes one reference row, in the order
                // modalities, therapeutic exercises, body sides, anatomical sites. Each row's
                // treatment ID is App.SelectedInjuryTreatmentId, which is 0 for a new treatment.
                // All four lists must already be built, because a null list throws and the save
                // ends in the catch.
                var treatmentList = new List<InjuryTreatmentRefXref>();

                foreach (var item in Modalities)
                {
                    if (item.IsSelected)
                    {
                        treatmentList.Add(new InjuryTreatmentRefXref
                        {
                            InjuryTreatmentId = App.SelectedInjuryTreatmentId,
                            InjuryRefDetailId = item.InjuryRefDetailId,
                            InjuryRefHeader = item.InjuryRefHeader,
                            CreatedBy = App.CurrentUser.UserId
                        });
                    }
                }

                foreach (var item in TherapeuticExercises)
                {
                    if (item.IsSelected)
                    {
                        treatmentList.Add(new InjuryTreatmentRefXref
                        {
                            InjuryTreatmentId = App.SelectedInjuryTreatmentId,
                            InjuryRefDetailId = item.InjuryRefDetailId,
                            InjuryRefHeader = item.InjuryRefHeader,
                            CreatedBy = App.CurrentUser.UserId
                        });
                    }
                }

                foreach (var item in BodySides)
                {
                    if (item.IsSelected)
                    {
                        treatmentList.Add(new InjuryTreatmentRefXref
                        {
                            InjuryTreatmentId = App.SelectedInjuryTreatmentId,
                            InjuryRefDetailId = item.InjuryRefDetailId,
                            InjuryRefHeader = item.InjuryRefHeader,
                            CreatedBy = App.CurrentUser.UserId
                        });
                    }
                }

                foreach (var item in AnatomicalSites)
                {
                    if (item.IsSelected)
                    {
                        treatmentList.Add(new InjuryTreatmentRefXref
                        {
                            InjuryTreatmentId = App.SelectedInjuryTreatmentId,
                            InjuryRefDetailId = item.InjuryRefDetailId,
                            InjuryRefHeader = item.InjuryRefHeader,
                            CreatedBy = App.CurrentUser.UserId
                        });
                    }
                }
                treatmentInfo.TreatmentReferences = treatmentList;

                treatmentInfo.ModifiedBy = App.CurrentUser.UserId;
                // AthleteId comes from the selected athlete and SportId from the validated sport,
                // whose ID is at least 1 at this point.
                treatmentInfo.AthleteId = App.SelectedAthlete.ID;
                treatmentInfo.SportId = SelectedSport.ID;
                // Replaces the InjuryId set earlier from the loaded treatment: a positive selected
                // injury ID is sent, and the -1 placeholder becomes 0.
                treatmentInfo.InjuryId = (SelectedInjury.ID > 0) ? SelectedInjury.ID : 0;

                // With Yes chosen, the note goes both into NoteToGuardians and into the messenger
                // record, and two-way stays on only while the thread is open and two-way was
                // chosen. Example: two-way chosen but the thread closed sends
                // EnableTwoWayCommunication false and IsMessageThreadClosed true. With No, an
                // all-off record with an empty message is sent.
                if (NotifyToGuardian)
                {
                    treatmentInfo.NoteToGuardians = NoteToGuardianDesc;

                    treatmentInfo.twoWayMessengerXref = new TwoWayMessengerXref
                    {
                        NoteToGuardians = true,
                        NoteToGuardiansMessage = NoteToGuardianDesc,
                        EnableTwoWayCommunication = !IsMessageThreadOrInjuryClosed && EnableTwoWayCommunication,
                        IsMessageThreadClosed = IsMessageThreadOrInjuryClosed
                    };
                }
                else
                {
                    treatmentInfo.twoWayMessengerXref = new TwoWayMessengerXref
                    {
                        NoteToGuardians = false,
                        NoteToGuardiansMessage = string.Empty,
                        EnableTwoWayCommunication = false,
                        IsMessageThreadClosed = false
                    };
                }

                // The guardian note is required only when the thread is open, the guardian section
                // is shown, Yes is chosen and the note is empty. The check runs after the model is
                // built, so the loader, already shown, is hidden before returning and nothing is
                // sent.
                if (IsMessageThreadOrInjuryClosed == false && ShowGuardianSection == true && NotifyToGuardian == true && string.IsNullOrEmpty(NoteToGuardianDesc))
                {
                    await AlertAsync(AppResources.GuardianNoteFieldIsRequired);
                    HideLoading();
                    return;
                }

                var treatmentInJson = Newtonsoft.Json.JsonConvert.SerializeObject(treatmentInfo);
                // A null reply hides the loader and leaves the page open with no message.
                var retval = await AthleteApiCallCoach.Get().SaveInjuryTreatment(treatmentInJson);
                if (retval != null)
                {
                    treatmentInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<InjuryTreatmentModel>
                        (CommonHelper.ConvertToString(retval));
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.SavedSuccessful);
                    // The student overview is found in the navigation stack by type name. If its
                    // visible child is the injury overview or the treatments tab, that view model
                    // reloads its treatments; any other child, or no overview page, skips the
                    // refresh.
                    var page = Navigation.NavigationStack
                        .Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, "NewStudentOverviewPage")).FirstOrDefault();
                    if (page != null)
                    {
                        var childContent = (page.BindingContext as NewStudentOverviewPageModel).SelectedView;

                        if (CommonHelper.AreStringsEqual(childContent.GetType().Name, "NewInjuryOverviewPage"))
                        {
                            (childContent.BindingContext as NewInjuryOverviewPageModel).GetAllTreatments();
                            onPropChange("mm");
                        }
                        if (CommonHelper.AreStringsEqual(childContent.GetType().Name, "StudentTreatmentsTabPage"))
                        {
                            (childContent.BindingContext as StudentTreatmentsTabPageModel).GetAllTreatments();
                            onPropChange("m");
                        }
                    }
                    HideLoading();

                    // The page closes only after the success alert is dismissed and the refresh
                    // has been started.
                    await Navigation.PopAsync();
                }
                else
                {
                    HideLoading();
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "AddTreatmentViewModel.SaveTreatment");
            }
        }

        Command _deleteTreatmentCommand;
        public Command DeleteTreatmentCommand
        {
            get => _deleteTreatmentCommand ?? (_deleteTreatmentCommand = new Command(e =>
            {
                DeleteTreatmentTapHandler(e);
            }));
        }

        /// <summary>
        /// Confirms with the user, then deletes the treatment with ID
        /// App.SelectedInjuryTreatmentId. A cancelled dialog, no connection or an exception leaves
        /// the page open, and exceptions are only logged.
        /// </summary>
        async void DeleteTreatmentTapHandler(object e)
        {
            try
            {
                if (await IsInternetAvailableAsync() == false) return;

                var confirmation = await UserDialogs.Instance.ConfirmAsync(
                    AppResources.AreYouSureYouWantToDeleteThisTreatment, AppResources.DeleteTreatment, AppResources.Yes, AppResources.Cancel);

                // Only the Yes button continues, and the treatment ID is then sent in string form.
                if (confirmation)
                {
                    var retval = await AthleteApiCallCoach.Get().DeleteInjuryTreatment(
                        CommonHelper.ConvertToString(App.SelectedInjuryTreatmentId));

                    // The result is a nullable bool. Null does nothing. False shows the delete
                    // error. True broadcasts "TreatmentDelete" through WeakReferenceMessenger, refreshes
                    // the visible student tab and leaves the page.
                    if (retval != null)
                    {
                        if (Convert.ToBoolean(retval))
                        {
                            // Sent with this page model as the message and TreatmentDelete as the
                            // token, before the refresh and pop, so only recipients registered
                            // under that token receive it.
                            WeakReferenceMessenger.Default.Send<object, string>(this, "TreatmentDelete");

                            // Same refresh lookup as in SaveTreatment: only an injury overview or
                            // treatments tab shown inside the student overview reloads.
                            var page = Navigation.NavigationStack
                                .Where(x => CommonHelper.AreStringsEqual(x.GetType().Name, "NewStudentOverviewPage")).FirstOrDefault();

                            if (page != null)
                            {
                                var childContent = (page.BindingContext as NewStudentOverviewPageModel).SelectedView;

                                if (CommonHelper.AreStringsEqual(childContent.GetType().Name, "NewInjuryOverviewPage"))
                                {
                                    (childContent.BindingContext as NewInjuryOverviewPageModel).GetAllTreatments();
                                }
                                if (CommonHelper.AreStringsEqual(childContent.GetType().Name, "StudentTreatmentsTabPage"))
                                {
                                    (childContent.BindingContext as StudentTreatmentsTabPageModel).GetAllTreatments();
                                }
                            }
                            await Navigation.PopAsync();
                        }
                        else
                            SimpleAlert(AppResources.ThereWasAnIssueDeletingTheTreatment);
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "AddTreatmentViewModel.DeleteTreatmentTapHandler");
            }
        }

        Command _lVTapCommand;
        public Command LVTapCommand
        {
            // Flips IsSelected on the tapped item through dynamic, so any object with a settable
            // bool IsSelected works, and another shape throws a runtime binder exception. A null
            // parameter is ignored. updateTempList is not called here, so the summary text keeps
            // its previous value.
            get => _lVTapCommand ?? (_lVTapCommand = new Command((e) =>
            {
                if (e == null) return;
                dynamic selectedSideObj = e;
                selectedSideObj.IsSelected = !selectedSideObj.IsSelected;
            }));
        }

        double _bodySideArrowRotation;
        public double BodySidesArrowRotation
        {
            get => _bodySideArrowRotation;
            set
            {
                _bodySideArrowRotation = value;
                onPropChange(nameof(BodySidesArrowRotation));
            }
        }

        /// <summary>
        /// Body-side choices, rebuilt by GetBodySides or replaced with the collection returned by
        /// the MultiOptionsPage.
        /// </summary>
        ObservableCollection<InjuryRefDetailSelected> _bodysides;
        public ObservableCollection<InjuryRefDetailSelected> BodySides
        {
            get => _bodysides;
            set
            {
                _bodysides = value;
                onPropChange(nameof(BodySides));
            }
        }

        double _bodySidesHeight;
        /// <summary>
        /// Arrow angles and list heights are view state. updateTempList reads this height and hides
        /// the body-side summary while it is above zero.
        /// </summary>
        public double BodySidesHeight
        {
            get => _bodySidesHeight;
            set
            {
                _bodySidesHeight = value;
                onPropChange(nameof(BodySidesHeight));
            }
        }

        /// <summary>
        /// Wraps each App.InjuryRefDetails entry with header Side in a new InjuryRefDetailSelected,
        /// marks the ones whose ID appears among the Side rows of _treatmentXrefs, and publishes a
        /// new collection. Example: details 10 and 11 with one Side row for 11 leave 10 unselected
        /// and select 11. Fresh wrappers are made on every call, so earlier taps are replaced by
        /// the stored rows. A failure is logged and the previous list stays.
        /// </summary>
        private void GetBodySides()
        {
            try
            {
                var selectedbodySides = new List<InjuryRefDetailSelected>();
                foreach (var bodySide in App.InjuryRefDetails.Where(x => InjuryRefHeader.Side == x.InjuryRefHeader))
                {
                    selectedbodySides.Add(new InjuryRefDetailSelected(bodySide));
                }

                if (_treatmentXrefs != null)
                {
                    if (_treatmentXrefs.Count(x => InjuryRefHeader.Side == x.InjuryRefHeader) > 0)
                    {
                        var finalSides = _treatmentXrefs.Where(x => InjuryRefHeader.Side == x.InjuryRefHeader).ToList();
                        foreach (var item in selectedbodySides)
                        {
                            if (finalSides.FirstOrDefault(x => x.InjuryRefDetailId == item.InjuryRefDetailId) != null)
                            {
                                item.IsSelected = true;
                            }
                        }
                    }
                }
                BodySides = new ObservableCollection<InjuryRefDetailSelected>(selectedbodySides);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "AddTreatmentViewModel.GetBodySides");
            }
        }

        double _anatomicalSitesArrowRotation;
        public double AnatomicalSitesArrowRotation
        {
            get => _anatomicalSitesArrowRotation;
            set
            {
                _anatomicalSitesArrowRotation = value;
                onPropChange(nameof(AnatomicalSitesArrowRotation));
            }
        }
        double _anatomicalSiteLVHeight;
        public double AnatomicalSiteLVHeight
        {
            get => _anatomicalSiteLVHeight;
            set
            {
                _anatomicalSiteLVHeight = value;
                onPropChange(nameof(AnatomicalSiteLVHeight));
            }
        }

        ObservableCollection<InjuryRefDetailSelected> _anatomicalSites;
        public ObservableCollection<InjuryRefDetailSelected> AnatomicalSites
        {
            get => _anatomicalSites;
            set
            {
                _anatomicalSites = value;
                onPropChange(nameof(AnatomicalSites));
            }
        }

        /// <summary>
        /// Same build-and-mark steps as GetBodySides, for the AnatomicalSite header.
        /// </summary>
        private void GetAnatomicalSites()
        {
            try
            {
                var selectedAnatomicalSites = new List<InjuryRefDetailSelected>();
                foreach (var anatomicalSite in App.InjuryRefDetails.Where(x => InjuryRefHeader.AnatomicalSite == x.InjuryRefHeader))
                {
                    selectedAnatomicalSites.Add(new InjuryRefDetailSelected(anatomicalSite));
                }

                if (_treatmentXrefs != null)
                {
                    if (_treatmentXrefs.Count(x => InjuryRefHeader.AnatomicalSite == x.InjuryRefHeader) > 0)
                    {
                        var finalAnatomicalSites = _treatmentXrefs.Where(x => InjuryRefHeader.AnatomicalSite == x.InjuryRefHeader).ToList();
                        foreach (var item in selectedAnatomicalSites)
                        {
                            if (finalAnatomicalSites.FirstOrDefault(x => x.InjuryRefDetailId == item.InjuryRefDetailId) != null)
                            {
                                item.IsSelected = true;
                            }
                        }
                    }
                }
                AnatomicalSites = new ObservableCollection<InjuryRefDetailSelected>(selectedAnatomicalSites);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "AddTreatmentViewModel.GetAnatomicalSites");
            }
        }

        double _modalitiesArrowRotation;
        public double ModalitiesArrowRotation
        {
            get => _modalitiesArrowRotation;
            set
            {
                _modalitiesArrowRotation = value;
                onPropChange(nameof(ModalitiesArrowRotation));
            }
        }

        ObservableCollection<InjuryRefDetailSelected> _modalities;
        public ObservableCollection<InjuryRefDetailSelected> Modalities
        {
            get => _modalities;
            set
            {
                _modalities = value;
                onPropChange(nameof(Modalities));
                // Also raises ModalitiesHeight, so the height binding is read again whenever the
                // list is replaced.
                onPropChange(nameof(ModalitiesHeight));
            }
        }

        double _modalitiesHeight;
        public double ModalitiesHeight
        {
            get => _modalitiesHeight;
            set
            {
                _modalitiesHeight = value;
                onPropChange(nameof(ModalitiesHeight));
            }
        }

        /// <summary>
        /// Same build-and-mark steps as GetBodySides, for the Modalities header.
        /// </summary>
        private void GetModalities()
        {
            try
            {
                var selectedList = new List<InjuryRefDetailSelected>();
                foreach (var item in App.InjuryRefDetails.Where(x => InjuryRefHeader.Modalities == x.InjuryRefHeader))
                {
                    selectedList.Add(new InjuryRefDetailSelected(item));
                }

                if (_treatmentXrefs != null)
                {
                    if (_treatmentXrefs.Count(x => InjuryRefHeader.Modalities == x.InjuryRefHeader) > 0)
                    {
                        var finalList = _treatmentXrefs.Where(x => InjuryRefHeader.Modalities == x.InjuryRefHeader).ToList();
                        foreach (var item in selectedList)
                        {
                            if (finalList.FirstOrDefault(x => x.InjuryRefDetailId == item.InjuryRefDetailId) != null)
                            {
                                item.IsSelected = true;
                            }
                        }
                    }
                }
                Modalities = new ObservableCollection<InjuryRefDetailSelected>(selectedList);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "AddTreatmentViewModel.GetModalities");
            }
        }

        double _therapeuticExercisesArrowRotation;
        public double TherapeuticExercisesArrowRotation
        {
            get => _therapeuticExercisesArrowRotation;
            set
            {
                _therapeuticExercisesArrowRotation = value;
                onPropChange(nameof(TherapeuticExercisesArrowRotation));
            }
        }


        double _noteToGuardianArrowRotation;
        public double NoteToGuardianArrowRotation
        {
            get => _noteToGuardianArrowRotation;
            set
            {
                _noteToGuardianArrowRotation = value;
                onPropChange(nameof(NoteToGuardianArrowRotation));
            }
        }

        double _guardianInnerNoteArrowRotation;
        public double GuardianInnerNoteArrowRotation
        {
            get => _guardianInnerNoteArrowRotation;
            set
            {
                _guardianInnerNoteArrowRotation = value;
                onPropChange(nameof(GuardianInnerNoteArrowRotation));
            }
        }

        ObservableCollection<InjuryRefDetailSelected> _therapeuticExercises;
        public ObservableCollection<InjuryRefDetailSelected> TherapeuticExercises
        {
            get => _therapeuticExercises;
            set
            {
                _therapeuticExercises = value;
                onPropChange(nameof(TherapeuticExercises));
                onPropChange(nameof(TherapeuticExercisesHeight));
            }
        }

        double _therapeuticExercisesHeight;
        public double TherapeuticExercisesHeight
        {
            get => _therapeuticExercisesHeight;
            set
            {
                _therapeuticExercisesHeight = value;
                onPropChange(nameof(TherapeuticExercisesHeight));
            }
        }

        /// <summary>
        /// Same build-and-mark steps as GetBodySides, for the TherapeuticExercises header.
        /// </summary>
        private void GetTherapeuticExercises()
        {
            try
            {
                var selectedList = new List<InjuryRefDetailSelected>();
                foreach (var item in App.InjuryRefDetails.Where(x => InjuryRefHeader.TherapeuticExercises == x.InjuryRefHeader))
                {
                    selectedList.Add(new InjuryRefDetailSelected(item));
                }

                if (_treatmentXrefs != null)
                {
                    if (_treatmentXrefs.Count(x => InjuryRefHeader.TherapeuticExercises == x.InjuryRefHeader) > 0)
                    {
                        var finalList = _treatmentXrefs.Where(x => InjuryRefHeader.TherapeuticExercises == x.InjuryRefHeader).ToList();
                        foreach (var item in selectedList)
                        {
                            if (finalList.FirstOrDefault(x => x.InjuryRefDetailId == item.InjuryRefDetailId) != null)
                            {
                                item.IsSelected = true;
                            }
                        }
                    }
                }
                TherapeuticExercises = new ObservableCollection<InjuryRefDetailSelected>(selectedList);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "AddTreatmentViewModel.GetTherapeuticExercises");
            }
        }

		Command _arrowClickedCmd;
		public Command ArrowClickedCmd
		{
			// The parameter is a string code. Codes 0 to 3 open a MultiOptionsPage for body sides,
			// anatomical sites, modalities and therapeutic exercises, and code 4 expands or
			// collapses the note-to-guardian section. Other values do nothing. The connection
			// check runs for every code, the toggle included.
			get => _arrowClickedCmd ?? (_arrowClickedCmd = new Command(async e =>
			{
				if (await IsInternetAvailableAsync() == false) return;
				var itemExist = e as string;
				var page = new MultiOptionsPage();
                int rotationAngle;
				switch (itemExist)
				{
					// The current list travels to the picker as JSON, and the page is pushed
					// without awaiting before its title and OnItemSelect handler are set. Each tap
					// creates a new page, so each page has one handler, which replaces BodySides
					// with the returned collection and rebuilds the summaries.
					case "0":
						(page.BindingContext as MultiOptionsPageModel).ListJsonString = Newtonsoft.Json.JsonConvert.SerializeObject(BodySides);
						Navigation.PushAsync(page);
						(page.BindingContext as MultiOptionsPageModel).Title = AppResources.BodySide;
						(page.BindingContext as MultiOptionsPageModel).OnItemSelect += (sender, sites) =>
					   {
						   BodySides = sites;
						   updateTempList();
					   };
						break;
					// Same flow as code 0, for anatomical sites.
					case "1":
						(page.BindingContext as MultiOptionsPageModel).ListJsonString = Newtonsoft.Json.JsonConvert.SerializeObject(AnatomicalSites);
						Navigation.PushAsync(page);
						(page.BindingContext as MultiOptionsPageModel).Title = AppResources.AnatomicalSites;
						(page.BindingContext as MultiOptionsPageModel).OnItemSelect += (sender, sites) =>
					   {
						   AnatomicalSites = sites;
						   updateTempList();
					   };
						break;
					// Same flow as code 0, for modalities.
					case "2":
						(page.BindingContext as MultiOptionsPageModel).ListJsonString = Newtonsoft.Json.JsonConvert.SerializeObject(Modalities);
						Navigation.PushAsync(page);
						(page.BindingContext as MultiOptionsPageModel).Title = AppResources.Modalities;
						(page.BindingContext as MultiOptionsPageModel).OnItemSelect += (sender, sites) =>
					   {
						   Modalities = sites;
						   updateTempList();
					   };
						break;
					// Same flow as code 0, for therapeutic exercises.
					case "3":
						(page.BindingContext as MultiOptionsPageModel).ListJsonString = Newtonsoft.Json.JsonConvert.SerializeObject(TherapeuticExercises);
						Navigation.PushAsync(page);
						(page.BindingContext as MultiOptionsPageModel).Title = AppResources.TherapeuticExercises;
						(page.BindingContext as MultiOptionsPageModel).OnItemSelect += (sender, sites) =>
					   {
						   TherapeuticExercises = sites;
						   updateTempList();
					   };
						break;
					case "4":
						// The arrow flips between 0 and 180 degrees: 0 becomes 180, and 180 or any
						// other angle becomes 0. The section's visibility is inverted along with
						// it.
						rotationAngle = NoteToGuardianArrowRotation == 0d ? 180 : 0;
						NoteToGuardianArrowRotation = rotationAngle;
						ShowNoteToGuardians = !ShowNoteToGuardians;
						break;
				}
			}));
		}

        Command<string> _notifyToGuardianCommand;
        public Command<string> NotifyToGuardianCommand
        {
            get => _notifyToGuardianCommand ?? (_notifyToGuardianCommand = new Command<string>(ExecuteNotifyToGuardianCommand));
        }

        /// <summary>
        /// arg is compared with the localized Yes text, so the view must pass AppResources.Yes; any
        /// other value, null included, means No. ShowTwoWay is then recomputed: Yes with
        /// IsTwoWayMessageEnable true shows the two-way options, while No hides them.
        /// </summary>
        private void ExecuteNotifyToGuardianCommand(string arg)
        {
            if (CommonHelper.AreStringsEqual(arg, AppResources.Yes))
            {
                IsYesChecked = true;
                IsNoChecked = false;
            }
            else
            {
                IsYesChecked = false;
                IsNoChecked = true;
            }

            NotifyToGuardian = IsYesChecked;

            ShowTwoWay = NoteToGuardianDetailsModel.IsTwoWayMessageEnable && NotifyToGuardian;
        }

        Command _showHideInnerNoteMsgCommand;
        public Command ShowHideInnerNoteMsgCommand
        {
            get => _showHideInnerNoteMsgCommand ?? (_showHideInnerNoteMsgCommand = new Command(ExecuteShowHideInnerNoteMsgCommand));
        }

        /// <summary>
        /// Same 0/180 arrow flip as code 4 of ArrowClickedCmd, for the inner guardian note.
        /// </summary>
        private void ExecuteShowHideInnerNoteMsgCommand()
        {
            var rotationAngle = GuardianInnerNoteArrowRotation == 0d ? 180 : 0;
            GuardianInnerNoteArrowRotation = rotationAngle;

            ShowInnerNote = !ShowInnerNote;
        }

        public Action<int, int> ScrollTo;

        /// <summary>
        /// Each Temp...SelectedList holds the PrimaryValue texts of the selected items, and each
        /// temp...Sel holds the joined summary. updateTempList rewrites both, along with the
        /// matching Show flag.
        /// </summary>
        List<string> _tempBodySidesSelectedList;
        public List<string> TempBodySidesSelectedList
        {
            get => _tempBodySidesSelectedList;
            set
            {
                _tempBodySidesSelectedList = value;
                onPropChange(nameof(TempBodySidesSelectedList));
            }
        }

        string _tempBodySidesSel;
        public string tempBodySidesSel
        {
            get => _tempBodySidesSel;
            set
            {
                _tempBodySidesSel = value;
                onPropChange(nameof(tempBodySidesSel));
            }
        }

        bool _showBodySides;
        public bool ShowBodySides
        {
            get => _showBodySides;
            set
            {
                _showBodySides = value;
                onPropChange(nameof(ShowBodySides));
            }
        }


        List<string> _tempAnatomicalSitesSelectedList;
        public List<string> TempAnatomicalSitesSelectedList
        {
            get => _tempAnatomicalSitesSelectedList;
            set
            {
                _tempAnatomicalSitesSelectedList = value;
                onPropChange(nameof(TempAnatomicalSitesSelectedList));
            }
        }

        string _tempAnatomicalSitesSel;
        public string tempAnatomicalSitesSel
        {
            get => _tempAnatomicalSitesSel;
            set
            {
                _tempAnatomicalSitesSel = value;
                onPropChange(nameof(tempAnatomicalSitesSel));
            }
        }

        bool _showAnatomicalSites;
        public bool ShowAnatomicalSites
        {
            get => _showAnatomicalSites;
            set
            {
                _showAnatomicalSites = value;
                onPropChange(nameof(ShowAnatomicalSites));
            }
        }


        List<string> _tempModalitiesSelectedList;
        public List<string> TempModalitiesSelectedList
        {
            get => _tempModalitiesSelectedList;
            set
            {
                _tempModalitiesSelectedList = value;
                onPropChange(nameof(TempModalitiesSelectedList));
            }
        }

        string _tempModalitiesSel;
        public string tempModalitiesSel
        {
            get => _tempModalitiesSel;
            set
            {
                _tempModalitiesSel = value;
                onPropChange(nameof(tempModalitiesSel));
            }
        }

        bool _showModalities;
        public bool ShowModalities
        {
            get => _showModalities;
            set
            {
                _showModalities = value;
                onPropChange(nameof(ShowModalities));
            }
        }


        List<string> _tempTherapeuticExercisesSelectedList;
        public List<string> TempTherapeuticExercisesSelectedList
        {
            get => _tempTherapeuticExercisesSelectedList;
            set
            {
                _tempTherapeuticExercisesSelectedList = value;
                onPropChange(nameof(TempTherapeuticExercisesSelectedList));
            }
        }

        string _tempTherapeuticExercisesSel;
        public string tempTherapeuticExercisesSel
        {
            get => _tempTherapeuticExercisesSel;
            set
            {
                _tempTherapeuticExercisesSel = value;
                onPropChange(nameof(tempTherapeuticExercisesSel));
            }
        }

        bool _showTherapeuticExercises;
        public bool ShowTherapeuticExercises
        {
            get => _showTherapeuticExercises;
            set
            {
                _showTherapeuticExercises = value;
                onPropChange(nameof(ShowTherapeuticExercises));
            }
        }

        /// <summary>
        /// For each of the four lists, rebuilds the selected texts, a summary string and its
        /// visibility flag. The summary is null with no selection, the single text with one, and
        /// the texts joined by a comma and a space with more, so A, B and C give A, B, C. There is
        /// no try block, so a null list throws to the caller.
        /// </summary>
        public void updateTempList()
        {
            TempBodySidesSelectedList = new List<string>();
            foreach (var item in BodySides.Where(x => x.IsSelected))
            {
                TempBodySidesSelectedList.Add(item.PrimaryValue);
            }

            var bodysidesstrsb = new StringBuilder();
            if (TempBodySidesSelectedList.Count == 0)
            {
                tempBodySidesSel = null;
            }
            if (TempBodySidesSelectedList.Count == 1)
            {
                tempBodySidesSel = TempBodySidesSelectedList[0];
            }
            if (TempBodySidesSelectedList.Count > 1)
            {

                // All but the last text are appended with a comma and a space, then the last is
                // appended alone, so no separator trails the string.
                for (int i = 0; i < TempBodySidesSelectedList.Count - 1; i++)
                {
                    bodysidesstrsb.Append(TempBodySidesSelectedList[i] + ", ");
                }
                bodysidesstrsb.Append(TempBodySidesSelectedList[TempBodySidesSelectedList.Count - 1]);
                tempBodySidesSel = CommonHelper.ConvertToString(bodysidesstrsb);
            }


            TempAnatomicalSitesSelectedList = new List<string>();
            foreach (var item in AnatomicalSites.Where(x => x.IsSelected))
            {
                TempAnatomicalSitesSelectedList.Add(item.PrimaryValue);
            }

            var anatomicalstrsb = new StringBuilder();
            if (TempAnatomicalSitesSelectedList.Count == 0)
            {
                tempAnatomicalSitesSel = null;
            }
            if (TempAnatomicalSitesSelectedList.Count == 1)
            {
                tempAnatomicalSitesSel = TempAnatomicalSitesSelectedList[0];
            }
            if (TempAnatomicalSitesSelectedList.Count > 1)
            {

                for (int i = 0; i < TempAnatomicalSitesSelectedList.Count - 1; i++)
                {
                    anatomicalstrsb.Append(TempAnatomicalSitesSelectedList[i] + ", ");
                }
                anatomicalstrsb.Append(TempAnatomicalSitesSelectedList[TempAnatomicalSitesSelectedList.Count - 1]);
                tempAnatomicalSitesSel = CommonHelper.ConvertToString(anatomicalstrsb);
            }



            TempModalitiesSelectedList = new List<string>();
            foreach (var item in Modalities.Where(x => x.IsSelected))
            {
                TempModalitiesSelectedList.Add(item.PrimaryValue);
            }

            var modalitiesstrsb = new StringBuilder();
            if (TempModalitiesSelectedList.Count == 0)
            {
                tempModalitiesSel = null;
            }
            if (TempModalitiesSelectedList.Count == 1)
            {
                tempModalitiesSel = TempModalitiesSelectedList[0];
            }
            if (TempModalitiesSelectedList.Count > 1)
            {

                for (int i = 0; i < TempModalitiesSelectedList.Count - 1; i++)
                {
                    modalitiesstrsb.Append(TempModalitiesSelectedList[i] + ", ");
                }
                modalitiesstrsb.Append(TempModalitiesSelectedList[TempModalitiesSelectedList.Count - 1]);
                tempModalitiesSel = CommonHelper.ConvertToString(modalitiesstrsb);
            }


            TempTherapeuticExercisesSelectedList = new List<string>();
            foreach (var item in TherapeuticExercises.Where(x => x.IsSelected))
            {
                TempTherapeuticExercisesSelectedList.Add(item.PrimaryValue);
            }

            var therapeuticExerciseststrsb = new StringBuilder();
            if (TempTherapeuticExercisesSelectedList.Count == 0)
            {
                tempTherapeuticExercisesSel = null;
            }
            if (TempTherapeuticExercisesSelectedList.Count == 1)
            {
                tempTherapeuticExercisesSel = TempTherapeuticExercisesSelectedList[0];
            }
            if (TempTherapeuticExercisesSelectedList.Count > 1)
            {

                for (int i = 0; i < TempTherapeuticExercisesSelectedList.Count - 1; i++)
                {
                    therapeuticExerciseststrsb.Append(TempTherapeuticExercisesSelectedList[i] + ", ");
                }
                therapeuticExerciseststrsb.Append(TempTherapeuticExercisesSelectedList[TempTherapeuticExercisesSelectedList.Count - 1]);
                tempTherapeuticExercisesSel = CommonHelper.ConvertToString(therapeuticExerciseststrsb);
            }



            // A summary shows only when it is non-empty and its list height is not above zero; any
            // positive height hides it.
            if (string.IsNullOrEmpty(tempBodySidesSel) || this.BodySidesHeight > 0)
            {
                ShowBodySides = false;
            }
            else
            {
                ShowBodySides = true;
            }

            if (string.IsNullOrEmpty(tempAnatomicalSitesSel) || this.AnatomicalSiteLVHeight > 0)
            {
                ShowAnatomicalSites = false;
            }
            else
            {
                ShowAnatomicalSites = true;
            }

            if (string.IsNullOrEmpty(tempModalitiesSel) || this.ModalitiesHeight > 0)
            {
                ShowModalities = false;
            }
            else
            {
                ShowModalities = true;
            }

            if (string.IsNullOrEmpty(tempTherapeuticExercisesSel) || this.TherapeuticExercisesHeight > 0)
            {
                ShowTherapeuticExercises = false;
            }
            else
            {
                ShowTherapeuticExercises = true;
            }
        }

        
    }
}
