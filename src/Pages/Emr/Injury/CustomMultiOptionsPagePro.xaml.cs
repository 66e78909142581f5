using Microsoft.Maui.Controls;
using RalriVio.Models;
using RalriVio.PageModels.Emr.Injury;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace RalriVio.Pages.Emr.Injury;

/// <summary>
/// The pro list with a count per choice (modalities, exercises). Callers reach the model through
/// BindingContext right after construction, set ListJsonString, push the page and listen to
/// OnItemSelect.
/// </summary>
public partial class CustomMultiOptionsPagePro : ContentPage
{
    public CustomMultiOptionsPagePro()
    {
        InitializeComponent();
        BindingContext = new CustomMultiOptionsPageModelPro();
    }

    protected CustomMultiOptionsPageModelPro ViewModel => BindingContext as CustomMultiOptionsPageModelPro;

    protected override void OnAppearing()
    {
        base.OnAppearing();

        string json = ViewModel.ListJsonString;

        // A null or empty string keeps the current list.
        if (!string.IsNullOrEmpty(json))
        {
            ViewModel.DataList = JsonConvert.DeserializeObject<ObservableCollection<InjuryRefDetailSelectedPro>>(json);
        }
    }
}
