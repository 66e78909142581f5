/*
 * Popup that closes when its close control is tapped, or that first has its bound reply page model
 * send the message.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using RalriVio.Pages.Parent;
using RalriVio.PageModels.Parent;

namespace RalriVio.Pages.Parent
{
    public partial class InboxReplyPopupPage : Popup
    {
        public InboxReplyPopupPage()
        {
            InitializeComponent();
        }

        private void ClosePopup_Tapped(object sender, TappedEventArgs e)
        {
            Close();
        }

        private async void SendMessage_Tapped(object sender, TappedEventArgs e)
        {
            // With any other binding context, tapping send does nothing and the popup stays open.
            if (BindingContext is InboxReplyPopupPageModel viewModel)
            {
                await viewModel.SendMessage();
                // Runs only after the awaited send finishes.
                Close();
            }
        }
    }
}
