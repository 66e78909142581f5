/*
 * Builds a coach's participant picker entirely in code: a strip of one to four tabs sits above a
 * name search field and a participant list. OnAppearing and the view model's SetTabEvent both call
 * SetTabViews. SetTabViews reads the App tab flags, shows one tab strip, tells the
 * AddParticipantPageModel which list to search, and highlights a tab through SelectedTab.
 * SelectedTab remembers the highlighted tab in PreviousSelectedTab, repaints the old and new tabs,
 * and turns on only the checkbox flag that matches the tab's label. Every tab's tap runs the same
 * handler, which maps the tapped tab back to a list index.
 */
using System;
using RalriVio.Helpers;
using RalriVio.PageModels.Coach;
using RalriVio.Models;
using FFImageLoading;
using Microsoft.Maui.Storage;
using LanguageResource = RalriVio.LanguageResource;
using Color = Microsoft.Maui.Graphics.Color;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using RalriVio.Controls;
using RalriVio.LanguageResource;

namespace RalriVio.Pages.Coach
{
	public partial class AddParticipantPage : ContentPage
	{
		/// <summary>
		/// Tab stack currently painted as selected. It is null until SelectedTab first runs; after
		/// that, it is repainted light grey when another tab is chosen.
		/// </summary>
		StackLayout PreviousSelectedTab;	
		Grid OneTabViewGrid;
		Grid TwoTabViewGrid;
		StackLayout TwoTabsAllStack;
		StackLayout TwoTabsSecondStack;
		Label ShowTwoTabSeondItem;
		Grid ThreeTabViewGrid;
		StackLayout ThreeTabsAllStack;
		StackLayout ThreeTabsSecondStack;
		Label ShowThreeTabSecondItem;
		Label ShowThreeTabThirdItem;
		Grid FourTabViewGrid;
		StackLayout FourTabsAllStack;
		TapGestureRecognizer ShowFourTabAllItem;
		StackLayout FourTabsSecondStack;
		TapGestureRecognizer ShowFourTabParentItem;
		TapGestureRecognizer ShowFourTabStudentItem;
		TapGestureRecognizer ShowFourTabStaffItem;
		CustomEditor eAthleteName;
		ChildContentCollection ChildContentCollection;
    public AddParticipantPage()
    {
        InitializeComponent();
        // This must come after InitializeComponent, which creates ChildContentCollection.
        ChildContentCollection.ChildItemTemplate =
            new DataTemplate(() =>
            {
                // Create the content for each item
                StackLayout stackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0,0,0,0)
                };

                BoxView boxView = new BoxView
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0,0,0,0),
                    WidthRequest = 3,
                    BackgroundColor = Color.FromArgb("#FFC1C1C1")
                };
                stackLayout.Children.Add(boxView);
                // Create and set the label text
                Label label = new Label
                {
                    Margin = new Thickness(10, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 16,
                };
                // TemplateBinding reads Text and CurrentTextColor from the templated parent of
                // each generated item, not from the binding context.
                label.SetBinding(Label.TextProperty, new TemplateBinding("Text"));
                label.SetBinding(Label.TextColorProperty, new TemplateBinding("CurrentTextColor"));
                stackLayout.Children.Add(label);
                return stackLayout;
            });
}
    
		private void SetTabViews()
		{
			
				// Starts at 1 and ends at 3 when App.ShowParentAndStudentTab is set, otherwise at
				// 2, so the switch below picks the two-tab or three-tab strip.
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

			// The list index follows the first true flag in the order parent, student, staff:
			// parent gives 1, student 2, staff 3, and none of them falls back to 1.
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
					// Called after the label text is set, because SelectedTab chooses the checkbox
					// flag by comparing that text.
					SelectedTab(TwoTabsSecondStack);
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
		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			Application.Current.MainPage.DisplayAlert(LanguageResource.AppResources.ComingSoon, LanguageResource.AppResources.ComingSoonMessage, LanguageResource.AppResources.Ok);
		}
		/// <summary>
		/// Hides the two-, three- and four-tab strips; OneTabViewGrid keeps whatever visibility it
		/// already has.
		/// </summary>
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
				// If BindingContext is not an AddParticipantPageModel, viewModel is null. The
				// exception that follows is caught and logged below instead of escaping
				// OnAppearing.
				var viewModel = (BindingContext as AddParticipantPageModel);
				viewModel.IsAllCheckboxVisible = true;
				SetTabViews();
				// Removing the handler before adding it keeps a single subscription when the page
				// appears more than once, so each SetTabEvent raise rebuilds the tabs only once.
				viewModel.SetTabEvent -= ViewModel_SetTabEvent;
				viewModel.SetTabEvent += ViewModel_SetTabEvent;
			}
			catch (Exception ex)
			{
				App.GlobalLog(ex, NewRelicConstant.ADD_PARTICIPANT_PAGE + NewRelicConstant.DOT + NewRelicConstant.ON_APPEARING);
			}
		}

		private void ViewModel_SetTabEvent()
		{
			SetTabViews();
		}

		private int SelectedTab(StackLayout stack)
		{
			// The returned index is 0 for All, 1 for Parents, 2 for Players and 3 for Staff; a
			// label matching none of these keeps the default 1.
			int SelectedTabIndex = 1;
			var viewModel = (BindingContext as AddParticipantPageModel);
			if (PreviousSelectedTab != null)
			{
				PreviousSelectedTab.BackgroundColor = Color.FromHex("#E6E6E6");
				// Children[1] is the label, because CreateTab adds the marker BoxView first and
				// the label second.
				var SelectedLabelFirst = (Label)PreviousSelectedTab.Children[1];
				SelectedLabelFirst.TextColor = Colors.Black;
			}
			stack.BackgroundColor = Color.FromHex("#666666");
			Label selectedlabel = (Label)stack.Children[1];
			selectedlabel.TextColor = Colors.White;
			PreviousSelectedTab = stack;
			// All four flags are cleared first, so at most one checkbox column is visible after
			// the match below.
			viewModel.IsAllCheckboxVisible = false;
			viewModel.IsParentCheckboxVisible = false;
			viewModel.IsStudentCheckboxVisible = false;
			viewModel.IsStaffCheckboxVisible = false;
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
			// Every tab built by CreateTab uses this handler, so sender is whichever tab stack
			// carries the tapped recognizer. For example, tapping the Staff tab repaints that tab
			// and searches list 3.
			var AllStack = sender as StackLayout;
			var SelectedTabIndex = SelectedTab(AllStack);
			(BindingContext as AddParticipantPageModel).SetnewSearchList(SelectedTabIndex);
		}



		/// <summary>
		/// Builds the visual tree in code: a resource dictionary holding TabItemTemplate, and a
		/// four-row grid (45 for the tab strip, 1 for the separator, 50 for search, the rest for
		/// the list). The grid holds four hidden tab strips, a search editor, and a
		/// ComposeMessageAllTabPage in the last row. The editor shows AthleteNameOrSID one way and
		/// passes changes to AthleteNameOrSIDChangedCmd. Named elements are registered in the
		/// page's name scope. ChildContentCollection is created last, so the constructor can set
		/// its template only after this method returns.
		/// </summary>
		private void InitializeComponent()
		{
			var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
			NameScope.SetNameScope(this, nameScope);

			var tabItemTemplate = new ControlTemplate();
			var resources = new ResourceDictionary();
			Resources = resources;

			var tabItemTemplateLoader = new TabItemTemplateLoader();
			tabItemTemplateLoader.parentValues = new object[] { tabItemTemplate, resources, this };
			tabItemTemplateLoader.root = this;
			tabItemTemplate.LoadTemplate = tabItemTemplateLoader.LoadDataTemplate;
			resources.Add("TabItemTemplate", tabItemTemplate);

			SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

			var darkTabColor = Color.FromArgb("#666666");
			var lightTabColor = Color.FromArgb("#E6E6E6");

			object Translate(string key) => ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);

			BoxView CreateMarker() => new BoxView
			{
				HorizontalOptions = LayoutOptions.Start,
				Margin = new Thickness(0),
				WidthRequest = 3,
				BackgroundColor = Color.FromArgb("#C1C1C1")
			};

			Label CreateTabLabel(string textKey, Color textColor)
			{
				var label = new Label
				{
					Margin = new Thickness(10, 0, 0, 0),
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					FontSize = 16,
					VerticalTextAlignment = TextAlignment.Center
				};
				label.SetValue(Label.TextProperty, Translate(textKey));
				label.TextColor = textColor;
				return label;
			}

			StackLayout CreateTab(Color background, TapGestureRecognizer tap, Label label)
			{
				var tab = new StackLayout
				{
					BackgroundColor = background,
					Orientation = StackOrientation.Horizontal,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Margin = new Thickness(0)
				};
				tap.Tapped += ShowFourTabAllItem_Tapped;
				tab.GestureRecognizers.Add(tap);
				tab.Children.Add(CreateMarker());
				tab.Children.Add(label);
				return tab;
			}

			var rootGrid = new Grid
			{
				Style = (Style)Application.Current.Resources["CoachMasterBody"],
				BackgroundColor = Colors.Transparent
			};

			var bodyStack = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				Style = (Style)Application.Current.Resources["CoachChildBody"]
			};

			var contentGrid = new Grid
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(45) },
					new RowDefinition { Height = new GridLength(1) },
					new RowDefinition { Height = new GridLength(50) },
					new RowDefinition { Height = GridLength.Star }
				}
			};

			// One tab
			OneTabViewGrid = new Grid
			{
				IsVisible = false,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(45) },
					new RowDefinition { Height = new GridLength(1) }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star }
				}
			};
			var oneTabLabel = new Label
			{
				Margin = new Thickness(10, 0, 0, 0),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				FontSize = 16,
				Text = "All",
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center,
				TextColor = Colors.White
			};
			var oneTabStack = CreateTab(darkTabColor, new TapGestureRecognizer(), oneTabLabel);
			Grid.SetRow(oneTabStack, 0);
			OneTabViewGrid.Children.Add(oneTabStack);
			contentGrid.Children.Add(OneTabViewGrid);

			// Two tabs
			TwoTabViewGrid = new Grid
			{
				IsVisible = false,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(45) },
					new RowDefinition { Height = new GridLength(1) }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star }
				}
			};
			TwoTabsAllStack = CreateTab(darkTabColor, new TapGestureRecognizer(), CreateTabLabel("All", Colors.White));
			Grid.SetRow(TwoTabsAllStack, 0);
			TwoTabsAllStack.IsVisible = false;
			TwoTabViewGrid.Children.Add(TwoTabsAllStack);

			ShowTwoTabSeondItem = CreateTabLabel("Parents", Colors.Black);
			TwoTabsSecondStack = CreateTab(lightTabColor, new TapGestureRecognizer(), ShowTwoTabSeondItem);
			Grid.SetRow(TwoTabsSecondStack, 0);
			Grid.SetColumn(TwoTabsSecondStack, 0);
			TwoTabViewGrid.Children.Add(TwoTabsSecondStack);
			contentGrid.Children.Add(TwoTabViewGrid);

			// Three tabs
			ThreeTabViewGrid = new Grid
			{
				IsVisible = false,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(45) },
					new RowDefinition { Height = new GridLength(1) }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Star }
				}
			};
			ThreeTabsAllStack = CreateTab(darkTabColor, new TapGestureRecognizer(), CreateTabLabel("All", Colors.White));
			Grid.SetRow(ThreeTabsAllStack, 0);
			ThreeTabsAllStack.IsVisible = false;
			Grid.SetColumn(ThreeTabsAllStack, 0);
			ThreeTabViewGrid.Children.Add(ThreeTabsAllStack);

			ShowThreeTabSecondItem = CreateTabLabel("Parents", Colors.Black);
			ThreeTabsSecondStack = CreateTab(lightTabColor, new TapGestureRecognizer(), ShowThreeTabSecondItem);
			Grid.SetRow(ThreeTabsSecondStack, 0);
			Grid.SetColumn(ThreeTabsSecondStack, 0);
			ThreeTabViewGrid.Children.Add(ThreeTabsSecondStack);

			ShowThreeTabThirdItem = CreateTabLabel("Players", Colors.Black);
			var threeTabsThirdStack = CreateTab(lightTabColor, new TapGestureRecognizer(), ShowThreeTabThirdItem);
			Grid.SetRow(threeTabsThirdStack, 0);
			Grid.SetColumn(threeTabsThirdStack, 1);
			ThreeTabViewGrid.Children.Add(threeTabsThirdStack);
			contentGrid.Children.Add(ThreeTabViewGrid);

			// Four tabs
			FourTabViewGrid = new Grid
			{
				IsVisible = false,
				RowDefinitions =
				{
					new RowDefinition { Height = new GridLength(45) },
					new RowDefinition { Height = new GridLength(1) }
				},
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = GridLength.Star }
				}
			};
			ShowFourTabAllItem = new TapGestureRecognizer();
			FourTabsAllStack = CreateTab(darkTabColor, ShowFourTabAllItem, CreateTabLabel("All", Colors.White));
			Grid.SetRow(FourTabsAllStack, 0);
			FourTabsAllStack.IsVisible = false;
			FourTabViewGrid.Children.Add(FourTabsAllStack);

			ShowFourTabParentItem = new TapGestureRecognizer();
			FourTabsSecondStack = CreateTab(lightTabColor, ShowFourTabParentItem, CreateTabLabel("Parents", Colors.Black));
			Grid.SetRow(FourTabsSecondStack, 0);
			Grid.SetColumn(FourTabsSecondStack, 0);
			FourTabViewGrid.Children.Add(FourTabsSecondStack);

			ShowFourTabStudentItem = new TapGestureRecognizer();
			var fourTabsStudentStack = CreateTab(lightTabColor, ShowFourTabStudentItem, CreateTabLabel("Players", Colors.Black));
			Grid.SetRow(fourTabsStudentStack, 0);
			Grid.SetColumn(fourTabsStudentStack, 1);
			FourTabViewGrid.Children.Add(fourTabsStudentStack);

			ShowFourTabStaffItem = new TapGestureRecognizer();
			var fourTabsStaffStack = CreateTab(lightTabColor, ShowFourTabStaffItem, CreateTabLabel("Staff", Colors.Black));
			Grid.SetRow(fourTabsStaffStack, 0);
			Grid.SetColumn(fourTabsStaffStack, 2);
			FourTabViewGrid.Children.Add(fourTabsStaffStack);
			contentGrid.Children.Add(FourTabViewGrid);

			// Search field
			var searchFrame = new Frame
			{
				Margin = new Thickness(0, 10, 0, 5),
				Padding = new Thickness(0),
				HeightRequest = 40,
				Style = (Style)Application.Current.Resources["FieldFrameStyle"]
			};
			Grid.SetRow(searchFrame, 2);

			var searchStack = new StackLayout
			{
				Margin = new Thickness(0, 5, 0, 0),
				Orientation = StackOrientation.Horizontal
			};
			searchStack.Children.Add(new Image
			{
				Margin = new Thickness(10, -5, 10, 0),
				HeightRequest = 18,
				WidthRequest = 18,
				Source = ImageSource.FromFile("search_field_icon.png")
			});

			eAthleteName = new CustomEditor();
			eAthleteName.SetValue(CustomEditor.HasBorderProperty, false);
			eAthleteName.IsTextPredictionEnabled = false;
			eAthleteName.VerticalOptions = LayoutOptions.CenterAndExpand;
			eAthleteName.SetValue(Editor.PlaceholderProperty, Translate("SearchByName"));
			eAthleteName.SetBinding(Editor.TextProperty, new Binding("AthleteNameOrSID", BindingMode.OneWay));
			eAthleteName.SetBinding(CustomEditor.TextChangedCommandProperty, new Binding("AthleteNameOrSIDChangedCmd"));
			eAthleteName.TextColor = darkTabColor;
			eAthleteName.PlaceholderColor = darkTabColor;
			eAthleteName.FontSize = 15;
			eAthleteName.Margin = new Thickness(0, -3, 5, 0);
			eAthleteName.HorizontalOptions = LayoutOptions.FillAndExpand;
			eAthleteName.SetValue(Editor.FontFamilyProperty, Application.Current.Resources["InterRegular"]);
			searchStack.Children.Add(eAthleteName);

			searchFrame.Content = searchStack;
			contentGrid.Children.Add(searchFrame);

			var allTabPage = new ComposeMessageAllTabPage();
			Grid.SetRow(allTabPage, 3);
			allTabPage.VerticalOptions = LayoutOptions.FillAndExpand;
			contentGrid.Children.Add(allTabPage);

			bodyStack.Children.Add(contentGrid);
			rootGrid.Children.Add(bodyStack);

			nameScope.RegisterName("OneTabViewGrid", OneTabViewGrid);
			nameScope.RegisterName("TwoTabViewGrid", TwoTabViewGrid);
			nameScope.RegisterName("TwoTabsAllStack", TwoTabsAllStack);
			nameScope.RegisterName("TwoTabsSecondStack", TwoTabsSecondStack);
			nameScope.RegisterName("ShowTwoTabSeondItem", ShowTwoTabSeondItem);
			nameScope.RegisterName("ThreeTabViewGrid", ThreeTabViewGrid);
			nameScope.RegisterName("ThreeTabsAllStack", ThreeTabsAllStack);
			nameScope.RegisterName("ThreeTabsSecondStack", ThreeTabsSecondStack);
			nameScope.RegisterName("ShowThreeTabSecondItem", ShowThreeTabSecondItem);
			nameScope.RegisterName("ShowThreeTabThirdItem", ShowThreeTabThirdItem);
			nameScope.RegisterName("FourTabViewGrid", FourTabViewGrid);
			nameScope.RegisterName("FourTabsAllStack", FourTabsAllStack);
			nameScope.RegisterName("ShowFourTabAllItem", ShowFourTabAllItem);
			nameScope.RegisterName("FourTabsSecondStack", FourTabsSecondStack);
			nameScope.RegisterName("ShowFourTabParentItem", ShowFourTabParentItem);
			nameScope.RegisterName("ShowFourTabStudentItem", ShowFourTabStudentItem);
			nameScope.RegisterName("ShowFourTabStaffItem", ShowFourTabStaffItem);
			nameScope.RegisterName("eAthleteName", eAthleteName);
			ChildContentCollection = new ChildContentCollection();
			nameScope.RegisterName("ChildContentCollection", ChildContentCollection);

			Content = rootGrid;
		}

		/// <summary>
		/// Content of the "TabItemTemplate" control template: a grey bar and the tab's label, bound
		/// to the templated tab's Text and CurrentTextColor.
		/// </summary>
		private sealed class TabItemTemplateLoader
		{
			public AddParticipantPage root;
			public object[] parentValues;

			/// <summary>
			/// Builds a new stack each time the template is applied, so every tab gets its own bar
			/// and label instead of sharing views.
			/// </summary>
			public object LoadDataTemplate()
			{
				var stackLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Margin = new Thickness(0)
				};
				stackLayout.Children.Add(new BoxView
				{
					HorizontalOptions = LayoutOptions.Start,
					Margin = new Thickness(0),
					WidthRequest = 3,
					BackgroundColor = Color.FromArgb("#C1C1C1")
				});
				var label = new Label
				{
					Margin = new Thickness(10, 0, 0, 0),
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					FontSize = 16,
					VerticalTextAlignment = TextAlignment.Center
				};
				label.SetBinding(Label.TextProperty, new TemplateBinding("Text"));
				label.SetBinding(Label.TextColorProperty, new TemplateBinding("CurrentTextColor"));
				stackLayout.Children.Add(label);
				return stackLayout;
			}
		}
	}
}
