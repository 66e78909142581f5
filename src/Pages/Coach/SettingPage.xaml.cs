/*
 * Loads the settings page's markup when the page is constructed, and logs any failure instead of
 * letting it escape.
 */
using System;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace RalriVio.Pages.Coach;

public partial class SettingPage : ContentPage
{
    public SettingPage()
    {
        try
        {
            InitializeComponent();
        }
        catch (Exception ex)
        {
            // The exception is swallowed, so the page is still created even if markup loading
            // failed.
            App.GlobalLog(ex, Helpers.NewRelicConstant.SETTING_PAGE + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.SETTING_PAGE_CONSTRUCTOR);
        }

    }
}
