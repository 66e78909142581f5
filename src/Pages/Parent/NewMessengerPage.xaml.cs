/*
 * Code-behind for a message list page that keeps item flags in step with selection and swipes,
 * removes deleted messages when navigation returns a deletion result, and opens two filter popups.
 * The selection and swipe handlers set flags on the MessagerDataModel items directly. Removal
 * expects the list's ItemsSource to be an ObservableCollection of MessagerDataModel, so the list
 * updates as items go. Both popups get the page's BindingContext, so the page model sees their
 * changes.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Views;
using RalriVio.Models;
using RalriVio.PageModels.Parent;

namespace RalriVio.Pages.Parent;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NewMessengerPage : ContentPage, IQueryAttributable
{
    public NewMessengerPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Only the first item of each selection list is read: the old item loses HasSelected, and the
    /// new one is marked read and selected.
    /// </summary>
    private void MessagesList_SelectionChanged1(object sender, SelectionChangedEventArgs e)
    {
        if (e.PreviousSelection.Count > 0 && e.PreviousSelection[0] is MessagerDataModel previousMessage)
        {
            previousMessage.HasSelected = false;
        }

        if (e.CurrentSelection.Count > 0 && e.CurrentSelection[0] is MessagerDataModel currentMessage)
        {
            currentMessage.IsMessageRead = true;
            currentMessage.HasSelected = true;
        }
    }

    private void SwipeView_SwipeStarted(object sender, SwipeStartedEventArgs e)
    {
        if (sender is SwipeView swipeView && swipeView.BindingContext is MessagerDataModel message)
        {
            // Set swiped message to edit mode
            message.IsEdit = true;
        }
    }
    /// <summary>
    /// A checked message keeps edit mode after the swipe, so it stays editable.
    /// </summary>
    private void SwipeView_SwipeEnded(object sender, SwipeEndedEventArgs e)
    {
        if (sender is SwipeView swipeView && swipeView.BindingContext is MessagerDataModel message)
        {
            // Reset to unchecked even if it was swiped and not tapped
            if (message.IsChecked == false)
            {
                message.IsEdit = false;
            }
        }
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Nothing is removed unless both keys are present and Deleted is true.
        if (query.ContainsKey("Deleted") && query.ContainsKey("SelectedMessages"))
        {
            if (query["Deleted"] is bool deleted && deleted)
            {
                var SelectedMessages = (ObservableCollection<MessagerDataModel>?)query["SelectedMessages"];

                if (SelectedMessages?.Count > 0)
                {
                    var collection = MessagesList.ItemsSource as ObservableCollection<MessagerDataModel>;
                    
                    foreach (var SelectedMessage in SelectedMessages)
                    {
                        // Items are matched by MessageId rather than by reference, so they are
                        // found even when the passed objects are not the ones in the list. An id
                        // that is not in the list gives null, and Remove finds nothing for it.
                        var messageToRemove = collection.FirstOrDefault(f => f.MessageId == SelectedMessage.MessageId);
                        collection.Remove(messageToRemove);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens the read/unread and date filter over this page's model; background refreshes stop
    /// while it is open and the frame takes no second tap until it is shown.
    /// </summary>
    private async void MessageFilter_Tapped(object sender, EventArgs e)
    {
        if (sender is View button)
        {
            button.IsEnabled = false;
        }
        try
        {
            if (BindingContext is NewMessagerPageModel viewModel)
            {
                viewModel.StartApi = false;
            }
            var messageFilterPopup = new RalriVio.Pages.Coach.MessagesFilterPopupPage
            {
                BindingContext = BindingContext,
                CanBeDismissedByTappingOutsideOfPopup = false
            };
            await Application.Current.MainPage.ShowPopupAsync(messageFilterPopup);
        }
        finally
        {
            // ShowPopupAsync completes when the popup closes, so the frame stays disabled while
            // the popup is open; the finally block still enables it again if showing the popup
            // throws.
            if (sender is View view)
            {
                view.IsEnabled = true;
            }
        }
    }

    /// <summary>
    /// Opens the list of message kinds; the page model closes it once a kind is chosen.
    /// </summary>
    private void MessagesCountFilter_Tapped(object sender, EventArgs e)
    {
        var popup = new NewMessagesCountPopup
        {
            BindingContext = BindingContext
        };
        if (BindingContext is NewMessagerPageModel viewModel)
        {
            viewModel.MessagesCountPopup = popup;
        }
        // The popup is shown without awaiting, so the handler returns at once; the page model
        // later closes it through the reference stored above.
        Application.Current.MainPage.ShowPopup(popup);
    }
}
