#pragma warning disable
namespace RalriVio.Pages.Parent {
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Internals;
    
    
    public partial class MessagePage : global::Microsoft.Maui.Controls.ContentPage {
        
        private object LoadDataTemplate() {
            var main_Grid = new global::Microsoft.Maui.Controls.Grid();
            var left_ColumnDefinition = new global::Microsoft.Maui.Controls.ColumnDefinition();
            var left_Grid_TapGestureRecognizer = new global::Microsoft.Maui.Controls.TapGestureRecognizer();
            var left_CheckBox = new global::Microsoft.Maui.Controls.CheckBox();
            var Title = new global::Microsoft.Maui.Controls.Label();
            var To = new global::Microsoft.Maui.Controls.Label();
            var DisplayDetails = new global::Microsoft.Maui.Controls.Label();
            var Left_Main_Grid = new global::Microsoft.Maui.Controls.Grid();
            var ShowTime = new global::Microsoft.Maui.Controls.Label();
            var ShowDate = new global::Microsoft.Maui.Controls.Label();
            var newImg = new global::Microsoft.Maui.Controls.Image();
            var Communication = new global::Microsoft.Maui.Controls.Image();
            var FirstBtn_ImgBtn = new global::Microsoft.Maui.Controls.Image();
            var FirstBtn_ImgBtn_TapGestureRecognizer = new global::Microsoft.Maui.Controls.TapGestureRecognizer();
            var Main_Grid_Separator = new global::Microsoft.Maui.Controls.BoxView();

