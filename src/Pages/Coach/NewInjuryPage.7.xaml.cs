namespace RalriVio.Pages.Coach;

public partial class NewInjuryPage : ContentPage
{
	/// <summary>
	/// Sealed with no fields, so every instance carries no state.
	/// </summary>
	private sealed class rs
	{
		public rs()
		{
		}
	}
}
