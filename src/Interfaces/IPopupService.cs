/*
 * Shows a CommunityToolkit.Maui popup through whichever class implements this.
 */
using Mopups.Pages;

namespace RalriVio.Interfaces
{
    public interface IPopupService
    {
        void ShowPopup(CommunityToolkit.Maui.Views.Popup popup);
    }
}
