/*
 * Chooses a chat bubble layout for each list item: a MessageCell whose IsLeft is false uses
 * RightChatDataTemplate, and any other MessageCell uses LeftChatDataTemplate.
 */
using Microsoft.Maui.Controls;
using RalriVio.Models;

namespace RalriVio.Pages.Shared
{
    public class ChatMessageDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LeftChatDataTemplate { get; set; }
        public DataTemplate RightChatDataTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            MessageCell message = item as MessageCell;
            if (message == null)
            {
                // Null items and items that are not MessageCell get no template.
                return null;
            }
            if (!message.IsLeft)
            {
                return RightChatDataTemplate;
            }
            return LeftChatDataTemplate;
        }
    }
}
