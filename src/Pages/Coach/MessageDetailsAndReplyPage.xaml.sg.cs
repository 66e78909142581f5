using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using RalriVio.Models;

namespace RalriVio.Pages.Coach {
    
    
    /// <summary>
    /// MessageDetailsAndReplyPage
    /// </summary>
    public partial class MessageDetailsAndReplyPage : Microsoft.Maui.Controls.ContentPage {
        private sealed partial class AttachmentItemTemplate {
            internal object LoadDataTemplate() {
                Grid mainGrid = new Grid {
                    HeightRequest = 20.0,
                    ColumnDefinitions = {
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(new GridLength(25))
                    }
                };

                Label originalFileNameLabel = new Label();
                originalFileNameLabel.SetBinding(Label.TextProperty, nameof(ChatAttachment.originalFileName));
                originalFileNameLabel.SetDynamicResource(VisualElement.StyleProperty, "InterBoldLabelStyle");
                originalFileNameLabel.TextColor = Colors.White;
                mainGrid.Children.Add(originalFileNameLabel);

                ImageButton roundButton = new ImageButton {
                    Source = "cross",
                    BackgroundColor = Colors.Transparent
                };
                // The button goes in the fixed 25-unit column, and the label stays in the star
                // column 0.
                Grid.SetColumn(roundButton, 1);
                // The row's BindingContext is its ChatAttachment, so the command is found through
                // the enclosing page's BindingContext rather than the item's.
                roundButton.SetBinding(ImageButton.CommandProperty, new Binding(
                    "BindingContext.RemoveAttachmentCommand",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(MessageDetailsAndReplyPage))));
                // "." passes this row's own attachment as the parameter, so the command knows
                // which item to remove.
                roundButton.SetBinding(ImageButton.CommandParameterProperty, ".");
                mainGrid.Children.Add(roundButton);
                return mainGrid;
            }
        }
    }
}
