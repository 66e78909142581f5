using Mopups.Pages;
using System.ComponentModel;
using Microsoft.Maui.Platform;
using MvvmHelpers.Commands;
using System;
using Microsoft.Maui.Controls.Compatibility;
using Microsoft.Maui.Controls;
using LorvaRel.Objects;
using RalriVio.LanguageResource;
using System.Collections.ObjectModel;
using MvvmHelpers;
using System.Collections.Generic;

#if ANDROID || IOS
using Mopups.Services;
#endif
using RalriVio.Services;
using System.Linq.Expressions;

namespace RalriVio.Pages.Coach
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewComposeMessagePage : ContentPage
    {


        #region Commands
        public Command ChangeMessageSettingCommand { get; }
        public Command ItemClickedCommand { get; }
        public Command GoBackCommand { get; }
        #endregion
        #region Properties
        public string MessageBody { get; set; }
        public string Subject { get; set; }
        public string Heading { get; set; }
        private List<LorvaRel.Objects.User> _selectedRecipients;
        public List<LorvaRel.Objects.User> SelectedRecipients
        {
            get => _selectedRecipients;
            set { _selectedRecipients = value; OnPropertyChanged(); }

        }
        public RankMessage Message { get; set; }
        public LorvaRel.Objects.MessageType MessageType { get; set; }
        public string FromUsername { get; set; }
        public string ToUsername { get; set; }

        #endregion
        #region ObservableCollections
        public ObservableCollection<AttachmentModel> Attachments { get; } = new();
        #endregion

        public NewComposeMessagePage(List<LorvaRel.Objects.User> selectedRecipients,
            LorvaRel.Objects.MessageType messageType)
        {
            if (selectedRecipients is null || selectedRecipients.Count == 0) throw new ArgumentException("No recipients selected.");
            InitializeComponent();
            SelectedRecipients = selectedRecipients;
            Message = new RankMessage();
            Message.FromUserId = App.currentUser.Id;

            ItemClickedCommand = new Command(ItemClicked);
            GoBackCommand = new Command(GoBack);
            BindingContext = this;
            Message = new RankMessage();
            Message.FromUserId = App.currentUser.Id;

            Message.Attachments = new List<MessageAttachment>();
            Heading = "New Message";
            MessageType = messageType;

            if (MessageType is MessageType.ADMIN)
            {
                FromUsername = App.currentUser.Username;
                ToUsername = "ADMIN";
            }
            else if (MessageType is MessageType.REGULAR)
            {
                FromUsername = $"{App.currentUser.Lastname}, {App.currentUser.Firstname}";

                if (SelectedRecipients.Count > 1)
                {
                    ToUsername = "GROUP";
                }
                else
                {
                    ToUsername = $"{SelectedRecipients[0].Lastname}, {SelectedRecipients[0].Firstname}";
                }
            }

            _ = SetIsStarred();
        }


        #region Commands Implementing Methods
        async void ItemClicked(object obj)
        {
            if (obj is null) return;

            bool response = await App.Current.MainPage.DisplayAlert(
                GlobalLang.Remove_Attachment,
            $"{AppResources.Are_you_sure_you_want_to_remove_the_attachment} \"{(obj as AttachmentModel).originalFileName}\"?",
                GlobalLang.Yes,
                GlobalLang.No);

            if (response)
            {
                Attachments.Remove(obj as AttachmentModel);
            }

            _ = SetIsStarred();
        }
        async void GoBack()
        {
            bool response = await App.Current.MainPage.DisplayAlert(
                AppResources.Cancel_Composing,
                AppResources.Are_you_sure_you_want_to_cancel_composing_this_message,
                GlobalLang.Yes,
                GlobalLang.No);
            if (response)
            {
                // Clear the page state
                Message = new RankMessage();
                Attachments.Clear();
                MessageBody = string.Empty;
                Subject = string.Empty;
                SelectedRecipients = new();
                BindingContext = this;

                // Go back to the previous page
                await App.Nav.PopModalAsync();
            }
        }
        #endregion

        #region Events Handling Methods
        private async void ContentPage_Loading(object sender, EventArgs e)
        {
            try
            {
                // Set IsStarred check
                await SetIsStarred();
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert(GlobalLang.Error, ex.Message, GlobalLang.Ok);
            }
        }
        #endregion


        #region Event Handlers
        private void mne_TextChanged(object sender, TextChangedEventArgs e)
        {
            Message.Body = (sender as Microsoft.Maui.Controls.Editor).Text;
        }
        #endregion

        #region Functions
        async Task SetIsStarred()
        {
            try
            {
                if (SelectedRecipients.Count == 1)
                {
                    string starredMessage = await APIService.CheckIfStarredId(SelectedRecipients[0].Id);
                    // value is starred or notset

                    if (starredMessage is "starred")
                    {
                        Message.isStarred = Convert.ToInt32(starredMessage == "starred");
                    }
                }
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert(GlobalLang.Error, "SetIsStarred: " + ex.Message, GlobalLang.Ok);

            }
        }

        #endregion

    }
}
