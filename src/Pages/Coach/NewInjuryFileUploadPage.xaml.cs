/*
 * Code-behind page whose constructor only builds the layout from its XAML markup.
 */
namespace RalriVio.Pages.Coach;

public partial class NewInjuryFileUploadPage : ContentPage
{
	public NewInjuryFileUploadPage()
	{
		InitializeComponent();
	}
}
