/*
 * A MAUI content page with no logic beyond its XAML layout.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using RalriVio.LanguageResource;

namespace RalriVio.PageModels.Emr.Injury;

public partial class EMRAddSpecialTestPage : ContentPage
{
	public EMRAddSpecialTestPage()
	{
		// Builds the controls declared in the paired XAML file.
		InitializeComponent();
	}
}
