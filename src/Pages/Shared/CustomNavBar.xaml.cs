/*
 * Reusable navigation bar view whose layout comes from its XAML markup.
 */
namespace RalriVio.Pages.Shared;

public partial class CustomNavBar : ContentView
{
	public CustomNavBar()
	{

        // Builds the child controls declared in the XAML.
        InitializeComponent();
	}
}
