/*
 * Builds, in code, a MAUI view where a user picks Yes or No on notifying a guardian, may close the
 * message thread, picks one-way or two-way messages, types a note and opens a list of earlier
 * notes. InitializeComponent creates the whole tree and ties its visibility, enablement and text
 * to the bindable properties declared here, through bindings, an inverted-bool converter and data
 * triggers. Taps on the radio images run the commands the constructor creates, and those commands
 * set paired flags. A change to NotifyToGuardian also keeps IsMessageThreadClosed set to its
 * inverse. Setting MessageList recomputes HasGuardianMessages, which shows the collapsible list
 * header.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Xaml;
using RalriVio.Controls;
using RalriVio.LanguageResource;
using RalriVio.Models;
using System.Collections.Generic;
using System.Windows.Input;
using CheckBox = Microsoft.Maui.Controls.CheckBox;

namespace RalriVio.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class GuardianNoteView : ContentView
{
    /// <summary>
    /// Mirrors the close-thread check box; while true, the one-way and two-way rows hide and the
    /// note heading drops its red asterisk.
    /// </summary>
    public bool ThreadClosed
    {
        get => (bool)GetValue(ThreadClosedProperty);
        set => SetValue(ThreadClosedProperty, value);
    }
    /// <summary>
    /// True once Yes is chosen; it shows the note heading and the editor, and its change handler
    /// sets IsMessageThreadClosed to the opposite value.
    /// </summary>
    public bool NotifyToGuardian
    {
        get => (bool)GetValue(NotifyToGuardianProperty);
        set => SetValue(NotifyToGuardianProperty, value);
    }
    /// <summary>
    /// Set together with IsOneWayMessagesChecked by OnEnableTwoWayCheckedChange, always to opposite
    /// values, so only one of the two radio images shows checked.
    /// </summary>
    public bool IsTwoWayMessagesChecked
    {
        get => (bool)GetValue(IsTwoWayMessagesCheckedProperty);
        set => SetValue(IsTwoWayMessagesCheckedProperty, value);
    }
    public bool IsOneWayMessagesChecked
    {
        get => (bool)GetValue(IsOneWayMessagesCheckedProperty);
        set => SetValue(IsOneWayMessagesCheckedProperty, value);
    }
    /// <summary>
    /// Created in the constructor; the Yes and No radio images pass "Yes" or "No" to it when
    /// tapped.
    /// </summary>
    public ICommand NotifyToGuardianCommand
    {
        get; set;
    }
    public ICommand EnableTwoWayCheckedChangeCommand
    {
        get; set;
    }
    /// <summary>
    /// While true, the Yes and No options and the close-thread check box are disabled through the
    /// inverted-bool converter.
    /// </summary>
    public bool IsMessageThreadClosed
    {
        get => (bool)GetValue(IsMessageThreadClosedProperty);
        set => SetValue(IsMessageThreadClosedProperty, value);
    }
    /// <summary>
    /// Set by UpdateContent from MessageList; it controls whether the header above the note list is
    /// visible.
    /// </summary>
    public static readonly BindableProperty HasGuardianMessagesProperty =
    BindableProperty.Create(nameof(HasGuardianMessages), typeof(bool), typeof(GuardianNoteView), defaultValue: false);
    public bool HasGuardianMessages
    {
        get => (bool)GetValue(HasGuardianMessagesProperty);
        set => SetValue(HasGuardianMessagesProperty, value);
    }

    /// <summary>
    /// Assigning a new list runs OnMessageListChanged. Adding items to the same List instance
    /// raises no change, so HasGuardianMessages is not recomputed.
    /// </summary>
    public List<PushNotificationInfoModel> MessageList
    {
        get => (List<PushNotificationInfoModel>)GetValue(MessageListProperty);
        set => SetValue(MessageListProperty, value);
    }

    /// <summary>
    /// The editor binds its TextChangedCommand to this path.
    /// </summary>
    public ICommand GuardianTextChangedCommand
    {
        get; set;
    }
    /// <summary>
    /// Bound to the editor's MaxLength.
    /// </summary>
    public int TextCount
    {
        get => (int)GetValue(TextCountProperty);
        set => SetValue(TextCountProperty, value);
    }
    public ICommand ThreadCloseCheckedChangeCommand
    {
        get; set;
    }
    /// <summary>
    /// Shows the close-thread row; while true, a data trigger makes its label read the
    /// CloseAllMessaging text.
    /// </summary>
    public bool ShowThreadClosed
    {
        get => (bool)GetValue(ShowThreadClosedProperty);
        set => SetValue(ShowThreadClosedProperty, value);
    }
    /// <summary>
    /// Shows the one-way and two-way choice rows.
    /// </summary>
    public bool ShowTwoWay
    {
        get => (bool)GetValue(ShowTwoWayProperty);
        set => SetValue(ShowTwoWayProperty, value);
    }
    /// <summary>
    /// Defaults to false, and its change callback runs only when the value actually changes.
    /// </summary>
    public static readonly BindableProperty NotifyToGuardianProperty =
    BindableProperty.Create(nameof(NotifyToGuardian), typeof(bool), typeof(GuardianNoteView), propertyChanged: OnNotifyToGuardianChanged);
    public static readonly BindableProperty ThreadClosedProperty =
    BindableProperty.Create(nameof(ThreadClosed), typeof(bool), typeof(GuardianNoteView));
    public static readonly BindableProperty IsTwoWayMessagesCheckedProperty =
    BindableProperty.Create(nameof(IsTwoWayMessagesChecked), typeof(bool), typeof(GuardianNoteView));
    public static readonly BindableProperty IsOneWayMessagesCheckedProperty =
    BindableProperty.Create(nameof(IsOneWayMessagesChecked), typeof(bool), typeof(GuardianNoteView), false);
    public static readonly BindableProperty IsMessageThreadClosedProperty =
    BindableProperty.Create(nameof(IsMessageThreadClosed), typeof(bool), typeof(GuardianNoteView), false);

    public static readonly BindableProperty MessageListProperty =
    BindableProperty.Create(nameof(MessageList), typeof(List<PushNotificationInfoModel>), typeof(GuardianNoteView),
    propertyChanged: OnMessageListChanged);
    public static readonly BindableProperty TextCountProperty =
    BindableProperty.Create(nameof(TextCount), typeof(int), typeof(GuardianNoteView), 0);
    public static readonly BindableProperty ShowThreadClosedProperty =
    BindableProperty.Create(nameof(ShowThreadClosed), typeof(bool), typeof(GuardianNoteView), false);
    public static readonly BindableProperty ShowTwoWayProperty =
    BindableProperty.Create(nameof(ShowTwoWay), typeof(bool), typeof(GuardianNoteView), false);

    /// <summary>
    /// Whether the Yes/No choice takes input; while false the choice grid lets taps through.
    /// </summary>
    public bool EnableGuardian
    {
        get => (bool)GetValue(EnableGuardianProperty);
        set => SetValue(EnableGuardianProperty, value);
    }
    public static readonly BindableProperty EnableGuardianProperty =
    BindableProperty.Create(nameof(EnableGuardian), typeof(bool), typeof(GuardianNoteView), true);
    /// <summary>
    /// The Yes and No radio images show checked while these are true.
    /// </summary>
    public bool IsYesChecked
    {
        get => (bool)GetValue(IsYesCheckedProperty);
        set => SetValue(IsYesCheckedProperty, value);
    }
    public static readonly BindableProperty IsYesCheckedProperty =
    BindableProperty.Create(nameof(IsYesChecked), typeof(bool), typeof(GuardianNoteView), false);
    public bool IsNoChecked
    {
        get => (bool)GetValue(IsNoCheckedProperty);
        set => SetValue(IsNoCheckedProperty, value);
    }
    public static readonly BindableProperty IsNoCheckedProperty =
    BindableProperty.Create(nameof(IsNoChecked), typeof(bool), typeof(GuardianNoteView), false);
    /// <summary>
    /// The note to the guardian that the editor holds (two-way).
    /// </summary>
    public string Body
    {
        get => (string)GetValue(BodyProperty);
        set => SetValue(BodyProperty, value);
    }
    /// <summary>
    /// Binds two-way by default, so a page bound to Body receives what the user types without
    /// naming a mode.
    /// </summary>
    public static readonly BindableProperty BodyProperty =
    BindableProperty.Create(nameof(Body), typeof(string), typeof(GuardianNoteView), string.Empty, BindingMode.TwoWay);

    /// <summary>
    /// A note row tapped: the whole note, which the row cuts to two lines, is shown.
    /// </summary>
    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // Rows bind the tap parameter to their own item, so here it is the row's model; any other
        // parameter is ignored.
        if (e.Parameter is PushNotificationInfoModel note)
        {
            // Details is the alert message and CreatedByUser its title.
            Acr.UserDialogs.UserDialogs.Instance.Alert(note.Details, note.CreatedByUser);
        }
    }

    /// <summary>
    /// InitializeComponent must run first because the next check writes to EditorControl, which it
    /// creates.
    /// </summary>
    public GuardianNoteView()
	{
		InitializeComponent();
        // Assigns the command to the editor directly only when one is already set; otherwise the
        // path binding made in InitializeComponent stands.
        if (GuardianTextChangedCommand != null)
            EditorControl.TextChangedCommand = GuardianTextChangedCommand;
        ThreadCloseCheckedChangeCommand = new Command<CheckedChangedEventArgs>(ThreadCloseChecked);
        NotifyToGuardianCommand = new Command<string>(OnNotifyToGuardianCheckedChange);
        EnableTwoWayCheckedChangeCommand = new Command<string>(OnEnableTwoWayCheckedChange);
    }

    /// <summary>
    /// Because the callback runs only on a real change, the default false never reaches it. For
    /// example, setting true makes IsMessageThreadClosed false, which re-enables the options.
    /// </summary>
    private static void OnNotifyToGuardianChanged(BindableObject bindable, object oldValue, object newValue)
    {
        GuardianNoteView guardianNoteView = (GuardianNoteView)bindable;
        bool isChecked = (bool)newValue;
        guardianNoteView.IsMessageThreadClosed = !isChecked;
    }
    /// <summary>
    /// A null argument leaves ThreadClosed as it is; otherwise ThreadClosed takes the check box's
    /// new value.
    /// </summary>
    private void ThreadCloseChecked(CheckedChangedEventArgs e)
    {
        if (e != null)
        {
            if (e.Value)
            {
                ThreadClosed = true;
            }
            else
            {
                ThreadClosed = false;
            }
        }
    }
    /// <summary>
    /// Sets both flags directly: if NotifyToGuardian already holds the chosen value, its change
    /// callback does not run, and IsMessageThreadClosed must still match. Any parameter other than
    /// "Yes" counts as No, and a null parameter throws.
    /// </summary>
    private void OnNotifyToGuardianCheckedChange(string parameter)
    {
        if (parameter.Equals("Yes"))
        {
            NotifyToGuardian = true;
            IsMessageThreadClosed = false;
        }
        else
        {
            NotifyToGuardian = false;
            IsMessageThreadClosed = true;
        }
    }
    /// <summary>
    /// Sets the flag of the chosen option and clears the flag of the opposite one. Any parameter
    /// other than "OneWayMessage" counts as two-way and clears the one-way flag. A null parameter
    /// throws.
    /// </summary>
    private void OnEnableTwoWayCheckedChange(string parameter)
    {
        if (parameter.Equals("OneWayMessage"))
        {
            IsOneWayMessagesChecked = true;
            IsTwoWayMessagesChecked = false;
        }
        else
        {
            IsTwoWayMessagesChecked = true;
            IsOneWayMessagesChecked = false;
        }
    }

    private static void OnMessageListChanged(BindableObject bindable, object oldValue, object newValue)
    {
        GuardianNoteView guardianNoteView = (GuardianNoteView)bindable;
        guardianNoteView.UpdateContent();
    }
    private void GuardianMessage_Tapped(object sender, TappedEventArgs e)
    {
        // Toggles the note list between shown and hidden; the list starts hidden.
        GuardianMessageBody.IsVisible = !GuardianMessageBody.IsVisible;
    }
    public void UpdateContent()
    {
        // True only for a non-null list with at least one item; an empty list hides the header.
        HasGuardianMessages = MessageList != null && MessageList.Any();
    }

    /// <summary>
    /// Filled by InitializeComponent. Root is this view and serves as the explicit source of the
    /// Body binding.
    /// </summary>
    private GuardianNoteView Root;
    private StackLayout Container;
    private CustomEditor EditorControl;
    private Image Arrow;
    private TapGestureRecognizer GuardianMessage;
    private ScrollView GuardianMessageBody;

    /// <summary>
    /// Builds the tree from top to bottom: Yes/No grid, close-thread row, one-way and two-way rows,
    /// note heading, bordered editor, message header and hidden note list. The inverted-bool
    /// converter turns each flag into its opposite: EnableGuardian false makes the choice grid
    /// input-transparent, and IsMessageThreadClosed true disables the options. Only the Body
    /// binding names this view as its source; the others give just a path, so they resolve against
    /// the BindingContext each element inherits. The note heading's two triggers show plain text
    /// when ThreadClosed is true and text plus a red asterisk when it is false.
    /// </summary>
    private void InitializeComponent()
    {
        InvertedBoolConverter invertedBool = new InvertedBoolConverter();
        Resources = new ResourceDictionary { { "InvertedBool", invertedBool } };
        Root = this;

        Container = new StackLayout { Padding = new Thickness(0, 10, 5, 10) };

        Grid guardianChoiceGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) },
            HorizontalOptions = LayoutOptions.Start,
            HeightRequest = 40,
            ColumnSpacing = 10
        };
        guardianChoiceGrid.SetBinding(VisualElement.InputTransparentProperty, new Binding(nameof(EnableGuardian), converter: invertedBool));

        StackLayout yesStack = new StackLayout { Spacing = 5, Orientation = StackOrientation.Horizontal };
        Grid.SetColumn(yesStack, 0);
        yesStack.SetBinding(VisualElement.IsEnabledProperty, new Binding(nameof(IsMessageThreadClosed), converter: invertedBool));
        yesStack.Children.Add(CreateRadioImage(nameof(NotifyToGuardianCommand), "Yes", nameof(IsYesChecked)));
        Label yesLabel = CreateOptionLabel("Yes");
        yesLabel.FontSize = 17;
        yesStack.Children.Add(yesLabel);
        guardianChoiceGrid.Children.Add(yesStack);

        StackLayout noStack = new StackLayout { Spacing = 5, Orientation = StackOrientation.Horizontal };
        Grid.SetColumn(noStack, 1);
        noStack.SetBinding(VisualElement.IsEnabledProperty, new Binding(nameof(IsMessageThreadClosed), converter: invertedBool));
        noStack.Children.Add(CreateRadioImage(nameof(NotifyToGuardianCommand), "No", nameof(IsNoChecked)));
        Label noLabel = CreateOptionLabel("No");
        noLabel.FontSize = 17;
        noStack.Children.Add(noLabel);
        guardianChoiceGrid.Children.Add(noStack);
        Container.Children.Add(guardianChoiceGrid);

        Grid threadCloseGrid = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) },
            Margin = new Thickness(0)
        };
        threadCloseGrid.SetBinding(VisualElement.IsVisibleProperty, nameof(ShowThreadClosed));

        CheckBox threadCloseCheckBox = new CheckBox
        {
            Visual = (IVisual)new VisualTypeConverter().ConvertFromInvariantString("Material"),
            Color = Colors.Black
        };
        Grid.SetColumn(threadCloseCheckBox, 0);
        threadCloseCheckBox.SetBinding(CheckBox.IsCheckedProperty, nameof(ThreadClosed));
        threadCloseCheckBox.SetBinding(VisualElement.IsEnabledProperty, new Binding(nameof(IsMessageThreadClosed), converter: invertedBool));
        EventToCommandBehavior checkedChangedBehavior = new EventToCommandBehavior { EventName = "CheckedChanged" };
        checkedChangedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, nameof(ThreadCloseCheckedChangeCommand));
        threadCloseCheckBox.Behaviors.Add(checkedChangedBehavior);
        threadCloseGrid.Children.Add(threadCloseCheckBox);

        Label threadCloseLabel = new Label { Margin = new Thickness(0) };
        Grid.SetColumn(threadCloseLabel, 1);
        threadCloseLabel.SetValue(Label.TextProperty, Translate("CloseMessaging"));
        DataTrigger closeAllTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding(nameof(ShowThreadClosed)), Value = "True" };
        closeAllTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = Translate("CloseAllMessaging") });
        threadCloseLabel.Triggers.Add(closeAllTrigger);
        threadCloseGrid.Children.Add(threadCloseLabel);
        Container.Children.Add(threadCloseGrid);

        Grid messageWayGrid = new Grid
        {
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) }
        };
        messageWayGrid.SetBinding(VisualElement.IsVisibleProperty, nameof(ShowTwoWay));
        DataTrigger threadClosedMarginTrigger = new DataTrigger(typeof(Grid)) { Binding = new Binding(nameof(ThreadClosed)), Value = "True" };
        threadClosedMarginTrigger.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
        messageWayGrid.Triggers.Add(threadClosedMarginTrigger);

        StackLayout oneWayStack = new StackLayout { Spacing = 5, Orientation = StackOrientation.Horizontal };
        Grid.SetRow(oneWayStack, 0);
        oneWayStack.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(ThreadClosed), converter: invertedBool));
        oneWayStack.Children.Add(CreateRadioImage(nameof(EnableTwoWayCheckedChangeCommand), "OneWayMessage", nameof(IsOneWayMessagesChecked)));
        oneWayStack.Children.Add(CreateMessageWayLabel("OneWayMessage"));
        messageWayGrid.Children.Add(oneWayStack);

        StackLayout twoWayStack = new StackLayout
        {
            Margin = new Thickness(0, 5),
            VerticalOptions = LayoutOptions.FillAndExpand,
            Orientation = StackOrientation.Horizontal
        };
        Grid.SetRow(twoWayStack, 1);
        twoWayStack.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(ThreadClosed), converter: invertedBool));
        twoWayStack.Children.Add(CreateRadioImage(nameof(EnableTwoWayCheckedChangeCommand), "TwoWayMessage", nameof(IsTwoWayMessagesChecked)));
        twoWayStack.Children.Add(CreateMessageWayLabel("TwoWayMessage"));
        messageWayGrid.Children.Add(twoWayStack);
        Container.Children.Add(messageWayGrid);

        Label noteLabel = new Label
        {
            Margin = new Thickness(5, 0, 0, 0),
            FontSize = IdiomValue(18, 14),
            TextColor = Color.FromArgb("#343434")
        };
        noteLabel.SetBinding(VisualElement.IsVisibleProperty, nameof(NotifyToGuardian));
        DataTrigger closedNoteTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding(nameof(ThreadClosed)), Value = "True" };
        closedNoteTrigger.Setters.Add(new Setter { Property = Label.FormattedTextProperty, Value = Translate("NoteToGuardian") });
        noteLabel.Triggers.Add(closedNoteTrigger);
        Span noteSpan = new Span();
        noteSpan.SetValue(Span.TextProperty, Translate("NoteToGuardian"));
        FormattedString requiredNote = new FormattedString();
        requiredNote.Spans.Add(noteSpan);
        requiredNote.Spans.Add(new Span { Text = "*", TextColor = Colors.Red });
        DataTrigger openNoteTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding(nameof(ThreadClosed)), Value = "False" };
        openNoteTrigger.Setters.Add(new Setter { Property = Label.FormattedTextProperty, Value = requiredNote });
        noteLabel.Triggers.Add(openNoteTrigger);
        Container.Children.Add(noteLabel);

        Frame editorFrame = new Frame
        {
            BorderColor = Colors.Gray,
            HasShadow = false,
            Margin = new Thickness(5, 5, 0, 0),
            Padding = new Thickness(0)
        };
        editorFrame.SetBinding(VisualElement.IsVisibleProperty, nameof(NotifyToGuardian));
        EditorControl = new CustomEditor
        {
            HeightRequest = 80,
            FontSize = IdiomValue(18, 12)
        };
        EditorControl.SetBinding(Editor.TextProperty, new Binding(nameof(Body), BindingMode.TwoWay, source: Root));
        EditorControl.SetBinding(CustomEditor.TextChangedCommandProperty, nameof(GuardianTextChangedCommand));
        EditorControl.SetBinding(VisualElement.IsVisibleProperty, nameof(NotifyToGuardian));
        EditorControl.SetBinding(InputView.MaxLengthProperty, nameof(TextCount));
        editorFrame.Content = EditorControl;
        Container.Children.Add(editorFrame);

        Grid guardianMessageHeader = new Grid
        {
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
            Margin = new Thickness(5, 10, 0, 0),
            BackgroundColor = Colors.Gray,
            Padding = new Thickness(10)
        };
        guardianMessageHeader.SetBinding(VisualElement.IsVisibleProperty, nameof(HasGuardianMessages));
        GuardianMessage = new TapGestureRecognizer();
        GuardianMessage.Tapped += GuardianMessage_Tapped;
        guardianMessageHeader.GestureRecognizers.Add(GuardianMessage);

        Label guardianMessageLabel = new Label { TextColor = Colors.White };
        Grid.SetColumn(guardianMessageLabel, 0);
        guardianMessageLabel.SetBinding(Label.TextProperty, new Binding($"{nameof(MessageList)}.Count", stringFormat: (string)Translate("GuardianMessage")));
        guardianMessageHeader.Children.Add(guardianMessageLabel);

        Arrow = new Image
        {
            Source = ImageSource.FromFile("arrow_down"),
            HorizontalOptions = LayoutOptions.EndAndExpand,
            HeightRequest = IdiomValue(25, 18),
            WidthRequest = IdiomValue(25, 18)
        };
        Arrow.Behaviors.Add(new IconTintColorBehavior { TintColor = Colors.White });
        guardianMessageHeader.Children.Add(Arrow);
        Container.Children.Add(guardianMessageHeader);

        GuardianMessageBody = new ScrollView { IsVisible = false };
        StackLayout messageStack = new StackLayout();
        messageStack.SetBinding(BindableLayout.ItemsSourceProperty, nameof(MessageList));
        BindableLayout.SetItemTemplate(messageStack, new DataTemplate(LoadNoteTemplate));
        GuardianMessageBody.Content = messageStack;
        Container.Children.Add(GuardianMessageBody);

        Content = Container;
    }

    /// <summary>
    /// Builds a 20-unit radio image whose tap sends the fixed commandParameter to the command at
    /// commandPath; for example, the No image sends "No" to NotifyToGuardianCommand. A data trigger
    /// swaps in the checked picture while the flag at checkedPath is true and restores the
    /// unchecked one when it turns false.
    /// </summary>
    private Image CreateRadioImage(string commandPath, string commandParameter, string checkedPath)
    {
        Image radioImage = new Image
        {
            Source = ImageSource.FromFile("radio_unchecked.png"),
            HeightRequest = 20,
            WidthRequest = 20,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        TapGestureRecognizer radioTap = new TapGestureRecognizer { CommandParameter = commandParameter };
        radioTap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
        radioImage.GestureRecognizers.Add(radioTap);
        DataTrigger checkedTrigger = new DataTrigger(typeof(Image)) { Binding = new Binding(checkedPath), Value = "True" };
        checkedTrigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ImageSource.FromFile("checked_blue.png") });
        radioImage.Triggers.Add(checkedTrigger);
        return radioImage;
    }

    /// <summary>
    /// Translates textKey once, when the label is built, so the text does not follow later changes.
    /// The style comes from FindStyle and may be null.
    /// </summary>
    private static Label CreateOptionLabel(string textKey)
    {
        Label optionLabel = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            Style = FindStyle("InterRegularLabelStyle"),
            TextColor = Colors.Black
        };
        optionLabel.SetValue(Label.TextProperty, Translate(textKey));
        return optionLabel;
    }

    /// <summary>
    /// Adds two-line wrapping, bold text and an idiom-based font size (16 on tablets, 11 otherwise)
    /// to an option label.
    /// </summary>
    private static Label CreateMessageWayLabel(string textKey)
    {
        Label messageWayLabel = CreateOptionLabel(textKey);
        messageWayLabel.MaxLines = 2;
        messageWayLabel.HorizontalOptions = LayoutOptions.Fill;
        messageWayLabel.FontAttributes = FontAttributes.Bold;
        messageWayLabel.FontSize = IdiomValue(16, 11);
        return messageWayLabel;
    }

    /// <summary>
    /// Runs the TranslateExtension markup extension outside XAML with no service provider and
    /// returns what it provides as an object; the message header casts this to string for its count
    /// format.
    /// </summary>
    private static object Translate(string key)
    {
        return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
    }

    private static double IdiomValue(double tablet, double phone)
    {
        // Any idiom other than tablet, desktop included, gets the phone value; for example,
        // IdiomValue(18, 14) yields 14 on a phone.
        return DeviceInfo.Idiom == DeviceIdiom.Tablet ? tablet : phone;
    }

    /// <summary>
    /// Returns null when there is no running application, when the key is absent, or when the
    /// resource is not a Style.
    /// </summary>
    private static Style FindStyle(string key)
    {
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object value))
        {
            return value as Style;
        }
        return null;
    }

    /// <summary>
    /// Factory the DataTemplate calls once per note, so every row gets its own controls and tap
    /// handler. It lays out a seven-column grid in which 1-unit columns hold gray dividers around
    /// the icon, a 100-unit author and date block, and the details text. A 1-unit second row holds
    /// the bottom line.
    /// </summary>
    private View LoadNoteTemplate()
    {
        var tapGesture = new TapGestureRecognizer();
        var leftDivider = new BoxView();
        var iconImage = new Image();
        var iconDivider = new BoxView();
        var createdByLabel = new Label();
        var dateSpan = new Span();
        var newLineSpan = new Span();
        var timeSpan = new Span();
        var dateText = new FormattedString();
        var dateLabel = new Label();
        var authorGrid = new Grid();
        var authorDivider = new BoxView();
        var detailsLabel = new Label();
        var rightDivider = new BoxView();
        var bottomDivider = new BoxView();
        var noteGrid = new Grid();

        noteGrid.RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(new GridLength(1.0)));
        noteGrid.ColumnDefinitions = new ColumnDefinitionCollection(
            new ColumnDefinition(new GridLength(1.0)),
            new ColumnDefinition(GridLength.Auto),
            new ColumnDefinition(new GridLength(1.0)),
            new ColumnDefinition(new GridLength(100.0)),
            new ColumnDefinition(new GridLength(1.0)),
            new ColumnDefinition(GridLength.Star),
            new ColumnDefinition(new GridLength(1.0)));
        noteGrid.Margin = new Thickness(5.0, 0.0, 0.0, 0.0);

        tapGesture.Tapped += TapGestureRecognizer_Tapped;
        // Binding "." makes the row's own model the tap parameter, which
        // TapGestureRecognizer_Tapped expects.
        tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
        noteGrid.GestureRecognizers.Add(tapGesture);

        Grid.SetRow(leftDivider, 0);
        Grid.SetColumn(leftDivider, 0);
        leftDivider.Color = Colors.Gray;
        leftDivider.HorizontalOptions = LayoutOptions.Start;
        noteGrid.Children.Add(leftDivider);

        Grid.SetRow(iconImage, 0);
        Grid.SetColumn(iconImage, 1);
        iconImage.SetBinding(Image.SourceProperty, new Binding("MessageIcon"));
        iconImage.Aspect = Aspect.AspectFit;
        iconImage.HeightRequest = 20.0;
        iconImage.Margin = new Thickness(5.0, 0.0, 5.0, 0.0);
        noteGrid.Children.Add(iconImage);

        Grid.SetRow(iconDivider, 0);
        Grid.SetColumn(iconDivider, 2);
        iconDivider.Color = Colors.Gray;
        iconDivider.HorizontalOptions = LayoutOptions.Start;
        noteGrid.Children.Add(iconDivider);

        Grid.SetRow(authorGrid, 0);
        Grid.SetColumn(authorGrid, 3);
        authorGrid.RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Star));
        authorGrid.Margin = new Thickness(5.0, 0.0, 5.0, 0.0);

        Grid.SetRow(createdByLabel, 0);
        createdByLabel.SetBinding(Label.TextProperty, new Binding("CreatedByUser"));
        createdByLabel.MaxLines = 2;
        createdByLabel.LineBreakMode = LineBreakMode.TailTruncation;
        authorGrid.Children.Add(createdByLabel);

        Grid.SetRow(dateLabel, 1);
        dateLabel.FontSize = new OnIdiom<double> { Tablet = 18, Phone = 12 };
        dateLabel.VerticalOptions = LayoutOptions.Center;
        // The date and the time come from the same value through two spans joined by a newline, so
        // the date sits above the time.
        dateSpan.SetBinding(Span.TextProperty, new Binding("createdDate", stringFormat: "{0:dd/MM/yyyy}"));
        dateText.Spans.Add(dateSpan);
        newLineSpan.Text = "\n";
        dateText.Spans.Add(newLineSpan);
        timeSpan.SetBinding(Span.TextProperty, new Binding("createdDate", stringFormat: "{0:HH:mm tt}"));
        dateText.Spans.Add(timeSpan);
        dateLabel.FormattedText = dateText;
        authorGrid.Children.Add(dateLabel);
        noteGrid.Children.Add(authorGrid);

        Grid.SetRow(authorDivider, 0);
        Grid.SetColumn(authorDivider, 4);
        authorDivider.Color = Colors.Gray;
        authorDivider.HorizontalOptions = LayoutOptions.Start;
        noteGrid.Children.Add(authorDivider);

        Grid.SetRow(detailsLabel, 0);
        Grid.SetColumn(detailsLabel, 5);
        detailsLabel.SetBinding(Label.TextProperty, new Binding("Details"));
        detailsLabel.Margin = new Thickness(5.0, 0.0, 5.0, 0.0);
        detailsLabel.MaxLines = 2;
        detailsLabel.LineBreakMode = LineBreakMode.TailTruncation;
        noteGrid.Children.Add(detailsLabel);

        Grid.SetRow(rightDivider, 0);
        Grid.SetColumn(rightDivider, 6);
        rightDivider.Color = Colors.Gray;
        rightDivider.HorizontalOptions = LayoutOptions.Start;
        noteGrid.Children.Add(rightDivider);

        Grid.SetRow(bottomDivider, 1);
        Grid.SetColumn(bottomDivider, 0);
        // Spans all seven columns so the bottom line runs under the whole row.
        Grid.SetColumnSpan(bottomDivider, 7);
        bottomDivider.Color = Colors.Gray;
        bottomDivider.HorizontalOptions = LayoutOptions.FillAndExpand;
        bottomDivider.VerticalOptions = LayoutOptions.End;
        noteGrid.Children.Add(bottomDivider);

        return noteGrid;
    }
}
