using LorvaRel.Objects;

namespace RalriVio.Pages.Coach;

[XamlFilePath("Pages/Coach/NewInjuryPage.xaml")]
public partial class NewInjuryPage : ContentPage
{
    private sealed partial class rt
    {
        /// <summary>
        /// Empty body, yet field initializers from other parts of this partial class still run.
        /// </summary>
        public rt()
        {
        }
    }
}
