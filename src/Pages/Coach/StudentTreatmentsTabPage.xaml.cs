using RalriVio.Helpers;

namespace RalriVio.Pages.Coach;

public partial class StudentTreatmentsTabPage : ContentView
{
	/// <summary>
	/// Binds to the inherited context; the tab sets no own view model.
	/// </summary>
	public StudentTreatmentsTabPage()
	{
		// Builds the treatments list and add button declared in the XAML.
		InitializeComponent();
	}
}
