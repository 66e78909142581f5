namespace RalriVio.Pages.Coach;

public partial class MessageSettingPage : ContentPage
{
	/// <summary>
	/// Page is built entirely from XAML; visibility toggles start hidden there.
	/// </summary>
	public MessageSettingPage()
	{
		// Must run first so named elements like backButton exist.
		InitializeComponent();
	}
}
