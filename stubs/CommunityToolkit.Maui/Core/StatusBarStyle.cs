// Stand-in for CommunityToolkit.Maui.Core's StatusBarStyle: the colour of the status bar's text
// and icons.
namespace CommunityToolkit.Maui.Core
{
    public enum StatusBarStyle
    {
        Default,
        LightContent,
        DarkContent
    }
}
