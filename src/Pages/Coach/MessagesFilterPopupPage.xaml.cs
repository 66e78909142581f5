/*
 * Closes the filter popup from its tap and click handlers, then runs a reset or apply-filter
 * command on whichever of two view model types is set as the popup's BindingContext. The command
 * always runs after Close() is called.
 */
using System;
using RalriVio.PageModels.Coach;
using RalriVio.PageModels.Parent;
using CommunityToolkit.Maui.Views;

namespace RalriVio.Pages.Coach;

public partial class MessagesFilterPopupPage : Popup
{
    public MessagesFilterPopupPage()
    {
        InitializeComponent();
    }
    /// <summary>
    /// Closes the popup and runs no view model command, so the filter state is left as it is.
    /// </summary>
    void Button_Clicked(System.Object sender, System.EventArgs e)
    {
        Close();
    }
    void CloseButton_Clicked(System.Object sender, System.EventArgs e)
    {
        Close();
        // MessengerViewModel is checked first; any other binding context closes the popup without
        // running a command.
        if (BindingContext is MessengerViewModel viewModel)
        {
            viewModel.ResetCommand.Execute(null);
        }
        else if (BindingContext is NewMessagerPageModel viewModelParent)
        {
            viewModelParent.ResetCommand.Execute(null);
        }
    }
    void TapGestureRecognizer_Tapped(System.Object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        Close();
        // Same dispatch as the close button, but it applies the chosen filters instead of
        // resetting them.
        if (BindingContext is MessengerViewModel viewModel)
        {
            viewModel.ApplyFilterCommand.Execute(null);
        }
        else if (BindingContext is NewMessagerPageModel viewModelParent)
        {
            viewModelParent.ApplyFilterCommand.Execute(null);
        }
    }

    void AllTypeTapCommand(System.Object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
       
    }

    /// <summary>
    /// Behaves the same as CloseButton_Clicked, for a second tappable element.
    /// </summary>
    void TapGestureRecognizer_Tapped_1(System.Object sender, Microsoft.Maui.Controls.TappedEventArgs e)
    {
        Close();
        if (BindingContext is MessengerViewModel viewModel)
        {
            viewModel.ResetCommand.Execute(null);
        }
        else if (BindingContext is NewMessagerPageModel viewModelParent)
        {
            viewModelParent.ResetCommand.Execute(null);
        }
    }
}
