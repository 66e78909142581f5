namespace RalriVio.Pages.Coach;

/// <summary>
/// Checks one equipment item in or out; its CheckInOutEquipmentPageModel is set as BindingContext
/// by the view factory.
/// </summary>
public partial class CheckInOutEquipmentPage : ContentPage
{
    public CheckInOutEquipmentPage()
    {
        InitializeComponent();
    }
}
