namespace RalriVio.Pages.Coach;

public partial class NewInjuryPage : ContentPage {
}
