using System.Text.Json;
using System.Text.Json.Serialization;
using System.Web;
using RalriVio.Models;
using LorvaRelDTO;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.NewRelicClasses;
using RalriVio.NewRelicClasses.CustomMonitoring.Events;
using Newtonsoft.Json;
using SkiaSharp;
using RestSharp;

namespace RalriVio.Pages.Coach;

public partial class InboxMessagePage : ContentView
{
    public InboxMessagePage()
	{
        InitializeComponent();
       
       
    }
}
