// Stand-in for Mopups' PopupPage (Mopups.Pages, package not served here): a page shown over the
// current one. MopupService pushes it to the host's text front (StandIn.Front).
using Microsoft.Maui.Controls;
using Mopups.Interfaces;

namespace Mopups.Pages
{
    public class PopupPage : ContentPage
    {
        /// <summary>How the page comes in and goes out; looks only.</summary>
        public IPopupAnimation Animation { get; set; }
    }
}
