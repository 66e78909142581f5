/*
 * Code-behind for a Label subclass whose XAML markup is compiled at build time.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

namespace RalriVio.Pages.Shared {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class OrgNameViewCell : Label {
		public OrgNameViewCell () {
			// Applies the markup-defined properties to this label.
			InitializeComponent ();
		}
	}
}
