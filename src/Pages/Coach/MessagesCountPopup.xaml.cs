using CommunityToolkit.Maui.Views;

namespace RalriVio.Pages.Coach;

/// <summary>
/// The list of message kinds that the coach messenger's count filter opens; its BindingContext is
/// the MessengerViewModel, which closes it once a kind is chosen.
/// </summary>
public partial class MessagesCountPopup : Popup
{
    public MessagesCountPopup()
    {
        InitializeComponent();
    }
}
