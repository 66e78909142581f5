namespace RalriVio.Pages.Shared;

public partial class LoginPage : ContentPage
{
	/// <summary>
	/// The login of one kind of account; its LoginPageModel is set as BindingContext by whoever
	/// opens it (ViewFactory).
	/// </summary>
	public LoginPage()
	{
		InitializeComponent();
	}
}
