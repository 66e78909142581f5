/*
 * Page code-behind whose constructor builds its XAML layout and logs any failure instead of
 * throwing.
 */
namespace RalriVio.Pages.Parent;

public partial class GameDetailPage : Microsoft.Maui.Controls.ContentPage
{
	public GameDetailPage()
	{
		try
		{
			InitializeComponent();
		}
		catch (Exception ex)
		{
			// The exception is not rethrown, so construction still finishes even when the layout
			// failed to load.
			App.GlobalLog(ex, Helpers.NewRelicConstant.GAME_DETAIL_PAGE + Helpers.NewRelicConstant.DOT + Helpers.NewRelicConstant.GAME_DETAIL_PAGE_CONSTRUCTOR);
		}
	}
}
