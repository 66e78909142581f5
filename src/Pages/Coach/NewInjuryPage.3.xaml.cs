namespace RalriVio.Pages.Coach;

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
