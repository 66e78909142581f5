// Stand-in for CommunityToolkit.Maui.Core.Platform's StatusBar: sets the device status bar's
// colour and style. There is no status bar here, so both calls do nothing.
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Core.Platform
{
    public static class StatusBar
    {
        public static void SetColor(Color color)
        {
        }

        public static void SetStyle(StatusBarStyle statusBarStyle)
        {
        }
    }
}
