/*
 * Holds the recipients chosen for a new message so the user can review and prune them. Removing an
 * entry asks for confirmation and is refused when it is the last one. Going back hands a copy of
 * the remaining list to the NewComposeMessagePage model beneath this page, then pops.
 */
using LorvaRel;
using LorvaRel.Objects;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;
using RalriVio.Pages.Coach;
using RalriVio.Pages.Shared;
using System.Collections.ObjectModel;
using RalriVio.LanguageResource;
using System.Windows.Input;

namespace RalriVio.PageModels.Coach
{
    public class ParticipantPageModel : BasePageModel
    {
        private ObservableCollection<ComposeMessageUserModel> _searchResultList;
        private Command _backButtonClicked;

        public ObservableCollection<ComposeMessageUserModel> SearchResultList
        {
            // The getter creates an empty collection if the field is null, so bindings never see
            // null.
            get => _searchResultList ??= new ObservableCollection<ComposeMessageUserModel>();
            set
            {
                _searchResultList = value;
                onPropChange("SearchResultList");
            }
        }
        public ParticipantPageModel(List<ComposeMessageUserModel> searchResultList = null) : base(true)
        {
            IsNotRootPage = true;
            ShowTitle = false;
            ShowLogo = true;
            RemoveItemCommand = new Command<object>(RemovedItem);
            // A null argument yields an empty list; otherwise the given items are copied into a
            // new collection.
            SearchResultList = new ObservableCollection<ComposeMessageUserModel>(searchResultList ?? new List<ComposeMessageUserModel>());
        }

        #region Commands
        public Command BackButtonClicked
        {
            get => _backButtonClicked ?? (_backButtonClicked = new Command(async () =>
            {
                try
                {
                    if (!await IsInternetAvailableAsync())
                        return;

                    // The page beneath this one is second from the top of the stack. Back only
                    // pops when that page is a NewComposeMessagePage, and does nothing when
                    // offline.
                    Page prePage = Navigation.NavigationStack[Navigation.NavigationStack.Count - 2];
                    if (CommonHelper.AreStringsEqual(prePage.GetType().Name, "NewComposeMessagePage"))
                    {
                        (prePage.BindingContext as NewComposeMessagePageModel).InitializeData(new List<ComposeMessageUserModel>(SearchResultList));
                        Pop();
                    }
                }
                catch (Exception e)
                {
                    App.GlobalLog(e, NewRelicConstant.PARTICIPANT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.BACK_BUTTON_CLICKED);
                }
            }));
        }
        #endregion Commands

        #region Properties
        public ICommand RemoveItemCommand { get; set; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Arguments that are not ComposeMessageUserModel are ignored. With exactly one participant
        /// left, confirming shows an alert and keeps it; with, say, three, the item is removed,
        /// leaving two.
        /// </summary>
        private async void RemovedItem(object obj)
        {
            var selectedItem = obj as ComposeMessageUserModel;
            if (selectedItem != null)
            {
                bool IsConfirmed = await Confirm(AppResources.AreYouSureYouWantToDeleteThisParticipant, AppResources.DeleteAccount, AppResources.Yes, AppResources.Cancel);
                if (IsConfirmed)
                {
                    var result = SearchResultList;
                    if (result.Count == 1)
                    {
                        await AlertAsync(AppResources.AtLeastOneParticipantIsNecessaryToComposeAMessage);
                        return;
                    }

                    result.Remove(selectedItem);
                    // result is the same collection object; wrapping it in a new one makes the
                    // setter raise the SearchResultList change.
                    SearchResultList = new ObservableCollection<ComposeMessageUserModel>(result);
                }
            }
        }
        #endregion Methods
    }
}
