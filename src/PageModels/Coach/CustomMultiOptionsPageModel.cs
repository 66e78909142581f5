/*
 * Backs a multi-select list page that runs in one of two modes, chosen by IsReferredToOrLocation.
 * In one mode it holds a list of InjuryRefDetailSelected items, in the other a list of
 * IDValuePairForCB items, and either list is deserialized from ListJsonString. The caller must set
 * ListJsonString before setting the mode flag, because the flag's setter does the parsing. Tapping
 * a row toggles its selection, while the plus and minus commands change a per-item count and set
 * IsSelected from the new count. CloseAndContinueCommand hands the edited list back through the
 * two events and pops the page.
 */
using System;
using System.Collections.ObjectModel;
using RalriVio.PageModels.Shared;
using Microsoft.Maui.Controls;
using RalriVio.Helpers;
using RalriVio.Models;
using Newtonsoft.Json;

namespace RalriVio.PageModels.Coach
{
    public class CustomMultiOptionsPageModel : BasePageModel
    {
        /// <summary>
        /// Raised by CloseAndContinueCommand in both modes with whatever DataList holds at that
        /// moment.
        /// </summary>
        public EventHandler<ObservableCollection<InjuryRefDetailSelected>> OnItemSelect;
        /// <summary>
        /// Raised only when IsReferredToOrLocation is true, and always before OnItemSelect.
        /// </summary>
        public EventHandler<ObservableCollection<IDValuePairForCB>> OnReferredItemSelect;
        ObservableCollection<IDValuePairForCB> referredList;

        ObservableCollection<InjuryRefDetailSelected> _dataList;
        String _title;
        bool _isReferredToOrLocation;

        public CustomMultiOptionsPageModel() : base(true) { }


        public ObservableCollection<IDValuePairForCB> ReferredList
        {
            get => referredList;
            set
            {
                referredList = value;
                onPropChange(nameof(ReferredList));
            }
        }

        public ObservableCollection<InjuryRefDetailSelected> DataList
        {
            get => _dataList;
            set
            {
                _dataList = value;
                onPropChange(nameof(DataList));
            }
        }

        public String Title
        {
            get => _title;
            set
            {
                _title = value;
                onPropChange(nameof(Title));
            }
        }

        public bool IsReferredToOrLocation
        {
            get => _isReferredToOrLocation;
            set
            {
                _isReferredToOrLocation = value;
                // Either mode replaces its list with a fresh deserialization. Setting the flag
                // again therefore discards counts and selections made on the earlier list objects.
                if (_isReferredToOrLocation)
                {
                    ReferredList = JsonConvert.DeserializeObject<ObservableCollection<IDValuePairForCB>>(ListJsonString);
                }
                else
                {
                    DataList = JsonConvert.DeserializeObject<ObservableCollection<InjuryRefDetailSelected>>(ListJsonString);
                }
                onPropChange(nameof(IsReferredToOrLocation));
            }
        }

        /// <summary>
        /// Plain auto-property with no notification. It must hold the JSON array before
        /// IsReferredToOrLocation is assigned.
        /// </summary>
        public String ListJsonString { get; set; }

        Command _lVTapCommand;

        public Command LVTapCommand
        {
            // The parameter is the tapped row's item. A tap flips IsSelected without touching
            // CustomTextValue, so a row can end up selected with a count of 0 or deselected with a
            // count above 0. Parameters of any other type are ignored.
            get => _lVTapCommand ?? (_lVTapCommand = new Command(async (e) =>
            {
                if (e is InjuryRefDetailSelected)
                {
                    var val = e as InjuryRefDetailSelected;
                    val.IsSelected = !val.IsSelected;
                }
                else if (e is IDValuePairForCB)
                {
                    var val = e as IDValuePairForCB;
                    val.IsSelected = !val.IsSelected;
                }
            }));
        }

        Command _plusCommand;
        public Command PlusCommand
        {
            // Each press adds one and then marks the item selected once the count is positive. For
            // example, a count of 0 becomes 1 and IsSelected turns true. This command sets no
            // upper limit.
            get => _plusCommand ?? (_plusCommand = new Command(async (e) =>
            {
                if (e is InjuryRefDetailSelected)
                {
                    var val = e as InjuryRefDetailSelected;
                    val.CustomTextValue = val.CustomTextValue + 1;
                    if (val.CustomTextValue > 0)
                    {
                        val.IsSelected = true;
                    }
                }
                else if (e is IDValuePairForCB)
                {
                    var val = e as IDValuePairForCB;
                    val.CustomTextValue = val.CustomTextValue + 1;
                    if (val.CustomTextValue > 0)
                    {
                        val.IsSelected = true;
                    }
                }
            }));
        }

        Command _minusCommand;
        public Command MinusCommand
        {
            // A press at 0 does nothing, so counts never go below 0 here. Otherwise one is
            // subtracted and selection follows the result: 2 becomes 1 and stays selected, while 1
            // becomes 0 and is deselected.
            get => _minusCommand ?? (_minusCommand = new Command(async (e) =>
            {
                if (e is InjuryRefDetailSelected)
                {
                    var val = e as InjuryRefDetailSelected;
                    if (val.CustomTextValue == 0)
                    {
                        return;
                    }
                    val.CustomTextValue = val.CustomTextValue - 1;
                    if (val.CustomTextValue == 0)
                    {
                        val.IsSelected = false;
                    }
                    else
                    {
                        val.IsSelected = true;
                    }
                }
                else if (e is IDValuePairForCB)
                {
                    var val = e as IDValuePairForCB;
                    if (val.CustomTextValue == 0)
                    {
                        return;
                    }
                    val.CustomTextValue = val.CustomTextValue - 1;
                    if (val.CustomTextValue == 0)
                    {
                        val.IsSelected = false;
                    }
                    else
                    {
                        val.IsSelected = true;
                    }
                }
            }));
        }

        Command _closeAndContinueCommand;

        public Command CloseAndContinueCommand
        {
            get => _closeAndContinueCommand ?? (_closeAndContinueCommand = new Command(async (e) =>
            {
                try
                {
                    // When offline, neither event fires and the page stays open.
                    if (!await IsInternetAvailableAsync())
                    {
                        return;
                    }
                    // Listeners receive the same list objects the page edited, so they see every
                    // toggle and count change.
                    if (IsReferredToOrLocation)
                    {
                        OnReferredItemSelect?.Invoke(this, ReferredList);
                    }
                    OnItemSelect?.Invoke(this, DataList);
                    // The page is popped only after both handlers have returned, because Invoke
                    // runs them synchronously.
                    await Navigation.PopAsync();
                }
                catch (Exception ex) { App.GlobalLog(ex, NewRelicConstant.CUSTOM_MULTIOPTIONS_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CLOSE_AND_CONTINUE_COMMAND); }
            }));
        }
    }
}
