/*
 * Shows the settings screen for one message thread. On appearing, the page subscribes to the view
 * model's ScreenDataEvent, passes it the selected message and requests the recipient and
 * attachment counts. When the event fires, ShowData sets the title, the subject, the star, archive
 * and lock state, and which controls are visible. The back, edit-participants and view-attachments
 * handlers first check connectivity and stop silently when offline. The participants and
 * attachment pages get the same selected message, and neither opens while the other is on the
 * navigation stack.
 */
using System.Linq;
using CommunityToolkit.Maui.Behaviors;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models.APIModel;
using RalriVio.Pages.Coach;
using RalriVio.PageModels.Coach;

namespace RalriVio.Pages.Parent;

public partial class MessageSettingPage : ContentPage
{
    private UserMessage? _selectedMessage;
    /// <summary>
    /// Created once in the constructor and also used as the BindingContext, so XAML bindings and
    /// code-behind share one instance.
    /// </summary>
    protected MessageSettingPageModel ViewModel;

    public UserMessage SelectedMessage
    {
        // Creates an empty UserMessage on first read, so this getter never returns null.
        get => _selectedMessage ?? (_selectedMessage = new UserMessage());
        set => _selectedMessage = value;
    }

    /// <summary>
    /// Read only in ShowData, together with MessageListCount, to decide whether archiving is
    /// offered.
    /// </summary>
    public bool IsSentClicked = false;

    public int MessageListCount;

    public MessageSettingPage()
    {
        InitializeComponent();


        ViewModel = new MessageSettingPageModel();
        BindingContext = ViewModel;
    }

    /// <summary>
    /// Handler for the view model's ScreenDataEvent, which OnAppearing subscribes.
    /// </summary>
    private void ViewModel_ShowScreenData()
    {
        ShowData();
    }

    private bool IsAlreadySetValue = true;

    private async void ShowData()
    {
        App.ShowLoading();
        if (SelectedMessage != null)
        {
            ViewModel.SelectedMessage = SelectedMessage;
            // Reads counts that the view model holds, after GetRecipientAttachmentCount has been
            // requested in OnAppearing.
            if (ViewModel.RecipientAttachmentCountModel.AttachmentsCount == 0)
            {
                AttachmentViewLabel.IsVisible = false;
            }

            if (ViewModel.RecipientAttachmentCountModel.RecipientsCount == 0)
            {
                EditParticipantsImage.IsVisible = false;
            }

            if (SelectedMessage.IsGroupMessage)
            {
                TitleIcon.Source = "multi_users_white.png";
                TitleText.Text = AppResources.Group;
            }
            else
            {
                TitleIcon.Source = "user_white_icon.png";
                TitleText.Text = AppResources.Direct;
            }

            // Runs after the group/direct branch, so an announced message always shows the
            // announcement icon and title.
            if (SelectedMessage.IsAnnounced)
            {
                TitleIcon.Source = "horn_white.png";
                TitleText.Text = AppResources.Announcement;
            }

            if (!string.IsNullOrEmpty(SelectedMessage.Subject))
            {
                SubjectText.Text = SelectedMessage.Subject;
            }

            ViewModel.IsArchivedVisible = true;

            ViewModel.IsStarred = (bool)SelectedMessage.IsStarred;
            ViewModel.IsArchived = (bool)SelectedMessage.IsArchived;
            ViewModel.IsLock = (bool)SelectedMessage.IsClosed;
            StarArchiveMuteView.IsVisible = true;
            StarLabel.IsVisible = true;

            if (SelectedMessage.IsGroupMessage)
            {
                LeaveLabel.IsVisible = true;
            }
            else
            {
                LeaveLabel.IsVisible = false;
            }

            if (!SelectedMessage.IsGroupMessage)
            {
                EditParticipantBox.IsVisible = false;
                EditParticipantGrid.IsVisible = false;
            }

            ParticipantAndAttachmentView.IsVisible = true;

            // For example, with IsSentClicked true, a MessageListCount of 1 hides archiving and 2
            // shows it; when IsSentClicked is false, it stays visible from the earlier assignment.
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


        App.HideLoading();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        ViewModel.ScreenDataEvent += ViewModel_ShowScreenData;
        // Set before the count request so that the view model works on this page's message.
        ViewModel.SelectedMessage = SelectedMessage;
        await ViewModel.GetRecipientAttachmentCount();
    }

    private async void backButton_Clicked(object sender, EventArgs e)
    {
        var availableRes = await ViewModel.IsInternetAvailableAsync();
        if (!availableRes)
        {
            return;
        }


        // The pop is started but not awaited.
        _ = Navigation.PopAsync();
    }


    private async void editParticipants_Tapped(object? sender, EventArgs e)
    {
        var availableRes = await ViewModel.IsInternetAvailableAsync();
        if (!availableRes)
        {
            return;
        }
        
        // The loading indicator is shown before the stack check, so the early-return path must
        // hide it again.
        ViewModel.ShowLoading();
        // Opening participants is skipped while an AttachmentPage is already on the stack.
        if (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault(p => CommonHelper.AreStringsEqual(p.GetType().Name, nameof(AttachmentPage))) is { } page)
        {
            ViewModel.HideLoading();
            return;
        }

        await ViewModel.Push(new UpcomingWeekParticipantsPage() { SelectedMessage = SelectedMessage });
    }


    private async void viewAttchment_Tapped(object? sender, EventArgs e)
    {
        var availableRes = await ViewModel.IsInternetAvailableAsync();
        if (!availableRes)
        {
            return;
        }

        // Unlike the participants handler, this path shows no loading indicator, so there is
        // nothing to hide before returning.
        if (Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault(p => CommonHelper.AreStringsEqual(p.GetType().Name, nameof(UpcomingWeekParticipantsPage))) is { } page)
        {
            return;
        }

        await ViewModel.Push(new AttachmentPage() { SelectedMessage = SelectedMessage });
    }
}
