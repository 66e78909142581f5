/*
 * Backs a multi-select list page. Setting IsReferredToOrLocation turns ListJsonString into either
 * ReferredList or DataList, and tapping an item flips its IsSelected flag. Closing passes the
 * lists to subscribers through the two events and then pops the page. ListJsonString must be
 * assigned before IsReferredToOrLocation, because the setter parses it at that moment.
 */
using RalriVio.Models;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Emr.Injury;

public class MultiOptionsPageModelPro : BasePageModel
{
    public EventHandler<System.Collections.ObjectModel.ObservableCollection<InjuryRefDetailSelectedPro>> OnItemSelect;
    public EventHandler<System.Collections.ObjectModel.ObservableCollection<IDValuePairForCB>> OnReferredItemSelect;

    System.Collections.ObjectModel.ObservableCollection<IDValuePairForCB> referredList;
    public System.Collections.ObjectModel.ObservableCollection<IDValuePairForCB> ReferredList
    {
        get { return referredList; }
        set
        {
            referredList = value; 
            onPropChange(nameof(ReferredList));
        }
    }

    System.Collections.ObjectModel.ObservableCollection<InjuryRefDetailSelectedPro> _dataList;
    public System.Collections.ObjectModel.ObservableCollection<InjuryRefDetailSelectedPro> DataList
    {
        get { return _dataList; }
        set
        {
            _dataList = value;
            onPropChange(nameof(DataList));
        }
    }

    string _title;
    public string Title
    {
        get { return _title; }
        set
        {
            _title = value;
            onPropChange(nameof(Title));
        }
    }

    bool _isReferredToOrLocation;
    public bool IsReferredToOrLocation
    {
        get
        {
            return _isReferredToOrLocation;
        }
        set
        {
            _isReferredToOrLocation = value;

            // The flag decides which list is filled; the other keeps its earlier value. Setting
            // false still parses the JSON, into DataList.
            if(_isReferredToOrLocation)
            {
                ReferredList = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.ObjectModel.ObservableCollection<IDValuePairForCB>>(ListJsonString);
            }
            else
            {
                DataList = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.ObjectModel.ObservableCollection<InjuryRefDetailSelectedPro>>(ListJsonString);
            }
            

            onPropChange(nameof(IsReferredToOrLocation));
        }
    }

    public string ListJsonString { get; set; }

    #region LVTapCommand

    Microsoft.Maui.Controls.Command _lVTapCommand;
    public Microsoft.Maui.Controls.Command LVTapCommand
    {
        get
        {
            return _lVTapCommand ?? (_lVTapCommand = new Microsoft.Maui.Controls.Command(async (e) =>
            {
                // Taps on any other item type do nothing. Items are changed in place, so the
                // events later hand out these same edited objects.
                if (e is InjuryRefDetailSelectedPro)
                {
                    InjuryRefDetailSelectedPro dataModel = e as InjuryRefDetailSelectedPro;
                    dataModel.IsSelected = !dataModel.IsSelected;
                }
                else if (e is IDValuePairForCB)
                {
                    var dataModel = e as IDValuePairForCB;
                    dataModel.IsSelected = !dataModel.IsSelected;

                }
            }));
        }
    }
    #endregion

    #region CloseAndContinue

    Microsoft.Maui.Controls.Command _closeAndContinueCommand;
    public Microsoft.Maui.Controls.Command CloseAndContinueCommand
    {
        get
        {
            return _closeAndContinueCommand ?? (_closeAndContinueCommand = new Microsoft.Maui.Controls.Command(async (e) =>
            {
                // With no connection the page stays open and neither event is raised.
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }

                if (IsReferredToOrLocation)
                {
                    OnReferredItemSelect?.Invoke(this, ReferredList);
                }
                // This event is raised in both modes. In referred mode it carries whatever
                // DataList already holds, because that branch of the flag setter never fills it.
                OnItemSelect?.Invoke(this, DataList);

                // The handlers run before the pop, while this page is still on the navigation
                // stack.
                await Navigation.PopAsync();

            }));
        }
    }
    #endregion

    public MultiOptionsPageModelPro():base(true)
    {
    }
}
