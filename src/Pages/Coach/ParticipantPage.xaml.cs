namespace RalriVio.Pages.Coach;

/// <summary>
/// The participants chosen for a message (ParticipantPageModel), each with its remove option.
/// </summary>
public partial class ParticipantPage : ContentPage
{
    public ParticipantPage()
    {
        InitializeComponent();
    }
}
