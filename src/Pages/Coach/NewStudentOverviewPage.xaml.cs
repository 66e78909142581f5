namespace RalriVio.Pages.Coach;

/// <summary>
/// The student overview: the athlete's name, SID and birth date, the tab strip and the view of
/// the selected tab. Callers make it with a NewStudentOverviewPageModel as its BindingContext.
/// </summary>
public partial class NewStudentOverviewPage : ContentPage
{
	public NewStudentOverviewPage()
	{
		InitializeComponent();
	}
}
