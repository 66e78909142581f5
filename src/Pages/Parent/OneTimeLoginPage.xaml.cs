/*
 * On iOS, animates the layout 200 units up while the code entry has focus and back when it loses
 * focus.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;

namespace RalriVio.Pages.Parent;

public partial class OneTimeLoginPage : ContentPage
{
    public OneTimeLoginPage()
    {
        InitializeComponent();
    }

    private void SixDigitCodeEntry_Focused(object sender, FocusEventArgs e)
    {
        // TranslateTo sets an absolute offset over 50 ms, so repeated focus events never move the
        // layout past -200.
        if(DeviceInfo.Current.Platform == DevicePlatform.iOS)
            layout.TranslateTo(0, -200,50);
    }

    private void SixDigitCodeEntry_Unfocused(object sender, FocusEventArgs e)
    {
        if (DeviceInfo.Current.Platform == DevicePlatform.iOS)
            layout.TranslateTo(0, 0, 50);
    }
}
