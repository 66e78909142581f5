/*
 * Code-behind for a schedule detail page: its first appearance with a ScheduleDetailPageModel as
 * binding context starts that model's API calls, and a tapped label's text is passed to
 * Constants.OPEN_MAP_FROM_ADDRESS, with any exception logged.
 */
using Microsoft.Maui.Controls;
using System;
using RalriVio.Helpers;

namespace RalriVio.Pages.Coach;

public partial class ScheduleDetailPage : ContentPage
{
	public ScheduleDetailPage()
	{
		InitializeComponent();
	}

	bool loaded;

	/// <summary>
	/// The model loads the game (or a new one) when the page first appears.
	/// </summary>
	protected override async void OnAppearing()
	{
		base.OnAppearing();
		if (loaded || BindingContext is not RalriVio.PageModels.Coach.ScheduleDetailPageModel model) return;
		// Set before awaiting, so a later OnAppearing, even one while the load is still running,
		// returns early instead of calling the APIs again.
		loaded = true;
		await model.CallPageApis();
	}

	private async void OnTapGestureRecognizerTappedAsync(object sender, TappedEventArgs e)
	{
		try
		{
			if (sender is Label label)
			{
				Constants.OPEN_MAP_FROM_ADDRESS(label.Text);
			}
		}
		catch (Exception ex)
		{
			App.GlobalLog(ex, NewRelicConstant.SCHEDULE_DETAIL_PAGE + NewRelicConstant.DOT + NewRelicConstant.ADDRESS_HYPER_LINK_TAPPED);
		}
		return;
	}
}
