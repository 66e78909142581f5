using RalriVio.PageModels.Parent;
using Microsoft.Maui.Controls;
using System;

namespace RalriVio.Pages.Parent;

public partial class TeamSchedulePage : ContentPage
{
	public TeamSchedulePage()
	{
		InitializeComponent();

	}




    private void CloseButton_OnClicked(object sender, EventArgs e)
    {
        // Does nothing unless BindingContext is a TeamSchedulePageModel, so a missing or different
        // context is ignored silently.
        if (this.BindingContext is TeamSchedulePageModel model)
        {
            // Hides the popup only through the page model flag, so a binding on that property
            // updates the view.
            model.IsSyncCalendarPopupVisible = false;
        }
    }
}
