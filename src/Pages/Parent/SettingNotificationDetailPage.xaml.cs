/*
 * Partial page class whose constructor only loads its XAML-defined controls.
 */
namespace RalriVio.Pages.Parent
{
    public partial class SettingNotificationDetailPage
    {
        public SettingNotificationDetailPage()
        {
            InitializeComponent();
        }
    }
}
