/*
 * Code-behind for a XAML content page whose constructor only loads its markup.
 */
namespace RalriVio.Pages.Shared;

public partial class ForgotPasswordPage : ContentPage
{
	public ForgotPasswordPage()
	{
		// Creates the controls declared in the page's XAML.
		InitializeComponent();
	}
}
