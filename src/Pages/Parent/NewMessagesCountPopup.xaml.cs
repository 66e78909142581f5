/*
 * A CommunityToolkit.Maui popup whose only behavior is loading its XAML layout when constructed.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Networking;

namespace RalriVio.Pages.Parent;

public partial class NewMessagesCountPopup : Popup
{
  public NewMessagesCountPopup()
  {
    // Without this call the popup would show no content.
    InitializeComponent();
  }
}
