/*
 * Builds the coach messenger screen in code and binds it by name to the properties and commands of
 * the MessengerViewModel set as BindingContext. The layout has a header of filter, count, edit,
 * archive, mark and done controls, a search editor, a select-all row, a bindable message list, a
 * load-more button and a compose button. CreateMessageItem turns each message into a SwipeView
 * with a star item on the left and an archive item on the right. Each finished swipe is recorded
 * in a list shared with the view model, so scrolling or swiping can close the open rows.
 * OnAppearing resets paging, derives a row count from TabIndex and starts the API loop;
 * OnDisappearing clears IsScreenShowing and StartApi.
 */
using Newtonsoft.Json;
using CommunityToolkit.Maui.Views;
using RalriVio.Controls;
using RalriVio.Models;
using RalriVio.PageModels.Coach;

using System;
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using RalriVio.Helpers;
using RalriVio.LanguageResource;


namespace RalriVio.Pages.Coach;

[XamlFilePath("Pages/Coach/MessengerPage.xaml")]
public partial class MessengerPage : ContentPage
{
        private MessengerPage MsgPage;
        private StackLayout MainLayout;
        private TapGestureRecognizer MessageFilter;
        private TapGestureRecognizer MessagesCountFilter;
        private TapGestureRecognizer EditMessages;
        private CustomEditor eAthleteName;
        private StackLayout MessagesList;
    public const int MAIN_LAYOUT_HEIGHT = 30;
    protected bool isPageAppeared;
    MessageInformation messageInformation;

    /// <summary>
    /// Casts BindingContext on every access, so a BindingContext of another type throws
    /// InvalidCastException here.
    /// </summary>
    protected MessengerViewModel ViewModel => (MessengerViewModel)this.BindingContext;
    bool IsAlreadyOpened;

    private List<SwipeView> swipeViews
    {
        get;
        set;
    }

    /// <summary>
    /// Does not set a BindingContext, so ViewModel stays null until a caller assigns one.
    /// </summary>
    public MessengerPage()
    {
        InitializeComponent();
        swipeViews = new List<SwipeView>();
        isPageAppeared = true;
    }
    private void ViewModel_AddOrRemoveHeight()
    {
        

    }
    public void closeAllSwipeViews()
    {
        // Guards against a null or empty list, so closing with no recorded swipes does nothing.
        if (swipeViews != null && swipeViews.Count > 0)
        {
            foreach (var swipeView in swipeViews)
            {
                // Closes each view recorded by SwipeView_SwipeEnded, including views already
                // closed.
                swipeView.Close();
            }
        }
    }

