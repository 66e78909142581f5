/*
 * Backs the coach's recipient picker for composing a message. It takes parent, student and staff
 * search results, prepares each row for display, and lets the user tick recipients per tab before
 * moving on to choose a message type. The constructor keeps one full list per type, while
 * SearcResultList is the visible list, rebuilt by SetnewSearchList or by the search-text command.
 * In the unsearched case, row 0 of the visible list is a synthetic "Select All" row with composeId
 * -1. Taps write IsChecked into the full lists, and NextCommand reads the selection from there.
 * Tab visibility lives in the static App.Show*Tab flags, which the filter popup commands read and
 * write before raising SetTabEvent.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls;
using RalriVio.Controls;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach
{
    public class ComposeMessageSearchResultPageModel : BasePageModel
    {
        List<ComposeMessageUserModel> ComposeMessageUserList;
        /// <summary>
        /// Search context from the previous page, kept only so ExecuteNextCommand can forward it.
        /// Each stays null when the caller passes null, an empty school string, or no value.
        /// </summary>
        string SchoolIDs = null;
        int? SportID = null;
        int? TeamID = null;
        int? LevelID = null;
        string _bottomButtonText;
        /// <summary>
        /// Raised by the reset and apply-filter commands after the static tab flags change.
        /// </summary>
        public event SetTabEventAction SetTabEvent;
        List<ComposeMessageUserModel> CompleteSearchList;
        /// <summary>
        /// Full per-type lists built in the constructor. IsChecked on these rows is the selection
        /// that ExecuteNextCommand reads, whatever SearcResultList currently shows. Each list stays
        /// null when the matching constructor argument is null.
        /// </summary>
        List<ComposeMessageUserModel> ParentCompleteSearchList;
        List<ComposeMessageUserModel> StudentCompleteSearchList;
        List<ComposeMessageUserModel> StaffCompleteSearchList;
        List<ComposeMessageUserModel> _searcResultList;
        /// <summary>
        /// Rows bound to the visible list. Assigning a new list raises the change notification;
        /// edits to rows inside the list raise none here.
        /// </summary>
        public List<ComposeMessageUserModel> SearcResultList
        {
            get => _searcResultList;
            set { _searcResultList = value; onPropChange("SearcResultList"); }
        }
        int _tabSelectedIndex;
        /// <summary>
        /// The switch statements below use 0 for the combined tab, 1 for parents, 2 for students
        /// and 3 for staff. Other values make the tap and search commands do nothing tab-specific.
        /// </summary>
        public int TabSelectedIndex
        {
            get => _tabSelectedIndex;
            set { _tabSelectedIndex = value; onPropChange("TabSelectedIndex"); }
        }
        public string BottomButtonText
        {
            get => _bottomButtonText;
            set { _bottomButtonText = value; onPropChange("BottomButtonText"); }
        }

        bool _showStaffTab;
        bool _showStudentTab;
        bool _showParentTab;
        bool _parentTabClicked;
        bool _allTabClicked;

        bool _isAllTypeChecked;
        bool _isNonEligibleLabelTypeChecked;
        bool _isEligibleLabelTypeChecked;
        bool _isParentViewChecked;
        bool _isStudentViewChecked;
        bool _isStaffViewChecked;

        bool _isStaffCheckboxVisible;
        bool _isStudentCheckboxVisible;
        bool _isParentCheckboxVisible;
        bool _isAllCheckboxVisible;

        /// <summary>
        /// Every argument is optional. A null list leaves the matching full list null, so commands
        /// that run on that tab depend on the caller having passed it.
        /// </summary>
        public ComposeMessageSearchResultPageModel(List<ComposeMessageUserModel> parentList = null, List<ComposeMessageUserModel> studentList = null, List<ComposeMessageUserModel> staffList = null, 
            string schoolID = null, int? sportID = null, int? teamID = null, int? levelID = null,string selectedYear = "",string eligibility = "",string positionID = "",string selectedTab = "")
            : base(true)
        {
            IsNotRootPage = true;
            ShowLogo = true;
            ShowTitle = false;
            IsAllCheckboxVisible = true;

            // Re-applies the current static tab flags and snapshots them into the Reset*
            // properties, which ExecuteResetSelectionCommand later copies back to App.
            ShowAndHideTabs(App.ShowStudentTab, App.ShowParentTab, App.ShowStaffTab);
            BottomButtonText = AppResources.Next;
            if (!string.IsNullOrEmpty(schoolID))
            {
                SchoolIDs = schoolID;
            }
            if (sportID.HasValue)
            {
                SportID = sportID;
            }
            if (teamID.HasValue)
            {
                TeamID = teamID;
            }
            if (levelID.HasValue)
            {
                LevelID = levelID;
            }

            this.selectedYear = selectedYear;
            this.eligibility = eligibility;
            this.positionID = positionID;
            this.selectedTab = selectedTab;

            if (parentList != null)
            {
                // All edits below are made on the list returned by Clone().
                ParentCompleteSearchList = parentList.Clone();
                foreach (var item in ParentCompleteSearchList)
                {
                    // The parent row's Name is rewritten as "contact(student)". The contact is the
                    // parent's name, else the first guardian email, else the second, else "N/A".
                    // For ParentName "Ann Lee" and Name "Sam Lee", the row becomes "Ann Lee(Sam
                    // Lee)", so a later search on Name matches either person. Only the N/A form
                    // has a space before the parenthesis.
                    if (string.IsNullOrEmpty(item.ParentName))
                    {
                        if (!string.IsNullOrEmpty(item.Guardian_1_Email))
                        {
                            item.Name = item.Guardian_1_Email + "(" + item.Name + ")";
                        }
                        else if (!string.IsNullOrEmpty(item.Guardian_2_Email))
                        {
                            item.Name = item.Guardian_2_Email + "(" + item.Name + ")";
                        }
                        else
                        {
                            item.Name = "N/A (" + item.Name + ")";
                        }
                    }
                    else
                    {
                         item.Name = item.ParentName+ "(" + item.Name + ")";
                    }

                    // Rows whose NotificationStatus equals NO_NOTIFICATION can't be ticked. The
                    // checkbox is disabled and cleared, and ExecuteItemTabbedCommand returns early
                    // for such rows.
                    if (CommonHelper.AreStringsEqual(item.NotificationStatus,"NO_NOTIFICATION"))
                    {
                        item.IsCheckBoxEnabled = false;
                        item.IsChecked = false;
                    }
                }
                // Parent rows get an empty second status image and are tagged Parent in
                // TabbedType. The two passes touch separate properties, so their order doesn't
                // matter.
                ParentCompleteSearchList.AsParallel().ForAll(item =>
                {
                    item.SecondMessageStatusImage = string.Empty;
                });
                ParentCompleteSearchList.AsParallel().ForAll(item =>
                {
                    item.TabbedType = Enums.ResultType.Parent;
                });
            }
            if (studentList != null)
            {
                StudentCompleteSearchList = studentList.Clone();
        
                // Row colour follows RowStyle. "red", compared through
                // CommonHelper.AreStringsEqual, gets ROW_BACKGROUND_COLOR; any other value gets
                // ELIGIBLE_GREEN_COLOR.
                StudentCompleteSearchList.Where(o => CommonHelper.AreStringsEqual(o.RowStyle, "red")).ToList().AsParallel().ForAll(item =>
                {
                    item.RowBackGroundColor = AppColors.ROW_BACKGROUND_COLOR;
                });
                StudentCompleteSearchList.Where(o => !CommonHelper.AreStringsEqual(o.RowStyle, "red")).ToList().AsParallel().ForAll(item =>
                {
                    item.RowBackGroundColor = AppColors.ELIGIBLE_GREEN_COLOR;
                });
                // The status icon shows whether the student has the app installed.
                StudentCompleteSearchList.Where(o => o.AppInstalled).AsParallel().ForAll(item =>
                {
                    item.MessageStatusImage = "mobile_icon.png";
                });
                StudentCompleteSearchList.Where(o => !o.AppInstalled).AsParallel().ForAll(item =>
                {
                    item.MessageStatusImage = "mobile_not_install.png";
                });
                StudentCompleteSearchList.AsParallel().ForAll(item =>
                {
                    item.TabbedType = Enums.ResultType.Student;
                });

                // Same NO_NOTIFICATION rule as for parents, applied after the tagging passes.
                foreach (var item in StudentCompleteSearchList)
                {
                    if (CommonHelper.AreStringsEqual(item.NotificationStatus, "NO_NOTIFICATION"))
                    {
                        item.IsCheckBoxEnabled = false;
                        item.IsChecked = false;
                    }
                }
            }

            // Staff rows get only the install icon. They are given no TabbedType here, and their
            // IsCheckBoxEnabled is left as received because there is no NO_NOTIFICATION handling.
            if (staffList != null)
            {
                StaffCompleteSearchList = staffList.Clone();

                StaffCompleteSearchList.Where(o => o.AppInstalled).AsParallel().ForAll(item =>
                {
                    item.MessageStatusImage = "mobile_Icon.png";
                });
                StaffCompleteSearchList.Where(o => !o.AppInstalled).AsParallel().ForAll(item =>
                {
                    item.MessageStatusImage = "mobile_not_install.png";
                });
            }
        }
        /// <summary>
        /// Writes each flag both to the static App setting and to the matching Reset* property. The
        /// property change notifications are raised under the names ShowStudentTab, ShowParentTab
        /// and ShowStaffTab.
        /// </summary>
        void ShowAndHideTabs(bool isStudentChecked, bool isParentChecked, bool isStaffChecked)
        {
            App.ShowStudentTab = ResetShowStudentTab = isStudentChecked;
            App.ShowParentTab = ResetShowParentTab = isParentChecked;
            App.ShowStaffTab = ResetShowStaffTab = isStaffChecked;
        }

        /// <summary>
        /// Switches tab and rebuilds the visible list through
        /// ComposeMessageCommon.getListBasedOnTabClicked. That call receives the current list, the
        /// three full lists and the search text, and its result replaces SearcResultList.
        /// </summary>
        public void SetnewSearchList(int tabSelectedIndex)
        {
            TabSelectedIndex = tabSelectedIndex;
            var composeMessageCommon = new ComposeMessageCommon();
            SearcResultList = composeMessageCommon.getListBasedOnTabClicked(tabSelectedIndex, SearcResultList, ParentCompleteSearchList,
                StudentCompleteSearchList, StaffCompleteSearchList, AthleteNameOrSID);


        }
        /// <summary>
        /// Snapshot of the tab flags taken in the constructor. Its change notification is raised
        /// under the name ShowStaffTab, not under this property's own name; the next two properties
        /// follow the same pattern.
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
        public bool ResetShowStudentTab
        {
            get => _showStudentTab;
            set
            {
                _showStudentTab = value;
                onPropChange("ShowStudentTab");
            }
        }
        public bool ResetShowParentTab
        {
            get => _showParentTab;
            set
            {
                _showParentTab = value;
                onPropChange("ShowParentTab");
            }
        }
        /// <summary>
        /// Set by the search command on tab 0, together with AllTabClicked.
        /// </summary>
        public bool ParentTabClicked
        {
            get => _parentTabClicked;
            set
            {
                _parentTabClicked = value;
                onPropChange("ParentTabClicked");
            }
        }
        public bool AllTabClicked
        {
            get => _allTabClicked;
            set
            {
                _allTabClicked = value;
                onPropChange("AllTabClicked");
            }
        }
        /// <summary>
        /// The three type flags below are set as a group by the All, Eligible and NonEligible tap
        /// commands, so exactly one of them is true after any tap.
        /// </summary>
        public bool IsAllTypeChecked
        {
            get => _isAllTypeChecked;
            set
            {
                _isAllTypeChecked = value;
                onPropChange("IsAllTypeChecked");
            }
        }
        public bool IsNonEligibleLabelTypeChecked
        {
            get => _isNonEligibleLabelTypeChecked;
            set
            {
                _isNonEligibleLabelTypeChecked = value;
                onPropChange("IsNonEligibleLabelTypeChecked");
            }
        }
        public bool IsEligibleLabelTypeChecked
        {
            get => _isEligibleLabelTypeChecked;
            set
            {
                _isEligibleLabelTypeChecked = value;
                onPropChange("IsEligibleLabelTypeChecked");
            }
        }
        /// <summary>
        /// Checkbox states inside the filter popup. They are copied from the App flags when the
        /// popup opens or is reset. Only ApplyFilterCommand writes them back to App.
        /// </summary>
        public bool IsParentViewChecked
        {
            get => _isParentViewChecked;
            set
            {
                _isParentViewChecked = value;
                onPropChange("IsParentViewChecked");
            }
        }
        public bool IsStudentViewChecked
        {
            get => _isStudentViewChecked;
            set
            {
                _isStudentViewChecked = value;
                onPropChange("IsStudentViewChecked");
            }
        }
        public bool IsStaffViewChecked
        {
            get => _isStaffViewChecked;
            set
            {
                _isStaffViewChecked = value;
                onPropChange("IsStaffViewChecked");
            }
        }
        public bool IsStaffCheckboxVisible
        {
            get => _isStaffCheckboxVisible;
            set
            {
                _isStaffCheckboxVisible = value;
                onPropChange("IsStaffCheckboxVisible");
            }
        }
        public bool IsStudentCheckboxVisible
        {
            get => _isStudentCheckboxVisible;
            set
            {
                _isStudentCheckboxVisible = value;
                onPropChange("IsStudentCheckboxVisible");
            }
        }
        public bool IsParentCheckboxVisible
        {
            get => _isParentCheckboxVisible;
            set
            {
                _isParentCheckboxVisible = value;
                onPropChange("IsParentCheckboxVisible");
            }
        }
        public bool IsAllCheckboxVisible
        {
            get => _isAllCheckboxVisible;
            set
            {
                _isAllCheckboxVisible = value;
                onPropChange("IsAllCheckboxVisible");
            }
        }

        string _AthleteNameOrSID;
        /// <summary>
        /// Search text. Whether it is blank decides whether the visible list carries the header
        /// row, and which branch ExecuteItemTabbedCommand takes.
        /// </summary>
        public string AthleteNameOrSID
        {
            get => _AthleteNameOrSID;
            set
            {
                _AthleteNameOrSID = value;
                onPropChange("AthleteNameOrSID");
            }
        }

        public bool OneCheckBoxTab = false;


        bool _isCheckedAll = false;
        bool _isCheckedAllParent = false;
        bool _isCheckedAllStudent = false;
        public bool IsCheckedAll
        {
            get
            {
                return _isCheckedAll;
            }
            set
            {
                _isCheckedAll = value;
                onPropChange("IsCheckedAll");
            }
        }
        public bool IsCheckedAllParent
        {
            get
            {
                return _isCheckedAllParent;
            }
            set
            {
                _isCheckedAllParent = value;
                onPropChange("IsCheckedAllParent");
                onPropChange("IsCheckedAllParent");
            }
        }
        public bool IsCheckedAllStudent
        {
            get
            {
                return _isCheckedAllStudent;
            }
            set
            {
                _isCheckedAllStudent = value;
                onPropChange("IsCheckedAllStudent");
            }
        }


        public bool SingleStaffCheckboxClicked = false;
        bool _isCheckedAllStaff = false;
        /// <summary>
        /// Written by CheckAllList, whatever ResultType that method checks.
        /// </summary>
        public bool IsCheckedAllStaff
        {
            get
            {
                return _isCheckedAllStaff;
            }
            set
            {
                _isCheckedAllStaff = value;
                onPropChange("IsCheckedAllStaff");
            }
        }
        Command _athleteNameOrSIDChangedCmd;
        public Command AthleteNameOrSIDChangedCmd
        {
            get
            {
                // Rebuilds the visible list from the search text. A "Select All" row with
                // composeId -1 is prepared first. It is inserted only when the text is blank or on
                // tab 0, so a non-empty query on tabs 1–3 yields a list with no header row.
                return _athleteNameOrSIDChangedCmd ?? (_athleteNameOrSIDChangedCmd = new Command(async () =>
                {
                    ComposeMessageUserModel obj = new ComposeMessageUserModel();
                    obj.composeId = -1;
                    obj.ShowName = AppResources.SelectAll;
                    obj.Name = AppResources.SelectAll;
                    obj.ParentName = AppResources.SelectAll;
                    List<ComposeMessageUserModel> composeMessageUserModels = new List<ComposeMessageUserModel>();
                    // Blank query: the list is the header followed by the tab's whole full list.
                    // The header is ticked only if every row is ticked. All() is true for an empty
                    // list, so an empty tab shows a ticked header.
                    if (string.IsNullOrWhiteSpace(AthleteNameOrSID))
                    {
                        if (TabSelectedIndex == 1)
                        {
                            obj.IsChecked = ParentCompleteSearchList.All(item => item.IsChecked);
                            composeMessageUserModels.Add(obj);
                            composeMessageUserModels.AddRange(ParentCompleteSearchList);
                        }
                        else if (TabSelectedIndex == 2)
                        {
                            obj.IsChecked = StudentCompleteSearchList.All(item => item.IsChecked);
                            composeMessageUserModels.Add(obj);
                            composeMessageUserModels.AddRange(StudentCompleteSearchList);
                        }
                        else if (TabSelectedIndex == 3)
                        {
                            obj.IsChecked = StaffCompleteSearchList.All(item => item.IsChecked);
                            composeMessageUserModels.Add(obj);
                            composeMessageUserModels.AddRange(StaffCompleteSearchList);
                        }

                        // The rows added are the same objects as in the full list, so toggling
                        // them in the view also changes the full list.
                        SearcResultList = new List<ComposeMessageUserModel>(composeMessageUserModels);
                    }
                    else
                    {
                        // Matching is a case-insensitive substring test. For example, the query
                        // "Lee" becomes "lee" and matches "Ann Lee(Sam Lee)".
                        string lowercaseQuery = AthleteNameOrSID.ToLowerInvariant();
                        // Tab 0 filters the current visible list by ShowName, not a full list, so
                        // each query works on what the previous list held. It then marks the All
                        // tab as clicked.
                        if (TabSelectedIndex == 0)
                        {
                            obj.IsChecked = CompleteSearchList.All(item => item.IsChecked);
                            composeMessageUserModels.Add(obj);
                            composeMessageUserModels.AddRange(new List<ComposeMessageUserModel>(SearcResultList.Where(item => item.ShowName.ToLowerInvariant().Contains(lowercaseQuery)).ToList()));
                            SearcResultList = composeMessageUserModels;
                            ParentTabClicked = false;
                            AllTabClicked = true;
                        }
                        else if (TabSelectedIndex == 1)
                        {
                            // Tabs 1–3 filter their full list by Name and add no header row.
                            // ExecuteItemTabbedCommand's search branch relies on this and never
                            // touches row 0.
                            SearcResultList = ParentCompleteSearchList.Where(o => o.Name.ToLowerInvariant().Contains(lowercaseQuery)).ToList();
                        }
                        else if (TabSelectedIndex == 2)
                        {
                            SearcResultList = new List<ComposeMessageUserModel>(StudentCompleteSearchList.Where(o => o.Name.ToLowerInvariant().Contains(lowercaseQuery)).ToList());
                        }
                        else if (TabSelectedIndex == 3)
                        {
                            SearcResultList = new List<ComposeMessageUserModel>(StaffCompleteSearchList.Where(o => o.Name.ToLowerInvariant().Contains(lowercaseQuery)).ToList());
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// Returns true when every visible row of the given ResultType is checked, including when
        /// there are none. The result is also stored in IsCheckedAllStaff for any type. The local
        /// variable hides the IsCheckedAll property, which is left unchanged.
        /// </summary>
        public bool CheckAllList(Enums.ResultType resultType)
        {
            var IsCheckedAll = SearcResultList.Where(o => o.ResultType == resultType).All(item => item.IsChecked);
            IsCheckedAllStaff = IsCheckedAll;
            return IsCheckedAll;

        }

        ICommand _itemTabbedCommand;
        public ICommand ItemTabbedCommand => _itemTabbedCommand ?? (_itemTabbedCommand = new MvvmHelpers.Commands.AsyncCommand<ComposeMessageUserModel>(ExecuteItemTabbedCommand));
        /// <summary>
        /// Handles a tap on the header row (composeId -1) or on a person row, and ignores disabled
        /// rows. A person tap toggles the tapped row and copies its new state to every row with an
        /// equal Name in the tab's full list, so duplicate names toggle together.
        /// </summary>
        async Task ExecuteItemTabbedCommand(ComposeMessageUserModel TabbedItem)
        {
            if (!TabbedItem.IsCheckBoxEnabled)
            {
                return;
            }
            if (TabbedItem.composeId == -1)
            {
                // The header pushes its new state to the whole full list, not only the rows shown.
                // NO_NOTIFICATION rows are forced to unchecked. Send flags are reset, with
                // IsSendToStudent set only on the student tab; TabbedType is not changed.
                TabbedItem.IsChecked = !TabbedItem.IsChecked;
                switch (TabSelectedIndex)
                {
                    case 1:
                        foreach (var item in ParentCompleteSearchList)
                        {
                            if (CommonHelper.AreStringsEqual(item.NotificationStatus,"NO_NOTIFICATION"))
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
                            if (CommonHelper.AreStringsEqual(item.NotificationStatus,"NO_NOTIFICATION"))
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
                        // Staff have no NO_NOTIFICATION exclusion, so every staff row follows the
                        // header.
                        StaffCompleteSearchList.AsParallel().ForAll(item =>
                        {
                            item.IsChecked = TabbedItem.IsChecked;
                        });
                        foreach (var item in StaffCompleteSearchList)
                        {
                            item.isSendToParent = false;
                            item.IsSendToStudent = false;
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // With a search active on tabs 1–3 there is no header row, so only the full list
                // is updated.
                if (!string.IsNullOrEmpty(AthleteNameOrSID))
                {
                    TabbedItem.IsChecked = !TabbedItem.IsChecked;
                    switch (TabSelectedIndex)
                    {
                        case 1:
                            foreach (var item in ParentCompleteSearchList)
                            {
                                // Parent matches skip NO_NOTIFICATION rows, while staff matches
                                // don't. UpdateStatus then sets the send flags and TabbedType for
                                // the current tab.
                                if (CommonHelper.AreStringsEqual(item.Name, TabbedItem.Name)
                                    && !CommonHelper.AreStringsEqual(item.NotificationStatus,"NO_NOTIFICATION"))
                                {
                                    item.IsChecked = TabbedItem.IsChecked;
                                    UpdateStatus(item);
                                }
                            }
                            break;
                        case 2:
                            foreach (var item in StudentCompleteSearchList)
                            {
                                if (CommonHelper.AreStringsEqual(item.Name, TabbedItem.Name)
                                    && !CommonHelper.AreStringsEqual(item.NotificationStatus,"NO_NOTIFICATION"))
                                {
                                    item.IsChecked = TabbedItem.IsChecked;
                                    UpdateStatus(item);
                                }
                            }
                            break;
                        case 3:
                            foreach (var item in StaffCompleteSearchList)
                            {
                                if (CommonHelper.AreStringsEqual(item.Name, TabbedItem.Name))
                                {
                                    item.IsChecked = TabbedItem.IsChecked;
                                    UpdateStatus(item);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // Without a search, the visible list starts with the header row, so row 0 is
                    // removed before testing whether every remaining row is ticked. RemoveAt(0)
                    // throws on an empty list. The tapped row is already toggled at this point, so
                    // its new state counts.
                    var CheckAll = false;
                    TabbedItem.IsChecked = !TabbedItem.IsChecked;
                    switch (TabSelectedIndex)
                    {
                        case 1:
                            List<ComposeMessageUserModel> _filterParentSearchResultList = new List<ComposeMessageUserModel>(SearcResultList);
                            _filterParentSearchResultList.RemoveAt(0);
                            // Example: rows A and B are enabled and row C is NO_NOTIFICATION, with
                            // A ticked. Tapping B ticks it, the filter ignores C, so CheckAll is
                            // true and the header becomes ticked.
                            CheckAll = _filterParentSearchResultList.Clone().Where(o => !CommonHelper.AreStringsEqual(o.NotificationStatus,"NO_NOTIFICATION")).All(item => item.IsChecked);
                            foreach (var item in ParentCompleteSearchList)
                            {
                                if (CommonHelper.AreStringsEqual(item.Name, TabbedItem.Name)
                                    && !CommonHelper.AreStringsEqual(item.NotificationStatus,"NO_NOTIFICATION"))
                                {
                                    item.IsChecked = TabbedItem.IsChecked;
                                    UpdateStatus(item);
                                }
                            }

                            break;
                        case 2:
                            List<ComposeMessageUserModel> _filterstudentSearchResultList = new List<ComposeMessageUserModel>(SearcResultList);
                            _filterstudentSearchResultList.RemoveAt(0);
                            // Students use the same NO_NOTIFICATION filter for CheckAll, but the
                            // update loop below matches on Name alone.
                            CheckAll = _filterstudentSearchResultList.Clone().Where(o => !CommonHelper.AreStringsEqual(o.NotificationStatus,"NO_NOTIFICATION")).All(item => item.IsChecked);

                            foreach (var item in StudentCompleteSearchList)
                            {
                                if (CommonHelper.AreStringsEqual(item.Name, TabbedItem.Name))
                                {
                                    item.IsChecked = TabbedItem.IsChecked;
                                    UpdateStatus(item);
                                }
                            }
                            break;
                        case 3:
                            List<ComposeMessageUserModel> _filterselectedItem = new List<ComposeMessageUserModel>(SearcResultList);
                            _filterselectedItem.RemoveAt(0);
                            // Staff count every remaining row, with no status filter.
                            CheckAll = _filterselectedItem.All(item => item.IsChecked);
                            foreach (var item in StaffCompleteSearchList)
                            {
                                if (CommonHelper.AreStringsEqual(item.Name, TabbedItem.Name))
                                {
                                    item.IsChecked = TabbedItem.IsChecked;
                                    UpdateStatus(item);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    // Row 0 is the header in this branch; its tick follows the result so it stays
                    // in step with individual taps.
                    SearcResultList[0].IsChecked = CheckAll;
                }
            }

        }
        /// <summary>
        /// Records which tab a selection came from. Tab 1 sets isSendToParent, tab 2 sets
        /// IsSendToStudent, and tab 3 sets neither; TabbedType names the tab. Any other index
        /// leaves the item unchanged.
        /// </summary>
        void UpdateStatus(ComposeMessageUserModel item)
        {
            switch (TabSelectedIndex)
            {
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
                default:
                    break;
            }
        }

        Command _NextCommand;
        /// <summary>
        /// The async method is started without being awaited, and it catches its own exceptions.
        /// </summary>
        public Command NextCommand => _NextCommand ?? (_NextCommand = new Command(() =>
        {
            ExecuteNextCommand();
        }));

        /// <summary>
        /// Gathers checked rows from the full lists, validates the count, and opens the
        /// message-type page.
        /// </summary>
        async Task ExecuteNextCommand()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;


                // Cleared on every attempt. It is set again only when at least one student is
                // checked and a sport was part of the search.
                App.IsSportAndStudentSelected = false;
                List<ComposeMessageUserModel> mess = new List<ComposeMessageUserModel>();
                // The static flags are tried in this order and the first true one wins. With
                // ShowParentAndStudentTab, parents and students are both taken and staff never
                // are. If no flag is true the list stays empty and the warning below appears.
                if (App.ShowParentAndStudentTab)
                {
                    mess.AddRange(ParentCompleteSearchList.Where(o => o.IsChecked).ToList());
                    mess.AddRange(StudentCompleteSearchList.Where(o => o.IsChecked).ToList());
                    if (StudentCompleteSearchList.Any(o => o.IsChecked) && SportID.HasValue)
                    {
                        App.IsSportAndStudentSelected = true;
                    }
                }
                else if (App.ShowParentTab)
                {
                    mess.AddRange(ParentCompleteSearchList.Where(o => o.IsChecked).ToList());
                }
                else if (App.ShowStudentTab)
                {
                    mess.AddRange(StudentCompleteSearchList.Where(o => o.IsChecked).ToList());
                    if (StudentCompleteSearchList.Any(o => o.IsChecked) && SportID.HasValue)
                    {
                        App.IsSportAndStudentSelected = true;
                    }
                }
                else if (App.ShowStaffTab)
                {
                    mess.AddRange(StaffCompleteSearchList.Where(o => o.IsChecked).ToList());
                }

                // Between 1 and 500 recipients are accepted. Zero, or 501 and more, shows a
                // warning and stays on this page.
                if (mess != null && mess.Count == 0)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.Warning, AppResources.PleaseSelectAtLeastOneParticipant, AppResources.Ok);
                    return;
                }


                if (mess != null && mess.Count > 500)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResources.Warning, "Maximum 500 Participants can be selected.", AppResources.Ok);
                    return;
                }

                // The selection and the stored search context are passed positionally, in this
                // order, to the created page model.
                Page toPage = App.ViewFactory.CreatePageWithGrid(AppMode.Coach,
                    ".Coach.ComposeMessageSelectMessageTypePageModel",
                    ".Coach.ComposeMessageSelectMessageTypePage",
                    true,
                    new object[]
                    {
                        mess,
                        SchoolIDs,
                        SportID,
                        TeamID,
                        LevelID,
                        selectedYear,
                        eligibility,
                        positionID,
                        selectedTab
                    });

                await Push(toPage);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "ComposeMessageSearchResultPageModel.ExecuteNextCommand");
            }
        }

        Command _ResetSelectionCommand;
        public Command ResetSelectionCommand => _ResetSelectionCommand ?? (_ResetSelectionCommand = new Command(() =>
        {
            ExecuteResetSelectionCommand();
        }));

        /// <summary>
        /// Restores the static tab flags to the constructor's snapshot, then raises SetTabEvent.
        /// There is no null check, so a handler must be attached before this runs.
        /// </summary>
        async Task ExecuteResetSelectionCommand()
        {
            // Reset back Before open popup
            App.ShowParentTab = ResetShowParentTab;
            App.ShowStaffTab = ResetShowStaffTab;
            App.ShowStudentTab = ResetShowStudentTab;
            SetTabEvent();
        }

        Command _ResetFilterSelectionCommand;
        public Command ResetFilterSelectionCommand => _ResetFilterSelectionCommand ?? (_ResetFilterSelectionCommand = new Command(() =>
        {
            ExecuteResetFilterSelectionCommand();
        }));
        /// <summary>
        /// Reloads the popup checkboxes from the current static flags, discarding ticks that were
        /// not applied.
        /// </summary>
        async Task ExecuteResetFilterSelectionCommand()
        {
            // Reset back Before open popup Filter
            IsParentViewChecked = App.ShowParentTab;
            IsStudentViewChecked = App.ShowStudentTab;
            IsStaffViewChecked = App.ShowStaffTab;
        }

        Command _applyFilterCommand;
        public Command ApplyFilterCommand => _applyFilterCommand ?? (_applyFilterCommand = new Command(() =>
        {
            ExecuteApplyFilterCommand();
        }));
        /// <summary>
        /// Commits the popup choices to the static flags, unticks visible rows of any type now
        /// hidden, and raises SetTabEvent. Rows are matched by ResultType, not TabbedType. Only
        /// rows present in SearcResultList are unticked.
        /// </summary>
        async Task ExecuteApplyFilterCommand()
        {
            try
            {
                App.ShowParentTab = IsParentViewChecked;
                App.ShowStudentTab = IsStudentViewChecked;
                App.ShowStaffTab = IsStaffViewChecked;
                if (!IsParentViewChecked)
                {
                    SearcResultList.Where(o => o.ResultType == Enums.ResultType.Parent).AsParallel().ForAll(item => item.IsChecked = false);
                }
                if (!IsStudentViewChecked)
                {
                    SearcResultList.Where(o => o.ResultType == Enums.ResultType.Student).AsParallel().ForAll(item => item.IsChecked = false);
                }
                if (!IsStaffViewChecked)
                {
                    SearcResultList.Where(o => o.ResultType == Enums.ResultType.Staff).AsParallel().ForAll(item => item.IsChecked = false);
                }
                SetTabEvent();
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "TwoWayComposeMessagePageModel.ExecuteNextCommand");
            }
        }

        Command _openFilterPopUpCommand;
        public Command OpenFilterPopUpCommand => _openFilterPopUpCommand ?? (_openFilterPopUpCommand = new Command(() =>
         {
             ExecuteOpenFilterPopUpCommand();
         }));
        /// <summary>
        /// Loads the popup checkboxes from the current static flags, the same as the reset-filter
        /// command.
        /// </summary>
        async Task ExecuteOpenFilterPopUpCommand()
        {
            try
            {
                // Reset back to orginal data Before open popup Filter
                IsParentViewChecked = App.ShowParentTab;
                IsStudentViewChecked = App.ShowStudentTab;
                IsStaffViewChecked = App.ShowStaffTab;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "TwoWayComposeMessagePageModel.ExecuteNextCommand");
            }
        }
        /// <summary>
        /// Each read of these tap properties creates a new Command.
        /// </summary>
        public ICommand AllTypeTapCommand
        {
            get
            {
                return new Command(AllTypeTap);
            }
        }
        /// <summary>
        /// Ticks the All type and clears the other two type flags, so the three behave like a radio
        /// group.
        /// </summary>
        async void AllTypeTap(object obj)
        {
            IsAllTypeChecked = true;
            IsEligibleLabelTypeChecked = false;
            IsNonEligibleLabelTypeChecked = false;
        }
        public ICommand EligibleTapCommand
        {
            get
            {
                return new Command(EligibleTypeTap);
            }
        }
        /// <summary>
        /// Ticks the Eligible type and clears the other two type flags.
        /// </summary>
        async void EligibleTypeTap(object obj)
        {
            IsAllTypeChecked = false;
            IsEligibleLabelTypeChecked = true;
            IsNonEligibleLabelTypeChecked = false;
        }
        public ICommand NonEligibleTapCommand
        {
            get
            {
                return new Command(NonEligibleTypeTap);
            }
        }
        /// <summary>
        /// Ticks the NonEligible type and clears the other two type flags.
        /// </summary>
        async void NonEligibleTypeTap(object obj)
        {
            IsAllTypeChecked = false;
            IsEligibleLabelTypeChecked = false;
            IsNonEligibleLabelTypeChecked = true;
        }
        /// <summary>
        /// Handler type for SetTabEvent. It takes no arguments, so a subscriber reads the new state
        /// from the App flags.
        /// </summary>
        public delegate void SetTabEventAction();

        /// <summary>
        /// Forwarded unchanged to the next page. The constructor overwrites these defaults with its
        /// arguments, which default to empty strings.
        /// </summary>
        string selectedYear = string.Empty;
        string eligibility = string.Empty;
        string positionID = string.Empty;
        string selectedTab = string.Empty;

    }
}
