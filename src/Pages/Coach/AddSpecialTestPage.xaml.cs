namespace RalriVio.Pages.Coach;

/// <summary>
/// Represents a content page for adding a new special test.
/// </summary>
public partial class AddSpecialTestPage : ContentPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AddSpecialTestPage"/> class.
    /// </summary>
    public AddSpecialTestPage()
    {
        // Loads the XAML layout; bindings like SpecialTestList and FinishCommand resolve against a
        // BindingContext set elsewhere.
        InitializeComponent();
    }
}
