/*
 * A MAUI page whose constructor only loads its XAML-declared layout.
 */
namespace RalriVio.Pages.Coach;
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls;

public partial class SportMsgPage : ContentPage
{
    public SportMsgPage()
	{
		InitializeComponent();
	}
}
