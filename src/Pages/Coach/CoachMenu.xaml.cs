using System;

using Microsoft.Maui.Controls;

namespace RalriVio.Pages.Coach;

/// <summary>
/// The coach's side menu that ViewFactory adds to a coach page. Each option runs the page model's
/// MenuOptionClicked with the option's name (the BindingContext is inherited from the page).
/// </summary>
public partial class CoachMenu : ContentView
{
    public CoachMenu()
    {
        try
        {
            InitializeComponent();
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, Helpers.NewRelicConstant.COACH_MENU + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.COACH_MENU_CONSTRUCTOR);
        }
    }
}
