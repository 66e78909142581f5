/*
 * Shows a XAML-defined popup and dismisses it when its button is clicked.
 */
using CommunityToolkit.Maui.Views;
using RalriVio.PageModels.Coach;
using System.Runtime.CompilerServices;

namespace RalriVio.Pages.Coach;

public partial class SentMessagePopupPage : Popup
{
    public SentMessagePopupPage()
	{
		InitializeComponent();		
	}

    private void Button_Clicked(object sender, EventArgs e)
    {
		// Closes the popup without passing a result.
		Close();
	}
}