            var templateNameScope = new global::Microsoft.Maui.Controls.Internals.NameScope();
            global::Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(main_Grid, templateNameScope);
            ((global::Microsoft.Maui.Controls.Internals.INameScope)templateNameScope).RegisterName("Reply", FirstBtn_ImgBtn);
            if ((FirstBtn_ImgBtn.StyleId == null)) {
                FirstBtn_ImgBtn.StyleId = "Reply";
            }
            main_Grid.SetValue(global::Microsoft.Maui.Controls.Layout.PaddingProperty, new global::Microsoft.Maui.Thickness(0));
            main_Grid.SetBinding(global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, new global::Microsoft.Maui.Controls.Binding("BackGroundColor"));
            main_Grid.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnSpacingProperty, 0.0);
            main_Grid.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
            main_Grid.SetValue(global::Microsoft.Maui.Controls.Grid.RowSpacingProperty, 0.0);
            main_Grid.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
            global::Microsoft.Maui.Controls.RowDefinition __rowDefinition1 = new global::Microsoft.Maui.Controls.RowDefinition();
            __rowDefinition1.SetValue(global::Microsoft.Maui.Controls.RowDefinition.HeightProperty, new global::Microsoft.Maui.GridLength(50.0, global::Microsoft.Maui.GridUnitType.Absolute));
            ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.RowDefinition>)main_Grid.GetValue(global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty)).Add(__rowDefinition1);
            global::Microsoft.Maui.Controls.RowDefinition __rowDefinition2 = new global::Microsoft.Maui.Controls.RowDefinition();
            __rowDefinition2.SetValue(global::Microsoft.Maui.Controls.RowDefinition.HeightProperty, new global::Microsoft.Maui.GridLength(15.0, global::Microsoft.Maui.GridUnitType.Absolute));
            ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.RowDefinition>)main_Grid.GetValue(global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty)).Add(__rowDefinition2);
            global::Microsoft.Maui.Controls.RowDefinition __rowDefinition3 = new global::Microsoft.Maui.Controls.RowDefinition();
            __rowDefinition3.SetValue(global::Microsoft.Maui.Controls.RowDefinition.HeightProperty, new global::Microsoft.Maui.GridLength(40.0, global::Microsoft.Maui.GridUnitType.Absolute));
            ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.RowDefinition>)main_Grid.GetValue(global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty)).Add(__rowDefinition3);
            global::Microsoft.Maui.Controls.RowDefinition __rowDefinition4 = new global::Microsoft.Maui.Controls.RowDefinition();
            __rowDefinition4.SetValue(global::Microsoft.Maui.Controls.RowDefinition.HeightProperty, new global::Microsoft.Maui.GridLength(1.0, global::Microsoft.Maui.GridUnitType.Absolute));
            ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.RowDefinition>)main_Grid.GetValue(global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty)).Add(__rowDefinition4);
            left_ColumnDefinition.SetBinding(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.Controls.Binding("BindingContext.VisibilityCheckBoxColumn", source: MessagePageName));
            ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)main_Grid.GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add(left_ColumnDefinition);
            global::Microsoft.Maui.Controls.ColumnDefinition __columnDefinition5 = new global::Microsoft.Maui.Controls.ColumnDefinition();
            __columnDefinition5.SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(4, global::Microsoft.Maui.GridUnitType.Star));
            ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)main_Grid.GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add(__columnDefinition5);
            global::Microsoft.Maui.Controls.ColumnDefinition __columnDefinition6 = new global::Microsoft.Maui.Controls.ColumnDefinition();
            __columnDefinition6.SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(1.5, global::Microsoft.Maui.GridUnitType.Star));
            ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)main_Grid.GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add(__columnDefinition6);
            global::Microsoft.Maui.Controls.ColumnDefinition __columnDefinition7 = new global::Microsoft.Maui.Controls.ColumnDefinition();
            __columnDefinition7.SetValue(global::Microsoft.Maui.Controls.ColumnDefinition.WidthProperty, new global::Microsoft.Maui.GridLength(0.5, global::Microsoft.Maui.GridUnitType.Star));
            ((global::Microsoft.Maui.Controls.DefinitionCollection<global::Microsoft.Maui.Controls.ColumnDefinition>)main_Grid.GetValue(global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty)).Add(__columnDefinition7);
            left_Grid_TapGestureRecognizer.SetBinding(global::Microsoft.Maui.Controls.TapGestureRecognizer.CommandProperty, new global::Microsoft.Maui.Controls.Binding("BindingContext.SelectedMessage", source: MessagePageName));
            left_Grid_TapGestureRecognizer.SetBinding(global::Microsoft.Maui.Controls.TapGestureRecognizer.CommandParameterProperty, new global::Microsoft.Maui.Controls.Binding("."));
            main_Grid.GestureRecognizers.Add(left_Grid_TapGestureRecognizer);
            left_CheckBox.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 0);
            left_CheckBox.SetValue(global::Microsoft.Maui.Controls.Grid.RowSpanProperty, 2);
            left_CheckBox.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
            left_CheckBox.SetBinding(global::Microsoft.Maui.Controls.CheckBox.IsCheckedProperty, new global::Microsoft.Maui.Controls.Binding("IndividualCheckBoxItem"));
            left_CheckBox.SetValue(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 20.0);
            left_CheckBox.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
            left_CheckBox.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, new global::Microsoft.Maui.Controls.Binding("BindingContext.VisibilityEditCheckBox", source: MessagePageName));
            left_CheckBox.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Center);
            left_CheckBox.SetValue(global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 20.0);
            main_Grid.Children.Add(left_CheckBox);
            Title.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 0);
            Title.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
            Title.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 16.0);
            Title.SetValue(global::Microsoft.Maui.Controls.Label.MaxLinesProperty, 2);
            Title.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.StartAndExpand);
            Title.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindTemplateResource("GlobalLabel-Bold"));
            Title.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("Title"));
            Title.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.End);
            main_Grid.Children.Add(Title);
            To.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
            To.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
            To.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0, 0));
            To.SetValue(global::Microsoft.Maui.Controls.Label.FontAttributesProperty, global::Microsoft.Maui.Controls.FontAttributes.Bold);
            To.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 13.0);
            To.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
            To.SetValue(global::Microsoft.Maui.Controls.Label.LineBreakModeProperty, global::Microsoft.Maui.LineBreakMode.TailTruncation);
            To.SetValue(global::Microsoft.Maui.Controls.Label.MaxLinesProperty, 1);
            To.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("To"));
            To.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
            main_Grid.Children.Add(To);
            DisplayDetails.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 2);
            DisplayDetails.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
            DisplayDetails.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0, 5, 0, -10));
            DisplayDetails.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
            DisplayDetails.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.StartAndExpand);
            DisplayDetails.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 12.0);
            DisplayDetails.SetValue(global::Microsoft.Maui.Controls.Label.MaxLinesProperty, 2);
            DisplayDetails.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("DisplayDetails"));
            main_Grid.Children.Add(DisplayDetails);
            Left_Main_Grid.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 2);
            Left_Main_Grid.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
            Left_Main_Grid.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0, 5, 0, -10));
            Left_Main_Grid.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
            Left_Main_Grid.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
            main_Grid.Children.Add(Left_Main_Grid);
            ShowTime.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 0);
            ShowTime.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 2);
            ShowTime.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 12.0);
            ShowTime.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.End);
            ShowTime.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("ShowDate"));
            ShowTime.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.End);
            main_Grid.Children.Add(ShowTime);
            ShowDate.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
            ShowDate.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 2);
            ShowDate.SetValue(global::Microsoft.Maui.Controls.Label.FontSizeProperty, 12.0);
            ShowDate.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.End);
            ShowDate.SetBinding(global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("ShowTime"));
            ShowDate.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
            main_Grid.Children.Add(ShowDate);
            newImg.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 0);
            newImg.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 3);
            newImg.SetValue(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 26.0);
            newImg.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.CenterAndExpand);
            newImg.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, new global::Microsoft.Maui.Controls.Binding("IsNew"));
            newImg.SetValue(global::Microsoft.Maui.Controls.Image.SourceProperty, global::Microsoft.Maui.Controls.ImageSource.FromFile("new_icon.png"));
            newImg.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
            newImg.SetValue(global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 26.0);
            main_Grid.Children.Add(newImg);
            Communication.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
            Communication.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 3);
            Communication.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0));
            Communication.SetValue(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 20.0);
            Communication.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.CenterAndExpand);
            Communication.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, new global::Microsoft.Maui.Controls.Binding("IsCommunicationWayVisible"));
            Communication.SetBinding(global::Microsoft.Maui.Controls.Image.SourceProperty, new global::Microsoft.Maui.Controls.Binding("CommunicationWay"));
            Communication.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
            Communication.SetValue(global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 20.0);
            main_Grid.Children.Add(Communication);
            FirstBtn_ImgBtn.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 2);
            FirstBtn_ImgBtn.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 3);
            FirstBtn_ImgBtn.SetValue(global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 20.0);
            FirstBtn_ImgBtn.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0, 10, 0, 0));
            FirstBtn_ImgBtn.SetValue(global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.CenterAndExpand);
            FirstBtn_ImgBtn.SetBinding(global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, new global::Microsoft.Maui.Controls.Binding("ShowReplayButton"));
            FirstBtn_ImgBtn.SetValue(global::Microsoft.Maui.Controls.Image.SourceProperty, global::Microsoft.Maui.Controls.ImageSource.FromFile("reply.png"));
            FirstBtn_ImgBtn.SetValue(global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.Start);
            FirstBtn_ImgBtn.SetValue(global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 20.0);
            FirstBtn_ImgBtn_TapGestureRecognizer.SetBinding(global::Microsoft.Maui.Controls.TapGestureRecognizer.CommandProperty, new global::Microsoft.Maui.Controls.Binding("BindingContext.ReplyMessageCommand", source: MessageList));
            FirstBtn_ImgBtn_TapGestureRecognizer.SetBinding(global::Microsoft.Maui.Controls.TapGestureRecognizer.CommandParameterProperty, new global::Microsoft.Maui.Controls.Binding("."));
            FirstBtn_ImgBtn.GestureRecognizers.Add(FirstBtn_ImgBtn_TapGestureRecognizer);
            main_Grid.Children.Add(FirstBtn_ImgBtn);
            Main_Grid_Separator.SetValue(global::Microsoft.Maui.Controls.VisualElement.StyleProperty, FindTemplateResource("GlobalSepLine"));
            Main_Grid_Separator.SetValue(global::Microsoft.Maui.Controls.Grid.RowProperty, 3);
            Main_Grid_Separator.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
            Main_Grid_Separator.SetValue(global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(5, 5, 0, 5));
            Main_Grid_Separator.SetValue(global::Microsoft.Maui.Controls.Grid.ColumnSpanProperty, 4);
            main_Grid.Children.Add(Main_Grid_Separator);
            return main_Grid;
        }

        private object FindTemplateResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            var appResources = global::Microsoft.Maui.Controls.Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out value)) {
                return value;
            }
            return null;
        }
    }
}
#pragma warning restore
