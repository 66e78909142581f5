/*
 * A MAUI content page whose constructor only loads its XAML-declared layout.
 */
namespace RalriVio.Pages.Shared;

public partial class ResetPasswordMessageSentPage : ContentPage
{
	public ResetPasswordMessageSentPage()
	{
		InitializeComponent();
	}
}
