/*
 * Confirmation popup for closing a chat thread: the label joins the given name with localized
 * close-chat text, the tap and plain button handlers only dismiss, and confirm dismisses then runs
 * the page model's command.
 */
using CommunityToolkit.Maui.Views;
using RalriVio.PageModels.Coach;

namespace RalriVio.Pages.Coach;

public partial class CloseThreadPopup : Popup
{
	public CloseThreadPopup(string fullName)
	{
		InitializeComponent();
        CloseChatLabel.Text = fullName + " - " + LanguageResource.AppResources.CloseChat;
    }
    void TapGestureRecognizer_OnTapped(System.Object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        Close();
    }

    private void Button_OnClicked(object sender, EventArgs e)
    {
        Close();
    }

    private async void Confirm_OnClicked(object sender, EventArgs e)
    {
        // Without that page model as binding context, confirm neither closes the popup nor runs
        // anything.
        if (BindingContext is NewChatHistoryPageModel vm)
        {
            Close();
            vm.ConfirmPopupBtnClicked.Execute(null);
        }
    }
}
