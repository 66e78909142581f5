/*
 * Popup page whose label joins the given full name and a localized open-chat text.
 */
using Mopups.Services;
using Mopups.Pages;
using RalriVio.LanguageResource;

namespace RalriVio.Pages.Coach;

public partial class OpenThreadPopup : PopupPage
{
    public OpenThreadPopup(string fullName)
    {
        // Must run first, since it builds OpenChatLabel from the XAML.
        InitializeComponent();
        OpenChatLabel.Text = $"{fullName} - {AppResources.OpenChat}";
    }
}
