/*
 * A content view whose only logic is building the controls declared in its paired XAML markup.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Web;
using RalriVio.Models;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using Newtonsoft.Json;
using SkiaSharp;
using RestSharp;

namespace RalriVio.Pages.Coach;

public partial class InboxMessagePage : ContentView
{
    public InboxMessagePage()
	{
        // Builds the controls declared in XAML, so any code that uses named elements must come
        // after this call.
        InitializeComponent();
       
       
    }
}
