namespace RalriVio.Pages.Coach;

/// <summary>
/// The performance tracker's master screen; ViewFactory binds it to a
/// PublicPerformanceTrackerMasterPageModel.
/// </summary>
public partial class PublicPerformanceTrackerMasterPage : ContentPage
{
	public PublicPerformanceTrackerMasterPage()
	{
		InitializeComponent();
	}
}
