/*
 * Backs a compose-message page with two separate ways to choose recipients, switched by
 * SelectedIndex. The employee panel filters staff by school, sport and position, or by name. The
 * roster panel narrows students through a school, sport, level and team cascade. Every filter list
 * holds IDValueCheckBox rows whose IsSelected flags are flipped by tap commands and joined into
 * comma-separated ID strings for the coach API calls. Search results land in paired collections,
 * and taps move items between each pair while the shown list is rebound to one side of it. Sending
 * checks title, body and recipients, posts a notification, then uploads any SelectedAttachments
 * against the returned notification ID before leaving the page.
 */
using RalriVio.LanguageResource;
using LorvaRel.Objects.Enums;
using RalriVio.PageModels.Shared;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.IO;
using LorvaRel.Objects;
using RalriVio.Helpers;
using RalriVio.Models;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using Device = Microsoft.Maui.Controls.Device;
using Acr.UserDialogs;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;

namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// Every field the view sees is a property whose setter calls onPropChange, so the view
    /// refreshes whenever a whole collection or value is reassigned through the setter. Add and
    /// Remove on an ObservableCollection notify through the collection itself, which is why item
    /// moves between lists work without going back through a setter.
    /// </summary>
    public class ComposeMessagePageModel : BasePageModel
    {
        CameraHelper cam;
        #region Constructor
        /// <summary>
        /// The collections are created before SwapRecUserUIButton reads RecipientsList.Count and
        /// before the fetches that fill them. Moving those calls above the allocations would leave
        /// them reading null collections.
        /// </summary>
        public ComposeMessagePageModel() : base(false)
        {
            IsNotRootPage = true;
            ShowLogo = true;
            ShowTitle = false;
            // A failure in any step below is caught and logged, not rethrown, so the page is still
            // created. Any property the failed step had not reached keeps its default, which for
            // the collections is null.
            try
            {
                // The employee filter lists get 240 on phones and 200 on tablets, while the user
                // and athlete lists grow from 240 to 320 on tablets.
                ListViewHeight = 240;
                UserAndAthleteListViewHeight = 240;
                if (App.IsTablet)
                {
                    UserAndAthleteListViewHeight = 320;
                    ListViewHeight = 200;
                }
                // When App.DefaultDateFormatFlag is set, the starting year comes from the
                // school-year helper. Otherwise it is the calendar year. In both cases the label
                // reads "Y - Y+1" for starting year Y, and CurrentSchoolYear keeps Y for the
                // student search.
                int year = DateTime.Now.Year;
                if (App.DefaultDateFormatFlag)
                {
                    year = Helpers.SchoolYear.GetSchoolYear();
                    SchoolYear = AppResources.SchoolYearWithColon + year.ToString() + " - " + (year + 1).ToString();
                }
                else
                {
                    SchoolYear = AppResources.SchoolYearWithColon + DateTime.Now.Year.ToString() + " - " + (year + 1).ToString();
                }
                CurrentSchoolYear = year;
                // Two radio entries are built, with ids 0 and 1. Those ids are the values that
                // SelectedIndex acts on.
                RadBtnList = new List<Controls.RadioModel>
                {
                    new Controls.RadioModel {Id=0, Title = AppResources.Employees, IsChecked=true},
                    new Controls.RadioModel {Id=1, Title = AppResources.RosterPlayersAndParents, IsChecked=false }
                };
                // -2 matches neither case in the SelectedIndex setter, so neither panel is opened
                // and neither section colour is changed here. The two lines after it then set both
                // stacks hidden explicitly.
                SelectedIndex = -2;
                IsEmployeeStackVisible = false;
                IsRosterStackVisible = false;

                // Across this class "arrow_down.png" marks an expanded section and
                // "arrow_right.png" a collapsed one. The toggle commands keep each image in step
                // with its matching Visible flag.
                Em_School_ArrowImg = "arrow_right.png";
                Em_Sport_ArrowImg = "arrow_right.png";
                Em_Pos_ArrowImg = "arrow_right.png";
                Em_Recipients_ArrowImg = "arrow_down.png";
                Em_Name_ArrowImg = "arrow_right.png";

                Em_School_Visible = false;
                Em_Sport_Visible = false;
                Em_Pos_Visible = false;
                Em_Recipients_Visible = false;
                Em_Name_Visible = false;

                // In the roster panel only the school section starts expanded, because the sport,
                // level and team lists stay empty until schools are chosen.
                Ros_School_ArrowImg = "arrow_down.png";
                Ros_Sport_ArrowImg = "arrow_right.png";
                Ros_Level_ArrowImg = "arrow_right.png";
                Ros_Team_ArrowImg = "arrow_right.png";
                Ros_Recipients_ArrowImg = "arrow_down.png";

                Ros_School_Visible = true;
                Ros_Sport_Visible = false;
                Ros_Level_Visible = false;
                Ros_Team_Visible = false;
                Ros_Recipients_Visible = false;

                // These start empty so that counts and foreach loops in the tap commands work
                // before any fetch has finished.
                School_LVItemsource = new ObservableCollection<Models.IDValueCheckBox>();
                Sport_LVItemsource = new ObservableCollection<Models.IDValueCheckBox>();
                Pos_LVItemsource = new ObservableCollection<Models.IDValueCheckBox>();
                RecipientsList = new ObservableCollection<MessageUser>();
                UsersList = new ObservableCollection<MessageUser>();
                Recs_Users_LVItemsource = new ObservableCollection<MessageUser>();

                // Both setters read value.Length, so assigning string.Empty here keeps the length
                // checks from running on a null value.
                MessageTitle = string.Empty;
                MessageBody = string.Empty;
                SelectUserHeaderStackVisible = false;

                SchoolLVItemCount = string.Empty;
                SportLVItemCount = string.Empty;
                PosLVItemCount = string.Empty;
                RecipientsTColor = AppColors.BLACK_COLOR;
                RecipientsBtnColor = AppColors.PICKER_ENABLE_COLOR;
                UsersTColor = AppColors.BLACK_COLOR;
                UsersBtnColor = AppColors.PICKER_ENABLE_COLOR;

                RecUserLVItemCount = string.Empty;
                // Tab 0 is the recipients view. This call binds Recs_Users_LVItemsource to the
                // empty RecipientsList, so the height event inside it is not raised, because that
                // branch needs more than one item.
                selectedUserRecTab = 0;
                SwapRecUserUIButton(selectedUserRecTab);

                // Both fetches are started without being awaited. The constructor returns while
                // the requests run, and the lists appear later through their property setters.
                getMySchools();
                GetPositions();
                #region Roster Players And Parents panel

                // The roster filter collections start empty. getMySchools replaces
                // SchoolRoster_LVItemsource when its request returns.
                SchoolRoster_LVItemsource = new ObservableCollection<IDValueCheckBox>();
                SportRoster_LVItemsource = new ObservableCollection<IDValueCheckBox>();
                LevelRoster_LVItemsource = new ObservableCollection<IDValueCheckBox>();
                TeamRoster_LVItemsource = new ObservableCollection<IDValueCheckBox>();

                SchoolRosterLVItemCount = string.Empty;
                SportRosterLVItemCount = string.Empty;
                LevelRosterLVItemCount = string.Empty;
                TeamRosterLVItemCount = string.Empty;

                // Both checkboxes start checked, so a roster message goes to students and parents
                // unless the user clears one.
                IsStudentSelected = true;
                IsParentSelected = true;

                SelectedStudentsTColor = AppColors.BLACK_COLOR;
                SelectedStudentsBtnColor = AppColors.PICKER_ENABLE_COLOR;
                StudentListTColor = AppColors.BLACK_COLOR;
                StudentListBtnColor = AppColors.PICKER_ENABLE_COLOR;
                StudentLVItemCount = string.Empty;
                // The student tab index starts at 1, but Student_LVItemsource stays its own empty
                // collection until StudentsBtnCommand runs. That first happens after a student
                // search.
                selectedStudentTab = 1;

                StudentList = new ObservableCollection<StudentMini>();
                SelectedStudentList = new ObservableCollection<StudentMini>();
                Student_LVItemsource = new ObservableCollection<StudentMini>();

                SelectStudentHeaderStackVisible = false;
                Em_SectionColor = AppColors.PICKER_ENABLE_COLOR;
                Ros_SectionColor = AppColors.PICKER_ENABLE_COLOR;

                // The sport picker's heading depends on the app mode: athletics mode shows the
                // sports wording and any other mode shows the activities wording.
                SportPickerTitle = App.CoachAppMode == ModeType.Athletics
                    ? AppResources.SelectSports
                    : AppResources.SelectActivities;

                // Both panels share one attachment collection, so files chosen in either send path
                // are uploaded with whichever message is sent.
                SelectedAttachments = new ObservableCollection<Models.Attachments>();

                #endregion
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "ComposeMessagePageModel");
            }
        }
        #endregion
        /// <summary>
        /// Section background colours are changed only by the SelectedIndex setter, which gives the
        /// active panel VIEW_BG_COLOR and the other PICKER_ENABLE_COLOR.
        /// </summary>
        public Color Em_SectionColor
        {
            get => _Em_SectionColor;
            set
            {
                _Em_SectionColor = value;
                onPropChange("Em_SectionColor");
            }
        }
        Color _Em_SectionColor;
        public Color Ros_SectionColor
        {
            get => _Ros_SectionColor;
            set
            {
                _Ros_SectionColor = value;
                onPropChange("Ros_SectionColor");
            }
        }
        Color _Ros_SectionColor;
        public double UserAndAthleteListViewHeight { get; set; }
        public int CurrentSchoolYear { get; set; }
        public string SchoolYear { get; set; }
        public List<Controls.RadioModel> RadBtnList
        {
            get => this._RadBtnList;
            set
            {
                this._RadBtnList = value;
                onPropChange("RadBtnList");
            }
        }
        List<Controls.RadioModel> _RadBtnList;
        /// <summary>
        /// Besides storing the value, the setter switches the panels. 0 shows the employee stack, 1
        /// shows the roster stack, and each colours its own section. Any other value only stores
        /// the index and leaves visibility as it was.
        /// </summary>
        public int SelectedIndex
        {
            get => this._SelectedIndex;
            set
            {
                this._SelectedIndex = value;
                onPropChange("SelectedIndex");
                switch (value)
                {
                    case 0:
                        this.IsEmployeeStackVisible = true;
                        this.IsRosterStackVisible = false;
                        Em_SectionColor = AppColors.VIEW_BG_COLOR;
                        Ros_SectionColor = AppColors.PICKER_ENABLE_COLOR;
                        break;
                    case 1:
                        this.IsEmployeeStackVisible = false;
                        this.IsRosterStackVisible = true;
                        Ros_SectionColor = AppColors.VIEW_BG_COLOR;
                        Em_SectionColor = AppColors.PICKER_ENABLE_COLOR;
                        break;
                }
            }
        }
        int _SelectedIndex;
        public bool IsEmployeeStackVisible
        {
            get => this._IsEmployeeStackVisible;
            set
            {
                this._IsEmployeeStackVisible = value;
                onPropChange("IsEmployeeStackVisible");
            }
        }
        bool _IsEmployeeStackVisible;
        public bool IsRosterStackVisible
        {
            get => this._IsRosterStackVisible;
            set
            {
                this._IsRosterStackVisible = value;
                onPropChange("IsRosterStackVisible");
            }
        }
        bool _IsRosterStackVisible;
        public string SportPickerTitle
        {
            get => this._sportPickerTitle;
            set
            {
                this._sportPickerTitle = value;
                onPropChange("SportPickerTitle");
            }
        }
        string _sportPickerTitle;
        #region Employee parms
        public string Em_School_ArrowImg
        {
            get => this._Em_School_ArrowImg;
            set
            {
                this._Em_School_ArrowImg = value;
                onPropChange("Em_School_ArrowImg");
            }
        }
        string _Em_School_ArrowImg;
        public bool Em_School_Visible
        {
            get => this._Em_School_Visible;
            set
            {
                this._Em_School_Visible = value;
                onPropChange("Em_School_Visible");
            }
        }
        bool _Em_School_Visible;

        public string Em_Sport_ArrowImg
        {
            get => this._Em_Sport_ArrowImg;
            set
            {
                this._Em_Sport_ArrowImg = value;
                onPropChange("Em_Sport_ArrowImg");
            }
        }
        string _Em_Sport_ArrowImg;
        public bool Em_Sport_Visible
        {
            get => this._Em_Sport_Visible;
            set
            {
                this._Em_Sport_Visible = value;
                onPropChange("Em_Sport_Visible");
            }
        }
        bool _Em_Sport_Visible;
        public string Em_Pos_ArrowImg
        {
            get => this._Em_Pos_ArrowImg;
            set
            {
                this._Em_Pos_ArrowImg = value;
                onPropChange("Em_Pos_ArrowImg");
            }
        }
        string _Em_Pos_ArrowImg;
        public bool Em_Pos_Visible
        {
            get => this._Em_Pos_Visible;
            set
            {
                this._Em_Pos_Visible = value;
                onPropChange("Em_Pos_Visible");
            }
        }
        bool _Em_Pos_Visible;
        public string Em_Name_ArrowImg
        {
            get => this._Em_Name_ArrowImg;
            set
            {
                this._Em_Name_ArrowImg = value;
                onPropChange("Em_Name_ArrowImg");
            }
        }
        string _Em_Name_ArrowImg;
        public bool Em_Name_Visible
        {
            get => this._Em_Name_Visible;
            set
            {
                this._Em_Name_Visible = value;
                onPropChange("Em_Name_Visible");
            }
        }
        bool _Em_Name_Visible;
        public string Em_Recipients_ArrowImg
        {
            get => this._Em_Recipients_ArrowImg;
            set
            {
                this._Em_Recipients_ArrowImg = value;
                onPropChange("Em_Recipients_ArrowImg");
            }
        }
        string _Em_Recipients_ArrowImg;
        public bool Em_Recipients_Visible
        {
            get => this._Em_Recipients_Visible;
            set
            {
                this._Em_Recipients_Visible = value;
                onPropChange("Em_Recipients_Visible");
            }
        }
        bool _Em_Recipients_Visible;
        #endregion
        /// <summary>
        /// The name search and the school, sport and position filters work as alternatives. Opening
        /// any filter section calls this to collapse the name search.
        /// </summary>
        private void hideNameSearch()
        {
            if (this.Em_Name_Visible)
            {
                this.Em_Name_Visible = false;
                this.Em_Name_ArrowImg = "arrow_right.png";
            }
        }
        #region Employee Commands
        /// <summary>
        /// Raised with true or false as sections open or close, so the view can resize its
        /// container. The commands invoke it directly, with no null check.
        /// </summary>
        public event EventAction AddOrRemoveHeight;
        public delegate void EventAction(bool AddHeight);
        /// <summary>
        /// One command drives the expand and collapse of every employee section. The command
        /// parameter picks the section after conversion to an integer.
        /// </summary>
        public Command Em_ShowHideCommand
        {
            get => _Em_ShowHideCommand ?? (_Em_ShowHideCommand =
                new Command(async (e) =>
                {
                    // The parameter maps 0 to schools, 1 to sports, 2 to positions, 3 to the
                    // recipients list and 4 to the name search. Any other value does nothing.
                    switch (CommonHelper.ConvertToInteger(e))
                    {
                        case 0:
                            this.Em_School_Visible = !this.Em_School_Visible;
                            this.Em_School_ArrowImg = this.Em_School_Visible ? "arrow_down.png" : "arrow_right.png";
                            hideNameSearch();
                            AddOrRemoveHeight.Invoke(this.Em_School_Visible);
                            break;
                        case 1:
                            // The sport section opens only after a school tap has fetched sports.
                            // An empty list shows a no-data alert and leaves the section and its
                            // arrow unchanged.
                            if (this.Sport_LVItemsource.Count == 0)
                            {
                                await AlertAsync(AppResources.NoDataFound);
                                return;
                            }
                            this.Em_Sport_Visible = !this.Em_Sport_Visible;
                            this.Em_Sport_ArrowImg = this.Em_Sport_Visible ? "arrow_down.png" : "arrow_right.png";
                            hideNameSearch();
                            AddOrRemoveHeight.Invoke(this.Em_Sport_Visible);
                            break;
                        case 2:
                            
                            this.Em_Pos_Visible = !this.Em_Pos_Visible;
                            this.Em_Pos_ArrowImg = this.Em_Pos_Visible ? "arrow_down.png" : "arrow_right.png";
                            hideNameSearch();
                            AddOrRemoveHeight.Invoke(this.Em_Pos_Visible);
                            break;
                        case 3:
                            Em_Recipients_Visible = !Em_Recipients_Visible;
                            Em_Recipients_ArrowImg = this.Em_Recipients_Visible ? "arrow_down.png" : "arrow_right.png";
                            AddOrRemoveHeight.Invoke(Em_Recipients_Visible);
                            break;
                        case 4:
                            // Opening or closing the name search also collapses all three filter
                            // sections. This is the other half of the exclusivity kept by
                            // hideNameSearch, and SearchUsers later checks Em_Name_Visible to
                            // choose between name and filter search.
                            this.Em_Name_Visible = !this.Em_Name_Visible;
                            this.Em_Name_ArrowImg = this.Em_Name_Visible ? "arrow_down.png" : "arrow_right.png";
                            if (this.Em_School_Visible)
                            {
                                this.Em_School_Visible = false;
                                this.Em_School_ArrowImg = "arrow_right.png";
                            }
                            if (this.Em_Sport_Visible)
                            {
                                this.Em_Sport_Visible = false;
                                this.Em_Sport_ArrowImg = "arrow_right.png";
                            }
                            if (this.Em_Pos_Visible)
                            {
                                this.Em_Pos_Visible = false;
                                this.Em_Pos_ArrowImg = "arrow_right.png";
                            }
                            AddOrRemoveHeight.Invoke(this.Em_Name_Visible);
                            break;
                    }
                }));
        }
        Command _Em_ShowHideCommand;
        #endregion
        #region Employee UI Bind

        /// <summary>
        /// Bound to the name search box. SearchUsers rejects a null or empty name only when the
        /// name search section is expanded.
        /// </summary>
        public string EmployeeName
        {
            get => this._employeeName;
            set
            {
                this._employeeName = value;
                onPropChange("EmployeeName");
            }
        }
        string _employeeName;
        public string SchoolLVItemCount
        {
            get => this._SchoolLVItemCount;
            set
            {
                this._SchoolLVItemCount = value;
                onPropChange("SchoolLVItemCount");
            }
        }
        string _SchoolLVItemCount;
        public ObservableCollection<IDValueCheckBox> School_LVItemsource
        {
            get => this._School_LVItemsource;
            set
            {
                this._School_LVItemsource = value;
                onPropChange("School_LVItemsource");
            }
        }
        ObservableCollection<IDValueCheckBox> _School_LVItemsource;
        public IDValueCheckBox SelectedSchoolRow
        {
            get => this._SelectedSchoolRow;
            set
            {
                this._SelectedSchoolRow = value;
                onPropChange("SelectedSchoolRow");
            }
        }
        IDValueCheckBox _SelectedSchoolRow;
        /// <summary>
        /// Toggles a school row's IsSelected and rewrites the count label. The row object comes in
        /// as the command parameter.
        /// </summary>
        public Command SchoolLVTapCommand
        {
            get => this._SchoolLVTapCommand ?? (this._SchoolLVTapCommand = new Command((e) =>
            {
                if (e != null)
                {
                    var row = (IDValueCheckBox)e;
                    // The bound selected row is cleared so the list does not keep the tapped row
                    // highlighted. The checked state lives only in IsSelected.
                    this.SelectedSchoolRow = null;
                    row.IsSelected = !row.IsSelected;
                    // The label uses the plural resource only above one, so 0 and 1 both take the
                    // singular text. For example, 2 gives "2" followed by SchoolsSelected.
                    int Count = CountSelectedSchool_Employee();
                    if (Count > 1)
                    {
                        this.SchoolLVItemCount = Count + AppResources.SchoolsSelected;
                    }
                    else
                        this.SchoolLVItemCount = Count + AppResources.SchoolSelected;
                    // Each tap that leaves at least one school checked starts a new, unawaited
                    // sport fetch. Unchecking the last school leaves the sport list as it was.
                    if (Count > 0)
                    {
                        getSportList_MS_EmployeeStack();
                    }
                }
            }));
        }
        Command _SchoolLVTapCommand;
        /// <summary>
        /// ** This method is to get all schools that the user has permission to access 
        /// </summary>
        /// <returns></returns>
        async Task getMySchools()
        {
            try
            {
                // Without a connection the method returns before any request, so both school lists
                // stay empty.
                bool IsConnected = await IsInternetAvailableAsync();
                if (!IsConnected)
                    return ;
                var list = await CoachApiCall.UserApiCallCoach.Get().GetMySchools();
                if (null != list)
                {
                    this.School_LVItemsource = list;
                    if (School_LVItemsource.Count > 1)
                        this.SchoolLVItemCount = School_LVItemsource.Count + AppResources.SchoolsCount;
                    else
                        this.SchoolLVItemCount = School_LVItemsource.Count + AppResources.SchoolCount;
                    this.SchoolLVItemCount = AppResources.ZeroSchoolSelected;
                    // The roster panel gets new IDValueCheckBox objects that copy only ID and
                    // Value. Because of that, checking a school in one panel never checks it in
                    // the other.
                    ObservableCollection<IDValueCheckBox> SchoolList = new ObservableCollection<IDValueCheckBox>();
                    foreach (IDValueCheckBox item in list)
                    {
                        SchoolList.Add(new IDValueCheckBox { ID = item.ID, Value = item.Value });
                    }
                    this.SchoolRoster_LVItemsource = SchoolList;

                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "ComposeMessageViewModel.getMySchools");
            }
        }
        /// <summary>
        /// Counts employee-panel schools whose IsSelected is true. SearchUsers also uses it to
        /// require at least one school before a filter search.
        /// </summary>
        int CountSelectedSchool_Employee()
        {
            int cnt = 0;
            foreach (var item in this.School_LVItemsource)
            {
                if (item.IsSelected == true)
                    cnt++;
            }
            return cnt;
        }
        public string SportLVItemCount
        {
            get => this._SportLVItemCount;
            set
            {
                this._SportLVItemCount = value;
                onPropChange("SportLVItemCount");
            }
        }
        string _SportLVItemCount;
        /// <summary>
        /// This list is replaced as a whole each time a school tap fetches sports. Rows checked in
        /// the previous list do not carry over unless the server returns them already selected.
        /// </summary>
        public ObservableCollection<IDValueCheckBox> Sport_LVItemsource
        {
            get => this._Sport_LVItemsource;
            set
            {
                this._Sport_LVItemsource = value;
                onPropChange("Sport_LVItemsource");
            }
        }
        ObservableCollection<IDValueCheckBox> _Sport_LVItemsource;
        public IDValueCheckBox SelectedSportRow
        {
            get => this._SelectedSportRow;
            set
            {
                this._SelectedSportRow = value;
                onPropChange("SelectedSportRow");
            }
        }
        IDValueCheckBox _SelectedSportRow;
        /// <summary>
        /// Works like the school tap but only updates the label. The sport selection is read later,
        /// when SearchUsers builds its filter.
        /// </summary>
        public Command SportLVTapCommand
        {
            get => this._SportLVTapCommand ?? (this._SportLVTapCommand = new Command((e) =>
            {
                if (e != null)
                {
                    var row = (IDValueCheckBox)e;
                    this.SelectedSportRow = null;
                    row.IsSelected = !row.IsSelected;
                    int Count = CountSelectedSport_Employee();
                    if (Count > 1)
                    {
                        this.SportLVItemCount = Count + AppResources.SportsSelected;
                    }
                    else
                        this.SportLVItemCount = Count + AppResources.SportSelected;
                }
            }));
        }
        Command _SportLVTapCommand;
        int CountSelectedSport_Employee()
        {
            int cnt = 0;
            foreach (var item in this.Sport_LVItemsource)
            {
                if (item.IsSelected == true)
                    cnt++;
            }
            return cnt;
        }
        /// <summary>
        /// Rebuilds the employee sport list from all currently checked schools.
        /// </summary>
        async Task getSportList_MS_EmployeeStack()
        {
            try
            {
                bool IsConnected = await IsInternetAvailableAsync();
                if (!IsConnected)
                    return;
                // Every checked ID is followed by a comma. Schools 3 and 7 give "3,7,", and no
                // checked schools give an empty string.
                string SchoolIds = string.Empty;
                foreach (var item in this.School_LVItemsource)
                {
                    if (item.IsSelected == true)
                        SchoolIds += item.ID.ToString() + ",";
                }
                // The loading indicator is hidden right after the call and again in the catch
                // block, so it never stays up after a failure.
                ShowLoading();
                var list = await CoachApiCall.UserApiCallCoach.Get().GetSportsOfSchools(SchoolIds, 0);
                HideLoading();
                if (null != list)
                {
                    // After the new list is assigned, the count label is worked out from that
                    // list's own IsSelected values.
                    this.Sport_LVItemsource = list;
                    int Count = CountSelectedSport_Employee();
                    if (Count > 1)
                    {
                        this.SportLVItemCount = Count + AppResources.SportsSelected;
                    }
                    else
                        this.SportLVItemCount = Count + AppResources.SportSelected;
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "ComposeMessageViewModel.getSportList_MS_EmployeeStack");
            }
        }
        public string PosLVItemCount
        {
            get => this._PosLVItemCount;
            set
            {
                this._PosLVItemCount = value;
                onPropChange("PosLVItemCount");
            }
        }
        string _PosLVItemCount;
        public ObservableCollection<IDValueCheckBox> Pos_LVItemsource
        {
            get => this._Pos_LVItemsource;
            set
            {
                this._Pos_LVItemsource = value;
                onPropChange("Pos_LVItemsource");
            }
        }
        ObservableCollection<IDValueCheckBox> _Pos_LVItemsource;
        public IDValueCheckBox SelectedPosRow
        {
            get => this._SelectedPosRow;
            set
            {
                this._SelectedPosRow = value;
                onPropChange("SelectedPosRow");
            }
        }
        IDValueCheckBox _SelectedPosRow;
        /// <summary>
        /// Toggles a position row. Positions are loaded once at construction and do not depend on
        /// the school choice.
        /// </summary>
        public Command PosLVTapCommand
        {
            get => this._PosLVTapCommand ?? (this._PosLVTapCommand = new Command((e) =>
            {
                if (e != null)
                {
                    var row = (IDValueCheckBox)e;
                    this.SelectedPosRow = null;
                    row.IsSelected = !row.IsSelected;
                    int Count = CountSelectedPos_Employee();
                    if (Count > 1)
                    {
                        this.PosLVItemCount = Count + AppResources.PositionsSelected;
                    }
                    else
                        this.PosLVItemCount = Count + AppResources.PositionSelected;
                }
            }));
        }
        Command _PosLVTapCommand;
        int CountSelectedPos_Employee()
        {
            int cnt = 0;
            foreach (var item in this.Pos_LVItemsource)
            {
                if (item.IsSelected == true)
                    cnt++;
            }
            return cnt;
        }
        /// <summary>
        /// Loads the position filter once and sets its count label from any rows that arrive
        /// already selected.
        /// </summary>
        async Task GetPositions()
        {
            try
            {
                bool IsConnected = await IsInternetAvailableAsync();
                if (!IsConnected)
                    return;
                var list = await CoachApiCall.UserApiCallCoach.Get().GetPositions();
                if (null != list)
                {
                    this.Pos_LVItemsource = list;
                    int Count = CountSelectedPos_Employee();
                    if (Count > 1)
                    {
                        this.PosLVItemCount = Count + AppResources.PositionsSelected;
                    }
                    else
                        this.PosLVItemCount = Count + AppResources.PositionSelected;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "ComposeMessageViewModel.GetPositions");
            }
        }

        /// <summary>
        /// Titles longer than 150 characters raise an alert and are cut short before storing, so
        /// the bound text never keeps the overlong value.
        /// </summary>
        public string MessageTitle
        {
            get { return _MessageTitle; }
            set
            {
                if (value.Length > 150)
                {
                    this.SimpleAlert(AppResources.MaximumLengthAllowedForMessageTitle);
                    _MessageTitle = value.Substring(0, 149);
                }
                else
                    _MessageTitle = value;
                onPropChange("MessageTitle");
            }

        }
        string _MessageTitle;
        /// <summary>
        /// Works the same way as the title with a 5000-character limit. It backs only the employee
        /// send path, while the roster path has its own pair of properties.
        /// </summary>
        public string MessageBody
        {
            get { return _MessageBody; }
            set
            {
                if (value.Length > 5000)
                {
                    this.SimpleAlert(AppResources.MaximumLengthAllowedForMessageBody);
                    _MessageBody = value.Substring(0, 4999);
                }
                else
                    _MessageBody = value;
                onPropChange("MessageBody");
            }
        }
        string _MessageBody;

        /// <summary>
        /// The command checks for an empty recipient list first. SendMessage repeats that check
        /// after the title and body checks, so the alert the user sees depends on which check runs
        /// first.
        /// </summary>
        public Command SendCommand
        {
            get
            {
                return _SendCommand ?? (_SendCommand = new Command(async () =>
                {
                    if (RecipientsList.Count == 0)
                    {
                        this.SimpleAlert(AppResources.RecipientListCannotBeEmpty);
                        return;
                    }
                    await SendMessage();
                }));
            }
        }

        Command _SendCommand;
        async Task SendMessage()
        {
            // Without a connection the method returns without any alert. The connectivity helper
            // may report on its own.
            var IsConnected = await IsInternetAvailableAsync();
            if (!IsConnected)
                return;
            // Title and body are trimmed before the emptiness check, so text made only of
            // whitespace counts as missing. The title is checked first, and the first failure
            // stops the method.
            if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToTrimString(this.MessageTitle), string.Empty))
            {
                this.SimpleAlert(AppResources.TitleIsRequired);
                return;
            }
            else if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToTrimString(this.MessageBody), string.Empty))
            {
                this.SimpleAlert(AppResources.MessageIsRequired);
                return;
            }
            if (this.RecipientsList.Count == 0)
            {
                this.SimpleAlert(AppResources.PleaseSelectAtLeast1Recipient);
                return;
            }
            try
            {
                ShowLoading();
                // An employee message is sent with category General and send type MobileToOthers.
                // The title and body are trimmed, and the record ID is the empty Guid.
                var ntn = new LorvaRel.Objects.PartnerAPI.Notification { recordID = System.Guid.Empty, typeID = (int)MessageCategory.General, sendType = (int)MessageSendType.MobileToOthers, title = CommonHelper.ConvertToTrimString(this.MessageTitle), details = CommonHelper.ConvertToTrimString(this.MessageBody) };

                // Each recipient adds two entries, its user Guid and its email. With three
                // recipients this loop adds six IDs.
                foreach (var item in RecipientsList)
                {
                    ntn.recipients.Add(new LorvaRel.Objects.PartnerAPI.RecipientID { id = CommonHelper.ConvertToString(item.UserGuid) });
                    ntn.recipients.Add(new LorvaRel.Objects.PartnerAPI.RecipientID { id = CommonHelper.ConvertToString(item.Email) });
                }
                // The sender's own Guid is appended last, so with three recipients the request
                // carries seven IDs.
                ntn.recipients.Add(new LorvaRel.Objects.PartnerAPI.RecipientID { id = CommonHelper.ConvertToString((object)App.CurrentUser.UserGuid) });
                var result = await CoachApiCall.CoachEndpoints.NotificationApiCallCoach.Get().SendNewMessage(ntn);

                if (result != null)
                {
                    // A null result or the literal text "error" counts as failure. Any other
                    // result is taken as success and also serves as the new notification's ID.
                    if (!CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(result), "error"))
                    {
                        if (SelectedAttachments.Count > 0)
                        {

                            // The result is turned into an integer ID for the upload URL. The
                            // server has already accepted the message at this point, so a failed
                            // upload shows an error and leaves the page open even though the
                            // message exists.
                            int NotificationId = CommonHelper.ConvertToInteger(CommonHelper.ConvertToString(result));
                            bool res = await UploadAttachments(NotificationId, this.SelectedAttachments);
                            if (res)
                            {
                                HideLoading();
                                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.MessageSent, null, null);
                                // The page is popped only after the user dismisses the sent alert,
                                // because the alert is awaited.
                                await Navigation.PopAsync();
                            }
                            else
                            {
                                HideLoading();
                                this.SimpleAlert(AppResources.ErrorWhileTryingToUploadAttachments);
                            }
                        }
                        else
                        {
                            HideLoading();
                            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.MessageSent, null, null);
                            await Navigation.PopAsync();
                        }
                    }
                    else
                    {
                        HideLoading();
                        this.SimpleAlert(AppResources.ErrorWhileTryingToSendMessage);
                    }
                }
                else
                {
                    HideLoading();
                    this.SimpleAlert(AppResources.ErrorWhileTryingToSendMessage);
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "ComposeMessageViewModel.SendCommand");
                this.SimpleAlert(AppResources.ErrorWhileTryingToSendMessage);
            }
        }
        #endregion
        #region Recipients And User
        /// <summary>
        /// Set to true by SearchUsers so the header holding the two tab buttons appears once a
        /// search has run.
        /// </summary>
        public bool SelectUserHeaderStackVisible
        {
            get { return _selectUserHeaderStackVisible; }
            set
            {
                _selectUserHeaderStackVisible = value;
                onPropChange("SelectUserHeaderStackVisible");
            }
        }
        bool _selectUserHeaderStackVisible;

        /// <summary>
        /// Holds the users who will receive the message. SearchUsers replaces it with each result
        /// set, and taps on the users tab add to it.
        /// </summary>
        public ObservableCollection<MessageUser> RecipientsList
        {
            get => this._RecipientsList;
            set
            {
                this._RecipientsList = value;
                onPropChange("RecipientsList");
            }
        }
        ObservableCollection<MessageUser> _RecipientsList;
        public Color RecipientsTColor
        {
            get => this._RecipientsTColor;
            set
            {
                this._RecipientsTColor = value;
                onPropChange("RecipientsTColor");
            }
        }
        Color _RecipientsTColor;
        public Color RecipientsBtnColor
        {
            get => this._RecipientsBtnColor;
            set
            {
                this._RecipientsBtnColor = value;
                onPropChange("RecipientsBtnColor");
            }
        }
        Color _RecipientsBtnColor;

        /// <summary>
        /// Switches to tab 0, the chosen recipients.
        /// </summary>
        public Command RecipientsBtnCommand => _RecipientsBtnCommand ?? (_RecipientsBtnCommand = new Command(() =>
        {
            selectedUserRecTab = 0;
            SwapRecUserUIButton(selectedUserRecTab);
        }));
        Command _RecipientsBtnCommand;
        public ObservableCollection<MessageUser> UsersList
        {
            get => this._UsersList;
            set
            {
                this._UsersList = value;
                onPropChange("UsersList");
            }
        }
        ObservableCollection<MessageUser> _UsersList;
        public Color UsersTColor
        {
            get => this._UsersTColor;
            set
            {
                this._UsersTColor = value;
                onPropChange("UsersTColor");
            }
        }
        Color _UsersTColor;
        public Color UsersBtnColor
        {
            get => this._UsersBtnColor;
            set
            {
                this._UsersBtnColor = value;
                onPropChange("UsersBtnColor");
            }
        }
        Color _UsersBtnColor;

        /// <summary>
        /// Switches to tab 1, the users who were found but removed from the recipients.
        /// </summary>
        public Command UsersBtnCommand => _UsersBtnCommand ?? (_UsersBtnCommand = new Command(() =>
        {
            selectedUserRecTab = 1;
            SwapRecUserUIButton(selectedUserRecTab);
        }));
        Command _UsersBtnCommand;
        /// <summary>
        /// 0 means the recipients tab and 1 the users tab. RecUserTapCommand reads it to decide
        /// which way a tapped user moves.
        /// </summary>
        int selectedUserRecTab;

        /// <summary>
        /// Highlights the chosen tab and binds Recs_Users_LVItemsource to the same collection
        /// instance as RecipientsList or UsersList. Because it is the same instance, a Remove on
        /// the shown list also removes from the backing list.
        /// </summary>
        void SwapRecUserUIButton(int selectedUserRecTab)
        {
            switch (selectedUserRecTab)
            {
                case 0:
                    RecipientsTColor = AppColors.PICKER_ENABLE_COLOR;
                    RecipientsBtnColor = AppColors.DARK_GREY_COLOR;
                    UsersTColor = AppColors.BLACK_COLOR;
                    UsersBtnColor = AppColors.PICKER_ENABLE_COLOR;
                    RecUserActionIconName = "message_checked.png";
                    this.Recs_Users_LVItemsource = this.RecipientsList;
                    // On the recipients tab the height event is raised only when more than one
                    // recipient is shown. Zero and one both take the UsersSelected text.
                    if (this.Recs_Users_LVItemsource.Count > 1)
                    {
                        this.RecUserLVItemCount = this.Recs_Users_LVItemsource.Count + AppResources.UsersSelected;
                        AddOrRemoveHeight.Invoke(true);
                    }
                    else
                        this.RecUserLVItemCount = this.Recs_Users_LVItemsource.Count + AppResources.UsersSelected;
                    break;
                case 1:
                    RecipientsTColor = AppColors.BLACK_COLOR;
                    RecipientsBtnColor = AppColors.PICKER_ENABLE_COLOR;
                    UsersTColor = AppColors.PICKER_ENABLE_COLOR;
                    UsersBtnColor = AppColors.DARK_GREY_COLOR;
                    RecUserActionIconName = "message_unchecked.png";
                    this.Recs_Users_LVItemsource = this.UsersList;
                    // The users tab picks UsersFound or UserFound by count, so for example 1 gives
                    // "1" followed by UserFound.
                    if (this.Recs_Users_LVItemsource.Count > 1)
                    {
                        this.RecUserLVItemCount = this.Recs_Users_LVItemsource.Count + AppResources.UsersFound;
                    }
                    else
                        this.RecUserLVItemCount = this.Recs_Users_LVItemsource.Count + AppResources.UserFound;
                    break;
            }
        }

        public double ListViewHeight
        {
            get => this._ListViewHeight;
            set
            {
                this._ListViewHeight = value;
                onPropChange("ListViewHeight");
            }
        }
        double _ListViewHeight;
        public string RecUserActionIconName
        {
            get => this._RecUserActionIconName;
            set
            {
                this._RecUserActionIconName = value;
                onPropChange("RecUserActionIconName");
            }
        }
        string _RecUserActionIconName;
        /// <summary>
        /// Runs the search, and on success jumps to the recipients tab. SwapRecUserUIButton then
        /// rewrites RecUserLVItemCount, so the label set just before it does not stay.
        /// </summary>
        public Command SearchUsersBtnCommand => _SearchUsersBtnCommand ?? (_SearchUsersBtnCommand = new Command(async () =>
        {
            var res = await SearchUsers();
            if (!res)
                return;
            if (RecipientsList.Count == 0 || RecipientsList.Count == 1)
                RecUserLVItemCount = RecipientsList.Count + AppResources.UserSelected;
            else
                RecUserLVItemCount = RecipientsList.Count + AppResources.UsersSelected;
            // The tab switch is needed because SearchUsers assigns a new RecipientsList. Rebinding
            // here makes the shown list point at that new instance.
            selectedUserRecTab = 0;
            SwapRecUserUIButton(selectedUserRecTab);
        }));
        Command _SearchUsersBtnCommand;
        /// <summary>
        ///**This method calls when admin want to searchUser
        /// </summary>
        /// <returns></returns>
        async Task<bool> SearchUsers()
        {
            // Returns false, so the caller changes nothing, when offline, when the name search is
            // open with no name, or when filter mode has no school checked. Sports and positions
            // may be left empty.
            var IsConnected = await IsInternetAvailableAsync();
            if (!IsConnected)
                return false;
            if (Em_Name_Visible)
            {
                if (String.IsNullOrEmpty(EmployeeName))
                {
                    this.SimpleAlert(AppResources.PleaseEnterNameBeforeSearching);
                    return false;
                }
            }
            else
            {
                if (CountSelectedSchool_Employee() == 0)
                {
                    this.SimpleAlert(AppResources.PleaseSelectSchoolBeforeSearching);
                    return false;
                }
            }
            try
            {
                ShowLoading();
                dynamic result;
                // The name search uses only EmployeeName. Filter mode sends the comma-joined
                // school, sport and position IDs, where unchecked sport or position lists give
                // empty strings.
                if (Em_Name_Visible)
                {
                    result = await CoachApiCall.UserApiCallCoach.Get().GetUsersByName(EmployeeName);
                }
                else
                {
                    string SchoolIds = string.Empty, Sports = string.Empty, Positions = string.Empty;
                    foreach (var item in this.School_LVItemsource)
                    {
                        if (item.IsSelected == true)
                            SchoolIds += item.ID.ToString() + ",";
                    }
                    foreach (var item in Sport_LVItemsource)
                    {
                        if (item.IsSelected == true)
                            Sports += item.ID.ToString() + ",";
                    }
                    foreach (var item in Pos_LVItemsource)
                    {
                        if (item.IsSelected == true)
                            Positions += item.ID.ToString() + ",";
                    }
                    result = await CoachApiCall.UserApiCallCoach.Get().GetUsersForComposeMessages(SchoolIds, Sports, Positions);
                }
                HideLoading();
                // The recipients section and tab header are shown even when the result is null. In
                // that case the previous lists are kept.
                Em_Recipients_Visible = true;
                SelectUserHeaderStackVisible = true;
                if (result != null)
                {
                    // The dynamic result is turned to a string and deserialized as a list of
                    // MessageUser. Every found user starts as a recipient, and the users list is
                    // emptied.
                    ObservableCollection<MessageUser> data = JsonConvert.DeserializeObject<ObservableCollection<MessageUser>>(CommonHelper.ConvertToString(result));
                    this.RecipientsList = data;
                    this.UsersList = new ObservableCollection<MessageUser>();
                }
                return true;
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "ComposeMessageViewModel.SearchUsers");
                return false;
            }
        }
        public string RecUserLVItemCount
        {
            get => this._RecUserLVItemCount;
            set
            {
                this._RecUserLVItemCount = value;
                onPropChange("RecUserLVItemCount");
            }
        }
        string _RecUserLVItemCount;
        public ObservableCollection<MessageUser> Recs_Users_LVItemsource
        {
            get => this._Recs_Users_LVItemsource;
            set
            {
                this._Recs_Users_LVItemsource = value;
                onPropChange("Recs_Users_LVItemsource");
            }
        }
        ObservableCollection<MessageUser> _Recs_Users_LVItemsource;
        public MessageUser SelectedMessageUser
        {
            get => this._SelectedMessageUser;
            set
            {
                this._SelectedMessageUser = value;
                onPropChange("SelectedMessageUser");
            }
        }
        MessageUser _SelectedMessageUser;
        /// <summary>
        /// Moves a tapped user between the two lists according to selectedUserRecTab. The as cast
        /// gives null for a parameter that is not a MessageUser.
        /// </summary>
        public Command RecUserTapCommand => _RecUserTapCommand ?? (_RecUserTapCommand = new Command((e) =>
        {
            if (e != null)
            {
                MessageUser item = e as MessageUser;
                this.SelectedMessageUser = null;
                switch (selectedUserRecTab)
                {
                    case 0:
                        // On the recipients tab the shown list is RecipientsList itself, so this
                        // Remove drops the user from the send list before adding them to
                        // UsersList.
                        Recs_Users_LVItemsource.Remove(item);
                        RecUserLVItemCount = Recs_Users_LVItemsource.Count + AppResources.UsersSelected;
                        UsersList.Add(item);
                        break;
                    case 1:
                        // On the users tab the user is moved into RecipientsList only when no
                        // recipient already has the same UserGuid. Otherwise an alert names the
                        // user and both lists stay unchanged.
                        if (!RecipientAlreadyExists(item.UserGuid))
                        {
                            Recs_Users_LVItemsource.Remove(item);
                            RecipientsList.Add(item);
                            RecUserLVItemCount = Recs_Users_LVItemsource.Count + AppResources.UsersFound;
                        }
                        else
                            SimpleAlert("\"" + item.DisplayFullName + "\" has already been added to the recipient list");
                        break;
                }
            }
        }));
        Command _RecUserTapCommand;
        /// <summary>
        /// Does a linear scan that compares UserGuid only, so two entries with the same Guid but
        /// different emails count as duplicates.
        /// </summary>
        bool RecipientAlreadyExists(Guid id)
        {
            bool result = false;
            foreach (var item in RecipientsList)
            {
                if (item.UserGuid == id)
                {
                    result = true; break;
                }
            }
            return result;
        }
        #endregion

        #region Roster driven Fields
        #region Roster parms
        public string Ros_School_ArrowImg
        {
            get => this._Ros_School_ArrowImg;
            set
            {
                this._Ros_School_ArrowImg = value;
                onPropChange("Ros_School_ArrowImg");
            }
        }
        string _Ros_School_ArrowImg;
        public bool Ros_School_Visible
        {
            get => this._Ros_School_Visible;
            set
            {
                this._Ros_School_Visible = value;
                onPropChange("Ros_School_Visible");
            }
        }
        bool _Ros_School_Visible;

        public string Ros_Sport_ArrowImg
        {
            get => this._Ros_Sport_ArrowImg;
            set
            {
                this._Ros_Sport_ArrowImg = value;
                onPropChange("Ros_Sport_ArrowImg");
            }
        }
        string _Ros_Sport_ArrowImg;
        public bool Ros_Sport_Visible
        {
            get => this._Ros_Sport_Visible;
            set
            {
                this._Ros_Sport_Visible = value;
                onPropChange("Ros_Sport_Visible");
            }
        }
        bool _Ros_Sport_Visible;
        public string Ros_Level_ArrowImg
        {
            get => this._Ros_Level_ArrowImg;
            set
            {
                this._Ros_Level_ArrowImg = value;
                onPropChange("Ros_Level_ArrowImg");
            }
        }
        string _Ros_Level_ArrowImg;
        public bool Ros_Level_Visible
        {
            get => this._Ros_Level_Visible;
            set
            {
                this._Ros_Level_Visible = value;
                onPropChange("Ros_Level_Visible");
            }
        }
        bool _Ros_Level_Visible;
        public string Ros_Team_ArrowImg
        {
            get => this._Ros_Team_ArrowImg;
            set
            {
                this._Ros_Team_ArrowImg = value;
                onPropChange("Ros_Team_ArrowImg");
            }
        }
        string _Ros_Team_ArrowImg;
        public bool Ros_Team_Visible
        {
            get => this._Ros_Team_Visible;
            set
            {
                this._Ros_Team_Visible = value;
                onPropChange("Ros_Team_Visible");
            }
        }
        bool _Ros_Team_Visible;
        public string Ros_Recipients_ArrowImg
        {
            get => this._Ros_Recipients_ArrowImg;
            set
            {
                this._Ros_Recipients_ArrowImg = value;
                onPropChange("Ros_Recipients_ArrowImg");
            }
        }
        string _Ros_Recipients_ArrowImg;
        public bool Ros_Recipients_Visible
        {
            get => this._Ros_Recipients_Visible;
            set
            {
                this._Ros_Recipients_Visible = value;
                onPropChange("Ros_Recipients_Visible");
            }
        }
        bool _Ros_Recipients_Visible;
        #endregion
        /// <summary>
        /// Toggles the roster sections. The parameter maps 0 to school, 1 to sport, 2 to level, 3
        /// to team and 4 to recipients.
        /// </summary>
        public Command Ros_ShowHideCommand
        {
            get => _Ros_ShowHideCommand ?? (_Ros_ShowHideCommand =
                new Command((e) =>
                {
                    // The height event is raised with true before the switch on every call,
                    // whether a section opens or closes and even when an empty list then stops the
                    // toggle.
                    AddOrRemoveHeight.Invoke(true);
                    switch (CommonHelper.ConvertToInteger(e))
                    {
                        case 0:
                            this.Ros_School_Visible = !this.Ros_School_Visible;
                            this.Ros_School_ArrowImg = this.Ros_School_Visible ? "arrow_down.png" : "arrow_right.png";
                            break;
                        case 1:
                            // The sport, level and team sections each refuse to open while their
                            // list is empty, using a non-awaited SimpleAlert.
                            if (this.SportRoster_LVItemsource.Count == 0)
                            {
                                this.SimpleAlert(AppResources.NoDataFound);
                                return;
                            }
                            this.Ros_Sport_Visible = !this.Ros_Sport_Visible;
                            this.Ros_Sport_ArrowImg = this.Ros_Sport_Visible ? "arrow_down.png" : "arrow_right.png";
                            break;
                        case 2:
                            if (this.LevelRoster_LVItemsource.Count == 0)
                            {
                                this.SimpleAlert(AppResources.NoDataFound);
                                return;
                            }
                            this.Ros_Level_Visible = !this.Ros_Level_Visible;
                            this.Ros_Level_ArrowImg = this.Ros_Level_Visible ? "arrow_down.png" : "arrow_right.png";
                            break;
                        case 3:
                            if (this.TeamRoster_LVItemsource.Count == 0)
                            {
                                this.SimpleAlert(AppResources.NoDataFound);
                                return;
                            }
                            this.Ros_Team_Visible = !this.Ros_Team_Visible;
                            this.Ros_Team_ArrowImg = this.Ros_Team_Visible ? "arrow_down.png" : "arrow_right.png";
                            break;
                        case 4:
                            this.Ros_Recipients_Visible = !this.Ros_Recipients_Visible;
                            this.Ros_Recipients_ArrowImg = this.Ros_Recipients_Visible ? "arrow_down.png" : "arrow_right.png";
                            break;
                    }
                }));
        }
        Command _Ros_ShowHideCommand;
        #region Roster ui fields

        public string SchoolRosterLVItemCount
        {
            get => this._SchoolRosterLVItemCount;
            set
            {
                this._SchoolRosterLVItemCount = value;
                onPropChange("SchoolRosterLVItemCount");
            }
        }
        string _SchoolRosterLVItemCount;
        public ObservableCollection<IDValueCheckBox> SchoolRoster_LVItemsource
        {
            get => this._SchoolRoster_LVItemsource;
            set
            {
                this._SchoolRoster_LVItemsource = value;
                onPropChange("SchoolRoster_LVItemsource");
            }
        }
        ObservableCollection<IDValueCheckBox> _SchoolRoster_LVItemsource;
        public IDValueCheckBox SelectedSchoolRosterRow
        {
            get => this._SelectedSchoolRosterRow;
            set
            {
                this._SelectedSchoolRosterRow = value;
                onPropChange("SelectedSchoolRosterRow");
            }
        }
        IDValueCheckBox _SelectedSchoolRosterRow;
        /// <summary>
        /// The top of the roster cascade. A change to the school selection either refetches sports
        /// or clears everything below it.
        /// </summary>
        public Command SchoolRosterLVTapCommand
        {
            get => this._SchoolRosterLVTapCommand ?? (this._SchoolRosterLVTapCommand = new Command((e) =>
            {
                if (e != null)
                {
                    var row = (IDValueCheckBox)e;
                    this.SelectedSchoolRosterRow = null;
                    row.IsSelected = !row.IsSelected;

                    int Count = CountSelectedSchool_Roster();
                    if (Count > 1)
                    {
                        this.SchoolRosterLVItemCount = Count + AppResources.SchoolsSelected;
                    }
                    else
                        this.SchoolRosterLVItemCount = Count + AppResources.SchoolSelected;
                    // At least one checked school starts an unawaited sport fetch, which also
                    // resets levels and teams. Zero checked schools empty the sport, level and
                    // team lists and their labels straight away.
                    if (Count > 0)
                    {
                        getSportList_MS_RosterStack();
                    }
                    else
                    {
                        this.SportRoster_LVItemsource = new ObservableCollection<IDValueCheckBox>();
                        this.LevelRoster_LVItemsource = new ObservableCollection<IDValueCheckBox>();
                        this.TeamRoster_LVItemsource = new ObservableCollection<IDValueCheckBox>();
                        this.SportRosterLVItemCount = string.Empty;
                        this.LevelRosterLVItemCount = string.Empty;
                        this.TeamRosterLVItemCount = string.Empty;
                    }
                }
            }));
        }
        Command _SchoolRosterLVTapCommand;
        int CountSelectedSchool_Roster()
        {
            int cnt = 0;
            foreach (var item in this.SchoolRoster_LVItemsource)
            {
                if (item.IsSelected == true)
                    cnt++;
            }
            return cnt;
        }




        public string SportRosterLVItemCount
        {
            get => this._SportRosterLVItemCount;
            set
            {
                this._SportRosterLVItemCount = value;
                onPropChange("SportRosterLVItemCount");
            }
        }
        string _SportRosterLVItemCount;
        public ObservableCollection<IDValueCheckBox> SportRoster_LVItemsource
        {
            get => this._SportRoster_LVItemsource;
            set
            {
                this._SportRoster_LVItemsource = value;
                onPropChange("SportRoster_LVItemsource");
            }
        }
        ObservableCollection<IDValueCheckBox> _SportRoster_LVItemsource;
        public IDValueCheckBox SelectedSportRosterRow
        {
            get => this._SelectedSportRosterRow;
            set
            {
                this._SelectedSportRosterRow = value;
                onPropChange("SelectedSportRosterRow");
            }
        }
        IDValueCheckBox _SelectedSportRosterRow;
        /// <summary>
        /// The second step of the cascade. A checked sport fetches levels for the checked schools
        /// and sports, and none clears the level and team lists.
        /// </summary>
        public Command SportRosterLVTapCommand
        {
            get => this._SportRosterLVTapCommand ?? (this._SportRosterLVTapCommand = new Command((e) =>
            {
                if (e != null)
                {
                    var row = (IDValueCheckBox)e;
                    this.SelectedSportRosterRow = null;
                    row.IsSelected = !row.IsSelected;
                    int Count = CountSelectedSport_Roster();
                    if (Count > 1)
                    {
                        this.SportRosterLVItemCount = Count + AppResources.SportsSelected;
                    }
                    else
                        this.SportRosterLVItemCount = Count + AppResources.SportSelected;
                    if (Count > 0)
                    {
                        getLevelList_MS_RosterStack();
                    }
                    else
                    {
                        this.LevelRoster_LVItemsource = new ObservableCollection<IDValueCheckBox>();
                        this.TeamRoster_LVItemsource = new ObservableCollection<IDValueCheckBox>();
                        this.LevelRosterLVItemCount = string.Empty;
                        this.TeamRosterLVItemCount = string.Empty;
                    }
                }
            }));
        }
        Command _SportRosterLVTapCommand;
        int CountSelectedSport_Roster()
        {
            int cnt = 0;
            foreach (var item in this.SportRoster_LVItemsource)
            {
                if (item.IsSelected == true)
                    cnt++;
            }
            return cnt;
        }
        /// <summary>
        /// Loads sports for the checked roster schools. On success it replaces the sport list and
        /// clears levels, teams and all three labels, because earlier choices below the school
        /// level no longer apply.
        /// </summary>
        async Task getSportList_MS_RosterStack()
        {
            try
            {
                bool IsConnected = await IsInternetAvailableAsync();
                if (!IsConnected)
                    return;
                string SchoolIds = string.Empty;
                foreach (var item in this.SchoolRoster_LVItemsource)
                {
                    if (item.IsSelected == true)
                        SchoolIds += item.ID.ToString() + ",";
                }
                ShowLoading();
                // This is the same endpoint the employee panel uses, called with the roster
                // panel's own school selection.
                var list = await CoachApiCall.UserApiCallCoach.Get().GetSportsOfSchools(SchoolIds, 0);
                HideLoading();
                if (null != list)
                {
                    this.SportRoster_LVItemsource = list;
                    this.LevelRoster_LVItemsource = new ObservableCollection<IDValueCheckBox>();
                    this.TeamRoster_LVItemsource = new ObservableCollection<IDValueCheckBox>();
                    this.SportRosterLVItemCount = string.Empty;
                    this.LevelRosterLVItemCount = string.Empty;
                    this.TeamRosterLVItemCount = string.Empty;
                }

            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "ComposeMessageViewModel.getSportList_MS_RosterStack");
            }
        }
        public string LevelRosterLVItemCount
        {
            get => this._LevelRosterLVItemCount;
            set
            {
                this._LevelRosterLVItemCount = value;
                onPropChange("LevelRosterLVItemCount");
            }
        }
        string _LevelRosterLVItemCount;
        public ObservableCollection<IDValueCheckBox> LevelRoster_LVItemsource
        {
            get => this._LevelRoster_LVItemsource;
            set
            {
                this._LevelRoster_LVItemsource = value;
                onPropChange("LevelRoster_LVItemsource");
            }
        }
        ObservableCollection<IDValueCheckBox> _LevelRoster_LVItemsource;
        public IDValueCheckBox SelectedLevelRosterRow
        {
            get => this._SelectedLevelRosterRow;
            set
            {
                this._SelectedLevelRosterRow = value;
                onPropChange("SelectedLevelRosterRow");
            }
        }
        IDValueCheckBox _SelectedLevelRosterRow;
        /// <summary>
        /// The third step. A checked level fetches teams, and none clears the team list and label.
        /// </summary>
        public Command LevelRosterLVTapCommand
        {
            get => this._LevelRosterLVTapCommand ?? (this._LevelRosterLVTapCommand = new Command((e) =>
            {
                if (e != null)
                {
                    var row = (IDValueCheckBox)e;
                    this.SelectedLevelRosterRow = null;
                    row.IsSelected = !row.IsSelected;
                    int Count = CountSelectedLevel_Roster();
                    if (Count > 1)
                    {
                        this.LevelRosterLVItemCount = Count + AppResources.LevelsSelected;
                    }
                    else
                        this.LevelRosterLVItemCount = Count + AppResources.LevelSelected;
                    if (Count > 0)
                    {
                        getTeamList_MS_RosterStack();
                    }
                    else
                    {
                        this.TeamRoster_LVItemsource = new ObservableCollection<IDValueCheckBox>();
                        this.TeamRosterLVItemCount = string.Empty;
                    }
                }
            }));
        }
        Command _LevelRosterLVTapCommand;

        int CountSelectedLevel_Roster()
        {
            int cnt = 0;
            foreach (var item in this.LevelRoster_LVItemsource)
            {
                if (item.IsSelected == true)
                    cnt++;
            }
            return cnt;
        }
        /// <summary>
        /// The school and sport ID strings are rebuilt from the current checks. On success the
        /// level list is replaced and the team list is emptied.
        /// </summary>
        async Task getLevelList_MS_RosterStack()
        {
            try
            {
                bool IsConnected = await IsInternetAvailableAsync();
                if (!IsConnected)
                    return;
                string SchoolIds = string.Empty;
                foreach (var item in SchoolRoster_LVItemsource)
                {
                    if (item.IsSelected == true)
                        SchoolIds += item.ID.ToString() + ",";
                }
                string Sports = string.Empty;
                foreach (var item in this.SportRoster_LVItemsource)
                {
                    if (item.IsSelected == true)
                        Sports += item.ID.ToString() + ",";
                }
                ShowLoading();
                var list = await CoachApiCall.UserApiCallCoach.Get().GetLevelsForComposeMessage(SchoolIds, Sports);

                HideLoading();
                if (null != list)
                {
                    this.LevelRoster_LVItemsource = list;
                    this.TeamRoster_LVItemsource = new ObservableCollection<IDValueCheckBox>();
                    this.LevelRosterLVItemCount = string.Empty;
                    this.TeamRosterLVItemCount = string.Empty;
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "ComposeMessageViewModel.getLevelList_MS_RosterStack");
            }
        }
        public string TeamRosterLVItemCount
        {
            get => this._TeamRosterLVItemCount;
            set
            {
                this._TeamRosterLVItemCount = value;
                onPropChange("TeamRosterLVItemCount");
            }
        }
        string _TeamRosterLVItemCount;
        public ObservableCollection<IDValueCheckBox> TeamRoster_LVItemsource
        {
            get => this._TeamRoster_LVItemsource;
            set
            {
                this._TeamRoster_LVItemsource = value;
                onPropChange("TeamRoster_LVItemsource");
            }
        }
        ObservableCollection<IDValueCheckBox> _TeamRoster_LVItemsource;
        public IDValueCheckBox SelectedTeamRosterRow
        {
            get => this._SelectedTeamRosterRow;
            set
            {
                this._SelectedTeamRosterRow = value;
                onPropChange("SelectedTeamRosterRow");
            }
        }
        IDValueCheckBox _SelectedTeamRosterRow;
        /// <summary>
        /// The last step only updates its label. The team choice is read later by GetStudents.
        /// </summary>
        public Command TeamRosterLVTapCommand
        {
            get => this._TeamRosterLVTapCommand ?? (this._TeamRosterLVTapCommand = new Command((e) =>
            {
                if (e != null)
                {
                    var row = (IDValueCheckBox)e;
                    this.SelectedTeamRosterRow = null;
                    row.IsSelected = !row.IsSelected;
                    int Count = CountSelectedTeam_Roster();
                    if (Count > 1)
                    {
                        this.TeamRosterLVItemCount = Count + AppResources.TeamsSelected;
                    }
                    else
                        this.TeamRosterLVItemCount = Count + AppResources.TeamSelected;
                }
            }));
        }
        Command _TeamRosterLVTapCommand;

        int CountSelectedTeam_Roster()
        {
            int cnt = 0;
            foreach (var item in this.TeamRoster_LVItemsource)
            {
                if (item.IsSelected == true)
                    cnt++;
            }
            return cnt;
        }
        /// <summary>
        /// Sends the checked schools, sports and levels, each as a comma-terminated ID string, and
        /// replaces the team list on success.
        /// </summary>
        async Task getTeamList_MS_RosterStack()
        {
            try
            {
                bool IsConnected = await IsInternetAvailableAsync();
                if (!IsConnected)
                    return;
                string SchoolIds = string.Empty;
                foreach (var item in SchoolRoster_LVItemsource)
                {
                    if (item.IsSelected == true)
                        SchoolIds += item.ID.ToString() + ",";
                }
                string Sports = string.Empty;
                foreach (var item in this.SportRoster_LVItemsource)
                {
                    if (item.IsSelected == true)
                        Sports += item.ID.ToString() + ",";
                }
                string Levels = string.Empty;
                foreach (var item in this.LevelRoster_LVItemsource)
                {
                    if (item.IsSelected == true)
                        Levels += item.ID.ToString() + ",";
                }
                ShowLoading();
                var list = await CoachApiCall.UserApiCallCoach.Get().GetTeamsForComposeMessage(SchoolIds, Sports, Levels);

                HideLoading();
                if (null != list)
                {
                    this.TeamRoster_LVItemsource = list;
                    this.TeamRosterLVItemCount = string.Empty;
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "ComposeMessageViewModel.getTeamList_MS_RosterStack");
            }
        }



        #endregion
        /// <summary>
        /// These two checkboxes choose who receives roster messages. The send path requires at
        /// least one of them and adds student emails or guardian emails according to each.
        /// </summary>
        public bool IsStudentSelected
        {
            get { return _IsStudentSelected; }
            set
            {
                _IsStudentSelected = value;
                onPropChange("IsStudentSelected");
            }
        }
        bool _IsStudentSelected;
        public bool IsParentSelected
        {
            get { return _IsParentSelected; }
            set
            {
                _IsParentSelected = value;
                onPropChange("IsParentSelected");
            }
        }
        bool _IsParentSelected;

        /// <summary>
        /// The roster counterparts of RecipientsList and UsersList. SelectedStudentList holds the
        /// students who will be messaged, and StudentList holds the found students who were
        /// removed.
        /// </summary>
        ObservableCollection<StudentMini> SelectedStudentList;
        ObservableCollection<StudentMini> StudentList;

        public Color SelectedStudentsTColor
        {
            get => this._SelectedStudentsTColor;
            set
            {
                this._SelectedStudentsTColor = value;
                onPropChange("SelectedStudentsTColor");
            }
        }
        Color _SelectedStudentsTColor;
        public Color SelectedStudentsBtnColor
        {
            get => this._SelectedStudentsBtnColor;
            set
            {
                this._SelectedStudentsBtnColor = value;
                onPropChange("SelectedStudentsBtnColor");
            }
        }
        Color _SelectedStudentsBtnColor;
        public Color StudentListTColor
        {
            get => this._StudentListTColor;
            set
            {
                this._StudentListTColor = value;
                onPropChange("StudentListTColor");
            }
        }
        Color _StudentListTColor;
        public Color StudentListBtnColor
        {
            get => this._StudentListBtnColor;
            set
            {
                this._StudentListBtnColor = value;
                onPropChange("StudentListBtnColor");
            }
        }
        Color _StudentListBtnColor;
        /// <summary>
        /// 0 means the selected-students tab and 1 the removed-students tab. StudentLVTapCommand
        /// reads it to decide which way a tapped student moves.
        /// </summary>
        int selectedStudentTab;

        public string StudentActionIconName
        {
            get => this._StudentActionIconName;
            set
            {
                this._StudentActionIconName = value;
                onPropChange("StudentActionIconName");
            }
        }
        string _StudentActionIconName;

        /// <summary>
        /// Binds Student_LVItemsource to the same collection instance as the chosen list and sets
        /// the tab colours and icon. The tab comes from the command parameter, not from
        /// selectedStudentTab.
        /// </summary>
        public Command StudentsBtnCommand => _StudentsBtnCommand ?? (_StudentsBtnCommand = new Command((o) =>
        {
            switch (CommonHelper.ConvertToInteger(o))
            {
                case 0:
                    selectedStudentTab = 0;
                    SelectedStudentsTColor = AppColors.PICKER_ENABLE_COLOR;
                    SelectedStudentsBtnColor = AppColors.DARK_GREY_COLOR;
                    StudentListTColor = AppColors.BLACK_COLOR;
                    StudentListBtnColor = AppColors.PICKER_ENABLE_COLOR;
                    StudentActionIconName = "message_checked.png";
                    Student_LVItemsource = SelectedStudentList;
                    // The selected tab raises the height event only when more than one student is
                    // shown. Its label always uses StudentsSelected.
                    if (Student_LVItemsource.Count > 1)
                    {
                        StudentLVItemCount = Student_LVItemsource.Count + AppResources.StudentsSelected;
                        AddOrRemoveHeight.Invoke(true);
                    }
                    else
                        StudentLVItemCount = Student_LVItemsource.Count + AppResources.StudentsSelected;
                    break;
                case 1:
                    selectedStudentTab = 1;
                    SelectedStudentsTColor = AppColors.BLACK_COLOR;
                    SelectedStudentsBtnColor = AppColors.PICKER_ENABLE_COLOR;
                    StudentListTColor = AppColors.PICKER_ENABLE_COLOR;
                    StudentListBtnColor = AppColors.DARK_GREY_COLOR;
                    StudentActionIconName = "message_unchecked.png";
                    Student_LVItemsource = StudentList;
                    if (Student_LVItemsource.Count > 1)
                        StudentLVItemCount = Student_LVItemsource.Count + AppResources.StudentsCount;
                    else
                        StudentLVItemCount = Student_LVItemsource.Count + AppResources.StudentCount;
                    break;
            }
        }));
        Command _StudentsBtnCommand;

        public string StudentLVItemCount
        {
            get => this._StudentLVItemCount;
            set
            {
                this._StudentLVItemCount = value;
                onPropChange("StudentLVItemCount");
            }
        }
        string _StudentLVItemCount;
        public ObservableCollection<StudentMini> Student_LVItemsource
        {
            get => this._Student_LVItemsource;
            set
            {
                this._Student_LVItemsource = value;
                onPropChange("Student_LVItemsource");
            }
        }
        ObservableCollection<StudentMini> _Student_LVItemsource;
        public IDValuePair SelectedStudentRow
        {
            get => this._SelectedStudentRow;
            set
            {
                this._SelectedStudentRow = value;
                onPropChange("SelectedStudentRow");
            }
        }
        IDValuePair _SelectedStudentRow;
        /// <summary>
        /// Moves a tapped student between the two lists. Because the shown list is the backing
        /// collection itself, the Remove acts directly on SelectedStudentList or StudentList.
        /// </summary>
        public Command StudentLVTapCommand => _StudentLVTapCommand ?? (_StudentLVTapCommand = new Command((e) =>
        {
            if (e != null)
            {
                var item = (StudentMini)e;
                this.SelectedStudentRow = null;
                switch (selectedStudentTab)
                {
                    case 0:
                        Student_LVItemsource.Remove(item);
                        StudentList.Add(item);
                        if (Student_LVItemsource.Count > 1)
                            StudentLVItemCount = Student_LVItemsource.Count + AppResources.StudentsSelected;
                        else
                            StudentLVItemCount = Student_LVItemsource.Count + AppResources.StudentSelected;
                        break;
                    case 1:
                        Student_LVItemsource.Remove(item);
                        SelectedStudentList.Add(item);
                        if (Student_LVItemsource.Count > 1)
                            StudentLVItemCount = Student_LVItemsource.Count + AppResources.StudentsCount;
                        else
                            StudentLVItemCount = Student_LVItemsource.Count + AppResources.StudentCount;
                        break;
                }
            }
        }));
        Command _StudentLVTapCommand;
        /// <summary>
        /// selectedStudentTab is set to 0 before the search so the final tab call in GetStudents
        /// shows the selected list. The call after it switches to that tab again.
        /// </summary>
        public Command SearchStudentsBtnCommand => _SearchStudentsBtnCommand ?? (_SearchStudentsBtnCommand = new Command(async () =>
        {
            selectedStudentTab = 0;
            await GetStudents();
            StudentsBtnCommand.Execute(selectedStudentTab);
        }));
        Command _SearchStudentsBtnCommand;
        /// <summary>
        ///This method performs Students search
        /// </summary>
        /// <returns></returns>
        async Task GetStudents()
        {
            // Offline or no checked roster school ends the search with nothing changed. Sport,
            // level and team filters are optional and may be sent as empty strings.
            bool IsConnected = await IsInternetAvailableAsync();
            if (!IsConnected)
                return;
            if (CountSelectedSchool_Roster() == 0)
            {
                this.SimpleAlert(AppResources.PleaseSelectSchoolBeforeSearching);
                return;
            }
            try
            {
                string SchoolIds = string.Empty;
                foreach (var item in SchoolRoster_LVItemsource)
                {
                    if (item.IsSelected == true)
                        SchoolIds += item.ID.ToString() + ",";
                }
                string Sports = string.Empty;
                foreach (var item in this.SportRoster_LVItemsource)
                {
                    if (item.IsSelected == true)
                        Sports += item.ID.ToString() + ",";
                }
                string Levels = string.Empty;
                foreach (var item in this.LevelRoster_LVItemsource)
                {
                    if (item.IsSelected == true)
                        Levels += item.ID.ToString() + ",";
                }
                string Teams = string.Empty;
                foreach (var item in this.TeamRoster_LVItemsource)
                {
                    if (item.IsSelected == true)
                        Teams += item.ID.ToString() + ",";
                }
                ShowLoading();
                // The school year is passed as the starting year kept in CurrentSchoolYear, turned
                // to a string.
                var result = await CoachApiCall.AthleteApiCallCoach.Get().GetStudentsForComposeMessage(SchoolIds, Sports, Levels, Teams, CommonHelper.ConvertToString(CurrentSchoolYear));
                HideLoading();
                // The student header and recipients section are shown even when the result is
                // null, in which case the earlier lists stay.
                SelectStudentHeaderStackVisible = true;
                Ros_Recipients_Visible = true;
                if (null != result)
                {
                    var data = result;
                    // Every found student becomes selected. The StudentsBtnCommand call below with
                    // tab 0 rebinds the view to this new list, so the count set in between is
                    // replaced.
                    SelectedStudentList = data;
                    Student_LVItemsource = StudentList;
                    StudentList = new ObservableCollection<StudentMini>();
                    if (Student_LVItemsource.Count > 1)
                        StudentLVItemCount = Student_LVItemsource.Count + AppResources.StudentsSelected;
                    else
                        StudentLVItemCount = Student_LVItemsource.Count + AppResources.StudentSelected;
                    StudentsBtnCommand.Execute(selectedStudentTab);
                }

            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "ComposeMessageViewModel.GetStudents");
            }
        }
        /// <summary>
        /// The roster panel's own title, with the same 150-character check as MessageTitle.
        /// </summary>
        public string MessageTitle_Roster
        {
            get { return _MessageTitle_Roster; }
            set
            {
                if (value.Length > 150)
                {
                    this.SimpleAlert(AppResources.MaximumLengthAllowedForMessageTitle);
                    _MessageTitle_Roster = value.Substring(0, 149);
                }
                else
                    _MessageTitle_Roster = value;
                onPropChange("MessageTitle_Roster");
            }

        }
        string _MessageTitle_Roster;
        /// <summary>
        /// The roster panel's own body, with the same 5000-character check as MessageBody.
        /// </summary>
        public string MessageBody_Roster
        {
            get { return _MessageBody_Roster; }
            set
            {
                if (value.Length > 5000)
                {
                    this.SimpleAlert(AppResources.MaximumLengthAllowedForMessageBody);
                    _MessageBody_Roster = value.Substring(0, 4999);
                }
                else
                    _MessageBody_Roster = value;
                onPropChange("MessageBody_Roster");
            }
        }
        string _MessageBody_Roster;

        /// <summary>
        /// Checks the student list and the student or parent checkboxes before sending.
        /// SendMessage_Roster repeats these checks after validating title and body.
        /// </summary>
        public Command SendMessageRosterCommand => _SendMessageRosterCommand ?? (_SendMessageRosterCommand = new Command(() =>
         {
             if (this.SelectedStudentList.Count == 0)
             {
                 this.SimpleAlert(AppResources.SelectedStudentListCannotBeEmpty);
                 return;
             }
             if (!IsParentSelected && !IsStudentSelected)
             {
                 this.SimpleAlert(AppResources.PleaseSelectSendToParentsOrStudents);
                 return;
             }
             // The send is started without being awaited, so the command's delegate returns while
             // the request is still running.
             SendMessage_Roster();
         }));
        Command _SendMessageRosterCommand;
        async Task SendMessage_Roster()
        {
            var IsConnected = await IsInternetAvailableAsync();
            if (!IsConnected)
                return;
            if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToTrimString(this.MessageTitle_Roster), string.Empty))
            {
                this.SimpleAlert(AppResources.TitleIsRequired);
                return;
            }
            else if (CommonHelper.AreStringsEqual(CommonHelper.ConvertToTrimString(this.MessageBody_Roster), string.Empty))
            {
                this.SimpleAlert(AppResources.MessageIsRequired);
                return;
            }
            if (this.SelectedStudentList.Count == 0)
            {
                this.SimpleAlert(AppResources.PleaseSelectAtLeast1Student);
                return;
            }
            if (!IsParentSelected && !IsStudentSelected)
            {
                this.SimpleAlert(AppResources.PleaseSelectAtLeastOneCheckboxStudentsOrParents);
                return;
            }
            try
            {
                ShowLoading();
                // Roster messages use the AthleticDepartment category. They also pass the student
                // and parent flags and the attachment count, so the server receives these
                // alongside the recipient IDs.
                var ntn = new LorvaRel.Objects.PartnerAPI.Notification
                {
                    recordID = System.Guid.Empty,
                    typeID = (int)MessageCategory.AthleticDepartment,
                    sendType = (int)MessageSendType.MobileToOthers,
                    title = CommonHelper.ConvertToTrimString(this.MessageTitle_Roster),
                    details = CommonHelper.ConvertToTrimString(this.MessageBody_Roster),
                    SendToParent = this.IsParentSelected,
                    SendToStudent = this.IsStudentSelected,
                    TotalAttachments = SelectedAttachments.Count
                };
                // Each student adds its GUID. It also adds the student email when students are
                // chosen and the email is non-empty, and up to two guardian emails when parents
                // are chosen. With both boxes checked and two guardian emails, one student gives
                // four IDs.
                foreach (var item in this.SelectedStudentList)
                {
                    ntn.recipients.Add(new LorvaRel.Objects.PartnerAPI.RecipientID { id = CommonHelper.ConvertToString(item.GUID) });
                    if (this.IsStudentSelected == true && item.StudentEmail != null && !string.IsNullOrEmpty(item.StudentEmail))
                        ntn.recipients.Add(new LorvaRel.Objects.PartnerAPI.RecipientID { id = CommonHelper.ConvertToString(item.StudentEmail) });
                    if (IsParentSelected)
                    {
                        if (item.Guardian_1_Email != null && !string.IsNullOrEmpty(item.Guardian_1_Email))
                            ntn.recipients.Add(new LorvaRel.Objects.PartnerAPI.RecipientID { id = CommonHelper.ConvertToString(item.Guardian_1_Email) });
                        if (item.Guardian_2_Email != null && !string.IsNullOrEmpty(item.Guardian_2_Email))
                            ntn.recipients.Add(new LorvaRel.Objects.PartnerAPI.RecipientID { id = CommonHelper.ConvertToString(item.Guardian_2_Email) });
                    }
                }
                ntn.recipients.Add(new LorvaRel.Objects.PartnerAPI.RecipientID { id = CommonHelper.ConvertToString((object)App.CurrentUser.UserGuid) });
                // Unlike the employee path, the notification is serialized to JSON here and passed
                // as a string.
                var inputJsonPayload = JsonConvert.SerializeObject(ntn);
                var result = await CoachApiCall.CoachEndpoints.NotificationApiCallCoach.Get().SendNewMessageToRoster(inputJsonPayload);
                if (result != null)
                {
                    if (!CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(result), "error"))
                    {
                        if (SelectedAttachments.Count > 0)
                        {
                            int NotificationId = CommonHelper.ConvertToInteger(CommonHelper.ConvertToString(result));
                            bool res = await UploadAttachments(NotificationId, this.SelectedAttachments);
                            if (res)
                            {
                                HideLoading();
                                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.MessageSent, null, null);
                                await Navigation.PopAsync();
                            }
                            else
                            {
                                HideLoading();
                                this.SimpleAlert(AppResources.ErrorWhileTryingToUploadAttachments);
                            }
                        }
                        else
                        {
                            HideLoading();
                            await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(AppResources.MessageSent, null, null);
                            await Navigation.PopAsync();
                        }
                    }
                    else
                    {
                        HideLoading();
                        this.SimpleAlert(AppResources.ErrorWhileTryingToSendMessage);
                    }
                }
                else
                {
                    HideLoading();
                    this.SimpleAlert(AppResources.ErrorWhileTryingToSendMessage);
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "ComposeMessageViewModel.SendMessage_Roster");
                this.SimpleAlert(AppResources.ErrorWhileTryingToSendMessage);
            }
        }
        #endregion
        #region Attachments
        /// <summary>
        /// Controls whether the attachment area is shown. Each path that changes the list sets it
        /// from a count being zero or not.
        /// </summary>
        public bool ShowAttachments
        {
            get => _showAttachments;
            set
            {
                _showAttachments = value;
                onPropChange("ShowAttachments");
            }
        }
        bool _showAttachments;
        public ObservableCollection<Attachments> SelectedAttachments
        {
            get => _selectedAttachments;
            set
            {
                _selectedAttachments = value;
                onPropChange("SelectedAttachments");
            }
        }
        ObservableCollection<Attachments> _selectedAttachments;
        /// <summary>
        /// Turns the entries in App.Media into attachments. The file name is the text after the
        /// last '/' in the path, and a generated name is used when that is empty.
        /// </summary>
        public void ConvertToAttachment()
        {
            foreach (MediaFile file in App.Media)
            {
                string fName = file.Path.Split('/').LastOrDefault();
                if (string.IsNullOrEmpty(fName))
                    fName = Constants.GenerateFileName();
                Attachments attach = new Attachments() { FileName = fName, Path = file.Path };
                // An entry is skipped only when Contains finds an equal Attachments. Whether two
                // objects with the same path count as equal depends on the Attachments type.
                if (!SelectedAttachments.Contains(attach))
                    SelectedAttachments.Add(attach);
                ShowAttachments = (this.SelectedAttachments.Count == 0 ? false : true);
            }
        }
        /// <summary>
        /// The CameraHelper is created on first use and reused for later photo actions.
        /// </summary>
        private CameraHelper camera
        {
            get => _camera ?? (_camera = new CameraHelper());
        }
        CameraHelper _camera;
        /// <summary>
        /// Shows an action sheet with three choices, and dismissing it matches none of them. Photo
        /// choices store their result in App.SelectedFile, and the chosen attachment is built from
        /// that.
        /// </summary>
        public Command AttachFilesCmd
        {
            get => _attachFilesCmd ?? (_attachFilesCmd = new Command(async () =>
            {
                string action = await UserDialogs.Instance.ActionSheetAsync(AppResources.SelectOrTakePhoto, AppResources.Cancel, null, null, AppResources.TakePhoto, AppResources.ChooseFromLibrary, AppResources.SelectFiles);

                if (CommonHelper.AreStringsEqual(action, AppResources.TakePhoto))
                {
                    // The camera label is the current local time in yyyyMMddHHmmss form, for
                    // example 20240105093000.
                    camera.MediaLabel = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                    if (await camera.TakePicture())
                    {
                        string fName = App.SelectedFile.Path.Split('/').LastOrDefault();
                        if (string.IsNullOrEmpty(fName))
                            fName = Constants.GenerateFileName();
                        Attachments attach = new Attachments() { FileName = fName, Path = App.SelectedFile.Path };
                        SelectedAttachments.Add(attach);
                        ShowAttachments = (this.SelectedAttachments.Count == 0 ? false : true);
                    }
                }
                else if (CommonHelper.AreStringsEqual(action, AppResources.ChooseFromLibrary))
                {
                    // After a library pick, CreateMediafileForCamera is called with the file's
                    // path and original name before AddAttachment builds the attachment.
                    if (await camera.SelectPicture())
                    {
                        App.Utility.CreateMediafileForCamera(App.SelectedFile.Path, App.SelectedFile.OriginalFilename);
                        AddAttachment();
                        ShowAttachments = (this.SelectedAttachments.Count == 0 ? false : true);
                    }
                }
                else if (CommonHelper.AreStringsEqual(action, AppResources.SelectFiles))
                {
                    // Picked files are added one by one when Contains does not report them
                    // present. ShowAttachments is set inside PIckAttachments from the size of the
                    // picked batch.
                    var attachments = await PIckAttachments();
                    foreach (var item in attachments)
                    {
                        if (!SelectedAttachments.Contains(item))
                            SelectedAttachments.Add(item);
                    }
                }
            }));
        }
        /// <summary>
        /// Both branches add App.SelectedFile's path. The first branch, taken when OriginalFilename
        /// is empty, names the file with a generated name plus ".png".
        /// </summary>
        void AddAttachment()
        {
            if (string.IsNullOrEmpty(App.SelectedFile.OriginalFilename))
            {
                Attachments attach = new Attachments();
                attach.FileName = App.SelectedFile.OriginalFilename;
                attach.Path = App.SelectedFile.Path;
                if (string.IsNullOrEmpty(attach.FileName))
                    attach.FileName = Constants.GenerateFileName() + ".png";
                SelectedAttachments.Add(attach);
            }
            else
            {
                SelectedAttachments.Add(new Attachments() { FileName = App.SelectedFile.OriginalFilename, Path = App.SelectedFile.Path });
            }
        }
        Command _attachFilesCmd;
        public async Task<ObservableCollection<Attachments>> PIckAttachments()
        {
            // Any exception, including one from the picker, is logged and gives an empty
            // collection, so the caller's loop adds nothing.
            ObservableCollection<Attachments> results = new ObservableCollection<Attachments>();
            try
            {
                // Android filters by MIME type, while iOS gets uniform type identifiers plus the
                // PDF type from the utility. No other platform is listed in the dictionary.
                var types = new List<string>() { "application/pdf", "image/*", "application/vnd.openxmlformats-officedocument.wordprocessingml.document", "application/xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" };
                var iOsTypes = new List<string>() { App.Utility.GetUTTypePDF(),
                                                    "application/msword",
                                                    "com.microsoft.word.doc",
                                                    "org.openxmlformats.wordprocessingml.document",
                                                    "org.openxmlformats.spreadsheetml.sheet",
                                                    "com.microsoft.excel.xls",
                                                    "image/*"};
                FilePickerFileType fpft = new FilePickerFileType(
                                new Dictionary<DevicePlatform, IEnumerable<string>>
                                {
                                    { DevicePlatform.iOS, iOsTypes },
                                    { DevicePlatform.Android, types }
                                });


                PickOptions pickOption = new PickOptions()
                {
                    PickerTitle = AppResources.SelectFiles,
                    FileTypes = fpft
                };

                // Picked files keep their FileResult in FileInfo and leave Path empty.
                // UploadAttachments uses that empty Path to read them through the picker stream.
                var files = await FilePicker.PickMultipleAsync(pickOption);
                foreach (var file in files)
                {
                    results.Add(new Attachments()
                    {
                        FileInfo = file,
                        FileName = file.FileName
                    });
                }

                ShowAttachments = (results.Count == 0 ? false : true);
                return results;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, "ComposeMessagePageModel.PIckAttachments");
                return new ObservableCollection<Attachments>();
            }
        }
        /// <summary>
        /// Builds a single multipart request holding every attachment and posts it for the given
        /// notification. It returns false on a non-success status or an exception, and true
        /// otherwise.
        /// </summary>
        public async Task<bool> UploadAttachments(int NotificationId, ObservableCollection<Attachments> files)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var multi = new MultipartFormDataContent();
                    foreach (var file in files)
                    {
                        // A file without a Path came from the file picker. It is opened through
                        // FileInfo and copied into memory, and no content type is set for it.
                        if (string.IsNullOrEmpty(file.Path))
                        {
                            var stream2 = await file.FileInfo.OpenReadAsync();
                            using (var memoryStream = new MemoryStream())
                            {
                                stream2.CopyTo(memoryStream);
                                var content = new ByteArrayContent(memoryStream.ToArray());
                                content.Headers.ContentDisposition = ContentDispositionHeaderValue.Parse("attachment");
                                content.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("FileName", "\"" + file.FileName + "\""));
                                // Every part carries the same Name value, so the server receives
                                // all files under one form field, each with its own FileName.
                                content.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("Name", "\"FileSelected\""));
                                multi.Add(content);
                            }
                        }
                        else
                        {
                            // A file with a Path came from the camera or photo library. It is read
                            // from disk and labelled as JPEG whatever its real format.
                            var content = new ByteArrayContent(File.ReadAllBytes(file.Path));
                            content.Headers.ContentType = MediaTypeHeaderValue.Parse("image/jpeg");
                            content.Headers.ContentDisposition = ContentDispositionHeaderValue.Parse("attachment");
                            content.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("FileName", "\"" + file.FileName + "\""));
                            content.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("Name", "\"FileSelected\""));
                            multi.Add(content);

                        }
                    }
                    // The request is authorized with the current user's access token as a bearer
                    // value, sent against the coach API base address.
                    client.DefaultRequestHeaders.Add("Authorization", "bearer " + App.CurrentUser.AccessToken);
                    client.BaseAddress = new Uri(ServerSites.CoachApiSite);
                    // The relative URL ends with the notification ID and then the user ID.
                    // Notification 42 for user 7 gives "Notification/UploadAttachment/42/7".
                    string RequestUrl = "Notification/UploadAttachment/" + NotificationId.ToString() + "/" + CommonHelper.ConvertToString((object)App.CurrentUser.UserId);
                    var results = await client.PostAsync(RequestUrl, multi);
                    multi.Dispose();
                    // A failed status shows its own upload alert here. The send methods then show
                    // a second error alert after this returns false.
                    if (!results.IsSuccessStatusCode)
                    {
                        UserDialogs.Instance.Alert(AppResources.ErrorWhileUploadingFiles);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, "CameraService.UploadAttachments");
                return false;
            }
            return true;
        }
        /// <summary>
        /// Removes the tapped attachment from the shared list and hides the attachment area when
        /// none remain.
        /// </summary>
        public Command DeselectFlexboxItemCommand => _deselectFlexboxItemCommand ?? (_deselectFlexboxItemCommand = new Command((e) =>
        {
            var selectedItem = e as Attachments;
            SelectedAttachments.Remove(selectedItem);
            ShowAttachments = (SelectedAttachments.Count == 0 ? false : true);
        }));
        Command _deselectFlexboxItemCommand;
        #endregion

        #region Students UI Bind

        public bool SelectStudentHeaderStackVisible
        {
            get { return _selectStudentHeaderStackVisible; }
            set
            {
                _selectStudentHeaderStackVisible = value;
                onPropChange("SelectStudentHeaderStackVisible");
            }
        }
        bool _selectStudentHeaderStackVisible;
        #endregion
        #region Methods
        /// <summary>
        /// The parameter is converted to a string and then to an integer, so values like "0", "1"
        /// or 1 all pass through the SelectedIndex setter. Null is ignored.
        /// </summary>
        public Command SelectedIndexComand => _selectedIndexComand ?? (_selectedIndexComand = new Command(async (e) =>
        {
            if (e != null)
            {
                SelectedIndex = CommonHelper.ConvertToInteger(CommonHelper.ConvertToString(e));
            }
        }));
        Command _selectedIndexComand;
        #endregion
    }
}
