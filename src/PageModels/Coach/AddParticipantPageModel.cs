/*
 * Backs a coach screen for picking message recipients from parent, student and staff lists and
 * saving them against a notification. The constructor copies the three input lists, rewrites
 * parent labels, sets row icons and disables rows marked NO_NOTIFICATION. The view then switches
 * tabs through SetnewSearchList, filters through AthleteNameOrSIDChangedCmd and toggles rows
 * through ItemTabbedCommand. Selection lives in the IsChecked flags of the per-tab full lists,
 * while SearcResultList holds the rows on screen, often behind a synthetic Select All row.
 * NextCommand gathers checked rows from the tabs enabled in the App-wide tab flags, turns them
 * into Recipient entries and posts them with SaveMessage; the filter commands read and write those
 * same App flags and raise SetTabEvent.
 */
using MvvmHelpers.Commands;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using static Microsoft.Maui.ApplicationModel.Permissions;
using Command = Microsoft.Maui.Controls.Command;
using RalriVio.CoachApiCall.CoachEndpoints;
using static RalriVio.Helpers.CommonHelper;

namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// Tab indexes used throughout are 0 for all rows, 1 for parents, 2 for students and 3 for
    /// staff; the search, toggle and UpdateStatus code does nothing for any other value.
    /// </summary>
    public class AddParticipantPageModel : BasePageModel
    {
        #region Properties
        List<ComposeMessageUserModel> ComposeMessageUserList;
        /// <summary>
        /// Sent unchanged as NotificationId in the SaveMessage request, and stays null when the
        /// caller passes none.
        /// </summary>
        int? NotificationId = null;
        private bool _redCircleVisible;

        public bool RedCircleVisible
        {
            get => _redCircleVisible;
            set
            {
                _redCircleVisible = value;
                onPropChange(nameof(RedCircleVisible));
            }
        }

        /// <summary>
        /// Raised after the reset or apply commands change the App tab flags; it is null-checked,
        /// so a subscriber is optional.
        /// </summary>
        public event SetTabEventAction SetTabEvent;
        List<ComposeMessageUserModel> CompleteSearchList;
        /// <summary>
        /// Full per-tab lists built in the constructor. They hold the selection state, while
        /// SearcResultList only shows some of these same rows.
        /// </summary>
        List<ComposeMessageUserModel> ParentCompleteSearchList;
        List<ComposeMessageUserModel> StudentCompleteSearchList;
        List<ComposeMessageUserModel> StaffCompleteSearchList;
        List<ComposeMessageUserModel> _searcResultList;
        /// <summary>
        /// Rows currently bound to the view. When it is built with empty search text it starts with
        /// the Select All row (composeId -1), which the toggle code reads and writes at index 0.
        /// </summary>
        public List<ComposeMessageUserModel> SearcResultList
        {
            get => _searcResultList;
            set
            {
                _searcResultList = value;
                onPropChange(nameof(SearcResultList));
            }
        }
        int _tabSelectedIndex;
        public int TabSelectedIndex
        {
            get => _tabSelectedIndex;
            set
            {
                _tabSelectedIndex = value;
                onPropChange(nameof(TabSelectedIndex));
            }
        }
        #endregion

        #region Tab Properties
        /// <summary>
        /// Each list argument is optional, and a null one leaves the matching full list unset. Any
        /// exception during setup is swallowed, so a failure part way through also leaves the later
        /// lists unset.
        /// </summary>
        public AddParticipantPageModel(List<ComposeMessageUserModel>? parentList = null, List<ComposeMessageUserModel>? studentList = null, List<ComposeMessageUserModel>? staffList = null, int? notificationId = null) : base(true)
        {
            try
            {
                IsNotRootPage = true;
                ShowLogo = true;
                ShowTitle = false;
                HamBurgerIsVisible = false;
                RedCircleVisible = false;
                IsAllCheckboxVisible = true;
                // Passes the App's current flags, which keeps them as they are and records them in
                // the Reset* snapshot that ResetSelectionCommand later restores.
                ShowAndHideTabs(App.ShowStudentTab, App.ShowParentTab, App.ShowStaffTab);
                BottomButtonText = AppResources.AddParticipants;

                if (notificationId != null)
                {
                    NotificationId = notificationId;
                }

                if (parentList != null)
                {
                    // Labels are rewritten on the cloned list. Search and toggling both match on
                    // this combined Name, so a query for either the parent or the student finds
                    // the row.
                    ParentCompleteSearchList = parentList.Clone();
                    foreach (var item in ParentCompleteSearchList)
                    {

                        // Label order is parent name, then guardian 1 email, then guardian 2
                        // email, then N/A. Example: ParentName Ana with Name Ben gives Ana(Ben),
                        // and a row with no parent name and no emails gives N/A (Ben), the only
                        // form with a space.
                        if (string.IsNullOrEmpty(item.ParentName))
                        {
                            if (!string.IsNullOrEmpty(item.Guardian_1_Email))
                            {
                                item.Name = item.Guardian_1_Email + "(" + item.Name + ")"; ;
                            }
                            else if (!string.IsNullOrEmpty(item.Guardian_2_Email))
                            {
                                item.Name = item.Guardian_2_Email + "(" + item.Name + ")"; ;
                            }
                            else
                            {
                                item.Name = "N/A (" + item.Name + ")"; ;
                            }
                        }
                        else
                        {
                            item.Name = item.ParentName + "(" + item.Name + ")";
                        }
                        // Rows marked NO_NOTIFICATION are disabled and unchecked so they cannot be
                        // picked. The Select All handling later forces them back to unchecked as
                        // well.
                        if (AreStringsEqual(item.NotificationStatus, "NO_NOTIFICATION"))
                        {
                            item.IsCheckBoxEnabled = false;
                            item.IsChecked = false;
                        }

                    };
                    // Tags every parent row so that UpdateStatus and CreateRecepientList treat it
                    // as a parent recipient.
                    ParentCompleteSearchList.AsParallel().ForAll(item => { item.TabbedType = Enums.ResultType.Parent; });
                    ParentCompleteSearchList.AsParallel().ForAll(item => { item.SecondMessageStatusImage = string.Empty; });
                }
                if (studentList != null)
                {
                    StudentCompleteSearchList = studentList.Clone();
                    // Only rows whose RowStyle equals red get the highlight background; every
                    // other row keeps its existing colour.
                    StudentCompleteSearchList.Where(o => AreStringsEqual(o.RowStyle, "red")).ToList().AsParallel().ForAll(item =>
                    {
                        item.RowBackGroundColor = AppColors.ROW_BACKGROUND_COLOR;
                    });
                    // The icon shows whether the student has the app installed, and each row gets
                    // exactly one of the two images.
                    StudentCompleteSearchList.Where(o => o.AppInstalled).AsParallel().ForAll(item =>
                    {
                        item.MessageStatusImage = "mobile_icon.png";
                    });
                    StudentCompleteSearchList.Where(o => !o.AppInstalled).AsParallel().ForAll(item =>
                    {
                        item.MessageStatusImage = "mobile_not_install.png";
                    });
                    
                    // Tags every student row for the student branch of CreateRecepientList.
                    StudentCompleteSearchList.AsParallel().ForAll(item => { item.TabbedType = Enums.ResultType.Student; });

                    // Applies the same NO_NOTIFICATION lock to students as to parents.
                    foreach (var item in StudentCompleteSearchList)
                    {
                        if (AreStringsEqual(item.NotificationStatus, "NO_NOTIFICATION"))
                        {
                            item.IsCheckBoxEnabled = false;
                            item.IsChecked = false;
                        }

                    };
                }
                // Staff rows get no TabbedType and no notification check here. CreateRecepientList
                // treats them as staff when ResultType is Staff or TabbedType is Staff or unset (0).
                if (staffList != null)
                {
                    StaffCompleteSearchList = staffList.Clone();
                    StaffCompleteSearchList.Where(o => o.AppInstalled).AsParallel().ForAll(item =>
                    {
                        item.MessageStatusImage = "mobile_icon.png";
                    });
                    StaffCompleteSearchList.Where(o => !o.AppInstalled).AsParallel().ForAll(item =>
                    {
                        item.MessageStatusImage = "mobile_not_install.png";
                    });
                    
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stores the tab first, because the search, toggle and UpdateStatus code all branch on
        /// TabSelectedIndex. The list itself comes from ComposeMessageCommon, which receives the
        /// current rows, the three full lists and the search text.
        /// </summary>
        public void SetnewSearchList(int tabSelectedIndex)
        {
            TabSelectedIndex = tabSelectedIndex;
            var  comnObj = new ComposeMessageCommon();
            SearcResultList = comnObj.getListBasedOnTabClicked(tabSelectedIndex, SearcResultList, ParentCompleteSearchList, StudentCompleteSearchList, StaffCompleteSearchList, AthleteNameOrSID);
        }

        private bool _showStaffTab;
        /// <summary>
        /// Part of the snapshot of tab visibility taken when the page opened. The setter raises a
        /// change under the name ShowStaffTab, not under its own name.
        /// </summary>
        public bool ResetShowStaffTab
        {
            get => _showStaffTab;
            set
            {
                _showStaffTab = value;
                onPropChange("ShowStaffTab");
            }
        }

        private bool _showStudentTab;
        public bool ResetShowStudentTab
        {
            get => _showStudentTab;
            set
            {
                _showStudentTab = value;
                onPropChange("ShowStudentTab");
            }
        }

        private bool _showParentTab;
        public bool ResetShowParentTab
        {
            get => _showParentTab;
            set
            {
                _showParentTab = value;
                onPropChange("ShowParentTab");
            }
        }

        private bool _parentTabClicked;
        public bool ParentTabClicked
        {
            get => _parentTabClicked;
            set
            {
                _parentTabClicked = value;
                onPropChange(nameof(ParentTabClicked));
            }
        }

        private bool _allTabClicked;
        public bool AllTabClicked
        {
            get => _allTabClicked;
            set
            {
                _allTabClicked = value;
                onPropChange(nameof(AllTabClicked));
            }
        }

        private bool _isAllTypeChecked;
        public bool IsAllTypeChecked
        {
            get => _isAllTypeChecked;
            set
            {
                _isAllTypeChecked = value;
                onPropChange(nameof(IsAllTypeChecked));
            }
        }

        private bool _isNonEligibleLabelTypeChecked;
        public bool IsNonEligibleLabelTypeChecked
        {
            get => _isNonEligibleLabelTypeChecked;
            set
            {
                _isNonEligibleLabelTypeChecked = value;
                onPropChange(nameof(IsNonEligibleLabelTypeChecked));
            }
        }

        private bool _isEligibleLabelTypeChecked;
        public bool IsEligibleLabelTypeChecked
        {
            get => _isEligibleLabelTypeChecked;
            set
            {
                _isEligibleLabelTypeChecked = value;
                onPropChange(nameof(IsEligibleLabelTypeChecked));
            }
        }

        /// <summary>
        /// Each chained assignment writes one flag to both the App-wide setting and the local
        /// snapshot, so the two start out equal.
        /// </summary>
        private void ShowAndHideTabs(bool isStudentChecked, bool isParentChecked, bool isStaffChecked)
        {
            App.ShowStudentTab = ResetShowStudentTab = isStudentChecked;
            App.ShowParentTab = ResetShowParentTab = isParentChecked;
            App.ShowStaffTab = ResetShowStaffTab = isStaffChecked;
        }

        private bool _isParentViewChecked;

        public bool IsParentViewChecked
        {
            get { return _isParentViewChecked; }
            set
            {
                _isParentViewChecked = value;
                onPropChange(nameof(IsParentViewChecked));
            }
        }

        private bool _isStudentViewChecked;

        public bool IsStudentViewChecked
        {
            get { return _isStudentViewChecked; }
            set
            {
                _isStudentViewChecked = value;
                onPropChange(nameof(IsStudentViewChecked));
            }
        }

        private bool _isStaffViewChecked;

        public bool IsStaffViewChecked
        {
            get { return _isStaffViewChecked; }
            set
            {
                _isStaffViewChecked = value;
                onPropChange(nameof(IsStaffViewChecked));
            }
        }

        private bool _isStaffCheckboxVisible;

        public bool IsStaffCheckboxVisible 
        {
            get { return _isStaffCheckboxVisible; }
            set 
            {
                _isStaffCheckboxVisible = value;
                onPropChange(nameof(IsStaffCheckboxVisible));
            }
        }

        private bool _isStudentCheckboxVisible;

        public bool IsStudentCheckboxVisible
        {
            get { return _isStudentCheckboxVisible; }
            set
            {
                _isStudentCheckboxVisible = value;
                onPropChange(nameof(IsStudentCheckboxVisible));
            }
        }

        private bool _isParentCheckboxVisible;

        public bool IsParentCheckboxVisible
        {
            get { return _isParentCheckboxVisible; }
            set
            {
                _isParentCheckboxVisible = value;
                onPropChange(nameof(IsParentCheckboxVisible));
            }
        }

        private bool _isAllCheckboxVisible;

        public bool IsAllCheckboxVisible
        {
            get { return _isAllCheckboxVisible; }
            set
            {
                _isAllCheckboxVisible = value;
                onPropChange(nameof(IsAllCheckboxVisible));
            }
        }
        #endregion

        private string _AthleteNameOrSID;
        /// <summary>
        /// Search text. AthleteNameOrSIDChangedCmd filters on it, and ExecuteItemTabbedCommand
        /// chooses its branch by whether it is empty.
        /// </summary>
        public string AthleteNameOrSID
        {
            get => _AthleteNameOrSID;
            set
            {
                _AthleteNameOrSID = value;
                onPropChange(nameof(AthleteNameOrSID));
            }
        }

        private string _bottomButtonText;
        public string BottomButtonText
        {
            get => _bottomButtonText;
            set
            {
                _bottomButtonText = value;
                onPropChange(nameof(BottomButtonText));
            }
        }


        public bool OneCheckBoxTab;

        bool _isCheckedAll;
        public bool IsCheckedAll
        {
            get => _isCheckedAll;
            set
            {
                _isCheckedAll = value;
                onPropChange(nameof(IsCheckedAll));
            }
        }
        bool _isCheckedAllParent;
        public bool IsCheckedAllParent
        {
            get => _isCheckedAllParent;
            set
            {
                _isCheckedAllParent = value;
                onPropChange(nameof(IsCheckedAllParent));
                onPropChange(nameof(IsCheckedAllParent));
            }
        }
        bool _isCheckedAllStudent;
        public bool IsCheckedAllStudent
        {
            get => _isCheckedAllStudent;
            set
            {
                _isCheckedAllStudent = value;
                onPropChange(nameof(IsCheckedAllStudent));
            }
        }

        public bool SingleStaffCheckboxClicked;
        private bool _isCheckedAllStaff;
        public bool IsCheckedAllStaff
        {
            get => _isCheckedAllStaff;
            set
            {
                _isCheckedAllStaff = value;
                onPropChange(nameof(IsCheckedAllStaff));
            }
        }



        ICommand _itemTabbedCommand;
        private Command _athleteNameOrSIDChangedCmd;
        /// <summary>
        /// Rebuilds SearcResultList whenever the search text changes. The Select All row is a fresh
        /// model on each run, and its composeId of -1 is how ExecuteItemTabbedCommand recognises
        /// it.
        /// </summary>
        public Command AthleteNameOrSIDChangedCmd
            => _athleteNameOrSIDChangedCmd ??= new Command(async () =>
            {
                var selectAll = new ComposeMessageUserModel();
                selectAll.composeId = -1;
                selectAll.ShowName = AppResources.SelectAll;
                selectAll.Name = AppResources.SelectAll;
                selectAll.ParentName = AppResources.SelectAll;

                List<ComposeMessageUserModel> finalList = new();
                // With no text, the tab's whole list is shown behind Select All. Select All starts
                // checked only when every row in that list is checked, and an empty list also
                // gives checked because All is true on no items.
                if (string.IsNullOrWhiteSpace(AthleteNameOrSID))
                {
                    if (TabSelectedIndex == 1)
                    {
                        selectAll.IsChecked = ParentCompleteSearchList.All(item => item.IsChecked);
                        finalList.Add(selectAll);
                        finalList.AddRange(ParentCompleteSearchList);
                    }
                    else if (TabSelectedIndex == 2)
                    {
                        selectAll.IsChecked = StudentCompleteSearchList.All(item => item.IsChecked);
                        finalList.Add(selectAll);
                        finalList.AddRange(StudentCompleteSearchList);
                    }
                    else if (TabSelectedIndex == 3)
                    {
                        selectAll.IsChecked = StaffCompleteSearchList.All(item => item.IsChecked);
                        finalList.Add(selectAll);
                        finalList.AddRange(StaffCompleteSearchList);
                    }
                    // For tab 0 or any other index no branch runs, so finalList stays empty and
                    // the shown list becomes empty.
                    SearcResultList = new List<ComposeMessageUserModel>(finalList);
                }
                else
                {
                    // Matching is a case-insensitive substring test done by lowering both sides
                    // with the invariant culture. Example: the query ben matches the parent label
                    // Ana(Ben).
                    var lowercaseQuery = AthleteNameOrSID.ToLowerInvariant(); // Convert query to lowercase once
                    // Tab 0 narrows the rows already shown, matching on ShowName instead of a full
                    // list, and puts a new Select All row in front. It also marks the all tab as
                    // the active one.
                    if (TabSelectedIndex == 0)
                    {
                        finalList.Add(selectAll);
                        selectAll.IsChecked = CompleteSearchList.All(item => item.IsChecked);

                        finalList.AddRange(SearcResultList.Where(o => o.ShowName.ToLowerInvariant().Contains(lowercaseQuery)).ToList());
                        SearcResultList = finalList;
                        ParentTabClicked = false;
                        AllTabClicked = true;
                    }
                    else if (TabSelectedIndex == 1)
                    {
                        // Tabs 1 to 3 show their matches with no Select All row, so index 0 is a
                        // real row here. In this state ExecuteItemTabbedCommand takes its search
                        // branch, which never touches index 0.
                        SearcResultList = ParentCompleteSearchList.Where(o => o.Name.ToLowerInvariant().Contains(lowercaseQuery)).ToList();
                    }
                    else if (TabSelectedIndex == 2)
                    {
                        SearcResultList = StudentCompleteSearchList.Where(o => o.Name.ToLowerInvariant().Contains(lowercaseQuery)).ToList();
                    }
                    else if (TabSelectedIndex == 3)
                    {
                        SearcResultList = StaffCompleteSearchList.Where(o => o.Name.ToLowerInvariant().Contains(lowercaseQuery)).ToList();
                    }
                }
            });

        /// <summary>
        /// Reports whether every shown row of the given ResultType is checked, which is also true
        /// when there are none. The answer is stored in IsCheckedAllStaff whatever type is passed.
        /// </summary>
        public bool CheckAllList(Enums.ResultType resultType)
        {
            var model = SearcResultList.Where(o => o.ResultType == resultType).All(item => item.IsChecked);
            IsCheckedAllStaff = model;
            return model;
        }

        /// <summary>
        /// Created once on first read and reused after that.
        /// </summary>
        public ICommand ItemTabbedCommand
           => _itemTabbedCommand ??= new AsyncCommand<ComposeMessageUserModel>(ExecuteItemTabbedCommand);


        /// <summary>
        /// Handles a tap on the Select All row, on a row while search text is present, or on a row
        /// in the unfiltered list. Each path first flips the tapped model's IsChecked and then
        /// copies that state into the current tab's full list.
        /// </summary>
        async Task ExecuteItemTabbedCommand(ComposeMessageUserModel TabbedItem)
        {
            // For Select All, every row of the tab's full list takes the new state, except parent
            // and student rows marked NO_NOTIFICATION, which are forced unchecked. Send flags are
            // reset per tab: parents to neither, students to student, staff to neither.
            if(TabbedItem.composeId==-1)
            {
                TabbedItem.IsChecked = !TabbedItem.IsChecked;
                
                switch (TabSelectedIndex)
                {
                    case 1:
                        foreach (var item in ParentCompleteSearchList)
                        {
                            if (AreStringsEqual(item.NotificationStatus, "NO_NOTIFICATION"))
                            {
                                item.IsChecked = false;
                            }
                            else
                            {
                                item.IsChecked = TabbedItem.IsChecked;
                            }
                            item.isSendToParent = false;
                            item.IsSendToStudent = false;
                        }
                        break;
                    case 2:
                        foreach (var item in StudentCompleteSearchList)
                        {
                            if (AreStringsEqual(item.NotificationStatus, "NO_NOTIFICATION"))
                            {
                                item.IsChecked = false;
                            }
                            else
                            {
                                item.IsChecked = TabbedItem.IsChecked;
                            }
                            item.isSendToParent = false;
                            item.IsSendToStudent = true;
                        }
                        break;
                    case 3:
                        // Staff rows have no NO_NOTIFICATION exclusion, so all of them follow the
                        // Select All state.
                        StaffCompleteSearchList.AsParallel().ForAll(item=>
                        {
                            item.IsChecked = TabbedItem.IsChecked;
                        });
                        
                        foreach (var item in StaffCompleteSearchList)
                        {
                           
                            item.isSendToParent = false;
                            item.IsSendToStudent = false;

                        }
                        break;
                }
               
            }
            else if (!string.IsNullOrEmpty(AthleteNameOrSID))
            {
                TabbedItem.IsChecked = !TabbedItem.IsChecked;
                switch (TabSelectedIndex)
                {
                    case 1:
                        foreach (var item in ParentCompleteSearchList)
                        {
                            if (AreStringsEqual(item.Name, TabbedItem.Name) && !AreStringsEqual(item.NotificationStatus, "NO_NOTIFICATION"))
                            {
                                item.IsChecked = TabbedItem.IsChecked;
                                UpdateStatus(item);
                            }
                        }
                        break;
                    case 2:
                        foreach (var item in StudentCompleteSearchList)
                        {
                            if (AreStringsEqual(item.Name, TabbedItem.Name) && !AreStringsEqual(item.NotificationStatus, "NO_NOTIFICATION"))
                            {
                                item.IsChecked = TabbedItem.IsChecked;
                                UpdateStatus(item);
                            }
                        }
                        break;
                    case 3:
                        foreach (var item in StaffCompleteSearchList)
                        {
                            if (AreStringsEqual(item.Name, TabbedItem.Name))
                            {
                                item.IsChecked = TabbedItem.IsChecked;
                                UpdateStatus(item);
                            }
                        }
                        break;
                }

            }
            else
            {
                // Here SearcResultList is expected to start with the Select All row, which is
                // removed from a copy before the check. The check runs after the tapped row was
                // flipped, so when that row is one of the shown rows its new state is counted.
                bool isAllSelect = false;
                TabbedItem.IsChecked = !TabbedItem.IsChecked;
                List<ComposeMessageUserModel> results = new();
                switch (TabSelectedIndex)
                {
                    case 1:
                        var list = new List<ComposeMessageUserModel>(SearcResultList);
                        list.RemoveAt(0);//removes Select All
                        // Example: three selectable parents with two already checked; tapping the
                        // third makes all three checked, so Select All is set checked at the end.
                        // Rows marked NO_NOTIFICATION are left out of this count.
                        isAllSelect = list.Clone().Where(o => !AreStringsEqual(o.NotificationStatus, "NO_NOTIFICATION")).All(item => item.IsChecked);
                        foreach (var item in ParentCompleteSearchList)
                        {
                            if (AreStringsEqual(item.Name, TabbedItem.Name) && !AreStringsEqual(item.NotificationStatus, "NO_NOTIFICATION"))
                            {
                                item.IsChecked = TabbedItem.IsChecked;
                                UpdateStatus(item);
                            }
                        }
                        break;
                    case 2:
                        var list1 = new List<ComposeMessageUserModel>(SearcResultList);
                        list1.RemoveAt(0);
                        isAllSelect = list1.Clone().Where(o => !AreStringsEqual(o.NotificationStatus, "NO_NOTIFICATION")).All(item => item.IsChecked);

                        // The student loop matches by Name alone and has no NO_NOTIFICATION test.
                        foreach (var item in StudentCompleteSearchList)
                        {
                            if (AreStringsEqual(item.Name, TabbedItem.Name))
                            {
                                item.IsChecked = TabbedItem.IsChecked;
                                UpdateStatus(item);
                            }
                        }
                        break;
                    case 3:
                        var list2 = new List<ComposeMessageUserModel>(SearcResultList);
                        list2.RemoveAt(0);
                        // For staff every shown row after the first counts, since no notification
                        // exclusion is applied here.
                        isAllSelect = list2.All(item => item.IsChecked);

                        foreach (var item in StaffCompleteSearchList)
                        {
                            if (AreStringsEqual(item.Name, TabbedItem.Name))
                            {
                                item.IsChecked = TabbedItem.IsChecked;
                                UpdateStatus(item);
                            }
                        }
                        break;
                }

                // Runs for any tab. With tab 0 or another index no case runs, so isAllSelect stays
                // false and the first shown row ends up unchecked.
                SearcResultList[0].IsChecked = isAllSelect;
            }

        }

        /// <summary>
        /// Marks a row for the current tab: parents send to parent, students to student and staff
        /// to neither. TabbedType is set to match, and CreateRecepientList branches on it; any
        /// other tab index leaves the row unchanged.
        /// </summary>
        void UpdateStatus(ComposeMessageUserModel item)
        {
            switch (TabSelectedIndex)
            {
                default:
                    return;
                case 1:
                    item.isSendToParent = true;
                    item.IsSendToStudent = false;
                    item.TabbedType = Enums.ResultType.Parent;
                    break;
                case 2:
                    item.isSendToParent = false;
                    item.IsSendToStudent = true;
                    item.TabbedType = Enums.ResultType.Student;
                    break;
                case 3:
                    item.isSendToParent = false;
                    item.IsSendToStudent = false;
                    item.TabbedType = Enums.ResultType.Staff;
                    break;
            }
        }

        private Command _NextCommand;
        /// <summary>
        /// Starts ExecuteNextCommand without awaiting it. That method catches and logs its own
        /// exceptions.
        /// </summary>
        public Command NextCommand
            => _NextCommand ??= new Command(() =>
            {
                _ = ExecuteNextCommand();
            });

        async Task ExecuteNextCommand()
        {
            try
            {
                // Returns before the loading indicator is shown when there is no connection, so
                // there is nothing to hide.
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                ShowLoading();
                App.IsSportAndStudentSelected = false;
                var selectedList = new List<ComposeMessageUserModel>();
                // Only one branch runs. The combined parent-and-student flag wins, then parent,
                // student and staff in that order, so staff rows are sent only when none of the
                // earlier flags is on.
                if (App.ShowParentAndStudentTab)
                {
                    selectedList.AddRange(ParentCompleteSearchList.Where(o => o.IsChecked).ToList());
                    selectedList.AddRange(StudentCompleteSearchList.Where(o => o.IsChecked).ToList());
                }
                else if (App.ShowParentTab)
                {
                    selectedList.AddRange(ParentCompleteSearchList.Where(o => o.IsChecked).ToList());
                }
                else if (App.ShowStudentTab)
                {
                    selectedList.AddRange(StudentCompleteSearchList.Where(o => o.IsChecked).ToList());
                }
                else if (App.ShowStaffTab)
                {
                    selectedList.AddRange(StaffCompleteSearchList.Where(o => o.IsChecked).ToList());
                }

                // Between 1 and 500 rows may be sent. Outside that range a warning is shown and
                // the page stays open.
                if (selectedList != null && selectedList.Count == 0)
                {
                    await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert(AppResources.Warning, AppResources.PleaseSelectAtLeastOneParticipant, AppResources.Ok);
                }
                else if (selectedList != null && selectedList.Count > 500)
                {
                    await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert(AppResources.Warning, $"Maximum {500} Participants can be selected.", AppResources.Ok);
                }
                else
                {
                    // An anonymous object carries the request, and its property names are the
                    // fields SaveMessage receives.
                    dynamic request = new
                    {
                        RecipientList = CreateRecepientList(selectedList),
                        UserGuid = App.CurrentUser.UserGuid,
                        DistrictGuid = App.DistrictGuid,
                        UserName = App.CurrentUser.UserName,
                        NotificationId = NotificationId
                    };
                    var response = await NotificationApiCallCoach.Get().SaveMessage(request);
                    // A null response leaves the page open with no message; any other response
                    // pops back to the previous page.
                    if (response != null)
                    {
                        await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PopAsync();
                    }
                }
                // Loading is hidden on the normal path and again in the catch, so a thrown call
                // does not leave it on screen.
                HideLoading();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, $"{nameof(TwoWayComposeMessagePageModel)}.{nameof(ExecuteNextCommand)}");
            }
        }

        /// <summary>
        /// Maps each selected row to one or more Recipient entries. The staff test runs first, so a
        /// row whose TabbedType is unset (0) lands in the staff branch even when its ResultType is
        /// Roster. A row that matches no branch adds nothing.
        /// </summary>
        private List<Recipient> CreateRecepientList(List<ComposeMessageUserModel> SearchResultList)
        {
            List<Recipient> recipientList = new List<Recipient>();
            foreach (var item in SearchResultList)
            {
                // Each staff row yields two userType 1 entries, the email entry added before the
                // ID entry, with no student or main item link.
                if (item.ResultType == Enums.ResultType.Staff || item.TabbedType == Enums.ResultType.Staff || item.TabbedType == 0)
                {
                    Recipient recipientUserType = new Recipient()
                    {
                        ID = item.ID.ConvertToString(),
                        athleteMainItemId = "0",
                        studentId = string.Empty,
                        userType = 1,
                        recordID = string.Empty,
                        isSendToStudent = false,
                        isSendToParent = false,

                    };

                    Recipient recipientUserType1 = new Recipient()
                    {
                        ID = item.Email.ConvertToString(),
                        athleteMainItemId = "0",
                        studentId = string.Empty,
                        userType = 1,
                        recordID = string.Empty,
                        isSendToStudent = false,
                        isSendToParent = false,

                    };
                    recipientList.Add(recipientUserType1);
                    recipientList.Add(recipientUserType);
                }
                else if (item.ResultType == Enums.ResultType.Roster)
                {
                    // A Roster row whose TabbedType is neither Parent nor Student adds nothing.
                    if (item.TabbedType == Enums.ResultType.Parent)
                    {
                        // TryParse runs first so the Guid constructor never sees text it would
                        // throw on, and an empty Guid is skipped. Example: a row with a valid
                        // ParentId and only Guardian_1_Email gives two parent entries, both tied
                        // to the student through studentId.
                        if (Guid.TryParse(item.ParentId, out _)&& new Guid(item.ParentId) != Guid.Empty)
                        {
                            Recipient recipientUserType = new Recipient()
                            {
                                ID = item.ParentId.ConvertToString(),
                                athleteMainItemId = item.MainItem_ID.ConvertToString(),
                                studentId = item.ID,
                                userType = 2,
                                recordID = string.Empty,
                                isSendToStudent = false,
                                isSendToParent = true,
                            };
                            recipientList.Add(recipientUserType);
                        }
                        if (!string.IsNullOrEmpty(item.Guardian_1_Email))
                        {
                            Recipient recipientUserType = new Recipient()
                            {
                                ID = item.Guardian_1_Email,
                                athleteMainItemId = item.MainItem_ID.ConvertToString(),
                                studentId = item.ID,
                                userType = 2,
                                recordID = string.Empty,
                                isSendToStudent = false,
                                isSendToParent = true,
                            };
                            recipientList.Add(recipientUserType);
                        }
                        if (!string.IsNullOrEmpty(item.Guardian_2_Email))
                        {
                            Recipient recipientUserType = new Recipient()
                            {
                                ID = item.Guardian_2_Email,
                                athleteMainItemId = item.MainItem_ID.ConvertToString(),
                                studentId = item.ID,
                                userType = 2,
                                recordID = string.Empty,
                                isSendToStudent = false,
                                isSendToParent = true,
                            };
                            recipientList.Add(recipientUserType);
                        }
                    }
                    else if (item.TabbedType == Enums.ResultType.Student)
                    {
                        // A student gets one entry addressed by its Email, sent to the student
                        // only.
                        Recipient recipientUserType = new Recipient()
                        {
                            ID = item.Email,
                            athleteMainItemId = item.MainItem_ID.ConvertToString(),
                            studentId = item.ID,
                            userType = 2,
                            recordID = string.Empty,
                            isSendToStudent = true,
                            isSendToParent = false,
                        };
                        recipientList.Add(recipientUserType);
                    }
                }
            }
            return recipientList;
        }

        private Command _ResetSelectionCommand;
        public Command ResetSelectionCommand
         => _ResetSelectionCommand ??= new Command(() =>
         {
             _ = ExecuteResetSelectionCommand();
         });

        /// <summary>
        /// Puts the App tab flags back to the snapshot taken when the page opened, then raises
        /// SetTabEvent. Row selections are not changed.
        /// </summary>
        async Task ExecuteResetSelectionCommand()
        {
            App.ShowParentTab = ResetShowParentTab;
            App.ShowStaffTab = ResetShowStaffTab;
            App.ShowStudentTab = ResetShowStudentTab;

            SetTabEvent?.Invoke();
        }

        private Command _ResetFilterSelectionCommand;
        public Command ResetFilterSelectionCommand
         => _ResetFilterSelectionCommand ??= new Command(() =>
         {
             _ = ExecuteResetFilterSelectionCommand();
         });

        /// <summary>
        /// Drops checkbox edits that were not applied by copying the App tab flags back into the
        /// filter checkboxes.
        /// </summary>
        async Task ExecuteResetFilterSelectionCommand()
        {
            IsParentViewChecked = App.ShowParentTab;
            IsStudentViewChecked = App.ShowStudentTab;
            IsStaffViewChecked = App.ShowStaffTab;
        }

        private Command _openFilterPopUpCommand;
        public Command OpenFilterPopUpCommand
          => _openFilterPopUpCommand ??= new Command(() =>
          {
              _ = ExecuteOpenFilterPopUpCommand();
          });

        /// <summary>
        /// The filter checkboxes start from the current App tab flags, so they show what is
        /// actually in effect.
        /// </summary>
        async Task ExecuteOpenFilterPopUpCommand()
        {
            try
            {
                IsParentViewChecked = App.ShowParentTab;
                IsStudentViewChecked = App.ShowStudentTab;
                IsStaffViewChecked = App.ShowStaffTab;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{nameof(TwoWayComposeMessagePageModel)}.{nameof(ExecuteNextCommand)}");
            }
        }

        private Command _applyFilterCommand;
        public Command ApplyFilterCommand
         => _applyFilterCommand ??= new Command(() =>
         {
             _ = ExecuteApplyFilterCommand();
         });

        /// <summary>
        /// The checkbox values become the App tab flags, and ExecuteNextCommand reads those flags
        /// to pick which lists to send.
        /// </summary>
        async Task ExecuteApplyFilterCommand()
        {
            try
            {

                App.ShowParentTab = IsParentViewChecked;
                App.ShowStudentTab = IsStudentViewChecked;
                App.ShowStaffTab = IsStaffViewChecked;
                // Hidden categories are unchecked only among the rows currently shown, and by
                // ResultType rather than TabbedType. Rows in the full lists that are not shown
                // keep their state.
                if (IsParentViewChecked == false)
                {
                    SearcResultList.Where(o => o.ResultType == Enums.ResultType.Parent).AsParallel().ForAll(item =>
                    {
                        item.IsChecked = false;
                    });
                }
                if (IsStudentViewChecked == false)
                {
                    SearcResultList.Where(o => o.ResultType == Enums.ResultType.Student).AsParallel().ForAll(item =>
                    {
                        item.IsChecked = false;
                    });
                }

                if (IsStaffViewChecked == false)
                {
                    SearcResultList.Where(o => o.ResultType == Enums.ResultType.Staff).AsParallel().ForAll(item =>
                    {
                        item.IsChecked = false;
                    });
                }
                // Raised last, after both the flags and the row checks have been updated.
                SetTabEvent?.Invoke();
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{nameof(TwoWayComposeMessagePageModel)}.{nameof(ExecuteNextCommand)}");
            }
        }

        public ICommand AllTypeTapCommand
        {
            // A new command is created on every read of this property.
            get => new Microsoft.Maui.Controls.Command<object>(AllTypeTap);
        }
        /// <summary>
        /// The three type taps act like radio buttons: each one sets its own flag and clears the
        /// other two.
        /// </summary>
        async void AllTypeTap(object obj)
        {
            IsAllTypeChecked = true;
            IsEligibleLabelTypeChecked = false;
            IsNonEligibleLabelTypeChecked = false;
        }

        public ICommand EligibleTapCommand
        {
            get => new Microsoft.Maui.Controls.Command<object>(EligibleTypeTap);
        }
        async void EligibleTypeTap(object obj)
        {
            IsAllTypeChecked = false;
            IsEligibleLabelTypeChecked = true;
            IsNonEligibleLabelTypeChecked = false;
        }

        public ICommand NonEligibleTapCommand
        {
            get => new Microsoft.Maui.Controls.Command<object>(NonEligibleTypeTap);
        }
        async void NonEligibleTypeTap(object obj)
        {
            IsAllTypeChecked = false;
            IsEligibleLabelTypeChecked = false;
            IsNonEligibleLabelTypeChecked = true;
        }

        /// <summary>
        /// Parameterless signature used by SetTabEvent.
        /// </summary>
        public delegate void SetTabEventAction();
    }
}
