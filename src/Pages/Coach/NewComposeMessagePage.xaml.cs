using FFImageLoading.Maui;

namespace RalriVio.Pages.Coach
{
    public partial class NewComposeMessagePage : ContentPage
    {
        public NewComposeMessagePage(NewComposeMessagePageViewModel viewModel)
        {
            InitializeComponent();
            // Every binding on this page, including the recipient count, attachments and Send
            // command, resolves against this view model.
            BindingContext = viewModel;
        }

        void TapGestureRecognizer_Tapped(object sender, Microsoft.Maui.Controls.TappedEventArgs e)
        {

        }

    }
}
