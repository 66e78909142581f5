using RalriVio.Models;
using System.Collections.ObjectModel;

namespace RalriVio.Pages.Coach;

public partial class NewInjuryOverviewPage : ContentView
{
    /// <summary>
    /// The template binds against items of this collection, so adding or removing items updates any
    /// bound list without a manual refresh.
    /// </summary>
    public ObservableCollection<PushNotificationInfoModel> NotificationList { get; set; } = new ObservableCollection<PushNotificationInfoModel>();

    public DataTemplate NotificationItemTemplate { get; } = CreateNotificationItemTemplate();

    public NewInjuryOverviewPage()
    {
		InitializeComponent();
    }

    private static DataTemplate CreateNotificationItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var tapGesture = new TapGestureRecognizer();
            // Binding "." makes each item's own model the command parameter, so a tap passes the
            // whole notification on.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

            var iconLabel = new Label();
            iconLabel.SetBinding(Label.TextProperty, nameof(PushNotificationInfoModel.MessageIcon));

            var sentIndicator = new BoxView();
            sentIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(PushNotificationInfoModel.IsSent));

            var createdByEntry = new Entry();
            createdByEntry.SetBinding(Entry.TextProperty, nameof(PushNotificationInfoModel.CreatedByUser), BindingMode.TwoWay);

            var createdDatePicker = new DatePicker();
            // The date picker and the time label both bind createdDate, so a date picked here also
            // changes the shown time.
            createdDatePicker.SetBinding(DatePicker.DateProperty, nameof(PushNotificationInfoModel.createdDate), BindingMode.TwoWay);

            var createdTimeLabel = new Label();
            // "{0:t}" shows only the short time, since the picker above already shows the date.
            createdTimeLabel.SetBinding(Label.TextProperty, nameof(PushNotificationInfoModel.createdDate), BindingMode.TwoWay, stringFormat: "{0:t}");

            var detailsEditor = new Editor();
            detailsEditor.SetBinding(Editor.TextProperty, nameof(PushNotificationInfoModel.Details), BindingMode.TwoWay);

            var layout = new VerticalStackLayout
            {
                Children =
                {
                    iconLabel,
                    sentIndicator,
                    createdByEntry,
                    createdDatePicker,
                    createdTimeLabel,
                    detailsEditor
                }
            };
            // The tap is on the whole layout, so tapping any part of an entry triggers it.
            layout.GestureRecognizers.Add(tapGesture);

            return layout;
        });
    }
}
