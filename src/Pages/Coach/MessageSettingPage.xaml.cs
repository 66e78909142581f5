/*
 * Shows the settings screen for one message thread and sets which controls are visible based on
 * the selected message. The caller supplies SelectedMessage and the optional sent-list fields
 * before the page appears. OnAppearing hands the message to the page model, waits for recipient
 * and attachment counts, and then runs ShowData. ShowData also runs whenever the page model raises
 * ScreenDataEvent. Taps open attachment or participant pages that get the same message object, or
 * go back.
 */
using RalriVio.PageModels.Coach;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace RalriVio.Pages.Coach;

public partial class MessageSettingPage : ContentPage
{
    protected MessageSettingPageModel ViewModel;
    private bool IsAlreadySetValue = true;
    /// <summary>
    /// ShowData reads this and MessageListCount only to decide whether archiving is offered. With
    /// IsSentClicked true, a count of 2 or more keeps archiving visible, and a count of 1 hides it.
    /// </summary>
    public bool IsSentClicked = false;
    public int MessageListCount = 0;
    private Models.APIModel.UserMessage _selectedMessage;

    public Models.APIModel.UserMessage SelectedMessage
    {
        // This creates an empty message the first time it is read, so the getter never returns
        // null.
        get { return _selectedMessage ?? (_selectedMessage = new Models.APIModel.UserMessage()); }
        set
        {
            _selectedMessage = value;
        }
    }
    public MessageSettingPage()
    {
        InitializeComponent();
        // Bind to a page model instance
        ViewModel = new MessageSettingPageModel();
        BindingContext = ViewModel;
    }
    protected async override void OnAppearing()
    {
        base.OnAppearing();
        // This lets the page model ask the page to redraw through ShowData.
        ViewModel.ScreenDataEvent += ViewModel_ShowScreenData;
        ViewModel.SelectedMessage = SelectedMessage;

        // ShowData reads RecipientAttachmentCountModel, so the counts must load before it runs.
        await ViewModel.GetRecipientAttachmentCount();

        ViewModel.HideLoading();
        ShowData();
    }
    private void ShowData()
    {
        if (SelectedMessage != null)
        {
            ViewModel.SelectedMessage = SelectedMessage;
            if (ViewModel.RecipientAttachmentCountModel.AttachmentsCount == 0)
            {
                AttachmentViewLabel.IsVisible = false;
            }
            // When the thread can be closed, the edit image replaces the label, and the image is
            // hidden when there are no recipients. Otherwise only the label shows.
            if (SelectedMessage.IsCloseThreadEnabled)
            {
                EditParticipantsImage.IsVisible = true;
                EditParticipantsLabel.IsVisible = false;
                if (ViewModel.RecipientAttachmentCountModel.RecipientsCount == 0)
                {
                    EditParticipantsImage.IsVisible = false;
                }
            }
            else
            {
                EditParticipantsImage.IsVisible = false;
                EditParticipantsLabel.IsVisible = true;

            }
                        if (SelectedMessage.IsGroupMessage)
            {
                TitleIcon.Source = "multi_users_white.png";
                TitleText.Text = LanguageResource.AppResources.Group;
            }
            else
            {
                TitleIcon.Source = "user_white_icon.png";
                TitleText.Text = LanguageResource.AppResources.Direct;
            }
            if (!string.IsNullOrEmpty(SelectedMessage.Subject))
            {
                SubjectText.Text = SelectedMessage.Subject;
            }


            // This default can be turned off again further down when the page was opened from the
            // sent list.
            ViewModel.IsArchivedVisible = true;
            ViewModel.IsStarred = SelectedMessage.IsStarred;
            ViewModel.IsArchived = SelectedMessage.IsArchived;
            StarArchiveMuteView.IsVisible = true;
            StarLabel.IsVisible = true;
            // Close-thread threads show the lock menu and hide Leave. Other threads hide the lock
            // menu and show Leave only for group messages.
            if (SelectedMessage.IsCloseThreadEnabled)
            {
                LockMenu.IsVisible = SelectedMessage.IsCloseThreadEnabled;
                LeaveLabel.IsVisible = !SelectedMessage.IsCloseThreadEnabled;
                ViewModel.IsLock = SelectedMessage.IsClosed;
            }
            else
            {
                LockMenu.IsVisible = SelectedMessage.IsCloseThreadEnabled;
                if (SelectedMessage.IsGroupMessage)
                {
                    LeaveLabel.IsVisible = !SelectedMessage.IsCloseThreadEnabled;
                }
                else
                {
                    LeaveLabel.IsVisible = false;
                }
            }
            if (!SelectedMessage.IsGroupMessage)
            {
                EditParticipantBox.IsVisible = false;
                EditParticipantGrid.IsVisible = false;
            }
            ParticipantAndAttachmentView.IsVisible = true;
            // This runs after the group or direct title and the lock settings, so an announcement
            // always gets its own title and icon and never shows the lock menu.
            if (SelectedMessage.IsAnnounced)
            {
                LockMenu.IsVisible = false;
                TitleIcon.Source = "horn_white.png";
                TitleText.Text = LanguageResource.AppResources.Announcement;
            }
            if (IsSentClicked)
            {
                if (MessageListCount > 1)
                {
                    ViewModel.IsArchivedVisible = true;
                }
                else
                {
                    ViewModel.IsArchivedVisible = false;
                }
            }
        }

        ViewModel.HideLoading();
    }

    /// <summary>
    /// This handles ScreenDataEvent from the page model and redraws with the current message.
    /// </summary>
    private void ViewModel_ShowScreenData()
    {
        ShowData();
    }

    private void backButton_Clicked(object sender, EventArgs e)
    {
        Navigation.PopAsync();
    }

    private void viewAttchment_Tapped(object sender, EventArgs e)
    {
        // The attachment page gets the same message instance this page is showing.
        Navigation.PushAsync(new AttachmentPage() { SelectedMessage = SelectedMessage });
    }

    private void Leave_Tapped(object sender, EventArgs e)
    {

    }

    private void editParticipants_Tapped(object sender, EventArgs e)
    {
        Navigation.PushAsync(new UpcomingWeekParticipantsPage() { SelectedMessage = SelectedMessage });
    }

    private void viewParticipants_Tapped(object sender, EventArgs e)
    {

    }
}
