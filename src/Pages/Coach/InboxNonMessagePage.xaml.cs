/*
 * A content view whose constructor only loads its XAML layout.
 */
namespace RalriVio.Pages.Coach
{
    public partial class InboxNonMessagePage : ContentView
    {
        public InboxNonMessagePage()
        {
            InitializeComponent();
        }
    }
}
