// Kept out of the build: three pieces of NewInjuryPage that belong to another program. Each
// repeats the page's constructor and calls what exists nowhere in this project (CheckBackButton,
// an `Injury` query property, InjuryViewModel.Instance, _previousWidth/_previousHeight,
// App.appUser.CoachedUsers, UserPickerOptions). The page's own code-behind is NewInjuryPage.xaml.cs.
using System.Net.Http.Json;
using RalriVio.Models;
using LorvaRel.Objects;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;

// from NewInjuryPage.3.xaml.cs
namespace RalriVio.Pages.Coach
{
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NewInjuryPage : ContentPage
{
	public NewInjuryPage()
	{
		InitializeComponent();
		// Runs after InitializeComponent, so XAML-defined elements already exist here.
		CheckBackButton();
	}
}
}

// from NewInjuryPage.4.xaml.cs
namespace RalriVio.Pages.Coach
{
[QueryProperty(nameof(Injury), nameof(Injury))]
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NewInjuryPage : ContentPage
{
    public DateTime NewCalendarDate { get; set; }

    public NewInjuryPage()
    {
        InitializeComponent();

        // Runs before layout, so Width and Height hold MAUI's unmeasured value of -1 here.
        _previousWidth = Width;
        _previousHeight = Height;
        _viewModel = InjuryViewModel.Instance;
    }
}
}

// from NewInjuryPage.5.xaml.cs
namespace RalriVio.Pages.Coach
{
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
}
