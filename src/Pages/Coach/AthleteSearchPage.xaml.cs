namespace RalriVio.Pages.Coach;

/// <summary>
/// The coach's athlete search (the Athletes tab); ViewFactory binds it to an
/// AthleteSearchMasterPageModel.
/// </summary>
public partial class AthleteSearchPage : ContentPage
{
	public AthleteSearchPage()
	{
		InitializeComponent();
	}
}
