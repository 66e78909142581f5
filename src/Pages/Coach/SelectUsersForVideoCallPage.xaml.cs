/*
 * Builds in code a page that shows two lists of people and a Start Call and a Cancel button, all
 * driven by bindings to a SelectUsersViewModel. Each list row has a checkbox, an initials badge, a
 * name and a second line. The constructor runs in a fixed order: it builds the views, starts
 * ConnectionHandler.Instance.ConnectAsync, fills checkBoxList with one CheckBox per employee, and
 * then creates the view model from the employee list and that checkbox list. Both lists take their
 * items from the view model and share its TapCmd, so row taps are handled by the view model rather
 * than by this page.
 */
using Microsoft.Maui.Controls.Xaml;
using RalriVio.Controls;
using RalriVio.LanguageResource;
using RalriVio.Models;

using NewRelic.MAUI.Plugin;
using System.Collections.ObjectModel;
using RalriVio.Helpers;
using RalriVio.ViewModels;
using CheckBox = Microsoft.Maui.Controls.CheckBox;
namespace RalriVio.Pages.Coach;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelectUsersForVideoCallPage : ContentPage
{
    /// <summary>
    /// Assigned only in InitializeComponent; shows ProviderUsers through the recipient template,
    /// whose second line binds RoleType.
    /// </summary>
    private CustomListView ProviderList;
    /// <summary>
    /// Assigned only in InitializeComponent; shows SportUsers through the user template, whose
    /// second line binds UserType.
    /// </summary>
    private CustomListView HealthList;

    /// <summary>
    /// Builds the whole view tree by hand. At the top is a header band that is visible only while
    /// ShowStudentOverview is true. Below it is a one-column grid of seven rows: organisation name,
    /// provider list, school name, health list, Start Call, Cancel and a 10-unit gap. The fixed
    /// rows total 40+40+40+40+10 = 170, and the two star rows split the rest equally, so in an
    /// 800-high grid each list gets (800 − 170) / 2 = 315. The bindings set here only resolve once
    /// the constructor assigns BindingContext.
    /// </summary>
    private void InitializeComponent()
    {
        Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);

        var masterWrapper = new Microsoft.Maui.Controls.Compatibility.RelativeLayout
        {
            Style = FindStyle("MasterWrapper")
        };
        var bodyWrapper = new StackLayout
        {
            Style = FindStyle("BodyWrapper")
        };

        var studentOverview = new GradientStackLayout
        {
            GradientColorOrientation = GradientStackLayout.GradientOrientation.Vertical
        };
        studentOverview.SetDynamicResource(GradientStackLayout.EndColorProperty, "GradientColor");
        studentOverview.SetBinding(VisualElement.IsVisibleProperty, "ShowStudentOverview");
        studentOverview.SetDynamicResource(GradientStackLayout.StartColorProperty, "BackgroundColor2");

        var studentHeader = new StackLayout
        {
            Margin = new Thickness(0, 10, 0, 10),
            HeightRequest = 40,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Orientation = StackOrientation.Vertical,
            Spacing = 0,
            VerticalOptions = LayoutOptions.Start
        };

