using RalriVio.ViewModels.Coach;
using Mopups.Pages;
using CommunityToolkit.Maui.Views;
using RalriVio.Controls;
using RalriVio.Extensions;

namespace RalriVio.Pages.Coach
{
	public partial class TakeAttendancePage : ContentPage
	{
		public TakeAttendancePage()
		{
			// Builds the XAML layout; its bindings stay empty until a BindingContext is assigned.
			InitializeComponent();
		}
	}
}
