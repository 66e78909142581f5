using System;
using RalriVio.Helpers;
using RalriVio.PageModels.Coach;
using RalriVio.Models;
using FFImageLoading;
using Microsoft.Maui.Storage;
using L = RalriVio.Utils.CommonMethod;
using LanguageResource = RalriVio.LanguageResource;
using Color = Microsoft.Maui.Graphics.Color;

namespace RalriVio.Pages.Coach
{
	public partial class AddParticipantPage : ContentPage
	{
		StackLayout PreviousSelectedTab;	
		public AddParticipantPage()
		{
			InitializeComponent();
		}
    
		private void SetTabViews()
		{
			
				// Gives 3 tabs (all, parents, players) when the parent-and-student flag is set,
				// otherwise 2 (all plus one group).
				int totalTabs = 1;
				if (App.ShowParentAndStudentTab)
				{
					totalTabs++;
					totalTabs++;
				}
				else
				{
					totalTabs++; //For all tab
				}
			// Hide all grids at the start
			HideAllTab();

			// Picks the first enabled group in the order parents, players, staff, and falls back
			// to parents (1).
			if (App.ShowParentTab)
			{
				(BindingContext as AddParticipantPageModel).SetnewSearchList(1);
			}
			else if (App.ShowStudentTab)
			{
				(BindingContext as AddParticipantPageModel).SetnewSearchList(2);
			}
			else if (App.ShowStaffTab)
			{
				(BindingContext as AddParticipantPageModel).SetnewSearchList(3);
			}
			else
			{
				(BindingContext as AddParticipantPageModel).SetnewSearchList(1);
			}

			switch (totalTabs)
			{
				case 1:
					OneTabViewGrid.IsVisible = true;
					break;
				case 2:
					TwoTabViewGrid.IsVisible = true;
					// The second tab starts selected so that its group's checkboxes are shown.
					SelectedTab(TwoTabsSecondStack);
					if (App.ShowParentTab)
					{
						ShowTwoTabSeondItem.Text = LanguageResource.AppResources.Parents;
					}
					else if (App.ShowStudentTab)
					{
						ShowTwoTabSeondItem.Text = LanguageResource.AppResources.Players;
					}
					else if (App.ShowStaffTab)
					{
						ShowTwoTabSeondItem.Text = LanguageResource.AppResources.Staff;
					}
					break;
				case 3:
					ThreeTabViewGrid.IsVisible = true;
					SelectedTab(ThreeTabsSecondStack);
					ShowThreeTabSecondItem.Text = LanguageResource.AppResources.Parents;
					ShowThreeTabThirdItem.Text = LanguageResource.AppResources.Players;
					break;
				case 4:
					FourTabViewGrid.IsVisible = true;
					SelectedTab(FourTabsSecondStack);
                    break;
			}
		}
		/// <summary>
		/// Shown for options that are not yet available.
		/// </summary>
		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			Application.Current.MainPage.DisplayAlert(LanguageResource.AppResources.ComingSoon, LanguageResource.AppResources.ComingSoonMessage, LanguageResource.AppResources.Ok);
		}
		private void HideAllTab()
		{
			TwoTabViewGrid.IsVisible = false;
			ThreeTabViewGrid.IsVisible = false;
			FourTabViewGrid.IsVisible = false;
		}
		protected override void OnAppearing()
		{
			try
			{
				var viewModel = (BindingContext as AddParticipantPageModel);
				// Set before SetTabViews; SelectedTab then resets the checkbox visibility for the
				// chosen tab.
				viewModel.IsAllCheckboxVisible = true;
				SetTabViews();
				viewModel.SetTabEvent += ViewModel_SetTabEvent;
			}
			catch (Exception ex)
			{
				App.GlobalLog(ex, NewRelicConstant.ADD_PARTICIPANT_PAGE + NewRelicConstant.DOT + NewRelicConstant.ON_APPEARING);
			}
		}

		/// <summary>
		/// Rebuilds the tabs whenever the view model raises the event.
		/// </summary>
		private void ViewModel_SetTabEvent()
		{
			SetTabViews();
		}

		/// <summary>
		/// Highlights the given tab, restores the previous tab's grey background and black text,
		/// and shows only the checkboxes of the group named by the tab's label. Returns 0 for all,
		/// 1 parents, 2 players, 3 staff. A label matching none of these returns 1 with every
		/// checkbox hidden.
		/// </summary>
		private int SelectedTab(StackLayout stack)
		{
			int SelectedTabIndex = 1;
			var viewModel = (BindingContext as AddParticipantPageModel);
			if (PreviousSelectedTab != null)
			{
				PreviousSelectedTab.BackgroundColor = Color.FromHex("#E6E6E6");
				// The tab's label is expected at child index 1 of its stack.
				var SelectedLabelFirst = (Label)PreviousSelectedTab.Children[1];
				SelectedLabelFirst.TextColor = Colors.Black;
			}
			stack.BackgroundColor = Color.FromHex("#666666");
			Label selectedlabel = (Label)stack.Children[1];
			selectedlabel.TextColor = Colors.White;
			// Kept so the next selection can reset this tab's colors.
			PreviousSelectedTab = stack;
			viewModel.IsAllCheckboxVisible = false;
			viewModel.IsParentCheckboxVisible = false;
			viewModel.IsStudentCheckboxVisible = false;
			viewModel.IsStaffCheckboxVisible = false;
			// "All" is compared as a fixed word, while the other tabs are compared with localized
			// resource strings.
			if (CommonHelper.AreStringsEqual(selectedlabel.Text, "All"))
			{
				SelectedTabIndex = 0;
				viewModel.IsAllCheckboxVisible = true;
			}
			else if (CommonHelper.AreStringsEqual(selectedlabel.Text, LanguageResource.AppResources.Parents))
			{
				SelectedTabIndex = 1;
				viewModel.IsParentCheckboxVisible = true;
			}
			else if (CommonHelper.AreStringsEqual(selectedlabel.Text, LanguageResource.AppResources.Players))
			{
				SelectedTabIndex = 2;
				viewModel.IsStudentCheckboxVisible = true;
			}
			else if (CommonHelper.AreStringsEqual(selectedlabel.Text, LanguageResource.AppResources.Staff))
			{
				SelectedTabIndex = 3;
				viewModel.IsStaffCheckboxVisible = true;
			}
			return SelectedTabIndex;
		}

		private void ShowFourTabAllItem_Tapped(object sender, EventArgs e)
		{
			// The sender must be a tab stack whose label is at child index 1.
			var AllStack = sender as StackLayout;
			var SelectedTabIndex = SelectedTab(AllStack);
			(BindingContext as AddParticipantPageModel).SetnewSearchList(SelectedTabIndex);
		}


	}
}
