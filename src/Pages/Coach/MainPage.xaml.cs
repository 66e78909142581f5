using System;

using Microsoft.Maui.Controls;

namespace RalriVio.Pages.Coach;

/// <summary>
/// The coach's home: the week's games and practices of the coach's teams, with the filters and
/// the buttons that open the coach's pages. App.SwitchCoachMainPage builds it with MainPageModel
/// through ViewFactory.CreatePageWithGrid, which adds the top bar, the menu and the bottom bar to
/// the grid.
/// </summary>
public partial class MainPage : ContentPage
{
    public MainPage()
    {
        try
        {
            InitializeComponent();
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, Helpers.NewRelicConstant.MAIN_PAGE + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.MAIN_PAGE_CONSTRUCTOR);
        }
    }
}
