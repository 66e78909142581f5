/*
 * A MAUI page whose constructor only loads its XAML layout.
 */
using Mopups.Pages;
using CommunityToolkit.Maui.Views;
using RalriVio.Controls;

namespace RalriVio.Pages.Coach
{
	public partial class TakeAttendancePage : ContentPage
	{
		public TakeAttendancePage()
		{
			// Builds the elements declared in this page's XAML markup.
			InitializeComponent();
		}
	}
}
