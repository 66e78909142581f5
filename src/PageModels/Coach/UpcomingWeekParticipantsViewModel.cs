/*
 * Loads the members of a message group, shows the selected ones with a per-row delete flag,
 * removes one through the coach API and opens a page for adding more. GetParticipantList keeps the
 * whole server list in ParticipantCompleteList and puts only the selected entries into
 * Participants. For anyone picked as both student and parent, it adds an extra parent row.
 * DeleteParticipant turns the tapped row into a recipient with CreateRecepientList and then
 * reloads the list. AddParticipant reuses the stored full list, so GetParticipantList must have
 * run first, and every server call sends SelectedMessage.
 */
using RalriVio.Enums;
using RalriVio.PageModels.Shared;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using Acr.UserDialogs;
using RalriVio.CoachApiCall;
using RalriVio.Models.APIModel;
using System.Windows.Input;


namespace RalriVio.PageModels.Coach
{
    public class UpcomingWeekParticipantsViewModel : BasePageModel
    {
        private UserMessage _selectedMessage;
        /// <summary>
        /// The full server list, selected or not. AddParticipant builds its tabs from it, while
        /// Participants holds only the selected subset.
        /// </summary>
        private List<ComposeMessageUserModel> ParticipantCompleteList;
        /// <summary>
        /// Backing field of Participants. GetParticipantList adds its parent rows straight to it,
        /// so the view is updated by the collection's own change events, not by onPropChange.
        /// </summary>
        ObservableCollection<ComposeMessageUserModel> participants;
        /// <summary>
        /// Never returns null: the first read creates an empty UserMessage, so the API calls always
        /// receive an object even if no message was assigned.
        /// </summary>
        public UserMessage SelectedMessage
        {
            get
            {
                return _selectedMessage ?? (_selectedMessage = new UserMessage());

            }
            set
            {
                _selectedMessage = value;
            }
        }
        public UpcomingWeekParticipantsViewModel() : base(true)
        {

        }

        public ObservableCollection<ComposeMessageUserModel> Participants
        {
            get { return participants; }
            set
            {
                participants = value;
                onPropChange("Participants");
            }
        }

        private string _participantsCount;

        /// <summary>
        /// The count is kept as text. It is set from Participants.Count only after the extra parent
        /// rows have been added.
        /// </summary>
        public string ParticipantsCount
        {
            get { return _participantsCount; }
            set
            {
                _participantsCount = value;
                onPropChange("ParticipantsCount");
            }
        }



