using Microsoft.Maui.Controls.Xaml;
using RalriVio.Controls;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Objects;
using RalriVio.ViewModels.Coach;

using NewRelic.MAUI.Plugin;
namespace RalriVio.Pages.Coach;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelectUsersForVideoCallPage : ContentPage
{
    /// <summary>
    /// Both lists bind their item-tapped command to the same "TapCmd", so one command handles taps
    /// from the provider list and the sport-user list alike.
    /// </summary>
    private CustomListView ProviderList;
    private CustomListView HealthList;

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
            ItemTemplate = new DataTemplate(LoadProviderUserTemplate)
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
            ItemTemplate = new DataTemplate(LoadSportUserTemplate)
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
        masterWrapper.Children.Add(bodyWrapper);
        Content = masterWrapper;
    }

    private Style FindStyle(string key)
    {
        // Page resources win over application resources; a missing key yields null, leaving the
        // layout unstyled.
        if (Resources.TryGetValue(key, out var value))
            return value as Style;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value as Style;
        return null;
    }

    private static object Translate(string key)
    {
        // ProvideValue gets a null service provider.
        return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
    }
}
