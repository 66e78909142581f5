using Acr.UserDialogs;
using Microsoft.Maui.Controls;
using MvvmHelpers;
using RalriVio.Services;
using System.Net.Http;
using SkiaSharp;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Net.Http.Headers;
using CommunityToolkit.Maui.Views;

namespace RalriVio.Pages.Coach;

public partial class SearchStudentDetailPage : ContentPage
{
	/// <summary>
	/// Parameterless constructor, so the page can be created without any student data passed in.
	/// </summary>
	public SearchStudentDetailPage()
	{
		// Builds the controls declared in the paired XAML file; the page shows nothing until this
		// runs.
		InitializeComponent();
	}
}
