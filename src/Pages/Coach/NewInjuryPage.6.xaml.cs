using LorvaRel.Objects.Enums;
using RalriVio.Services;

namespace RalriVio.Pages.Coach;

public partial class NewInjuryPage : ContentPage
{
	public NewInjuryPage()
	{
		// Builds the controls declared in the page's XAML; must run first.
		InitializeComponent();
	}

	private sealed partial class PageState
	{
	}
}