        var studentNameLabel = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 16,
            HeightRequest = 20,
            HorizontalTextAlignment = TextAlignment.Center,
            TextColor = Colors.White
        };
        studentNameLabel.SetBinding(Label.TextProperty, "StudentName");
        studentHeader.Children.Add(studentNameLabel);

        var studentDetails = new StackLayout
        {
            HeightRequest = 20,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            Orientation = StackOrientation.Horizontal,
            Spacing = 0
        };

        var idLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            WidthRequest = 110,
            VerticalTextAlignment = TextAlignment.Center,
            HeightRequest = 20,
            TextColor = Colors.White
        };
        var idCaption = new Span
        {
            FontSize = 14,
            FontAttributes = FontAttributes.Bold
        };
        idCaption.SetValue(Span.TextProperty, Translate("ID"));
        var idValue = new Span
        {
            FontSize = 14
        };
        idValue.SetBinding(Span.TextProperty, "SID");
        idLabel.FormattedText = new FormattedString
        {
            Spans = { idCaption, new Span { Text = "  " }, idValue }
        };
        studentDetails.Children.Add(idLabel);

        var dobLabel = new Label
        {
            HorizontalOptions = LayoutOptions.Start,
            WidthRequest = 130,
            VerticalTextAlignment = TextAlignment.Center,
            HeightRequest = 20,
            TextColor = Colors.White
        };
        var dobCaption = new Span
        {
            FontSize = 14,
            FontAttributes = FontAttributes.Bold
        };
        dobCaption.SetValue(Span.TextProperty, Translate("DOB"));
        var dobValue = new Span
        {
            FontSize = 14
        };
        dobValue.SetBinding(Span.TextProperty, "DOB");
        dobLabel.FormattedText = new FormattedString
        {
            Spans = { dobCaption, new Span { Text = "   " }, dobValue }
        };
        studentDetails.Children.Add(dobLabel);

        studentHeader.Children.Add(studentDetails);
        studentOverview.Children.Add(studentHeader);
        bodyWrapper.Children.Add(studentOverview);

        var contentGrid = new Grid
        {
            ColumnSpacing = 0,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            RowSpacing = 0,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
        contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
        contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
        contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
        contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
        contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
        contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        var orgNameLabel = new Label
        {
            Padding = new Thickness(10),
            FontAttributes = FontAttributes.Bold,
            FontSize = 18,
            HorizontalTextAlignment = TextAlignment.Start,
            TextColor = Color.FromArgb("#3F6189")
        };
        orgNameLabel.SetBinding(Label.TextProperty, "OrgName");
        contentGrid.Add(orgNameLabel, 0, 0);

        ProviderList = new CustomListView
        {
            Margin = new Thickness(10, 0, 10, 10),
            Footer = "",
            HorizontalOptions = LayoutOptions.FillAndExpand,
            RowHeight = 50,
            SeparatorVisibility = SeparatorVisibility.Default,
            VerticalOptions = LayoutOptions.FillAndExpand,
            ItemTemplate = CreateRecipientTemplate()
        };
        ProviderList.SetBinding(CustomListView.ItemTappedCommandProperty, "TapCmd");
        ProviderList.SetBinding(ListView.ItemsSourceProperty, "ProviderUsers");
        contentGrid.Add(ProviderList, 0, 1);

        var schoolNameLabel = new Label
        {
            Padding = new Thickness(10),
            FontAttributes = FontAttributes.Bold,
            FontSize = 18,
            HorizontalTextAlignment = TextAlignment.Start,
            TextColor = Color.FromArgb("#3F6189")
        };
        schoolNameLabel.SetBinding(Label.TextProperty, "SchoolName");
        contentGrid.Add(schoolNameLabel, 0, 2);

        HealthList = new CustomListView
        {
            Margin = new Thickness(10, 0, 10, 10),
            Footer = "",
            HorizontalOptions = LayoutOptions.FillAndExpand,
            RowHeight = 50,
            SeparatorVisibility = SeparatorVisibility.Default,
            VerticalOptions = LayoutOptions.FillAndExpand,
            ItemTemplate = CreateUserItemTemplate()
        };
        HealthList.SetBinding(CustomListView.ItemTappedCommandProperty, "TapCmd");
        HealthList.SetBinding(ListView.ItemsSourceProperty, "SportUsers");
        contentGrid.Add(HealthList, 0, 3);

        var startCallButton = new Button
        {
            BorderColor = Color.FromArgb("#707070"),
            CornerRadius = 20,
            HeightRequest = 40,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            TextColor = Colors.White,
            WidthRequest = 160
        };
        startCallButton.SetDynamicResource(VisualElement.BackgroundColorProperty, "BackgroundColor4");
        startCallButton.SetBinding(Button.CommandProperty, "StartCallCommand");
        startCallButton.SetBinding(VisualElement.IsEnabledProperty, "StartCallEnabled");
        startCallButton.SetBinding(VisualElement.OpacityProperty, "StartCallBtnOpacity");
        startCallButton.SetValue(Button.TextProperty, Translate("StartCall"));
        contentGrid.Add(startCallButton, 0, 4);

        var cancelButton = new Button
        {
            BackgroundColor = Colors.Transparent,
            BorderColor = Colors.Transparent,
            HeightRequest = 40,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            TextColor = Color.FromArgb("#343434"),
            WidthRequest = 160
        };
        cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");
        cancelButton.SetValue(Button.TextProperty, Translate("Cancel"));
        contentGrid.Add(cancelButton, 0, 5);

        bodyWrapper.Children.Add(contentGrid);
        masterWrapper.Children.Add(bodyWrapper, (Microsoft.Maui.Controls.Compatibility.Constraint)null);
        Content = masterWrapper;
    }

    private Style FindStyle(string key)
    {
        // The page's own resources are searched first, so a key defined both here and in the
        // application resolves to the page's entry.
        if (Resources.TryGetValue(key, out var value))
            return value as Style;
        // Checking Application.Current first means the method returns null instead of throwing
        // when no application object exists.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value as Style;
        // Reached when neither dictionary has the key. A found value that is not a Style also
        // comes back null through the as cast. Either way the control is given a null Style and
        // keeps its default look.
        return null;
    }

    private static object Translate(string key)
    {
        // Lets code-built views use the same TranslateExtension lookup as XAML, for keys such as
        // ID, DOB, StartCall and Cancel; no service provider is passed.
        return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
    }

    /// <summary>
    /// Holds the same list instance that the constructor passes to the view model.
    /// </summary>
    private List<GroupConversation> employeeList;
    /// <summary>
    /// Filled by getCheckBoxItems in employee order, so index i here corresponds to employee i in
    /// the list given to the view model.
    /// </summary>
    private ObservableCollection<CheckBox> checkBoxList = new ObservableCollection<CheckBox>();

    public SelectUsersForVideoCallPage(List<GroupConversation> employeeList)
    {
        // Must come first, because it creates ProviderList and HealthList and sets Content.
        InitializeComponent();
        // Started without await, so the constructor goes on to build the checkboxes and the view
        // model without waiting for the connection.
        ConnectionHandler.Instance.ConnectAsync();
        UpdateUIBasedOnTheme();

        // Has to come before the view model is created, because the view model takes checkBoxList.
        // An empty employee list gives an empty checkbox list, and a null list throws in the
        // foreach.
        getCheckBoxItems(employeeList);
        // Assigning the context here makes every binding set up in InitializeComponent resolve
        // against this view model.
        BindingContext = new SelectUsersViewModel(employeeList,checkBoxList);
        this.employeeList = employeeList;
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
    }

    async void UpdateUIBasedOnTheme()
    {
    }

    void getCheckBoxItems(List<GroupConversation> employeeList)
    {
        // Example: three employees with IsSelected values true, false and true give three boxes.
        // The first and third are enabled, checked and fully opaque; the second is disabled,
        // unchecked and at half opacity.
        foreach (var employee in employeeList)
        {

            var cb = new CheckBox
            {
                IsEnabled = employee.IsSelected,
                IsChecked = employee.IsSelected,
                Opacity = employee.IsSelected ? 1 : 0.5
            };

            // These boxes are handed to the view model and are not added to this page's layout.
            checkBoxList.Add(cb);
        }
    }

    /// <summary>
    /// Row template for HealthList. Its first row is 50 high, matching the list's RowHeight,
    /// followed by a 1-high row. The columns are 40 for the checkbox, 40 for the badge, a 10 gap,
    /// and the rest for text.
    /// </summary>
    static DataTemplate CreateUserItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var internalGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                    {
                        new RowDefinition{ Height = new GridLength(50) },
                        new RowDefinition{ Height = new GridLength(1) }
                    },
                ColumnDefinitions =
                    {
                        new ColumnDefinition{ Width = new GridLength(40) },
                        new ColumnDefinition{ Width = new GridLength(40) },
                        new ColumnDefinition{ Width = new GridLength(10) },
                        new ColumnDefinition{ Width = GridLength.Star }
                    }
            };

            var checkBox = new CheckBox();
            // The visible checkbox state comes from each item's IsCbEnabled, IsSelected and
            // Opacity, not from checkBoxList.
            checkBox.SetBinding(VisualElement.IsEnabledProperty, "IsCbEnabled");
            checkBox.SetBinding(CheckBox.IsCheckedProperty, "IsSelected");
            checkBox.SetBinding(VisualElement.OpacityProperty, "Opacity");

            // The 25×25 wrapper keeps the checkbox at the left of its 40-wide column, centred
            // vertically.
            var gridContainer = new ContentView
            {
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 25,
                Content = checkBox
            };
            Grid.SetRow(gridContainer, 0);
            Grid.SetColumn(gridContainer, 0);
            internalGrid.Children.Add(gridContainer);

            var initialsLabel = new Label
            {
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Colors.White,
                VerticalTextAlignment = TextAlignment.Center
            };
            initialsLabel.SetBinding(Label.TextProperty, "Initials");

            // The margins of 5 above and below leave 50 − 10 = 40 of height in a 40-wide column,
            // so CornerRadius 20 makes the grey badge round around the initials.
            var frame = new Frame
            {
                Margin = new Thickness(0, 5, 0, 5),
                Padding = new Thickness(3),
                BackgroundColor = Color.FromRgb(112, 112, 112),
                BorderColor = Color.FromRgb(112, 112, 112),
                CornerRadius = 20,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new Grid
                {
                    Children = { initialsLabel }
                }
            };
            Grid.SetRow(frame, 0);
            Grid.SetColumn(frame, 1);
            internalGrid.Children.Add(frame);

            // Stacks the name and the second line with no spacing, 40 high and centred in the
            // 50-high row.
            var configStack = new StackLayout
            {
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Column 3 is the star column, so the text takes whatever width the 90 fixed units
            // leave.
            Grid.SetRow(configStack, 0);
            Grid.SetColumn(configStack, 3);

            var conName = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.FromRgb(52, 52, 52),
                VerticalOptions = LayoutOptions.Center
            };
            conName.SetBinding(Label.TextProperty, "RecipientName");
            configStack.Children.Add(conName);

            var conDescription = new Label
            {
                Margin = new Thickness(0, 7, 0, 0),
                FontAttributes = FontAttributes.None,
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.FromRgb(52, 52, 52),
                VerticalOptions = LayoutOptions.Center
            };
            conDescription.SetBinding(Label.TextProperty, "UserType");
            configStack.Children.Add(conDescription);

            internalGrid.Children.Add(configStack);

            return new ViewCell { View = internalGrid };
        });
    }

    /// <summary>
    /// Row template for ProviderList. It has the same layout as CreateUserItemTemplate except that
    /// the second line binds RoleType instead of UserType. Its colours are given as float channels
    /// (112/255 and 52/255), which equal the other template's FromRgb values.
    /// </summary>
    private DataTemplate CreateRecipientTemplate()
    {
        // Template to Load Data
        return new DataTemplate(() =>
        {
            Grid gd = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowDefinitions =
                {
                    new RowDefinition { Height = 50 },
                    new RowDefinition { Height = 1 }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 40 }, // Checkbox Column
                    new ColumnDefinition { Width = 40 }, // Profile Column
                    new ColumnDefinition { Width = 10 }, // Space Column
                    new ColumnDefinition {Width=GridLength.Star}, // Content Text
                }
            };

            CheckBox cb = new CheckBox();
            cb.SetBinding(Microsoft.Maui.Controls.VisualElement.IsEnabledProperty, "IsCbEnabled");
            cb.SetBinding(CheckBox.IsCheckedProperty, "IsSelected");
            cb.SetBinding(Microsoft.Maui.Controls.VisualElement.OpacityProperty, "Opacity");

            ContentView cv = new ContentView
            {
                WidthRequest = 25,
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Content = cb
            };
            Grid.SetRow(cv, 0);
            Grid.SetColumn(cv, 0);
            gd.Children.Add(cv);

            Label initialsLabel = new Label
            {
                FontSize = 14,
                HorizontalTextAlignment = Microsoft.Maui.TextAlignment.Center,
                TextColor = Microsoft.Maui.Graphics.Colors.White,
                VerticalTextAlignment = Microsoft.Maui.TextAlignment.Center
            };
            initialsLabel.SetBinding(Label.TextProperty, "Initials");

            Frame frImg = new Frame
            {
                Margin = new Thickness(0, 5, 0, 5),
                Padding = new Thickness(3),
                BackgroundColor = new Color(112f / 255, 112f / 255, 112f / 255, 1),
                BorderColor = new Color(112f / 255, 112f / 255, 112f / 255, 1),
                CornerRadius = 20,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new Grid
                {
                    Children =
                    {
                        initialsLabel
                    }
                }
            };
            Grid.SetRow(frImg, 0);
            Grid.SetColumn(frImg, 1);
            gd.Children.Add(frImg);

            Label nameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = new Color(52f / 255, 52f / 255, 52f / 255, 1),
                VerticalOptions = LayoutOptions.Center
            };
            nameLabel.SetBinding(Label.TextProperty, "RecipientName");

            Label roleLabel = new Label
            {
                Margin = new Thickness(0, 7, 0, 0),
                FontAttributes = FontAttributes.None,
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = new Color(52f / 255, 52f / 255, 52f / 255, 1),
                VerticalOptions = LayoutOptions.Center
            };
            roleLabel.SetBinding(Label.TextProperty, "RoleType");

            StackLayout SL2 = new StackLayout
            {
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Children =
                {
                    nameLabel,
                    roleLabel
                }
            };
            Grid.SetRow(SL2, 0);
            Grid.SetColumn(SL2, 3);
            gd.Children.Add(SL2);

            // The factory runs once for each cell the list creates, so every row gets its own
            // views, bound to its own item.
            return new ViewCell { View = gd };
        });
    }
}
