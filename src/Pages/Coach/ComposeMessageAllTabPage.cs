/*
 * A MAUI content view that does nothing beyond building its layout from the XAML markup paired
 * with it.
 */
using Microsoft.Maui.Controls;

namespace RalriVio.Pages.Coach;

public partial class ComposeMessageAllTabPage : ContentView
{
	public ComposeMessageAllTabPage()
	{
		InitializeComponent();
	}
}
