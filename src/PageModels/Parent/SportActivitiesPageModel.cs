/*
 * Loads the sports a student can pick, lets a parent toggle them, and posts the choices back. When
 * the page appears, GetSchoolSports fetches a JSON string for the student and district,
 * deserializes it into SportActivities, and copies its three lists (combined, female, male) into
 * observable collections that the page binds to. Tapping an item runs one of three toggle commands
 * that flip IsSelected, and that setter also swaps the checkbox image. Saving walks all three
 * collections, splits every item's Id into selected and not-selected lists, and serializes them
 * with the student and district ids; on a non-null reply it shows an alert and pops the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PublicApiCall;

namespace RalriVio.PageModels.Parent
{
    public class SportActivitiesPageModel : PageModels.Shared.BasePageModel
    {
        private ObservableCollection<Combined> _combinedActivitiesList;
        private ObservableCollection<Female> _femaleActivitiesList;
        private ObservableCollection<Male> _maleActivitiesList;
        /// <summary>
        /// Holds the server's SelectedSportsName entries joined with commas, for display only.
        /// </summary>
        private string _mandatorilyList;
        /// <summary>
        /// Each command is created lazily on its first get and cached here, so every binding reuses
        /// the same instance.
        /// </summary>
        private ICommand _combineditemTabbedCommand;
        private ICommand _femaleitemTabbedCommand;
        private ICommand _maleitemTabbedCommand;
        private ICommand _saveActivitiesCommand;

        #region Public Variables



        /// <summary>
        /// Set once by the constructor; StudentMini.ID and DistrictGuid are sent as strings with
        /// both the load request and the save request.
        /// </summary>
        public StudentCell StudentMini { get; set; }
        public Guid DistrictGuid { get; set; }
        /// <summary>
        /// Each setter replaces the whole collection and raises a change notice through
        /// onPropChange so the view rebinds. Toggles on items inside the collection rely on the
        /// items' own notifications instead.
        /// </summary>
        public ObservableCollection<Combined> CombinedActivitiesList
        {
            get { return _combinedActivitiesList; }
            set
            {
                _combinedActivitiesList = value;
                onPropChange(nameof(CombinedActivitiesList));
            }
        }
        public ObservableCollection<Female> FemaleActivitiesList
        {
            get { return _femaleActivitiesList; }
            set
            {
                _femaleActivitiesList = value;
                onPropChange(nameof(FemaleActivitiesList));
            }
        }
        public ObservableCollection<Male> MaleActivitiesList
        {
            get { return _maleActivitiesList; }
            set
            {
                _maleActivitiesList = value;
                onPropChange(nameof(MaleActivitiesList));
            }
        }       
        public string MandatorilyList
        {
            get { return _mandatorilyList; }
            set
            {
                _mandatorilyList = value;
                onPropChange(nameof(MandatorilyList));
        }
        }
        #endregion

        public SportActivitiesPageModel(StudentCell s, Guid districtGuid) : base(true)
        {
            StudentMini = s;
            DistrictGuid = districtGuid;
        }
        /// <summary>
        /// Runs the base appearing logic first, then reloads the sports. Each time the page appears
        /// and the server answers, the collections are rebuilt and any unsaved toggles are
        /// replaced.
        /// </summary>
        public override async void OnAppearing(params object[] o)
        {
            base.OnAppearing(o);
            await GetSchoolSports();
        }

        #region Private Commands

        ///
        /// Combined Item tapped Command
        /// 
        public ICommand CombinedItemTabbedCommand
        {
            get
            {
                // The lambda hands the tapped Combined item to the toggle method.
                return _combineditemTabbedCommand ?? (_combineditemTabbedCommand = new MvvmHelpers.Commands.AsyncCommand<Combined>
                (async (tabbedItem) => await ExecuteCombineditemItemTabbedCommand(tabbedItem)));
            }
        }
        private async Task ExecuteCombineditemItemTabbedCommand(Combined tabbedItem)
        {
            // Flipping IsSelected also sets CheckboxImage through the item's setter. For example,
            // going from false to true shows blue_checked.png.
            tabbedItem.IsSelected = !tabbedItem.IsSelected;
        }

        ///
        /// Female Item tapped Command
        /// 
        public ICommand FemaleItemTabbedCommand
        {
            get
            {
                return _femaleitemTabbedCommand ?? (_femaleitemTabbedCommand = new MvvmHelpers.Commands.AsyncCommand<Female>
                (async (tabbedItem) => await ExecuteFemaleitemItemTabbedCommand(tabbedItem)));
            }
        }
        private async Task ExecuteFemaleitemItemTabbedCommand(Female tabbedItem)
        {
            // Same toggle as for combined items; the Female setter picks the image.
            tabbedItem.IsSelected = !tabbedItem.IsSelected;
        }

        ///
        /// Male Item tapped Command
        /// 
        public ICommand MaleItemTabbedCommand
        {
            get
            {
                return _maleitemTabbedCommand ?? (_maleitemTabbedCommand = new MvvmHelpers.Commands.AsyncCommand<Male>
                (async (tabbedItem) => await ExecuteMaleItemItemTabbedCommand(tabbedItem)));
            }
        }
        private async Task ExecuteMaleItemItemTabbedCommand(Male tabbedItem)
        {
            // Same toggle as for combined items; the Male setter picks the image.
            tabbedItem.IsSelected = !tabbedItem.IsSelected;
        }

        /// <summary>
        /// Save Activities
        /// </summary>
        public ICommand SaveActivitiesCommand
        {
            get
            {
                // The method group is passed directly; the payload is built from the three
                // collections.
                return _saveActivitiesCommand ?? (_saveActivitiesCommand = new MvvmHelpers.Commands.AsyncCommand<Combined>(ExecuteSaveCommand));
            }
        }
        private async Task ExecuteSaveCommand(Combined TabbedItem)
        {
            try
            {
                // Every item in the three collections lands in exactly one of these lists, in the
                // order combined, female, male, and a null collection is skipped. Example:
                // combined ids 1 (selected) and 2 plus female id 5 (selected) give selected [1, 5]
                // and not selected [2].
                List<int> parentSelectedActivityID = new List<int>();
                List<int> parentNotSelectedActivityID = new List<int>();
                
                if (CombinedActivitiesList != null)
                {
                    foreach (Combined d in CombinedActivitiesList)
                    {
                        if ((bool)d.IsSelected)
                        {
                            parentSelectedActivityID.Add(d.Id);
                        }
                        else
                        {
                            parentNotSelectedActivityID.Add(d.Id);
                        }
                    }
                }
                if (FemaleActivitiesList != null)
                {
                    foreach (Female d in FemaleActivitiesList)
                    {
                        if ((bool)d.IsSelected)
                        {
                            parentSelectedActivityID.Add(d.Id);
                        }
                        else
                        {
                            parentNotSelectedActivityID.Add(d.Id);
                        }
                    }
                }
                if (MaleActivitiesList != null)
                {
                    foreach (Male d in MaleActivitiesList)
                    {
                        if ((bool)d.IsSelected)
                        {
                            parentSelectedActivityID.Add(d.Id);
                        }
                        else
                        {
                            parentNotSelectedActivityID.Add(d.Id);
                        }
                    }
                }
                // The property names of this anonymous object become the JSON keys exactly as
                // written, so renaming them changes what the server receives.
                var data = new
                {
                    LoggedInStudentId = StudentMini.ID.ConvertToString(),
                    SchoolGUID = DistrictGuid.ConvertToString(),
                    parentSelectedActvityID = parentSelectedActivityID,
                    parentNotSelectedActvityID = parentNotSelectedActivityID
                };
                var dataString = JsonConvert.SerializeObject(data);
                // A null reply shows no alert and leaves the page open with its selections.
                var json = await StudentApiCallPublic.Get().SaveGeneralActivities(dataString);
                if (json != null)
                {
                    await AlertAsync(AppResources.SelectedSportSaved);
                    // Navigation back happens only after the awaited alert completes.
                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                // Any exception is written to the console and the global log and then swallowed,
                // so the page stays open and the selections are kept.
                Console.WriteLine(ex);
                App.GlobalLog(ex, "SportActivitiesPageModel.ExecuteSaveCommand");
                return;
            }
        }
        #endregion
        /// <summary>
        /// Fetches the student's sports for the district and rebuilds the three collections. It
        /// does nothing when the reply or its deserialized object is null, and it logs and swallows
        /// any exception.
        /// </summary>
        public async Task GetSchoolSports(bool executeViewCloseCmd = true)
        {
            
            try
            {
                var parentTask = await StudentApiCallPublic.Get().GetSchoolSports(StudentMini.ID.ConvertToString(), DistrictGuid.ConvertToString());
                if (parentTask != null)
                {
                    SportActivities _sportActivities = JsonConvert.DeserializeObject<SportActivities>(parentTask);
                    if (_sportActivities != null)
                    {
                        // New collections are built from the deserialized lists, so each setter
                        // fires and the view rebinds.
                        CombinedActivitiesList = new ObservableCollection<Combined>(_sportActivities.Combined);
                        FemaleActivitiesList = new ObservableCollection<Female>(_sportActivities.Female);
                        MaleActivitiesList = new ObservableCollection<Male>(_sportActivities.Male);
                        // The null-conditional check covers a missing list. An empty or missing
                        // list leaves MandatorilyList at its previous value.
                        if (_sportActivities.SelectedSportsName?.Count > 0)
                        {
                            // Example: ["Soccer", "Tennis"] becomes "Soccer, Tennis".
                            MandatorilyList = string.Join(", ", _sportActivities.SelectedSportsName);
                        }
                    }
                }
                return;

            }
            catch (Exception ex)
            
            {
                App.GlobalLog(ex, NewRelicConstant.STUDENT_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_STUDENT_FORM_MINI);
                return;
            }
        }
    }
    /// <summary>
    /// A selectable sport row; Female and Male repeat the same fields and checkbox rules.
    /// </summary>
    public class Combined : ObservableObject
    {

        /// <summary>
        /// Defaults to true, so an item whose data never sets Active shows the blue unchecked image
        /// rather than the grey one.
        /// </summary>
        private bool _active = true;
        public int Id { get; set; }
        public string SportName { get; set; }
        public string Gender { get; set; }
        public string SportAbrv { get; set; }
        public string SortOrder { get; set; }
        public object NcsA_ID { get; set; }
        public bool Active
        {
            get { return _active; }
            set { _active = value; OnPropertyChanged(nameof(Active)); }
        }
        private string _checkboxImage;
        private bool _isSelected;

        public string CheckboxImage
        {
            get { return _checkboxImage; }
            set
            {
                _checkboxImage = value;
                OnPropertyChanged(nameof(CheckboxImage));
            }
        }
        /// <summary>
        /// CheckboxImage is recomputed only when IsSelected is set. Selected gives
        /// blue_checked.png, unselected and Active gives blue_unchecked.png, and any other case
        /// gives checkbox_gray.png. Changing Active later does not redraw the image, so Active has
        /// to be set before IsSelected for the grey image to appear.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                if (_isSelected)
                    CheckboxImage = "blue_checked.png";
                else if (Active)
                    CheckboxImage = "blue_unchecked.png";
                else
                    CheckboxImage = "checkbox_gray.png";

                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
    /// <summary>
    /// Same shape and checkbox rules as Combined, kept as a separate type for the female list and
    /// its own tap command.
    /// </summary>
    public class Female : ObservableObject
    {

        private bool _active = true;
        public int Id { get; set; }
        public string SportName { get; set; }
        public string Gender { get; set; }
        public string SportAbrv { get; set; }
        public string SortOrder { get; set; }
        public object NcsA_ID { get; set; }
        public bool Active
        {
            get { return _active; }
            set { _active = value; OnPropertyChanged(nameof(Active)); }
        }
        private string _checkboxImage;
        private bool _isSelected;

        public string CheckboxImage
        {
            get { return _checkboxImage; }
            set
            {
                _checkboxImage = value;
                OnPropertyChanged(nameof(CheckboxImage));
            }
        }
        /// <summary>
        /// Follows the same image order as Combined: set Active first, because only this setter
        /// refreshes CheckboxImage.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                if (_isSelected)
                    CheckboxImage = "blue_checked.png";
                else if (Active)
                    CheckboxImage = "blue_unchecked.png";
                else
                    CheckboxImage = "checkbox_gray.png";

                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }
    /// <summary>
    /// Same shape and checkbox rules as Combined, kept as a separate type for the male list and its
    /// own tap command.
    /// </summary>
    public class Male : ObservableObject
    {

        private bool _active = true;
        public int Id { get; set; }
        public string SportName { get; set; }
        public string Gender { get; set; }
        public string SportAbrv { get; set; }
        public string SortOrder { get; set; }
        public object NcsA_ID { get; set; }
        public bool Active
        {
            get { return _active; }
            set { _active = value; OnPropertyChanged(nameof(Active)); }
        }
        private string _checkboxImage;
        private bool _isSelected;

        public string CheckboxImage
        {
            get { return _checkboxImage; }
            set
            {
                _checkboxImage = value;
                OnPropertyChanged(nameof(CheckboxImage));
            }
        }
        /// <summary>
        /// Follows the same image order as Combined: set Active first, because only this setter
        /// refreshes CheckboxImage.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                if (_isSelected)
                    CheckboxImage = "blue_checked.png";
                else if (Active)
                    CheckboxImage = "blue_unchecked.png";
                else
                    CheckboxImage = "checkbox_gray.png";

                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }


    /// <summary>
    /// The shape of the JSON returned by GetSchoolSports, which Newtonsoft fills by matching keys
    /// to these property names.
    /// </summary>
    public class SportActivities
    {
        /// <summary>
        /// Gets or sets the value of Male
        /// </summary>
        public List<Male> Male { get; set; }

        /// <summary>
        /// Gets or sets the value of Female
        /// </summary>
        public List<Female> Female { get; set; }

        /// <summary>
        /// Gets or sets the value of Combined
        /// </summary>
        public List<Combined> Combined { get; set; }
        /// <summary>
        /// Names that GetSchoolSports joins into MandatorilyList; the page tolerates this list
        /// being absent.
        /// </summary>
        public List<string> SelectedSportsName { get; set; }
    }
}
