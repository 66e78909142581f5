/*
 * Lets the user tick one or more schools and hands the result back through OnItemSelect. The
 * constructor copies the incoming IDValuePair items into observable SchoolIDValuePair rows,
 * LVTapCommand flips a row's Active flag, and CloseAndContinueCommand requires at least one active
 * row before it raises the event and pops the page.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using LorvaRel.Objects;
using RalriVio.Helpers;
using RalriVio.Interfaces;
using RalriVio.LanguageResource;
using RalriVio.PageModels.Shared;
using static RalriVio.Helpers.NewRelicConstant;

namespace RalriVio.PageModels.Coach
{
    public class SchoolMultiOptionPageModel : BasePageModel
    {
        /// <summary>
        /// Raised with the whole SchoolList, not just the ticked rows, so subscribers read each
        /// item's Active flag to learn the choice.
        /// </summary>
        public EventHandler<ObservableCollection<SchoolIDValuePair>> OnItemSelect;
        private bool _redCircleVisible;
        private ObservableCollection<SchoolIDValuePair> _SchoolList;

        /// <summary>
        /// A null argument leaves SchoolList null. Entries whose text equals
        /// AppResources.PickASchool are dropped, so a placeholder row from a single-choice picker
        /// never becomes a tickable school.
        /// </summary>
        public SchoolMultiOptionPageModel(ObservableCollection<IDValuePair> _schoolList = null) : base(true)
        {
            IsNotRootPage = true;
            ShowLogo = true;
            RedCircleVisible = false;

            var tempSchoolList = new ObservableCollection<SchoolIDValuePair>();

            if (_schoolList != null)
            {
                foreach (IDValuePair item in _schoolList)
                {
                    var newItem = new SchoolIDValuePair() { ID = item.ID, Active = item.Active, Value = item.Value };
                    if (item.Value != AppResources.PickASchool)
                        tempSchoolList.Add(newItem);
                }
                SchoolList = new ObservableCollection<SchoolIDValuePair>(tempSchoolList);
            }

        }

        public bool RedCircleVisible
        {
            get
            {
                return _redCircleVisible;
            }
            set
            {
                _redCircleVisible = value;
                onPropChange(nameof(RedCircleVisible));
            }
        }
        public ObservableCollection<SchoolIDValuePair> SchoolList
        {
            get
            {
                return _SchoolList;
            }
            set
            {
                _SchoolList = value;
                onPropChange(nameof(SchoolList));
            }
        }

        Command _lVTapCommand;
        public Command LVTapCommand => _lVTapCommand ??= new Command(async (e) =>
        {
            // Parameters that are not SchoolIDValuePair are ignored. Active raises
            // PropertyChanged, so the row's checked state updates in place without rebuilding the
            // list.
            if (e is SchoolIDValuePair tSchool)
            {
                tSchool.Active = !tSchool.Active;
            }
        });

        Command _closeAndContinueCommand;
        public Command CloseAndContinueCommand => _closeAndContinueCommand ??= new Command(async (e) =>
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;
                // If the constructor got no list, SchoolList is null here, and the exception from
                // Where lands in the catch below, where it is logged.
                var selectedSchool = SchoolList.Where(o => o.Active).ToList();
                if (selectedSchool != null && selectedSchool.Count != 0)
                {
                    // The event is raised before PopAsync, so the caller already holds the
                    // selection when this page closes.
                    OnItemSelect?.Invoke(this, SchoolList);
                    await Navigation.PopAsync();
                }
                else
                {
                    Alert(AppResources.PleaseSelectAtLeastOneSchool);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, SCHOOL_MULTI_OPTION_PAGEMODEL + DOT + CLOSE_AND_CONTINUE_COMMAND);
            }
        });

    }

    /// <summary>
    /// Mutable copy of IDValuePair whose Active flag serves as the checked state; only Active
    /// raises PropertyChanged.
    /// </summary>
    public class SchoolIDValuePair : ObservableObject
    {
        public int ID { get; set; }
        public string Value { get; set; }
        bool _active;
        public bool Active
        {
            get { return _active; }
            set
            {
                _active = value;
                OnPropertyChanged();
            }
        }
    }
}
