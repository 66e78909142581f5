namespace RalriVio.Pages.Coach;

/// <summary>
/// The profile tab of the student overview (NewStudentOverviewPage); its BindingContext is a
/// StudentProfileTabPageModel.
/// </summary>
public partial class StudentProfileTabPage : ContentView
{
	public StudentProfileTabPage()
	{
		InitializeComponent();
	}
}
