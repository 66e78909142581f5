using CommunityToolkit.Mvvm.ComponentModel;
using RalriVio.Helpers;
using RalriVio.PageModels.Coach;

namespace RalriVio.Pages.Coach
{
    public partial class MessengerPage : ContentPage
    {
        protected async override void OnAppearing()
        {
            // OnAppearing is async void, so an exception escaping here would not reach a caller;
            // it is logged instead.
            try
            {
                base.OnAppearing();
                this.ViewModel.ShowLoadMoreBtn = false;
                this.ViewModel.PageNumber = 1;
                ViewModel.IsScreenShowing = true;
                int page = 1;
                int rows = Constants.Rows;
                if (ViewModel.TabIndex != -1)
                {
                    rows = Constants.Rows * page;
                    // Grows rows in whole pages until it covers TabIndex, giving the smallest
                    // multiple of Constants.Rows not below it. With Rows 20 and TabIndex 45, this
                    // stops at page 3 with 60 rows.
                    while (ViewModel.TabIndex > rows)
                    {
                        page++;
                        rows = Constants.Rows * page;
                    }
                }

                ViewModel.Rows = CommonHelper.ConvertToString(rows);
                ViewModel.MyEvent += ViewModel_MyEvent;

                ViewModel.ShowLoading();
                // Messages are cleared before the refresh loop starts.
                ViewModel.Messages = null;
                ViewModel.IsScreenShowing = true;
              
                ViewModel.StartApiLoop();
                ViewModel.HideLoading();
                ViewModel.swipeViews = swipeViews;
                App.isProcessingOnNotifOpened = false;
                App.isNoticationOpened = false;
                closeAllSwipeViews();
                ViewModel.AddOrRemoveHeight += ViewModel_AddOrRemoveHeight;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.MESSENGER_PAGE + NewRelicConstant.DOT + NewRelicConstant.ON_APPEARING);
            }
        }
    }
}
