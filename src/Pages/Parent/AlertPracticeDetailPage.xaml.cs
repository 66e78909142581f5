/*
 * Handles this page's two buttons: back pops the main page's navigation stack, and the options
 * button opens a message settings page copied from the bound page model.
 */
using RalriVio.PageModels.Coach;
using RalriVio.PageModels.Parent;

namespace RalriVio.Pages.Parent;

public partial class AlertPracticeDetailPage : ContentPage
{
    public AlertPracticeDetailPage()
    {
        InitializeComponent();
    }

    private async void backButton_Clicked(object sender, EventArgs e)
    {
        await Application.Current.MainPage.Navigation.PopAsync();
    }

    private void MoreOptionButton_Clicked(object sender, EventArgs e)
    {
        // The BindingContext must be an AlertPracticeDetailPageModel, because otherwise pageModel
        // is null and reading its values throws.
        var pageModel = BindingContext as AlertPracticeDetailPageModel;
        // The count is passed as zero rather than taken from the page model.
        Navigation.PushAsync(new MessageSettingPage
        {
            SelectedMessage = pageModel.SelectedMessage,
            IsSentClicked = pageModel.IsSentClicked,
            MessageListCount = 0,
        });
    }
}
