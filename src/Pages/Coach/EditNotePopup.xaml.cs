namespace RalriVio.Pages.Coach;

using Microsoft.Maui.Controls;

/// <summary>
/// A content page that allows the user to edit a note, with options to save or go back.
/// </summary>
public partial class EditNotePopup : ContentPage
{
	/// <summary>
	/// Initializes a new instance of the <see cref="EditNotePopup"/> class.
	/// </summary>
	public EditNotePopup()
	{
		// Builds the controls declared in the XAML; until this runs the page shows nothing.
		this.InitializeComponent();
	}
}
