namespace RalriVio.Pages.Health;

/// <summary>
/// Recipients of a health chat; ViewFactory binds it to a
/// SelectRecipientsForHealthUserPageModel.
/// </summary>
public partial class SelectRecipientsForHealthUserPage : ContentPage
{
	public SelectRecipientsForHealthUserPage()
	{
		InitializeComponent();
	}
}
