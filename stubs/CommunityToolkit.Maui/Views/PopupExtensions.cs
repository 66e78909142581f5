// Stand-in for CommunityToolkit.Maui's PopupExtensions (CommunityToolkit.Maui.Views): shows a
// Popup over a page through the host's text front (see Popup).
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views
{
    public static class PopupExtensions
    {
        /// <summary>Shows the popup and returns at once.</summary>
        public static void ShowPopup(this Page page, Popup popup)
        {
            _ = popup.Open(page);
        }

        /// <summary>Shows the popup and completes with its result when it closes.</summary>
        public static Task<object> ShowPopupAsync(this Page page, Popup popup)
        {
            return popup.Open(page);
        }
    }
}
