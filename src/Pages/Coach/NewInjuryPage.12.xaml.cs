namespace RalriVio.Pages.Coach;

public partial class NewInjuryPage : ContentPage
{
	/// <summary>
	/// Private and sealed, so only this page can create or extend it.
	/// </summary>
	private sealed class PageScope
	{
		public PageScope()
		{
		}
	}
}
