using System.Linq.Expressions;
using RalriVio.Services;

namespace RalriVio.Pages.Coach;public partial class NewInjuryPage : ContentPage{}