	private void OnCollectionViewScrolled(object sender, ItemsViewScrolledEventArgs e)
	{
		// Closes rows through the view model first, then through the page's own list, so a scroll
		// leaves no row open.
		ViewModel.CloseSwipeView();
        closeAllSwipeViews();
    }
    
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // ViewModel_MyEvent checks IsScreenShowing, so after this it ignores events until
        // OnAppearing sets the flag again.
        ViewModel.IsScreenShowing = false;
        ViewModel.StartApi = false;
        
    }

    private void ViewModel_MyEvent(string someParameter)
    {
        // Acts only while the page is on screen and TabIndex holds a value other than -1.
        if (ViewModel.IsScreenShowing == true)
        {

            if (ViewModel.TabIndex == -1)
                return;
            MainThread.InvokeOnMainThreadAsync(() =>
            {
            });
            // Resetting TabIndex to -1 makes later events return early until TabIndex is set
            // again.
            ViewModel.TabIndex = -1;
        }

    }

	private async void MessageFilter_Tapped(object sender, EventArgs e)
	{
		// The sender is the frame the recognizer is attached to; any other sender ends the handler
		// without opening a popup.
		Frame? button = sender as Frame;
		if (button == null)
		{
			return;
		}
		// Disabling the frame while the popup is awaited stops repeated taps from opening a second
		// filter popup.
		button.IsEnabled = false;
		try
		{


            // Stops the view model's API flag before the filter popup opens; the popup shares this
            // page's BindingContext.
            ViewModel.StartApi = false;
            var messageFilterPopup = new MessagesFilterPopupPage()
			{
				BindingContext = this.BindingContext
			};
			// With outside taps disabled, the popup closes only through its own controls.
			messageFilterPopup.CanBeDismissedByTappingOutsideOfPopup = false;
			await Microsoft.Maui.Controls.Application.Current.MainPage.ShowPopupAsync(messageFilterPopup);

        }
		finally
		{
			// Re-enables the frame even if showing the popup throws.
			button.IsEnabled = true;
		}
	}
	private void MessagesCountFilter_Tapped(object sender, EventArgs e)
	{
		MessagesCountPopup popup = new MessagesCountPopup()
		{
			BindingContext=this.BindingContext
		};
        // Stores the popup on the view model, so the view model holds a reference to the popup it
        // shares a BindingContext with.
        MessengerViewModel viewModel = this.BindingContext as MessengerViewModel;
		if(viewModel!=null)
		viewModel.MessagesCountPopup = popup;
		Microsoft.Maui.Controls.Application.Current.MainPage.ShowPopup(viewModel.MessagesCountPopup);

	}
    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        // The alert task is not awaited, so the handler returns while the alert is still showing.
        DisplayAlert(LanguageResource.AppResources.ComingSoon, "", LanguageResource.AppResources.Ok);
    }



    private void SwipeView_SwipeStarted(object sender, SwipeStartedEventArgs e)
    {


    }
    private void SwipeView_SwipeEnded(object sender, SwipeEndedEventArgs e)
    {
        SwipeView swipeView = sender as SwipeView;
        // Appends on every swipe end without checking for duplicates, so one row can be listed
        // several times.
        swipeViews.Add(swipeView);
        
        // Hands the same list instance to the view model, so both sides see rows added later.
        ViewModel.swipeViews = swipeViews;
    }
    public void OnSwipeLeft(object sender, SwipedEventArgs e)
    {
        ViewModel.CloseSwipeView();
    }

    private void OnSwipeRight(object sender, SwipedEventArgs e)
    {
        ViewModel.CloseSwipeView();
    }

	public MessengerPage(MessengerViewModel messengerViewModel)
	{
		InitializeComponent();
		BindableLayout.SetItemTemplate(MessagesList, new DataTemplate(CreateMessageItem));
		// Set after InitializeComponent, so every binding created there resolves against this view
		// model.
		BindingContext = messengerViewModel;
	}

        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Paging restarts at page 1 with the load-more button hidden on each appearance.
                this.ViewModel.ShowLoadMoreBtn = false;
                this.ViewModel.PageNumber = 1;
                ViewModel.IsScreenShowing = true;
                int page = 1;
                int rows = Constants.Rows;
                // Finds the smallest multiple of Constants.Rows that is not below TabIndex. For
                // example, with Rows 20 and TabIndex 45, rows goes 20, 40, 60 and ends at 60. A
                // TabIndex of -1 keeps one page of rows.
                if (ViewModel.TabIndex != -1)
                {
                    rows = Constants.Rows * page;
                    while (ViewModel.TabIndex > rows)
                    {
                        page++;
                        rows = Constants.Rows * page;
                    }
                }

                // The row count goes to the view model as a string.
                ViewModel.Rows = CommonHelper.ConvertToString(rows);
                ViewModel.MyEvent += ViewModel_MyEvent;

                ViewModel.ShowLoading();
                // Clearing Messages empties the bound list before the API loop fills it again.
                ViewModel.Messages = null;
                ViewModel.IsScreenShowing = true;
              
                ViewModel.StartApiLoop();
                ViewModel.HideLoading();
                // Shares the page's list of swiped rows with the view model after the loop has
                // started.
                ViewModel.swipeViews = swipeViews;
                // Clears App's notification flags once this page has shown.
                App.isProcessingOnNotifOpened = false;
                App.isNoticationOpened = false;
                // Closes any rows left open from an earlier visit.
                closeAllSwipeViews();
                ViewModel.AddOrRemoveHeight += ViewModel_AddOrRemoveHeight;
            }
            catch (Exception ex)
            {
                // The catch logs a failure in any step under a key joined from NewRelicConstant
                // parts, so the exception does not escape this async void method.
                App.GlobalLog(ex, NewRelicConstant.MESSENGER_PAGE + NewRelicConstant.DOT + NewRelicConstant.ON_APPEARING);
            }
        }

        /// <summary>
        /// Builds the whole visual tree in code. Only "InvertedBool" goes into the page's own
        /// Resources; every other SetResource key must exist in the application's resources, or
        /// FindResource throws KeyNotFoundException during construction. Named elements are
        /// registered in the page's name scope. Header controls switch on IsEdit: the filter, count
        /// and Edit controls hide in edit mode, while Archive, Mark read and unread, Done and
        /// Select all appear. The scroll view's -60 bottom margin overlaps the compose button
        /// placed after it.
        /// </summary>
        private void InitializeComponent()
        {
            var invertedBool = new InvertedBoolConverter();
            Resources = new ResourceDictionary();
            Resources.Add("InvertedBool", invertedBool);

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);

            MsgPage = this;
            MainLayout = new StackLayout();
            MessageFilter = new TapGestureRecognizer();
            MessagesCountFilter = new TapGestureRecognizer();
            EditMessages = new TapGestureRecognizer();
            eAthleteName = new CustomEditor();
            MessagesList = new StackLayout();

            RegisterName(nameScope, "MsgPage", MsgPage);
            RegisterName(nameScope, "MainLayout", MainLayout);
            RegisterName(nameScope, "MessageFilter", MessageFilter);
            RegisterName(nameScope, "MessagesCountFilter", MessagesCountFilter);
            RegisterName(nameScope, "EditMessages", EditMessages);
            RegisterName(nameScope, "eAthleteName", eAthleteName);
            RegisterName(nameScope, "MessagesList", MessagesList);

            BackgroundColor = Colors.White;
            SetValue(Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);

            var rootGrid = new Grid { BackgroundColor = Colors.Transparent };
            SetResource(rootGrid, VisualElement.StyleProperty, "CoachMasterBody");

            var bodyLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Colors.Transparent
            };
            SetResource(bodyLayout, VisualElement.StyleProperty, "CoachChildBody");

            var scrollView = new ScrollView
            {
                Margin = new Thickness(0, 0, 0, -60),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var contentGrid = new Grid();

            MainLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            MainLayout.Margin = new Thickness(0, 0, 0, 0);

            // Header: filters, edit actions
            var headerGrid = new Grid
            {
                Padding = new Thickness(10),
                MaximumHeightRequest = 100,
                HorizontalOptions = LayoutOptions.Fill
            };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(50)));
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(50)));

            var filterFrame = new Frame
            {
                StyleId = "FilterFrame",
                Padding = new Thickness(15, 10),
                HeightRequest = 38,
                CornerRadius = 4,
                HasShadow = false
            };
            Grid.SetColumn(filterFrame, 0);
            SetResource(filterFrame, VisualElement.BackgroundColorProperty, "LighterGray");
            filterFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit", converter: invertedBool));
            MessageFilter.Tapped += MessageFilter_Tapped;
            filterFrame.GestureRecognizers.Add(MessageFilter);

            var filterGrid = new Grid();
            var filterImage = new Image
            {
                HeightRequest = 30,
                WidthRequest = 20,
                Aspect = Aspect.AspectFit,
                Source = "filter.png"
            };
            Grid.SetColumn(filterImage, 0);
            SetResource(filterImage, VisualElement.BackgroundColorProperty, "LighterGray");
            filterGrid.Children.Add(filterImage);
            filterFrame.Content = filterGrid;
            headerGrid.Children.Add(filterFrame);

            var countFilterFrame = new Frame
            {
                Margin = new Thickness(10, 0),
                Padding = new Thickness(10, 0),
                HeightRequest = 38,
                CornerRadius = 4,
                HasShadow = false
            };
            Grid.SetColumn(countFilterFrame, 1);
            SetResource(countFilterFrame, VisualElement.BackgroundColorProperty, "LighterGray");
            countFilterFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit", converter: invertedBool));
            MessagesCountFilter.Tapped += MessagesCountFilter_Tapped;
            countFilterFrame.GestureRecognizers.Add(MessagesCountFilter);

            var countFilterLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

            var messageTypeImage = new Image
            {
                Margin = new Thickness(0, 0, 5, 0),
                HeightRequest = 18,
                WidthRequest = 15
            };
            messageTypeImage.SetBinding(Image.SourceProperty, new Binding("SelectedMessageTypeImage"));
            countFilterLayout.Children.Add(messageTypeImage);

            var messageTypeLabel = new Label
            {
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            SetResource(messageTypeLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            messageTypeLabel.SetBinding(Label.TextProperty, new Binding("SelectedMessagesTypeText"));
            SetResource(messageTypeLabel, Label.TextColorProperty, "LightGray");
            countFilterLayout.Children.Add(messageTypeLabel);

            var countGrid = new Grid { HorizontalOptions = LayoutOptions.EndAndExpand };
            countGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
            countGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

            var countLabel = new Label
            {
                Margin = new Thickness(0, 0, 20, 0),
                FontSize = 13,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(countLabel, 0);
            SetResource(countLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            countLabel.SetBinding(Label.TextProperty, new Binding("CountText"));
            SetResource(countLabel, Label.TextColorProperty, "LightGray");
            countGrid.Children.Add(countLabel);

            var chevronImage = new Image
            {
                Margin = new Thickness(0),
                HeightRequest = 10,
                Source = "chev_down"
            };
            Grid.SetColumn(chevronImage, 1);
            countGrid.Children.Add(chevronImage);

            countFilterLayout.Children.Add(countGrid);
            countFilterFrame.Content = countFilterLayout;
            headerGrid.Children.Add(countFilterFrame);

            var editLabel = new Label();
            editLabel.SetValue(Label.TextProperty, Translate("Edit"));
            editLabel.TextColor = Colors.Black;
            editLabel.FontAttributes = FontAttributes.Bold;
            editLabel.Margin = new Thickness(0, 0, 0, 5);
            editLabel.FontSize = 16;
            editLabel.VerticalOptions = LayoutOptions.Center;
            editLabel.VerticalTextAlignment = TextAlignment.Center;
            editLabel.HeightRequest = 25;
            Grid.SetColumn(editLabel, 2);
            editLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit", converter: invertedBool));
            EditMessages.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("EditMessagesCommand"));
            editLabel.GestureRecognizers.Add(EditMessages);
            headerGrid.Children.Add(editLabel);

            var archiveLayout = new StackLayout
            {
                Padding = new Thickness(0),
                Margin = new Thickness(10, 0, 0, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(archiveLayout, 0);
            Grid.SetColumnSpan(archiveLayout, 2);
            archiveLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsArchivedVisible"));

            var archiveLabel = new Label { FontAttributes = FontAttributes.Bold };
            archiveLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit"));
            SetResource(archiveLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            archiveLabel.SetValue(Label.TextProperty, Translate("Archive"));
            SetResource(archiveLabel, Label.TextColorProperty, "LightGray");
            var archiveTap = new TapGestureRecognizer();
            archiveTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ArchiveCommand"));
            archiveLabel.GestureRecognizers.Add(archiveTap);
            var archivedTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsArchivedClicked"),
                Value = "True"
            };
            archivedTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Unarchive" });
            archiveLabel.Triggers.Add(archivedTrigger);
            archiveLayout.Children.Add(archiveLabel);
            headerGrid.Children.Add(archiveLayout);

            var markLayout = new StackLayout
            {
                Margin = new Thickness(30, -5, 0, 0),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Fill,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Fill
            };
            markLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit"));
            Grid.SetColumn(markLayout, 1);

            var markReadLabel = new Label
            {
                Margin = new Thickness(0, -2, 0, 0),
                FontAttributes = FontAttributes.Bold,
                MaxLines = 2,
                HorizontalTextAlignment = TextAlignment.Center
            };
            markReadLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit"));
            SetResource(markReadLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            markReadLabel.SetValue(Label.TextProperty, Translate("MarkRead"));
            markReadLabel.VerticalOptions = LayoutOptions.Fill;
            markReadLabel.VerticalTextAlignment = TextAlignment.Center;
            SetResource(markReadLabel, Label.TextColorProperty, "LightGray");
            var markReadTap = new TapGestureRecognizer();
            markReadTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("MarkReadCommand"));
            markReadLabel.GestureRecognizers.Add(markReadTap);
            markLayout.Children.Add(markReadLabel);

            var separatorLabel = new Label
            {
                Margin = new Thickness(0, -2, 0, 0),
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };
            separatorLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit"));
            SetResource(separatorLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            separatorLabel.Text = "⎯⎯⎯⎯⎯⎯⎯⎯⎯⎯⎯";
            separatorLabel.VerticalOptions = LayoutOptions.Fill;
            separatorLabel.VerticalTextAlignment = TextAlignment.Center;
            SetResource(separatorLabel, Label.TextColorProperty, "LightGray");
            var separatorTap = new TapGestureRecognizer();
            separatorTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("MarkUnReadCommand"));
            separatorLabel.GestureRecognizers.Add(separatorTap);
            markLayout.Children.Add(separatorLabel);

            var markUnreadLabel = new Label
            {
                Margin = new Thickness(0, -2, 0, 0),
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };
            markUnreadLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit"));
            SetResource(markUnreadLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            markUnreadLabel.SetValue(Label.TextProperty, Translate("MarkUnread"));
            markUnreadLabel.VerticalOptions = LayoutOptions.Fill;
            markUnreadLabel.VerticalTextAlignment = TextAlignment.Center;
            SetResource(markUnreadLabel, Label.TextColorProperty, "LightGray");
            var markUnreadTap = new TapGestureRecognizer();
            markUnreadTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("MarkUnReadCommand"));
            markUnreadLabel.GestureRecognizers.Add(markUnreadTap);
            markLayout.Children.Add(markUnreadLabel);
            headerGrid.Children.Add(markLayout);

            var doneLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HeightRequest = 35
            };
            Grid.SetColumn(doneLabel, 2);
            doneLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit"));
            SetResource(doneLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            doneLabel.SetValue(Label.TextProperty, Translate("DoneTitleCase"));
            doneLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            doneLabel.VerticalTextAlignment = TextAlignment.Center;
            SetResource(doneLabel, Label.TextColorProperty, "LightGray");
            var doneTap = new TapGestureRecognizer();
            doneTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("DoneCommand"));
            doneLabel.GestureRecognizers.Add(doneTap);
            headerGrid.Children.Add(doneLabel);

            MainLayout.Children.Add(headerGrid);

            MainLayout.Children.Add(new BoxView { HeightRequest = 1, Color = Colors.LightGray });

            // Search field
            var searchFrame = new Frame
            {
                Margin = new Thickness(0, 5),
                Padding = new Thickness(0),
                HeightRequest = 40
            };
            searchFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit", converter: invertedBool));
            SetResource(searchFrame, VisualElement.StyleProperty, "FieldFrameStyle");

            var searchLayout = new StackLayout
            {
                Margin = new Thickness(0, 5, 0, 0),
                Orientation = StackOrientation.Horizontal
            };

            var searchIcon = new Image
            {
                Margin = new Thickness(10, -5, 10, 0),
                HeightRequest = 18,
                Source = "search_field_icon.png",
                WidthRequest = 18
            };
            searchLayout.Children.Add(searchIcon);

            eAthleteName.Margin = new Thickness(0, -3, 5, 0);
            SetResource(eAthleteName, Editor.FontFamilyProperty, "InterRegular");
            eAthleteName.FontSize = 15;
            eAthleteName.SetValue(CustomEditor.HasBorderProperty, false);
            eAthleteName.HorizontalOptions = LayoutOptions.FillAndExpand;
            eAthleteName.IsTextPredictionEnabled = false;
            eAthleteName.SetValue(Editor.PlaceholderProperty, Translate("SearchMessages"));
            eAthleteName.PlaceholderColor = new Color(0.4f, 0.4f, 0.4f, 1f);
            eAthleteName.SetBinding(Editor.TextProperty, new Binding("AthleteNameOrSID", BindingMode.TwoWay));
            eAthleteName.SetBinding(CustomEditor.TextChangedCommandProperty, new Binding("AthleteNameOrSIDChangedCmd"));
            eAthleteName.TextColor = new Color(0.4f, 0.4f, 0.4f, 1f);
            eAthleteName.VerticalOptions = LayoutOptions.CenterAndExpand;
            searchLayout.Children.Add(eAthleteName);

            searchFrame.Content = searchLayout;
            MainLayout.Children.Add(searchFrame);

            // Select all
            var selectAllLayout = new StackLayout { HeightRequest = 40 };
            Grid.SetColumn(selectAllLayout, 0);
            Grid.SetColumnSpan(selectAllLayout, 2);
            selectAllLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit"));
            selectAllLayout.Orientation = StackOrientation.Horizontal;

            var selectAllImage = new Image
            {
                Source = "blue_unchecked.png",
                HeightRequest = 20,
                WidthRequest = 20,
                Margin = new Thickness(10, 0, 5, 0),
                VerticalOptions = LayoutOptions.Center
            };
            var selectAllTap = new TapGestureRecognizer();
            selectAllTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SelectAllCommand"));
            selectAllImage.GestureRecognizers.Add(selectAllTap);
            var selectAllTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsSelectAll"),
                Value = "True"
            };
            selectAllTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("blue_checked.png") });
            selectAllImage.Triggers.Add(selectAllTrigger);
            selectAllLayout.Children.Add(selectAllImage);

            var selectAllLabel = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            SetResource(selectAllLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            selectAllLabel.SetValue(Label.TextProperty, Translate("SelectAll"));
            SetResource(selectAllLabel, Label.TextColorProperty, "LightGray");
            selectAllLayout.Children.Add(selectAllLabel);

            MainLayout.Children.Add(selectAllLayout);

            MainLayout.Children.Add(new BoxView { HeightRequest = 1, Color = Colors.LightGray });

            // Messages
            var messagesGrid = new Grid
            {
                Margin = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Grid.SetRow(MessagesList, 4);
            MessagesList.HorizontalOptions = LayoutOptions.FillAndExpand;
            MessagesList.VerticalOptions = LayoutOptions.FillAndExpand;
            MessagesList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Messages"));
            BindableLayout.SetItemTemplate(MessagesList, new DataTemplate(CreateMessageItem));
            messagesGrid.Children.Add(MessagesList);

            var noRecordLabel = new Label
            {
                Margin = new Thickness(15),
                FontSize = 15,
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            SetResource(noRecordLabel, VisualElement.StyleProperty, "InterBoldLabelStyle");
            noRecordLabel.SetBinding(Label.TextProperty, new Binding("NoRecordFoundText"));
            noRecordLabel.VerticalOptions = LayoutOptions.Start;
            messagesGrid.Children.Add(noRecordLabel);

            MainLayout.Children.Add(messagesGrid);

            var loadMoreButton = new Button();
            loadMoreButton.SetBinding(Button.CommandProperty, new Binding("LoadMoreItemsCommand"));
            loadMoreButton.FontAttributes = FontAttributes.Bold;
            loadMoreButton.FontSize = 14;
            loadMoreButton.Margin = new Thickness(0, 5);
            loadMoreButton.TextColor = Colors.White;
            loadMoreButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowLoadMoreBtn"));
            SetResource(loadMoreButton, VisualElement.BackgroundColorProperty, "BackgroundColor4");
            loadMoreButton.HorizontalOptions = LayoutOptions.Center;
            loadMoreButton.Text = "Load More";
            loadMoreButton.VerticalOptions = LayoutOptions.EndAndExpand;
            loadMoreButton.WidthRequest = 225;
            MainLayout.Children.Add(loadMoreButton);

            contentGrid.Children.Add(MainLayout);
            scrollView.Content = contentGrid;
            bodyLayout.Children.Add(scrollView);

            var composeButton = new ImageButton { BackgroundColor = Colors.Transparent };
            composeButton.SetBinding(ImageButton.CommandProperty, new Binding("ComposeMessageCommand"));
            composeButton.HeightRequest = 60;
            composeButton.WidthRequest = 70;
            composeButton.HorizontalOptions = LayoutOptions.EndAndExpand;
            composeButton.Source = "compose";
            composeButton.VerticalOptions = LayoutOptions.End;
            bodyLayout.Children.Add(composeButton);

            rootGrid.Children.Add(bodyLayout);
            Content = rootGrid;
        }

        private static void RegisterName(INameScope nameScope, string name, Element element)
        {
            // Registering makes the element findable by name in the page's scope.
            nameScope.RegisterName(name, element);
            // Keeps any StyleId already set and fills in the registered name only when none
            // exists.
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        private void SetResource(BindableObject target, BindableProperty property, string key)
        {
            target.SetValue(property, FindResource(key));
        }

        private object FindResource(string key)
        {
            // Looks in the page dictionary first, so a page-level key shadows an application key
            // of the same name.
            if (Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            // With no current Application, the lookup skips straight to the throw.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        private static object Translate(string key)
        {
            // Runs TranslateExtension with a null service provider and returns whatever it
            // provides, either a plain value or a binding; SetTranslated handles both.
            return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

	private View CreateMessageItem()
	{
		// Called by the DataTemplate once per message; each row subscribes the page's swipe
		// handlers.
		var swipeView = new SwipeView();
		swipeView.SwipeEnded += SwipeView_SwipeEnded;
		swipeView.SwipeStarted += SwipeView_SwipeStarted;

		// The row's BindingContext is the message, so view-model commands are reached through the
		// nearest ancestor whose BindingContext is a MessengerViewModel.
		var viewModelSource = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MessengerViewModel));

		// Swipe item that stars or unstars the message
		var starIcon = new Label
		{
			FontFamily = "FontAwsome",
			TextColor = Colors.White,
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			Text = "⭐"
		};
		Grid.SetRow(starIcon, 0);
		// Turns the star yellow when the message's IsStarred is true.
		starIcon.Triggers.Add(CreateTrigger(typeof(Label), "IsStarred", Label.TextColorProperty, Colors.Yellow));

		var starText = new Label
		{
			WidthRequest = 50,
			Style = FindResource("SwipeLabelStyle") as Style
		};
		Grid.SetRow(starText, 1);
		SetTranslated(starText, Label.TextProperty, "Star");
		// Replaces the translated "Star" text with the "Unstar" translation while IsStarred is
		// true.
		starText.Triggers.Add(CreateTrigger(typeof(Label), "IsStarred", Label.TextProperty, Translate("Unstar")));

		var starGrid = new Grid
		{
			RowDefinitions = { new RowDefinition(new GridLength(25)), new RowDefinition(GridLength.Star) },
			RowSpacing = 0
		};
		starGrid.Children.Add(starIcon);
		starGrid.Children.Add(starText);

		var starFrame = new Frame
		{
			BackgroundColor = FindResource("PrimaryBlueColor") as Color,
			CornerRadius = 0,
			HasShadow = false,
			Content = starGrid
		};

		var starColumns = new Grid
		{
			ColumnDefinitions = { new ColumnDefinition(GridLength.Auto) }
		};
		starColumns.Children.Add(starFrame);

		var starItem = new SwipeItemView { Content = starColumns };
		starItem.SetBinding(SwipeItemView.CommandProperty, new Binding("StarredTappedCommand", source: viewModelSource));
		// "." passes the message object itself as the command parameter.
		starItem.SetBinding(SwipeItemView.CommandParameterProperty, new Binding("."));

		// LeftItems show when the row is swiped from left to right.
		swipeView.LeftItems = new SwipeItems { starItem };

		// Swipe item that archives or unarchives the message
		var archiveIcon = new Label
		{
			HorizontalOptions = LayoutOptions.CenterAndExpand,
			FontFamily = "FontAwsome",
			TextColor = Colors.White,
			Text = "\uF187"
		};
		Grid.SetRow(archiveIcon, 0);

		var archiveText = new Label
		{
			HorizontalOptions = LayoutOptions.Center
		};
		Grid.SetRow(archiveText, 1);
		SetTranslated(archiveText, Label.TextProperty, "Archive");
		archiveText.Style = FindResource("SwipeLabelStyle") as Style;
		// The archive label switches to "Unarchive" while the message's IsArchived is true.
		archiveText.Triggers.Add(CreateTrigger(typeof(Label), "IsArchived", Label.TextProperty, "Unarchive"));

		var archiveGrid = new Grid
		{
			RowDefinitions = { new RowDefinition(new GridLength(25)), new RowDefinition(GridLength.Star) }
		};
		archiveGrid.Children.Add(archiveIcon);
		archiveGrid.Children.Add(archiveText);

		var archiveFrame = new Frame
		{
			HasShadow = false,
			BackgroundColor = FindResource("ArchiveColor") as Color,
			CornerRadius = 0,
			Content = archiveGrid
		};

		var archiveItem = new SwipeItemView { Content = archiveFrame };
		archiveItem.SetBinding(SwipeItemView.CommandProperty, new Binding("ArchiveTappedCommand", source: viewModelSource));
		archiveItem.SetBinding(SwipeItemView.CommandParameterProperty, new Binding("."));
		// Both the enabled state and the visibility of the archive item follow the message's
		// IsArchivedVisible.
		archiveItem.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsArchivedVisible"));
		archiveItem.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsArchivedVisible"));

		swipeView.RightItems = new SwipeItems { archiveItem };

		// Message row
		var messageGrid = new Grid
		{
			Margin = new Thickness(0, 15, 0, 0),
			ColumnDefinitions = { new ColumnDefinition(new GridLength(30)), new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(10)) },
			RowDefinitions = { new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
			RowSpacing = 5
		};

		var messageTap = new TapGestureRecognizer();
		// Item taps reach the view model through MessagesList's BindingContext rather than through
		// the ancestor source used by the swipe items.
		messageTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ItemTappedCommand", source: MessagesList));
		messageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
		messageGrid.GestureRecognizers.Add(messageTap);

		var unreadLayout = new StackLayout();
		Grid.SetRow(unreadLayout, 0);
		Grid.SetRowSpan(unreadLayout, 4);
		Grid.SetColumn(unreadLayout, 0);
		// The dot's container and the dot follow two different message properties, so the dot
		// shows only when both are true.
		unreadLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsReadVisible"));

		var unreadDot = new Label
		{
			FontSize = 15,
			WidthRequest = 30,
			Padding = new Thickness(5, 0, 0, 0),
			HeightRequest = 25,
			FontFamily = "FontAwsome",
			Text = "●",
			TextColor = Colors.Green,
			VerticalOptions = LayoutOptions.CenterAndExpand
		};
		Grid.SetRow(unreadDot, 0);
		Grid.SetColumn(unreadDot, 0);
		unreadDot.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsMessageRead"));
		unreadLayout.Children.Add(unreadDot);
		messageGrid.Children.Add(unreadLayout);

		var selectionImage = new Image
		{
			Source = "blue_unchecked.png",
			HeightRequest = 20,
			WidthRequest = 20,
			VerticalOptions = LayoutOptions.Center
		};
		Grid.SetRow(selectionImage, 0);
		Grid.SetRowSpan(selectionImage, 4);
		Grid.SetColumn(selectionImage, 0);
		// IsEdit here binds to the message item, not to the page's view-model flag.
		selectionImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit"));
		// Shows the checked image while the message's HasSelected is true.
		selectionImage.Triggers.Add(CreateTrigger(typeof(Image), "HasSelected", Image.SourceProperty, ImageSource.FromFile("blue_checked.png")));
		messageGrid.Children.Add(selectionImage);

		var headerGrid = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition(new GridLength(16)),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Star)
			},
			HorizontalOptions = LayoutOptions.FillAndExpand
		};
		Grid.SetRow(headerGrid, 0);
		Grid.SetColumn(headerGrid, 1);

		var typeIcon = new Label
		{
			FontFamily = "FontAwsome",
			Text = "\uF007"
		};
		Grid.SetColumn(typeIcon, 0);
		// The default user glyph changes when IsGroupMessage or IsAnnounced is true.
		typeIcon.Triggers.Add(CreateTrigger(typeof(Label), "IsGroupMessage", Label.TextProperty, "\uF0C0"));
		typeIcon.Triggers.Add(CreateTrigger(typeof(Label), "IsAnnounced", Label.TextProperty, "\uF0A1"));
		headerGrid.Children.Add(typeIcon);

		var attachmentIcon = new Label
		{
			Margin = new Thickness(5, 0, 0, 0),
			HeightRequest = 20,
			Text = "\uF0C6",
			FontFamily = "FontAwsome",
			WidthRequest = 20
		};
		Grid.SetRow(attachmentIcon, 0);
		Grid.SetColumn(attachmentIcon, 1);
		attachmentIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAttachmentAvailable"));
		headerGrid.Children.Add(attachmentIcon);

		var starredIcon = new Label
		{
			Margin = new Thickness(5, 0, 0, 0),
			Text = "⭐",
			FontFamily = "FontAwsome"
		};
		Grid.SetRow(starredIcon, 0);
		Grid.SetColumn(starredIcon, 2);
		starredIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsStarred"));
		headerGrid.Children.Add(starredIcon);

		var archivedIcon = new Label
		{
			Margin = new Thickness(5, 0, 0, 0),
			FontSize = 12,
			Text = "\uF187",
			FontFamily = "FontAwsome"
		};
		Grid.SetRow(archivedIcon, 0);
		Grid.SetColumn(archivedIcon, 3);
		archivedIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsArchived"));
		headerGrid.Children.Add(archivedIcon);

		var closedIcon = new Label
		{
			Margin = new Thickness(5, 0, 0, 0),
			Text = "\uF023",
			FontFamily = "FontAwsome"
		};
		Grid.SetRow(closedIcon, 0);
		Grid.SetColumn(closedIcon, 4);
		closedIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsClosed"));
		headerGrid.Children.Add(closedIcon);

		var senderLabel = new Label
		{
			Margin = new Thickness(5, 0, 0, 0),
			LineBreakMode = LineBreakMode.TailTruncation,
			MaxLines = 1,
			Style = FindResource("InterRegularLabelStyle") as Style
		};
		// Star columns take the space left after the fixed icon and auto columns, split evenly
		// between sender and date.
		Grid.SetColumn(senderLabel, 5);
		senderLabel.SetBinding(Label.TextProperty, new Binding("SenderName"));
		headerGrid.Children.Add(senderLabel);

		var dateLabel = new Label
		{
			FontSize = 12,
			HorizontalOptions = LayoutOptions.End,
			Style = FindResource("InterRegularLabelStyle") as Style
		};
		Grid.SetColumn(dateLabel, 6);
		dateLabel.SetBinding(Label.TextProperty, new Binding("SentDate"));
		headerGrid.Children.Add(dateLabel);

		messageGrid.Children.Add(headerGrid);

		var subjectLabel = new Label
		{
			FontAttributes = FontAttributes.Bold,
			LineBreakMode = LineBreakMode.TailTruncation,
			VerticalTextAlignment = TextAlignment.Center,
			MaxLines = 1,
			Style = FindResource("InterBoldLabelStyle") as Style
		};
		Grid.SetRow(subjectLabel, 1);
		Grid.SetColumn(subjectLabel, 1);
		subjectLabel.SetBinding(Label.TextProperty, new Binding("Subject"));
		messageGrid.Children.Add(subjectLabel);

		var detailsLabel = new Label
		{
			LineBreakMode = LineBreakMode.TailTruncation,
			MaxLines = 2,
			TextType = TextType.Html,
			Style = FindResource("InterRegularLabelStyle") as Style
		};
		Grid.SetRow(detailsLabel, 2);
		Grid.SetColumn(detailsLabel, 1);
		// Details render as HTML, truncated at the end of the second line.
		detailsLabel.SetBinding(Label.TextProperty, new Binding("Details"));
		messageGrid.Children.Add(detailsLabel);

		var arrowLabel = new Label
		{
			FontSize = 20,
			WidthRequest = 30,
			HeightRequest = 30,
			FontFamily = "FontAwsome",
			Text = "→"
		};
		Grid.SetRow(arrowLabel, 1);
		Grid.SetRowSpan(arrowLabel, 4);
		Grid.SetColumn(arrowLabel, 2);
		messageGrid.Children.Add(arrowLabel);

		var separator = new BoxView
		{
			HeightRequest = 1,
			Color = Colors.LightGray
		};

		// The separator sits below the grid inside the swipe content, so it moves with the row
		// when swiped.
		var content = new StackLayout();
		content.Children.Add(messageGrid);
		content.Children.Add(separator);

		swipeView.Content = content;
		return swipeView;
	}

	private static DataTrigger CreateTrigger(Type targetType, string path, BindableProperty property, object value)
	{
		// The trigger fires only when the bound value equals boolean true; false or null leave the
		// default value in place.
		var trigger = new DataTrigger(targetType)
		{
			Binding = new Binding(path),
			Value = true
		};
		trigger.Setters.Add(new Setter { Property = property, Value = value });
		return trigger;
	}

	private static void SetTranslated(BindableObject target, BindableProperty property, string text)
	{
		var value = Translate(text);
		// A binding result is attached with SetBinding, so the property follows that binding; any
		// other result is set as a fixed value.
		if (value is BindingBase binding)
		{
			target.SetBinding(property, binding);
		}
		else
		{
			target.SetValue(property, value);
		}
	}
}
