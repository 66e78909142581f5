/*
 * Content page whose constructor loads the controls declared in its XAML.
 */
namespace RalriVio.Pages.Parent;
using RalriVio.LanguageResource;

public partial class AddStudent_SelectStateDistrictPage : ContentPage
{
    public AddStudent_SelectStateDistrictPage()
    {
        // Must run before any control named in the XAML is accessed.
        InitializeComponent();
    }

    private void StatePicker_Unfocused(object sender, FocusEventArgs e)
    {

    }
}
