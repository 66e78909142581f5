using System.Text.Json;
using Acr.UserDialogs;
using Microsoft.AspNetCore.SignalR.Client;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Common;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.Popups;
using RalriVio.Services;
using RalriVio.ViewModels.Coach;
using RalriVio.Views.Coach;

namespace RalriVio.PageModels.Coach;
public partial class NewInjuryPageModel : BasePageModel
{
    /// <summary>
    /// Nested parameterless callback type returning nothing, so any handler must capture its own
    /// state rather than receive arguments.
    /// </summary>
    public delegate void EventAction();
}
