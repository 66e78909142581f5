using Newtonsoft.Json;
using CommunityToolkit.Maui.Views;
using RalriVio.Model;
using RalriVio.Controls;
using RalriVio.Models;
using RalriVio.PageModels.Coach;

using System;
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Compatibility;
using Microsoft.Maui.Controls.Xaml;


namespace RalriVio.Pages.Coach;

[XamlFilePath("Pages/Coach/MessengerPage.xaml")]
public partial class MessengerPage : ContentPage
{
    public const int MAIN_LAYOUT_HEIGHT = 30;
    protected bool isPageAppeared;
    MessageInformation messageInformation;

    protected MessengerViewModel ViewModel => (MessengerViewModel)this.BindingContext;
    bool IsAlreadyOpened;

    private List<SwipeView> swipeViews
    {
        get;
        set;
    }

    public MessengerPage()
    {
        InitializeComponent();
        swipeViews = new List<SwipeView>();
        isPageAppeared = true;
    }
    private void ViewModel_AddOrRemoveHeight()
    {
        

    }
    public void closeAllSwipeViews()
    {
        if (swipeViews != null && swipeViews.Count > 0)
        {
            foreach (var swipeView in swipeViews)
            {
                swipeView.Close();
            }
        }
    }

	/// <summary>
	/// Any scroll closes every open swipe item, both those the view model tracks and those recorded
	/// on this page.
	/// </summary>
	private void OnCollectionViewScrolled(object sender, ItemsViewScrolledEventArgs e)
	{
		ViewModel.CloseSwipeView();
        closeAllSwipeViews();
    }
    
    /// <summary>
    /// Hiding the screen marks it as not showing and pauses refreshes; ViewModel_MyEvent checks
    /// this flag.
    /// </summary>
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        ViewModel.IsScreenShowing = false;
        ViewModel.StartApi = false;
        
    }

    private void ViewModel_MyEvent(string someParameter)
    {
        if (ViewModel.IsScreenShowing == true)
        {

            // A TabIndex of -1 means there is nothing left to handle; it is reset to -1 after
            // handling.
            if (ViewModel.TabIndex == -1)
                return;
            MainThread.InvokeOnMainThreadAsync(() =>
            {
            });
            ViewModel.TabIndex = -1;
        }

    }

	/// <summary>
	/// Disables the tapped frame while the filter popup is open so repeated taps cannot stack
	/// popups; the finally block re-enables it even if showing the popup throws.
	/// </summary>
	private async void MessageFilter_Tapped(object sender, EventArgs e)
	{
		Frame? button = sender as Frame;
		if (button == null)
		{
			return;
		}
		button.IsEnabled = false;
		try
		{


            // Stops background API refreshes before the filter popup opens.
            ViewModel.StartApi = false;
            var messageFilterPopup = new MessagesFilterPopupPage()
			{
				BindingContext = this.BindingContext
			};
			// The popup closes only through its own controls, not by tapping outside.
			messageFilterPopup.CanBeDismissedByTappingOutsideOfPopup = false;
			await Microsoft.Maui.Controls.Application.Current.MainPage.ShowPopupAsync(messageFilterPopup);

        }
		finally
		{
			button.IsEnabled = true;
		}
	}
	private void MessagesCountFilter_Tapped(object sender, EventArgs e)
	{
		MessagesCountPopup popup = new MessagesCountPopup()
		{
			BindingContext=this.BindingContext
		};
        MessengerViewModel viewModel = this.BindingContext as MessengerViewModel;
		if(viewModel!=null)
		viewModel.MessagesCountPopup = popup;
		Microsoft.Maui.Controls.Application.Current.MainPage.ShowPopup(viewModel.MessagesCountPopup);

	}
    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        // Placeholder for features that are not built yet.
        DisplayAlert(LanguageResource.AppResources.ComingSoon, "", LanguageResource.AppResources.Ok);
    }



    private void SwipeView_SwipeStarted(object sender, SwipeStartedEventArgs e)
    {


    }
    /// <summary>
    /// Every ended swipe is recorded, so the same SwipeView can appear in the list more than once;
    /// closing it again is harmless. The list is shared with the view model so it can close them
    /// too.
    /// </summary>
    private void SwipeView_SwipeEnded(object sender, SwipeEndedEventArgs e)
    {
        SwipeView swipeView = sender as SwipeView;
        swipeViews.Add(swipeView);
        
        ViewModel.swipeViews = swipeViews;
    }
    public void OnSwipeLeft(object sender, SwipedEventArgs e)
    {
        ViewModel.CloseSwipeView();
    }

    private void OnSwipeRight(object sender, SwipedEventArgs e)
    {
        ViewModel.CloseSwipeView();
    }
}
