using System.Text.Json;
using Newtonsoft.Json;
using RestSharp;

namespace RalriVio.Pages.Coach;

public partial class NewInjuryPage : ContentPage
{
}
