using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Mopups.Services;


using System.Net.Http.Json;

namespace RalriVio;

public partial class MainPage : ContentPage
{
    /// <summary>
    /// Only builds the XAML-declared content; no view model or binding context is assigned here.
    /// </summary>
    public MainPage()
    {
        // Must run first so named XAML elements exist before use.
        InitializeComponent();
    }
}
