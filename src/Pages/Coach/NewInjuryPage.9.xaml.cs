using System.Text.Json;
using Newtonsoft.Json;
using LorvaRel.CommonUI.Base;
using LorvaRel.DataObjects;
using RalriVio.Pages.Tournaments;
using RestSharp;
using LorvaRel.CommonUI.Controls;
using RalriVio.Pages.ObservationForms;

namespace RalriVio.Pages.Coach;

public partial class NewInjuryPage : ContentPage
{
}
