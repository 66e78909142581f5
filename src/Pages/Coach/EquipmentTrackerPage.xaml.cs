/*
 * Code-behind page whose constructor only builds its compiled XAML layout.
 */
using RalriVio.Controls;

namespace RalriVio.Pages.Coach;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EquipmentTrackerPage : ContentPage
{
	public EquipmentTrackerPage()
	{
		InitializeComponent();
	}
}
