namespace RalriVio.Pages.Coach;

/// <summary>
/// Finds an athlete and links it to the chat under this page; its BindingContext is an
/// AttachStudentToChatPageModel.
/// </summary>
public partial class AttachStudentToChatPage : ContentPage
{
    public AttachStudentToChatPage()
    {
        InitializeComponent();
    }
}
