/*
 * Builds MAUI pages at runtime from page-model and page type names. It creates both by reflection,
 * binds the model to the page and forwards each Appearing event to the model's OnAppearing. Pages
 * that ask for a nav bar get a top bar, optionally a side menu chosen by App.CurrentAppMode and
 * user type, and optionally a bottom bar. These go into either a compatibility RelativeLayout
 * (CreatePage) or a Grid (CreatePageWithGrid). Parent-mode pages are registered by model name
 * first and then built through CreateParentPage. AnimateMenu slides the menu, top bar and body
 * together and relies on the order in which those children were added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using RalriVio.Enums;
using RalriVio.PageModels.Coach;
using RalriVio.Pages.Coach;
using RalriVio.Pages.Shared;
using RelativeLayout = Microsoft.Maui.Controls.Compatibility.RelativeLayout;
using Constraint = Microsoft.Maui.Controls.Compatibility.Constraint;

namespace RalriVio.Helpers
{
	public class ViewFactory
	{
		/// <summary>
		/// Maps page-model name to page name for parent-mode pages; filled by RegisterParentPages
		/// and read by GetPageByPageModel and CreateParentPage.
		/// </summary>
		Dictionary<string, string> ParentPMDict;
		/// <summary>
		/// Duration in milliseconds of every TranslateTo slide in AnimateMenu.
		/// </summary>
		const int Length = 300;
		/// <summary>
		/// Menu translation when closed on phones; the body and top bar move by the negative values
		/// below when the menu opens.
		/// </summary>
		const int XAxis = 210;
		const int XAxisTablet = 300;
		const int XAxisNegative = -210;
		const int XAxisNegativeTablet = -300;
		const int YAxis = 0;
		const int XTranslate = 0;
		const int YTranslate = 0;
		/// <summary>
		/// Number of grid rows the menu spans in CreatePageWithGrid, so it covers the top-bar row
		/// and the row under it.
		/// </summary>
		const int GridRow = 2;
		const int ColumnZero = 0;
		const int RowZero = 0;
		/// <summary>
		/// Height of the bottom bar in the RelativeLayout form; the bar is pinned this far above
		/// the parent's bottom edge.
		/// </summary>
		const int HeightConstraint = 70;
		const string StyleId = "CustomMenu";
		const string PERIOD = ".";
		/// <summary>
		/// Milliseconds DelayLoadHamburgerMenuToMainPage waits, with the loading dialog shown,
		/// before adding the menu.
		/// </summary>
		const int Delay = 500;
		const int ExtraWidth = 10;
		/// <summary>
		/// Menu y offsets in CreatePage: -40 on iOS when App.IsIphoneXOrAbove, -20 on other iOS
		/// devices, and -2 on every other platform.
		/// </summary>
		const int iOSSmallDeviceSpacing = -20;
		const int iOSLargeDeviceSpacing = -40;
		const int iOSMedidumDeviceSpacing = -2;
		const int SideMenuWidth = 210;

		/// <summary>
		/// Namespace prefixes for relative type names, used by CreatePage, CreatePageWithGrid and
		/// RegisterParentPages.
		/// </summary>
		string basePageModelPath = "RalriVio.PageModels";
		string basePagePath = "RalriVio.Pages";

		public ViewFactory()
		{
			ParentPMDict = new Dictionary<string, string>();
		}

		/// <summary>
		/// Registers a parent-mode pairing. Model is joined straight onto the page-model prefix, so
		/// it must begin with a period, and the resolved type must subclass BasePageModel or an
		/// exception is thrown. A model already registered keeps its first page, and the new one is
		/// ignored.
		/// </summary>
		public void RegisterParentPages(string Model, string Page)
		{
			if (!Type.GetType(basePageModelPath + Model).IsSubclassOf(Type.GetType("RalriVio.PageModels.Shared.BasePageModel")))
			{
				throw new Exception("Model class must extend BasePageModel");
			}
			var p = Type.GetType(basePagePath + Page);
			if (ParentPMDict.ContainsKey(Model))
			{
				return;
			}
			ParentPMDict.Add(Model, Page);
		}

		/// <summary>
		/// Returns the registered page name, or an empty string when the model was never
		/// registered.
		/// </summary>
		public string GetPageByPageModel(string pm)
		{
			if (!ParentPMDict.ContainsKey(pm))
			{
				return "";
			}

			return ParentPMDict[pm];
		}

		#region Create Pages
		/// <summary>
		/// Builds a registered parent-mode page; unregistered names throw here, outside
		/// CreatePage's catch. The flag reaches CreatePage as hasNavBar only, so hasMenu and
		/// hasBottomNavBar keep their false defaults.
		/// </summary>
		public Page CreateParentPage(string PageModel, bool hasNavBarAndMenu = false, object[] ConstructorObjects = null, object[] OnAppearingObjects = null)
		{
			if (!ParentPMDict.ContainsKey(PageModel))
			{
				throw new Exception("PageModel \"" + PageModel + "\" has not been registered");
			}
			
			return CreatePage(AppMode.Parent, PageModel, ParentPMDict[PageModel], hasNavBarAndMenu, ConstructorObjects, OnAppearingObjects);
		}

		/// <summary>
		/// Everything runs inside one try, so any exception while resolving types, constructing or
		/// laying out the page is logged, and the caller receives null instead of a page.
		/// </summary>
		public Page CreatePage(AppMode appMode, string Model, string Page, bool hasNavBar = false, object[] ConstructorObjects = null, object[] OnAppearingObjects = null , string customNavBar = null, bool hasMenu = false, bool hasBottomNavBar = false)
		{
			try
			{
				// Names starting with "." are relative to the base namespace, so ".Coach.X"
				// becomes "RalriVio.PageModels.Coach.X"; full names pass unchanged.
				if (Model.StartsWith(PERIOD))
				{
					Model = basePageModelPath + Model;
				}

				if (Page.StartsWith(PERIOD))
				{
					Page = basePagePath + Page;
				}

				// Passing true makes GetType throw for an unknown name rather than return null;
				// the catch below turns that into a logged null result.
				Type m = Type.GetType(Model, true);
				Type p = Type.GetType(Page, true);

				if (!m.IsSubclassOf(typeof(RalriVio.PageModels.Shared.BasePageModel)))
				{
					throw new Exception("Model class must extend BasePageModel");
				}

				// ConstructorObjects selects the model constructor by argument count and types;
				// null picks the parameterless one.
				var newModel = (RalriVio.PageModels.Shared.BasePageModel)Activator.CreateInstance(m, ConstructorObjects);
				newModel.HamBurgerIsVisible = hasMenu;
				newModel.HasBottomNavBar = hasBottomNavBar;
				var newPage = (Microsoft.Maui.Controls.Page)Activator.CreateInstance(p);
				newPage.BindingContext = newModel;
			
				// The same OnAppearingObjects array is handed to the model every time the page
				// appears, not just the first time.
				newPage.Appearing += (sender, e) =>
				{
					newModel.OnAppearing(OnAppearingObjects);
				};

				var page = (ContentPage)newPage;
				if (page != null && hasNavBar)
				{
					var pageLayout = page.Content as RelativeLayout;

					ContentView navbar;
					if (string.IsNullOrEmpty(customNavBar))
					{
						navbar = new CustomNavBar();
					}
					else
					{
						navbar = (ContentView)Activator.CreateInstance(Type.GetType(customNavBar, true));
					}

					
					// Top bar at x 0, y 0, full parent width and 50 high; it goes in after the
					// existing body, so AnimateMenu finds it at index 1.
					pageLayout.Children.Add(navbar,
							Constraint.RelativeToParent((parent) => 0),
							Constraint.RelativeToParent((parent) => 0),
							Constraint.RelativeToParent((parent) =>
							{
								return parent.Width;
							}),
							Constraint.RelativeToParent((parent) => 50));

					// Coach mode gets CoachMenu; parent mode gets FanMenu for fan users and
					// ParentMenu otherwise; any other mode gets HealthMenu.
					if (hasMenu)
					{
						// Menu
						ContentView menu;
						if (App.CurrentAppMode == AppMode.Coach)
						{
							menu = new RalriVio.Pages.Coach.CoachMenu();
						}
						else if (App.CurrentAppMode == AppMode.Parent)
						{
							if (App.CurrentUser.UserType == LorvaRelUserType.Fan)
							{
								menu = new RalriVio.Pages.Parent.FanMenu();
							}
							else
							{
								menu = new RalriVio.Pages.Parent.ParentMenu();
							}
						}
						else
						{
							menu = new RalriVio.Pages.Health.HealthMenu();
						}

						// Menu starts at x equal to the parent width with the device-dependent y
						// offset, is 210 wide (300 on tablets) and full height; as the third child
						// it is index 2 for AnimateMenu.
						pageLayout.Children.Add(menu,
							Constraint.RelativeToParent((parent) =>
							{
								return parent.Width;
							}),
							Constraint.RelativeToParent((parent) =>
						   {
							   return App.isIOS ? App.IsIphoneXOrAbove ? iOSLargeDeviceSpacing : iOSSmallDeviceSpacing : iOSMedidumDeviceSpacing;
						   }),
							Constraint.RelativeToParent((parent) =>
							{
								return DeviceInfo.Current.Idiom == DeviceIdiom.Tablet ? XAxisTablet : SideMenuWidth;
							}),
							Constraint.RelativeToParent((parent) => parent.Height));

						// One recognizer is shared by the tap handler and AnimateMenuAction;
						// AnimateMenu attaches it to the body and top bar while the menu is open
						// and removes it on close.
						var tapRegcognizer = new TapGestureRecognizer();
						tapRegcognizer.Tapped += (sender, e) =>
						{
							// Taps only close the menu, since AnimateMenu toggles and a tap while
							// closed would otherwise open it.
							if (!newModel.IsNavDrawerVisible)
								return;

							AnimateMenu(newModel, page, tapRegcognizer, hasBottomNavBar);
						};

						// Lets the page model trigger the same toggle itself.
						newModel.AnimateMenuAction = () =>
						{
							AnimateMenu(newModel, page, tapRegcognizer, hasBottomNavBar);
						};
					}

					// Bottom NavBar
					if (hasBottomNavBar)
					{
						ContentView bottomNavBar = new BottomNavBar();
						pageLayout.Children.Add(bottomNavBar,

						   	Constraint.RelativeToParent((parent) =>
						   	{
							   return 0;
						   	}),
						   	Constraint.RelativeToParent((parent) =>
							{
								// Pins the bar to the bottom: with a parent 800 high it sits at y
								// 730 and is 70 high.
								return parent.Height - HeightConstraint;
							}),
						   	Constraint.RelativeToParent((parent) =>
							{
								return parent.Width;
							}),

						   	Constraint.RelativeToParent((parent) =>
						   	{
								return HeightConstraint;
							}));
					}


					// The built-in navigation bar is hidden since the custom top bar is drawn
					// instead; this happens only on pages that asked for a nav bar.
					NavigationPage.SetHasNavigationBar(page, false);
				}

				return newPage;
			}
			catch (Exception e)
			{
				// Failures surface only here in the log, tagged with this method, and as the null
				// return.
				App.GlobalLog(e, NewRelicConstant.VIEW_FACTORY + NewRelicConstant.DOT + NewRelicConstant.CREATE_PAGE);
				return null;
			}
		}

		/// <summary>
		/// The form the page models call: the page model's constructor arguments listed one by one
		/// after the back-option flag (the nav bar with its back button).
		/// </summary>
		public Page CreatePageWithGrid(AppMode appMode, string pageModelName, string pageName, bool addBackOption, params object[] param)
		{
			// Forwards to the full overload with named arguments, so the page has no menu, no
			// bottom bar and no OnAppearing arguments.
			return CreatePageWithGrid(appMode, pageModelName, pageName, hasNavBar: addBackOption, ConstructorObjects: param);
		}

		/// <summary>
		/// Grid counterpart of CreatePage, with the same name expansion, reflection, binding and
		/// error handling, but bars and menu are placed by row and column in the page's Grid
		/// content.
		/// </summary>
		public Page CreatePageWithGrid(AppMode appMode, string Model, string Page, bool hasNavBar = false, object[] ConstructorObjects = null, object[] OnAppearingObjects = null, string customNavBar = null, bool hasMenu = false, bool hasBottomNavBar = false)
		{
			try
			{
				if (Model.StartsWith(PERIOD))
				{
					Model = basePageModelPath + Model;
				}

				if (Page.StartsWith(PERIOD))
				{
					Page = basePagePath + Page;
				}

				Type m = Type.GetType(Model, true);
				Type p = Type.GetType(Page, true);

				if (!m.IsSubclassOf(typeof(RalriVio.PageModels.Shared.BasePageModel)))
				{
					throw new Exception("Model class must extend BasePageModel");
				}

				var newModel = (RalriVio.PageModels.Shared.BasePageModel)Activator.CreateInstance(m, ConstructorObjects);
				newModel.HamBurgerIsVisible = hasMenu;
				newModel.HasBottomNavBar = hasBottomNavBar;
				var newPage = (Microsoft.Maui.Controls.Page)Activator.CreateInstance(p);
				newPage.BindingContext = newModel;

				newPage.Appearing += (sender, e) =>
				{
					newModel.OnAppearing(OnAppearingObjects);
				};

				var page = (ContentPage)newPage;
				if (page != null && hasNavBar)
				{
					var pageGrid = page.Content as Grid;

					ContentView navbar;
					if (string.IsNullOrEmpty(customNavBar))
					{
						navbar = new CustomNavBar();
					}
					else
					{
						navbar = (ContentView)Activator.CreateInstance(Type.GetType(customNavBar, true));
					}

					// Top bar in row 0, column 0; it must be added before the menu so AnimateMenu
					// finds the body at index 0, this bar at 1 and the menu at 2.
					pageGrid.Add(navbar, 0, 0);

					if (hasMenu)
					{
						// Menu
						ContentView menu;
						if (App.CurrentAppMode == AppMode.Coach)
						{
							menu = new RalriVio.Pages.Coach.CoachMenu();
						}
						else if (App.CurrentAppMode == AppMode.Parent)
						{
							if (App.CurrentUser.UserType == LorvaRelUserType.Fan)
							{
								menu = new RalriVio.Pages.Parent.FanMenu();
							}
							else
							{
								menu = new RalriVio.Pages.Parent.ParentMenu();
							}
						}
						else
						{
							menu = new RalriVio.Pages.Health.HealthMenu();
						}

						// The menu shares row 0 with the bar, aligned to the end and pushed right
						// by its own width (210, or 300 on tablets), so it starts shifted out;
						// AnimateMenu slides it to 0.
						menu.WidthRequest = DeviceInfo.Current.Idiom == DeviceIdiom.Tablet ? XAxisTablet : SideMenuWidth;
						menu.HorizontalOptions = LayoutOptions.EndAndExpand;
						menu.StyleId = StyleId;
						menu.TranslationX = DeviceInfo.Current.Idiom == DeviceIdiom.Tablet ? XAxisTablet : SideMenuWidth;

						pageGrid.Add(menu, 0, 0);
						// Spanning two rows lets the menu cover the top-bar row and the body row.
						Grid.SetRowSpan(menu, GridRow);

						var tapRegcognizer = new TapGestureRecognizer();
						tapRegcognizer.Tapped += (sender, e) =>
						{
							if (!newModel.IsNavDrawerVisible)
								return;

							AnimateMenu(newModel, page, tapRegcognizer, hasBottomNavBar);
						};

						newModel.AnimateMenuAction = () =>
						{
							AnimateMenu(newModel, page, tapRegcognizer, hasBottomNavBar);
						};
					}

					// Bottom NavBar
					if (hasBottomNavBar)
					{
						ContentView bottomNavBar = new BottomNavBar();
						// Bottom bar in row 2, below the rows the menu spans; it is added after
						// the menu, so it does not shift the indices AnimateMenu uses.
						pageGrid.Add(bottomNavBar, 0, 2);
					}


					NavigationPage.SetHasNavigationBar(page, false);
				}

				return newPage;
			}
			catch (Exception e)
			{
				App.GlobalLog(e, NewRelicConstant.VIEW_FACTORY + NewRelicConstant.DOT + NewRelicConstant.CREATE_PAGE_WITH_GRID);
				return null;
			}
		}

		/// <summary>
		/// Builds MainPage directly with a top bar but no menu; ConstructorObjects must hold a bool
		/// at index 0, which is passed to MainPageModel. DelayLoadHamburgerMenuToMainPage adds the
		/// menu afterwards.
		/// </summary>
		public Page CreateMainPageWithDelayLoading(object[] ConstructorObjects = null)
		{
			var mainViewModel = new MainPageModel((bool)ConstructorObjects[0])
			{
				HamBurgerIsVisible = true,
				HasBottomNavBar = false
			};

			var p = new MainPage
			{
				BindingContext = mainViewModel,
			};

			NavigationPage.SetHasNavigationBar(p, false);

			// Same 50-high, full-width top bar as CreatePage; there is no try here, so exceptions
			// reach the caller.
			ContentView navbar = new CustomNavBar();

			((RelativeLayout)p.Content).Children.Add(navbar,
						Constraint.RelativeToParent((parent) =>
						{
							return 0;
						}),
						Constraint.RelativeToParent((parent) =>
						{
							return 0;
						}),
						Constraint.RelativeToParent((parent) =>
						{
							return parent.Width;
						}),
						Constraint.RelativeToParent((parent) =>
						{
							return 50;
						}));

			return p;
		}

		/// <summary>
		/// Acts only when the top of the main navigation stack is a MainPage and the app runs on
		/// iOS; otherwise it does nothing. It shows the loading dialog, waits Delay ms, adds a
		/// CoachMenu and wires the tap and AnimateMenuAction as CreatePage does, with no bottom
		/// bar.
		/// </summary>
		public async Task DelayLoadHamburgerMenuToMainPage()
		{
			var p = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();
			if (p != null)
			{
				var page = p as MainPage;

				if (page != null && App.isIOS)
				{
					var mainViewModel = page.BindingContext as MainPageModel;
					var pageLayout = page.Content as RelativeLayout;

					UserDialogs.Instance.ShowLoading();
					await Task.Delay(Delay);

					ContentView menu = new CoachMenu();
					pageLayout.Children.Add(menu,
						Constraint.RelativeToParent((parent) =>
						{
							// x is the parent width plus 10, so the menu starts just past the
							// right edge; its width is 210 even on tablets.
							return parent.Width + ExtraWidth;
						}),
						Constraint.RelativeToParent((parent) =>
						{
							return App.isIOS ? App.IsIphoneXOrAbove ? iOSLargeDeviceSpacing : iOSSmallDeviceSpacing : 0;
						}),
						Constraint.RelativeToParent((parent) =>
						{
							return SideMenuWidth;
						}),
						Constraint.RelativeToParent((parent) => parent.Height));

					var tapRegcognizer = new TapGestureRecognizer();
					tapRegcognizer.Tapped += (sender, e) =>
					{
						if (!mainViewModel.IsNavDrawerVisible)
							return;

						AnimateMenu(mainViewModel, page, tapRegcognizer, false);
					};

					mainViewModel.AnimateMenuAction = () =>
					{
						AnimateMenu(mainViewModel, page, tapRegcognizer, false);
					};

					UserDialogs.Instance.HideLoading();
				}
			}
		}
		#endregion

		#region Helper Methods
		/// <summary>
		/// Delegate functions for Animating the Menu.
		/// </summary>
		private void AnimateMenu(RalriVio.PageModels.Shared.BasePageModel model, ContentPage page, TapGestureRecognizer tapRegcognizer, bool hasBottomNav)
		{
			// Flipping the flag first decides the direction: if it is now true the menu opens,
			// otherwise it closes.
			model.IsNavDrawerVisible = !model.IsNavDrawerVisible;

			var pageGrid = page.Content as Grid;
			// Grid children go through Cast<View>; any other content is cast to the compatibility
			// RelativeLayout, and a different layout makes that cast throw.
			var pageChildren = pageGrid != null ? pageGrid.Children.Cast<View>().ToList() : ((RelativeLayout)page.Content).Children.ToList();
			// Relies on the layout's child order: body first, top bar second, menu third.
			View menu = pageChildren[2] as ContentView;
			View navBar = pageChildren[1] as ContentView;
			// The as-casts give null unless the body is a StackLayout and the other two are
			// ContentViews.
			View body = pageChildren[0] as StackLayout;

			if (model.IsNavDrawerVisible)
			{
				// While open, tapping the shifted body or top bar runs the shared recognizer,
				// which closes the menu.
				body.GestureRecognizers.Add(tapRegcognizer);
				navBar.GestureRecognizers.Add(tapRegcognizer);
				// The animations start together on the main thread; the call is not awaited, so
				// AnimateMenu returns before they finish.
				MainThread.InvokeOnMainThreadAsync(() =>
				{
					menu.TranslateTo(XTranslate, YTranslate, Length, Easing.CubicOut);
					// On a phone, opening moves the menu to translation 0 and the top bar and body
					// to -210, all over 300 ms with CubicOut; tablets use -300.
					navBar.TranslateTo(DeviceInfo.Current.Idiom == DeviceIdiom.Tablet ? XAxisNegativeTablet : XAxisNegative, YTranslate, Length, Easing.CubicOut);
					body.TranslateTo(DeviceInfo.Current.Idiom == DeviceIdiom.Tablet ? XAxisNegativeTablet : XAxisNegative, YTranslate, Length, Easing.CubicOut);
				});
			}
			else
			{
				body.GestureRecognizers.Remove(tapRegcognizer);
				navBar.GestureRecognizers.Remove(tapRegcognizer);

				MainThread.InvokeOnMainThreadAsync(() =>
				{
					// Closing reverses it: the menu goes back to +210 (+300 on tablets), and the
					// top bar and body go back to 0.
					menu.TranslateTo(DeviceInfo.Current.Idiom == DeviceIdiom.Tablet ? XAxisTablet : XAxis, YTranslate, Length, Easing.CubicOut);
					navBar.TranslateTo(0, YTranslate, Length, Easing.CubicOut);
					body.TranslateTo(0, YTranslate, Length, Easing.CubicOut);
				});
			}
		}
		#endregion
	}
}
