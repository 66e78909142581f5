using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;

using RalriVio.LanguageResource;
using RalriVio.PageModels.Coach;

namespace RalriVio.Pages.Coach;

public partial class MessengerPage : ContentPage
{
	public MessengerPage(MessengerViewModel messengerViewModel)
	{
		InitializeComponent();
		// The template is built in code, so it can only be assigned once InitializeComponent has
		// created MessagesList. Each row then gets its own SwipeView with its own handlers.
		MessagesList.ItemTemplate = new DataTemplate(CreateMessageItem);
		BindingContext = messengerViewModel;
	}

	protected override void OnAppearing()
	{
		// The page reloads on appearing only while the view model has no PopUpCommand set. Once it
		// is set, returning to the page keeps the current list.
		if ((BindingContext as MessengerViewModel).PopUpCommand == null)
		{
			(BindingContext as MessengerViewModel).RefreshPage();
		}

		base.OnAppearing();
	}

	private void SwipeView_SwipeEnded(object sender, Microsoft.Maui.Controls.SwipeEndedEventArgs e)
	{
		// This assumes the SwipeView's grandparent is the row container. An open row is tinted
		// grey, and it is reset to white once the swipe closes.
		if (e.IsOpen == true)
		{
			(sender as SwipeView).Parent.Parent.BackgroundColor = Color.FromArgb("#F9F9F9");
		}
		else
		{
			(sender as SwipeView).Parent.Parent.BackgroundColor = Colors.White;
        }
	}

	private void SwipeView_SwipeStarted(object sender, Microsoft.Maui.Controls.SwipeStartedEventArgs e)
	{

        // Only a left swipe tints the row as it starts. A right swipe is tinted only when
        // SwipeEnded reports it open.
        if (e.SwipeDirection == SwipeDirection.Left)
        {
			(sender as SwipeView).Parent.Parent.BackgroundColor = Color.FromArgb("#F9F9F9");
		}
	}

	private View CreateMessageItem()
	{
		var swipeView = new SwipeView();
		swipeView.SwipeEnded += SwipeView_SwipeEnded;
		swipeView.SwipeStarted += SwipeView_SwipeStarted;

		// This finds the nearest ancestor whose BindingContext is a MessengerViewModel. The
		// command then comes from the page model, while "." passes the row's own item as the
		// parameter.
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
		// The setter from CreateTrigger applies only while the bound path equals true. Any other
		// value, including null, leaves the default.
		starIcon.Triggers.Add(CreateTrigger(typeof(Label), "IsStarred", Label.TextColorProperty, Colors.Yellow));

		var starText = new Label
		{
			WidthRequest = 50,
			Style = FindResource("SwipeLabelStyle") as Style
		};
		Grid.SetRow(starText, 1);
		SetTranslated(starText, Label.TextProperty, "Star");
		// "Star" is shown by default and is swapped for the translated "Unstar" while IsStarred is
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
		starItem.SetBinding(SwipeItemView.CommandParameterProperty, new Binding("."));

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
		// Both IsEnabled and IsVisible follow IsArchivedVisible, so a hidden archive item also
		// cannot be invoked.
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
		// Unlike the swipe items, the tap command is read through MessagesList's BindingContext.
		// The parameter is still the row item.
		messageTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ItemTappedCommand", source: MessagesList));
		messageTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
		messageGrid.GestureRecognizers.Add(messageTap);

		var unreadLayout = new StackLayout();
		Grid.SetRow(unreadLayout, 0);
		// Spanning all four rows keeps the unread marker in column 0 for the whole height of the
		// row.
		Grid.SetRowSpan(unreadLayout, 4);
		Grid.SetColumn(unreadLayout, 0);
		// The dot shows only when both IsReadVisible (on the layout) and IsMessageRead (on the
		// dot) are true.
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
		selectionImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsEdit"));
		// The source stays on the unchecked image unless HasSelected is true.
		selectionImage.Triggers.Add(CreateTrigger(typeof(Image), "HasSelected", Image.SourceProperty, ImageSource.FromFile("blue_checked.png")));
		messageGrid.Children.Add(selectionImage);

		// Column 0 is fixed at 16 for the type icon. The Auto columns hold the optional markers.
		// The two Star columns split the rest equally between sender and date.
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
		// IsGroupMessage and IsAnnounced each replace the default type icon while true.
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

		var content = new StackLayout();
		content.Children.Add(messageGrid);
		content.Children.Add(separator);

		swipeView.Content = content;
		return swipeView;
	}

	/// <summary>
	/// Page resources are searched first and application resources second. The result is null when
	/// the key is found in neither, so the "as" casts at the call sites yield null.
	/// </summary>
	private object FindResource(string key)
	{
		if (Resources.TryGetValue(key, out var value))
		{
			return value;
		}

		// A failed TryGetValue leaves value at null. If there is no current application, value
		// keeps the null from the page lookup.
		Application.Current?.Resources.TryGetValue(key, out value);
		return value;
	}

	/// <summary>
	/// The targetType must match the element the trigger is added to, or the trigger is rejected.
	/// </summary>
	private static DataTrigger CreateTrigger(Type targetType, string path, BindableProperty property, object value)
	{
		var trigger = new DataTrigger(targetType)
		{
			Binding = new Binding(path),
			Value = true
		};
		trigger.Setters.Add(new Setter { Property = property, Value = value });
		return trigger;
	}

	private static object Translate(string text)
	{
		IMarkupExtension extension = new TranslateExtension { Text = text };
		// No service provider is passed, so the extension must produce its value without any
		// context from the target.
		return extension.ProvideValue(null);
	}

	private static void SetTranslated(BindableObject target, BindableProperty property, string text)
	{
		var value = Translate(text);
		// The translate extension may return either a binding or a plain value. A binding is
		// attached so the text can follow later changes, and anything else is set once as a fixed
		// value.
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
