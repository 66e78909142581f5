namespace RalriVio.Pages.Coach;

[QueryProperty(nameof(Injury), nameof(Injury))]
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NewInjuryPage : ContentPage
{
    public DateTime NewCalendarDate { get; set; }

    public NewInjuryPage()
    {
        InitializeComponent();

        // Runs before layout, so Width and Height hold MAUI's unmeasured value of -1 here.
        _previousWidth = Width;
        _previousHeight = Height;
        _viewModel = InjuryViewModel.Instance;
    }
}
