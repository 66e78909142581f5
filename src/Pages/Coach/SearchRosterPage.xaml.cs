/*
 * Defines a MAUI page whose layout is loaded from XAML compiled at build time.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace RalriVio.Pages.Coach
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SearchRosterPage : ContentPage
	{
		public SearchRosterPage()
		{
			// Builds the controls declared in the XAML; named elements stay unset until this runs.
			InitializeComponent();
		}
	}
}
