using Acr.UserDialogs;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RalriVio.Pages.Coach
{
    /// <summary>
    /// A page that allows a user to select multiple other users in the system and begin a video call.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectUsersForVideoCallPage : ContentPage
    {
        /// <summary>
        /// A collection of all available users that can be selected for the call.
        /// </summary>
        private readonly ObservableCollection<UserSelectionModel> _availableUsers;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectUsersForVideoCallPage"/> class.
        /// </summary>
        /// <param name="users">A list of UserModels representing the available users for selection.</param>
        public SelectUsersForVideoCallPage(List<UserModel> users)
        {
            // Must run before UserListView is touched, because the XAML-named list is created
            // here.
            InitializeComponent();

            // Convert the standard UserModel list into a list of our UI-specific UserSelectionModel.
            var selectionModels = users.Select(u => new UserSelectionModel { User = u }).ToList();
            // Each user is wrapped so the ticked state lives on the wrapper, not on UserModel; the
            // click handler reads it from these items.
            _availableUsers = new ObservableCollection<UserSelectionModel>(selectionModels);

            // Bind the new collection to the list view.
            UserListView.ItemsSource = _availableUsers;
        }

        /// <summary>
        /// Handles the click event for the "Start Call" button.
        /// </summary>
        private async void OnStartCallClicked(object sender, EventArgs e)
        {
            // Find all users who have been checked/selected.
            var selectedUsers = _availableUsers.Where(u => u.IsSelected).Select(u => u.User).ToList();

            // Provide feedback to the user.
            UserDialogs.Instance.ShowLoading("Starting the video call...");

            // Navigate to the VideoCallPage with the IDs of the selected users.
            var idsCsv = string.Join(",", selectedUsers.Select(u => u.ID));
            // Ids are joined with commas, so users with ids 3 and 7 give "participantIds=3,7". If
            // nobody is ticked, the value is empty and navigation still happens.
            await Shell.Current.GoToAsync($"{nameof(VideoCallPage)}?participantIds={idsCsv}");
            // Runs only after navigation completes, so the indicator covers the whole transition.
            UserDialogs.Instance.HideLoading();
        }
    }
}
