using Microsoft.Maui.Controls;
using RalriVio.Models;
using RalriVio.PageModels.Emr.Injury;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace RalriVio.Pages.Emr.Injury;

/// <summary>
/// The pro multi-choice list. Callers reach the model through BindingContext right after
/// construction, set ListJsonString, push the page and listen to OnItemSelect.
/// </summary>
public partial class MultiOptionsPagePro : ContentPage
{
    public MultiOptionsPagePro()
    {
        InitializeComponent();
        BindingContext = new MultiOptionsPageModelPro();
    }

    protected MultiOptionsPageModelPro ViewModel => BindingContext as MultiOptionsPageModelPro;

    protected override void OnAppearing()
    {
        base.OnAppearing();

        string json = ViewModel.ListJsonString;

        // Callers that never set IsReferredToOrLocation get the plain list from the JSON here.
        if (!string.IsNullOrEmpty(json) && !ViewModel.IsReferredToOrLocation)
        {
            ViewModel.DataList = JsonConvert.DeserializeObject<ObservableCollection<InjuryRefDetailSelectedPro>>(json);
        }
    }
}
