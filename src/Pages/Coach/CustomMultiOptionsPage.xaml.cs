/*
 * Creates its own page model as binding context and, each time the page appears, rebuilds the
 * model's data list from the model's JSON string.
 */
using Newtonsoft.Json;
using RalriVio.Models;
using RalriVio.PageModels.Coach;
using System;
using System.Collections.ObjectModel;

namespace RalriVio.Pages.Coach
{
    public partial class CustomMultiOptionsPage : ContentPage
    {

        /// <summary>
        /// Null if the binding context is replaced with another type.
        /// </summary>
        protected CustomMultiOptionsPageModel ViewModel => BindingContext as CustomMultiOptionsPageModel;

        public CustomMultiOptionsPage()
        {
            InitializeComponent();
            BindingContext = new CustomMultiOptionsPageModel();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            var jsonString = ViewModel.ListJsonString;
            // A null or empty string leaves the current DataList untouched.
            if(!String.IsNullOrEmpty(jsonString))
            {
                // Replaces the whole collection rather than merging into it.
                ViewModel.DataList = JsonConvert.DeserializeObject<ObservableCollection<InjuryRefDetailSelected>>(jsonString);
            }
        }
    }
}
