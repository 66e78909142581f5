/*
 * A MAUI page that creates its own view model and, on each appearance, rebuilds that model's list
 * from the JSON string it holds.
 */
using Microsoft.Maui.Controls;
using RalriVio.Models;
using RalriVio.PageModels.Coach;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace RalriVio.Pages.Coach;

public partial class MultiOptionsPage : ContentPage
{
    public MultiOptionsPage()
    {
        InitializeComponent();
        BindingContext = new MultiOptionsPageModel();
    }

    protected MultiOptionsPageModel ViewModel => BindingContext as MultiOptionsPageModel;

    protected override void OnAppearing()
    {
        base.OnAppearing();
        
        string json = ViewModel.ListJsonString;
        
        // A null or empty string leaves DataList as it was.
        if (!string.IsNullOrEmpty(json))
        {
            // Replaces the whole collection with a new deserialized instance rather than updating
            // existing items.
            ViewModel.DataList = JsonConvert.DeserializeObject<ObservableCollection<InjuryRefDetailSelected>>(json);
        }
    }
}
