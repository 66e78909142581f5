namespace RalriVio.Pages.Parent;

[Microsoft.Maui.Controls.Xaml.XamlFilePath("Pages/Parent/StudentDetailPage.xaml")]
public partial class StudentDetailPage : ContentPage
{
    private sealed partial class DetailHelper
    {
        /// <summary>
        /// Constructor body adds no setup beyond any field initializers.
        /// </summary>
        public DetailHelper()
        {
        }
    }
}
