/*
 * Shows popups on the application's MainPage and closes them; ShowPopup throws
 * NullReferenceException when there is no current application or main page.
 */
using CommunityToolkit.Maui.Views;
using RalriVio.Interfaces;

namespace RalriVio.Helpers
{
    public class PopupService : IPopupService
    {
        public void ShowPopup(Popup popup)
        {
            Page? currentPage = Application.Current?.MainPage;
            if(currentPage == null)
            {
                throw new NullReferenceException();
            }
            currentPage.ShowPopup(popup);
        }
        public void ClosePopup(Popup popup)
        {
            popup.Close();
        }
    }
}
