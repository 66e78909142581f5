/*
 * Drives the tab strip of a message-compose search result page and keeps it in step with a
 * ComposeMessageSearchResultPageModel taken from BindingContext. Whenever the page appears, or the
 * model raises SetTabEvent, SetTabViews chooses which tab grid to show from App flags, labels the
 * tabs, loads an initial search list and highlights a tab. SelectedTab keeps the highlighted stack
 * in PreviousSelectedTab, so only one tab is highlighted at a time. It also turns on exactly one
 * checkbox-visibility flag in the model. Tapping a tab reruns the search for the search type that
 * SelectedTab maps from the tab's label.
 */
using System;
using Newtonsoft.Json;
using RalriVio.Helpers;
using RestSharp;
using Microsoft.Maui.Controls.Xaml;
using RalriVio.Controls;
using RalriVio.PageModels.Coach;
using RalriVio.LanguageResource;

namespace RalriVio.Pages.Coach
{
    public partial class ComposeMessageSearchResultPage : ContentPage
    {
        /// <summary>
        /// Stack highlighted by the last SelectedTab call. It is restored to the unselected colours
        /// on the next call, and is null until then.
        /// </summary>
        StackLayout PreviousSelectedTab;
        public ComposeMessageSearchResultPage()
        {
            InitializeComponent();
        }

        const int ParentAndStudentTab = 4;
        void SetTabViews()
        {
            // Starts at 1 and becomes 3 when ShowParentAndStudentTab is set, otherwise 2. The
            // value picks which grid is shown below.
            var selectedTabCount = 1;
            if (App.ShowParentAndStudentTab)
            {
                selectedTabCount++;
                selectedTabCount++;
            }
            else
            {
                selectedTabCount++;
            }

            // Hides the two-, three- and four-tab grids before one is made visible again, so a
            // rerun after SetTabEvent leaves only one of them showing.
            HideAllTab();

            // Loads the first enabled audience in the order parent (1), student (2), staff (3),
            // and falls back to 2 when no flag is set.
            if (App.ShowParentTab)
            {
                (BindingContext as ComposeMessageSearchResultPageModel).SetnewSearchList(1);
            }
            else if (App.ShowStudentTab)
            {
                (BindingContext as ComposeMessageSearchResultPageModel).SetnewSearchList(2);
            }
            else if (App.ShowStaffTab)
            {
                (BindingContext as ComposeMessageSearchResultPageModel).SetnewSearchList(3);
            }
            else
            {
                (BindingContext as ComposeMessageSearchResultPageModel).SetnewSearchList(2);
            }
            if (selectedTabCount == 1)
            {
                OneTabViewGrid.IsVisible = true;
            }
            if (selectedTabCount == 2)
            {
                TwoTabViewGrid.IsVisible = true;
                // Labels the second tab with the first enabled audience, in the same order as the
                // initial list, before SelectedTab reads that label.
                if (App.ShowParentTab)
                {
                    ShowTwoTabSeondItem.Text = AppResources.Parents;
                }
                else if (App.ShowStudentTab)
                {
                    ShowTwoTabSeondItem.Text = AppResources.Students;
                }
                else if (App.ShowStaffTab)
                {
                    ShowTwoTabSeondItem.Text = AppResources.Staff;
                }
                SelectedTab(TwoTabsSecondStack);
            }
            if (selectedTabCount == 3)
            {
                ThreeTabViewGrid.IsVisible = true;
                SelectedTab(ThreeTabsSecondStack);
                ShowThreeTabSecondItem.Text = AppResources.Students;
                ShowThreeTabThirdItem.Text = AppResources.Parents;
            }
            if (selectedTabCount == 4)
            {
                FourTabViewGrid.IsVisible = true;
                SelectedTab(FourTabsSecondStack);
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage.DisplayAlert(AppResources.ComingSoon, AppResources.ComingSoonMessage, AppResources.Ok);
        }

        void HideAllTab()
        {
            TwoTabViewGrid.IsVisible = false;
            ThreeTabViewGrid.IsVisible = false;
            FourTabViewGrid.IsVisible = false;
        }

        protected override void OnAppearing()
        {
            try
            {
                var viewModel = (BindingContext as ComposeMessageSearchResultPageModel);
                viewModel.IsAllCheckboxVisible = true;
                SetTabViews();
                // Removing the handler before adding it means repeated appearances subscribe only
                // once, so a single SetTabEvent rebuilds the tabs only once.
                viewModel.SetTabEvent -= ViewModel_SetTabEvent;
                viewModel.SetTabEvent += ViewModel_SetTabEvent;

            }
            catch (Exception objException)
            {
                // Any exception, including a BindingContext that is not the expected page model,
                // is logged under this page and event name and not rethrown.
                App.GlobalLog(objException, NewRelicConstant.Compose_Message_Search_Result_Page + NewRelicConstant.DOT + NewRelicConstant.ON_APPEARING);
            }

        }

        private void ViewModel_SetTabEvent()
        {
            SetTabViews();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// Each tab stack must hold a Label at child index 1, because both the label colour and the
        /// search type come from it.
        /// </summary>
        int SelectedTab(StackLayout stack)
        {
            int searhtype = 1;
            var viewModel = (BindingContext as ComposeMessageSearchResultPageModel);
            if (PreviousSelectedTab != null)
            {
                PreviousSelectedTab.BackgroundColor = AppColors.LIST_BG_EVEN_ROW_GREY_COLOR;
                var preLablel1 = PreviousSelectedTab.Children[1] as Label;
                preLablel1.TextColor = Colors.Black;
            }
            stack.BackgroundColor = AppColors.DARK_GREY_COLOR;
            var firstLabel = stack.Children[1] as Label;
            firstLabel.TextColor = Colors.White;
            PreviousSelectedTab = stack;
            // Clears all four checkbox flags first, so that only the one matching the tab's label
            // is turned on.
            viewModel.IsAllCheckboxVisible = false;
            viewModel.IsParentCheckboxVisible = false;
            viewModel.IsStudentCheckboxVisible = false;
            viewModel.IsStaffCheckboxVisible = false;

            // Maps the label text to a search type: "All" gives 0, Parents 1, Students 2, Staff 3.
            // Any other text leaves the default of 1 with no checkbox shown.
            if (CommonHelper.AreStringsEqual(firstLabel.Text, "All"))
            {
                searhtype = 0;
                viewModel.IsAllCheckboxVisible = true;
            }
            else if (CommonHelper.AreStringsEqual(firstLabel.Text, AppResources.Parents))
            {
                searhtype = 1;
                viewModel.IsParentCheckboxVisible = true;
            }
            else if (CommonHelper.AreStringsEqual(firstLabel.Text, AppResources.Students))
            {
                searhtype = 2;
                viewModel.IsStudentCheckboxVisible = true;
            }
            else if (CommonHelper.AreStringsEqual(firstLabel.Text, AppResources.Staff))
            {
                searhtype = 3;
                viewModel.IsStaffCheckboxVisible = true;
            }
            return searhtype;
        }

        private void ShowFourTabAllItem_Tapped(object sender, EventArgs e)
        {
            // The sender is the tapped tab StackLayout. Its label decides the search type that
            // SetnewSearchList reloads with.
            var stake = (sender as StackLayout);
            var searhtype = SelectedTab(stake);
            var viewModel = (BindingContext as ComposeMessageSearchResultPageModel);
            viewModel.SetnewSearchList(searhtype);
        }
    }
}
