using System.Net.Http.Json;
using RalriVio.Models;
using LorvaRel.Objects;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;

namespace RalriVio.Pages.Coach;

public partial class NewInjuryPage : ContentPage
{
	public NewInjuryPage()
	{
		InitializeComponent();

		// Builds one display name per coached athlete, in list order, so the picker shows the
		// athletes' full names.
		foreach (LorvaRel.Objects.User user in App.appUser.CoachedUsers)
		{
			UserPickerOptions.Add($"{user.FirstName + " " + user.LastName}");
		}

		// Set after filling the list so bindings read this page, including UserPickerOptions.
		BindingContext = this;
    }
}
