using System.Collections.ObjectModel;
using RalriVio.Models;
using RalriVio.ViewModels;

namespace RalriVio.Pages.Coach;

public partial class SelectUsersForVideoCallPage : ContentPage
{
    private List<GroupConversation> employeeList;
    private ObservableCollection<CheckBox> checkBoxList = new ObservableCollection<CheckBox>();

    public SelectUsersForVideoCallPage(List<GroupConversation> employeeList)
    {
        InitializeComponent();
        // The hub connection is started without being awaited, so the page opens before the
        // connection completes.
        ConnectionHandler.Instance.ConnectAsync();
        UpdateUIBasedOnTheme();

        // The checkbox list must be filled before the view model is built on the next line, which
        // receives that same collection.
        getCheckBoxItems(employeeList);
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
        // One checkbox per person, in list order; an empty list gives an empty collection.
        foreach (var employee in employeeList)
        {

            // Enabled and checked both follow IsSelected, so unselected people get a disabled,
            // unchecked box at half opacity.
            var cb = new CheckBox
            {
                IsEnabled = employee.IsSelected,
                IsChecked = employee.IsSelected,
                Opacity = employee.IsSelected ? 1 : 0.5
            };

            checkBoxList.Add(cb);
        }
    }

    static DataTemplate CreateUserItemTemplate()
    {
        return new DataTemplate(() =>
        {
            // Columns are checkbox (40), badge (40), a 10-wide gap, then name and role. The second
            // row, 1 high, stays empty between rows.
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
            // The paths are plain strings resolved against each row's item, so a renamed property
            // leaves the binding empty without any error.
            checkBox.SetBinding(VisualElement.IsEnabledProperty, "IsCbEnabled");
            checkBox.SetBinding(CheckBox.IsCheckedProperty, "IsSelected");
            checkBox.SetBinding(VisualElement.OpacityProperty, "Opacity");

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

            // The row is 50 high and the frame has 5 above and 5 below, leaving 40 in a 40-wide
            // column; a corner radius of 20 makes the badge round.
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

            var configStack = new StackLayout
            {
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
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

            // Column 3 is set above; it is added last so the text sits after the badge.
            internalGrid.Children.Add(configStack);

            return new ViewCell { View = internalGrid };
        });
    }
}
