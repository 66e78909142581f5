using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;
using LorvaRel.Objects;
using RalriVio.Helpers;

namespace RalriVio.Pages.Parent;

public partial class StudentDetailPage : ContentPage
{
    private sealed partial class nb
    {
        /// <summary>
        /// Takes no arguments and runs no setup code of its own.
        /// </summary>
        public nb()
        {
        }
    }
}
