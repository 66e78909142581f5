/*
 * Provides a content view whose constructor only builds its XAML-declared layout.
 */
using RalriVio.Controls;
using RalriVio.Effects;

namespace RalriVio.Pages.Coach;

public partial class StudentMessagesTabPage : ContentView
{
	public StudentMessagesTabPage()
	{
		InitializeComponent();
	}
}
