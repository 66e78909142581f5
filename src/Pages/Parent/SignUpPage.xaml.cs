/*
 * A MAUI content page whose constructor builds its XAML-declared layout.
 */
using Microsoft.Maui.Controls;

namespace RalriVio.Pages.Parent {
	public partial class SignUpPage : ContentPage {
		public SignUpPage() {
			this.InitializeComponent();
		}
	}
}
