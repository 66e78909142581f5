using System.Net.Http;
using NewRelic.MAUI.Plugin;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Firebase.Auth;
using LorvaRel.Objects;
using RalriVio.Helpers;
using RalriVio.Models;
using IntentService = RalriVio.Platforms.Android.Services.IntentService;
using RalriVio.CoachApiCall.CoachEndpoints;
using Newtonsoft.Json;
using static System.Runtime.CompilerServices.RuntimeHelpers;
using Newtonsoft.Json.Linq;
using RalriVio.Platforms.Android;
using Microsoft.Maui.Graphics;

namespace RalriVio;

public partial class App : Application
{
    /// <summary>
    /// Parameterless, void-returning callback type for starting push notification setup; any method
    /// assigned to it must take no arguments and return nothing.
    /// </summary>
    public delegate void InitPushNotifDelegate();
}
