/*
 * Shell subclass whose structure is declared in the matching XAML.
 */
namespace RalriVio
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            // Builds the shell's pages and routes from that XAML.
            InitializeComponent();
        }
    }
}
