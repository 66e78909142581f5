/*
 * Shows an alert's details: the back button pops the main page's navigation stack, and the options
 * button opens a message settings page seeded from the bound page model.
 */
using RalriVio.PageModels.Parent;

namespace RalriVio.Pages.Parent
{
    public partial class AlertDetailPage : ContentPage
    {
        public AlertDetailPage()
        {
            InitializeComponent();
        }

        async void backButton_Clicked(System.Object sender, System.EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PopAsync();
        }    

        void MoreOptionButton_Clicked(object sender, EventArgs e)
        {
            // The binding context must be an AlertDetailPageModel, since its selected message and
            // sent flag are read directly.
            var model = (this.BindingContext as AlertDetailPageModel);
            // The push is not awaited, so the handler returns before navigation completes.
            Navigation.PushAsync(new MessageSettingPage() { SelectedMessage = model.SelectedMessage, IsSentClicked = model.IsSentClicked, MessageListCount = 0 });
        }
    }
}
