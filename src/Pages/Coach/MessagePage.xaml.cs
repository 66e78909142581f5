/*
 * Shows the message held in App.PendingMessage, using the page itself as the binding source.
 */
using CommunityToolkit.Maui;
using LorvaRel.Objects;
using RalriVio.LanguageResource;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Graphics;
using RalriVio.Controls;
using System.Linq.Expressions;
using RalriVio.Models;
using Microsoft.Maui.Devices;

namespace RalriVio.Pages.Coach
{
    public partial class MessagePage : ContentPage
    {
        public Models.Message message { get; set; }
        public bool ShowAdditionalInfo
        {
            // Fixed at true, with no setter.
            get => true;
        }
        public MessagePage()
        {
            BindingContext = this;
            (Application.Current.MainPage as NavigationPage).BarBackgroundColor = Colors.White;

            // Assigned before InitializeComponent because the property raises no change
            // notification, so XAML bindings read it only when they are created.
            message = App.PendingMessage;
            InitializeComponent();
        }
    }
}
