namespace RalriVio.Pages.Coach;

/// <summary>
/// The results of an athlete search; ViewFactory binds it to an AthleteSearchDetailPageModel,
/// which runs the search. A tap on a row opens that athlete's overview.
/// </summary>
public partial class AthleteSearchResultPage : ContentPage
{
	public AthleteSearchResultPage()
	{
		InitializeComponent();
	}
}