        /// <summary>
        /// Fetches the group's members for SelectedMessage and rebuilds Participants,
        /// ParticipantsCount and each row's delete flag. Nothing changes when offline, when the
        /// server returns null, or when the list comes back empty. On an error the loader is hidden
        /// and the error is logged.
        /// </summary>
        public async Task GetParticipantList()
        {
            try
            {
                // Returns before ShowLoading, so going offline leaves no loader on screen.
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                ShowLoading();

                dynamic apiresult = null;
                // Coach mode calls the coach endpoint. Every other mode sends the same message to
                // the public messenger endpoint.
                if ((int)App.CurrentAppMode == (int)AppMode.Coach)
                {
                    apiresult = await RalriVio.CoachApiCall.CoachEndpoints.NotificationApiCallCoach.Get().EditParticipantList(SelectedMessage);
                }
                else
                {
                    apiresult = await RalriVio.PublicApiCall.MessengerApiCallPublic.Get().EditParticipantList(SelectedMessage);
                }

                if (apiresult != null)
                {
                    // The dynamic result is turned into text and parsed as JSON into the full list
                    // that AddParticipant uses later.
                    ParticipantCompleteList = JsonConvert.DeserializeObject<List<ComposeMessageUserModel>>(CommonHelper.ConvertToString(apiresult));
                    // The filtering and flag changes below work on the list returned by Clone, not
                    // on ParticipantCompleteList directly.
                    List<ComposeMessageUserModel> ParticipanListCopy = ParticipantCompleteList.Clone();
                    if (ParticipanListCopy.Count > 0)
                    {
                        // The first entry's RecipientType stands for the whole group. Each type
                        // picks which selection flag makes a row visible, and only these three
                        // branches assign Participants.
                        var recipientType = ParticipanListCopy[0].RecipientType;
                        if (CommonHelper.AreStringsEqual(recipientType, "parent"))
                        {
                            Participants = new ObservableCollection<ComposeMessageUserModel>(ParticipanListCopy.Where(o => o.IsParentSelected));
                        }
                        else if (CommonHelper.AreStringsEqual(recipientType, "player") || CommonHelper.AreStringsEqual(recipientType, "staff"))
                        {
                            Participants = new ObservableCollection<ComposeMessageUserModel>(ParticipanListCopy.Where(o => o.IsSelected));
                        }
                        else if (CommonHelper.AreStringsEqual(recipientType, "player_parent"))
                        {
                            // For player_parent, a row stays if either its student flag or its
                            // parent flag is set.
                            Participants = new ObservableCollection<ComposeMessageUserModel>(ParticipanListCopy.Where(o => o.IsParentSelected || o.IsSelected));
                        }
                        // The loop runs over a snapshot because it adds parent rows to
                        // Participants, and adding to a collection while enumerating it throws.
                        var clonedList = new ObservableCollection<ComposeMessageUserModel>(Participants);
                        foreach (var item in clonedList)
                        {
                            // ResultType later drives CreateRecepientList on delete. Selected
                            // staff become Staff, selected player and player_parent rows become
                            // Student, and parent rows with the parent flag become Parent.
                            if (item.IsSelected && CommonHelper.AreStringsEqual(item.RecipientType, "staff"))
                            {
                                item.ResultType = Enums.ResultType.Staff;
                            }
                            if (item.IsSelected && CommonHelper.AreStringsEqual(item.RecipientType, "player"))
                            {
                                item.ResultType = Enums.ResultType.Student;
                            }
                            if (item.IsParentSelected && CommonHelper.AreStringsEqual(item.RecipientType, "parent"))
                            {
                                item.ResultType = Enums.ResultType.Parent;
                            }
                            if (item.IsSelected && CommonHelper.AreStringsEqual(item.RecipientType, "player_parent"))
                            {
                                item.ResultType = Enums.ResultType.Student;
                            }
                            // A row selected both ways is split in two: the original stays Student
                            // and a clone is added as a Parent row. For example, three rows where
                            // one has both flags give four rows and a count of 4.
                            if (item.IsSelected && item.IsParentSelected)
                            {
                                ComposeMessageUserModel parentuser = new ComposeMessageUserModel();
                                parentuser = item.Clone();
                                // The parent label falls back from ParentName to the first
                                // guardian email, then the second, then N/A. The student's name
                                // always follows in parentheses, and the email forms put no space
                                // before the parenthesis.
                                if (string.IsNullOrEmpty(item.ParentName))
                                {

                                    if (!string.IsNullOrEmpty(item.Guardian_1_Email))
                                    {
                                        parentuser.Name = item.Guardian_1_Email + "(" + item.Name + ")";
                                    }
                                    else if (!string.IsNullOrEmpty(item.Guardian_2_Email))
                                    {
                                        parentuser.Name = item.Guardian_2_Email + "(" + item.Name + ")";
                                    }
                                    else
                                    {
                                        parentuser.Name = "N/A (" + item.Name + ")";
                                    }

                                }
                                else
                                {
                                    parentuser.Name = item.ParentName + " (" + item.Name + ")";
                                }
                                parentuser.ResultType = Enums.ResultType.Parent;
                                participants.Add(parentuser);
                            }
                        }
                        // Counted after the loop so that the added parent rows are included.
                        ParticipantsCount = CommonHelper.ConvertToString(Participants.Count);
                        if ((int)App.CurrentAppMode == (int)AppMode.Coach)
                        {
                            // In coach mode, a row is kept from deletion only when both its ID and
                            // its ParentId equal the current user's guid, and such rows keep their
                            // previous IsDeleteVisible. Other modes hide delete on every row,
                            // which matches DeleteParticipant calling only the coach endpoint.
                            Participants.Where(o => o.ID != CommonHelper.ConvertToString(App.CurrentUser.UserGuid) || o.ParentId != CommonHelper.ConvertToString(App.CurrentUser.UserGuid)).ToList().AsParallel().ForAll(o => { o.IsDeleteVisible = true; });
                        }
                        else
                        {
                            Participants.AsParallel().ForAll(o => { o.IsDeleteVisible = false; });
                        }

                    }
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.UPCOMING_WEEK_PARTICIPANTS_VIEWMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_PARTICIPANT_LIST);
            }
        }
        /// <summary>
        /// Each read builds a new Command, and the bound row arrives as the command parameter.
        /// </summary>
        public ICommand DeleteParticipantCommand
        {
            get
            {
                return new Command(DeleteParticipant);
            }
        }
        /// <summary>
        /// This is async void, so failures can only be caught here; they are logged and the loader
        /// is hidden. Nothing happens when offline, when the user cancels, or when the parameter is
        /// not a ComposeMessageUserModel.
        /// </summary>
        private async void DeleteParticipant(object obj)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                bool confirm = await UserDialogs.Instance.ConfirmAsync(AppResources.AreYouSureYouWantToRemoveThisParticipantFromTheGroup, AppResources.RemoveParticipant, AppResources.Yes, AppResources.Cancel);
                if (confirm)
                {
                    ShowLoading();
                    if (obj is ComposeMessageUserModel composeMessageModel)
                    {
                        // The list reloads only after the server answered the removal.
                        var result = await RalriVio.CoachApiCall.CoachEndpoints.NotificationApiCallCoach.Get().RemoveParticipantFromGroup(SelectedMessage, CreateRecepientList(composeMessageModel));
                        if (result != null)
                        {
                            // GetParticipantList shows and hides the loader itself, and the
                            // HideLoading below then runs once more.
                            await GetParticipantList();
                        }
                    }
                }
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.UPCOMING_WEEK_PARTICIPANTS_VIEWMODEL + NewRelicConstant.DOT + NewRelicConstant.DELETE_PARTICIPANT);
            }
        }

        /// <summary>
        /// Maps one row to the recipient list for the removal call, choosing the shape by the
        /// ResultType set in GetParticipantList. The list holds at most one entry; any other
        /// ResultType, or an exception, yields an empty list.
        /// </summary>
        private List<Models.Recipient> CreateRecepientList(ComposeMessageUserModel composeMessageModel)
        {
            List<Models.Recipient> DataList = new List<Models.Recipient>();
            try
            {
                if (composeMessageModel.ResultType == Enums.ResultType.Student)
                {
                    // Students are keyed by Email, with the row ID as studentId, userType 2 and
                    // only the student send flag set.
                    var Data = new Models.Recipient
                    {
                        ID = composeMessageModel.Email,
                        athleteMainItemId = CommonHelper.ConvertToString(composeMessageModel.MainItem_ID),
                        studentId = composeMessageModel.ID,
                        userType = 2,
                        recordID = string.Empty,
                        isSendToStudent = true,
                        isSendToParent = false
                    };
                    DataList.Add(Data);
                }
                else if (composeMessageModel.ResultType == Enums.ResultType.Staff)
                {
                    // Staff use the row ID as the key, athleteMainItemId "0", no studentId and
                    // userType 1, with both send flags off.
                    var Data = new Models.Recipient
                    {
                        ID = CommonHelper.ConvertToString(composeMessageModel.ID),
                        athleteMainItemId = "0",
                        studentId = string.Empty,
                        userType = 1,
                        recordID = string.Empty,
                        isSendToStudent = false,
                        isSendToParent = false
                    };
                    DataList.Add(Data);
                }

                else if (composeMessageModel.ResultType == Enums.ResultType.Parent)
                {
                    // Parent rows use ParentId as the key but keep the student's ID and
                    // MainItem_ID, which ties the recipient to that student.
                    var Data = new Models.Recipient
                    {
                        ID = CommonHelper.ConvertToString(composeMessageModel.ParentId),
                        athleteMainItemId = CommonHelper.ConvertToString(composeMessageModel.MainItem_ID),
                        studentId = composeMessageModel.ID,
                        userType = 2,
                        recordID = string.Empty,
                        isSendToStudent = false,
                        isSendToParent = true
                    };
                    DataList.Add(Data);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.UPCOMING_WEEK_PARTICIPANTS_VIEWMODEL + NewRelicConstant.DOT + NewRelicConstant.CREATE_RECIPIENT_LIST);
            }

            return DataList;
        }

        /// <summary>
        /// Like DeleteParticipantCommand, each read builds a new Command.
        /// </summary>
        public ICommand AddParticipantCommand
        {
            get
            {
                return new Command(AddParticipant);
            }
        }

        /// <summary>
        /// Builds the parent, athlete and staff lists for the add page from ParticipantCompleteList
        /// and marks current members as checked. It also sets which tab the page shows, then pushes
        /// the page. An empty list opens nothing.
        /// </summary>
        private async void AddParticipant(object obj)
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                // ToList copies the list but not its entries, so the flag changes below land on
                // the objects inside ParticipantCompleteList. That field must already have been
                // filled by GetParticipantList.
                List<ComposeMessageUserModel> roleBaseUsers = ParticipantCompleteList.ToList();
                if (roleBaseUsers.Any())
                {
                    // As in GetParticipantList, the first entry's RecipientType decides the
                    // branch. A type that matches no branch still opens the page, with three empty
                    // lists and the tab flags left as they were.
                    var recipientType = roleBaseUsers[0].RecipientType;
                    // add selected rosters
                    List<ComposeMessageUserModel> athlentedList = new List<ComposeMessageUserModel>();
                    // add selected parent
                    List<ComposeMessageUserModel> parentList = new List<ComposeMessageUserModel>();
                    // add selected employees
                    List<ComposeMessageUserModel> employeList = new List<ComposeMessageUserModel>();
                    // Each branch sets exactly one of the four App tab flags to true.
                    if (CommonHelper.AreStringsEqual(recipientType, "staff"))
                    {
                        App.ShowParentAndStudentTab = false;
                        App.ShowParentTab = false;
                        App.ShowStudentTab = false;
                        App.ShowStaffTab = true;
                        foreach (var item in roleBaseUsers)
                        {

                            // Every row goes into the staff list, but only Employee rows take
                            // IsChecked from IsSelected; the others keep their current IsChecked.
                            if (CommonHelper.AreStringsEqual(item.Type, "Employee"))
                            {
                                item.IsChecked = item.IsSelected;
                            }
                            item.isSendToParent = false;
                            item.IsSendToStudent = false;

                            employeList.Add(item);
                        }
                    }
                    else if (CommonHelper.AreStringsEqual(recipientType, "player"))
                    {
                        App.ShowParentAndStudentTab = false;
                        App.ShowParentTab = false;
                        App.ShowStudentTab = true;
                        App.ShowStaffTab = false;
                        foreach (var item in roleBaseUsers)
                        {

                            // Only Roster rows are offered. IsParentSelected is cleared because
                            // this group shows no parent tab.
                            if (item.ResultType == Enums.ResultType.Roster)
                            {
                                item.IsChecked = item.IsSelected;
                                item.IsParentSelected = false;
                                item.isSendToParent = false;
                                item.IsSendToStudent = true;
                                athlentedList.Add(item);
                            }
                        }
                    }
                    else if (CommonHelper.AreStringsEqual(recipientType, "parent"))
                    {
                        App.ShowParentAndStudentTab = false;
                        App.ShowParentTab = true;
                        App.ShowStudentTab = false;
                        App.ShowStaffTab = false;
                        foreach (var item in roleBaseUsers)
                        {

                            if (item.ResultType == Enums.ResultType.Roster)
                            {
                                // Parents are checked by the parent flag, not by IsSelected.
                                item.IsChecked = item.IsParentSelected;
                                item.isSendToParent = true;
                                item.IsSendToStudent = false;
                                parentList.Add(item);
                            }
                        }
                    }
                    else if (CommonHelper.AreStringsEqual(recipientType, "player_parent"))
                    {
                        App.ShowParentAndStudentTab = true;
                        App.ShowParentTab = false;
                        App.ShowStudentTab = false;
                        App.ShowStaffTab = false;
                        // Two clones let the same person appear in both tabs with separate
                        // IsChecked and send flags. The athlete copy follows IsSelected and the
                        // parent copy follows IsParentSelected.
                        List<ComposeMessageUserModel> athletedTabList = roleBaseUsers.Clone();
                        List<ComposeMessageUserModel> parentTabList = roleBaseUsers.Clone();
                        foreach (var item in athletedTabList)
                        {

                            if (item.ResultType == Enums.ResultType.Roster)
                            {
                                item.IsChecked = item.IsSelected;
                                item.isSendToParent = false;
                                item.IsSendToStudent = true;
                                athlentedList.Add(item);
                            }
                        }
                        foreach (var item in parentTabList)
                        {

                            if (item.ResultType == Enums.ResultType.Roster)
                            {
                                item.IsChecked = item.IsParentSelected;
                                item.IsSendToStudent = false;
                                item.isSendToParent = true;
                                parentList.Add(item);
                            }
                        }
                    }

                    // The argument array is passed to the add page model in this order: parents,
                    // athletes, staff, then the message's NotificationId. The page is always built
                    // for coach mode.
                    var prop = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.AddParticipantPageModel", ".Coach.AddParticipantPage", true, [parentList, athlentedList, employeList, SelectedMessage.NotificationId]);
                    await Push(prop);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.UPCOMING_WEEK_PARTICIPANTS_VIEWMODEL + NewRelicConstant.DOT + NewRelicConstant.ADD_PARTICIPANT);
            }
        }
    }
}
