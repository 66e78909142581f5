/*
 * Runs a multi-select picker page. The caller sets ListJsonString and then IsReferredToOrLocation,
 * whose setter parses the JSON into ReferredList or DataList. Tapping a row flips that item's
 * IsSelected. Closing checks for a connection, passes the lists to the subscribed events and pops
 * the page.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using MvvmHelpers;
using Newtonsoft.Json;
using RalriVio.Models;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach
{
    public class MultiOptionsPageModel : BasePageModel
    {
        public MultiOptionsPageModel() : base(true)
        {
        }

        #region BackingFields

        private ObservableCollection<IDValuePairForCB> referredList;

        /// <summary>
        /// Raised by CloseAndContinueCommand with DataList, so subscribers read IsSelected on each
        /// item to learn the choices.
        /// </summary>
        public EventHandler<ObservableCollection<InjuryRefDetailSelected>> OnItemSelect;
        /// <summary>
        /// Raised only when IsReferredToOrLocation is true, and before OnItemSelect.
        /// </summary>
        public EventHandler<ObservableCollection<IDValuePairForCB>> OnReferredItemSelect;

        public ObservableCollection<IDValuePairForCB> ReferredList
        {
            get => referredList;
            set
            {
                referredList = value;
                onPropChange(nameof(ReferredList));
            }
        }

        #endregion BackingFields

        private ObservableCollection<InjuryRefDetailSelected> _dataList;

        public ObservableCollection<InjuryRefDetailSelected> DataList
        {
            get => _dataList;
            set
            {
                _dataList = value;
                onPropChange(nameof(DataList));
            }
        }

        private string _title;

        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                onPropChange(nameof(Title));
            }
        }

        private bool _isReferredToOrLocation;
        public bool IsReferredToOrLocation
        {
            get => _isReferredToOrLocation;
            set
            {
                _isReferredToOrLocation = value;
                // The JSON is parsed here and not when ListJsonString changes, so the string must
                // be set first. Setting the flag again builds a new list and loses earlier
                // selections.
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
        /// Changing this value has no effect until IsReferredToOrLocation is set again.
        /// </summary>
        public string ListJsonString { get; set; }

        private Command _lVTapCommand;

        public Command LVTapCommand => _lVTapCommand ?? (_lVTapCommand = new Command(async (e) =>
        {
            // Items of any other type are ignored. The selection is kept on the item itself.
            if (e is InjuryRefDetailSelected)
            {
                var model = e as InjuryRefDetailSelected;
                model.IsSelected = !model.IsSelected;
            }
            else if (e is IDValuePairForCB)
            {
                var model = e as IDValuePairForCB;
                model.IsSelected = !model.IsSelected;
            }

        }));

        private Command _closeAndContinueCommand;
        public Command CloseAndContinueCommand => _closeAndContinueCommand ?? (_closeAndContinueCommand = new Command(async (e) =>
        {
            // With no connection the page stays open and neither event fires.
            if (!await IsInternetAvailableAsync())
            {
                return;
            }
            if (IsReferredToOrLocation)
            {
                OnReferredItemSelect?.Invoke(this, ReferredList);
            }
            // Fires in both modes. In referred mode DataList keeps its last value, which is null
            // if it was never set.
            OnItemSelect?.Invoke(this, DataList);
            await Navigation.PopAsync();
        }));
    }
}
