using LorvaRel.Objects.Messaging.API;
using RalriVio.Pages.Messaging;
using System.Linq.Expressions;
using LorvaRel.Objects.Shared;
using RalriVio.Services;

namespace RalriVio.Pages.Coach;public partial class NewInjuryPage : ContentPage{}
