/*
 * Splash page that runs App's token check and navigation after five seconds.
 */
namespace RalriVio.Pages.Shared;

public partial class SplashScreen : ContentPage
{

    public SplashScreen()
    {
        InitializeComponent();

		Device.StartTimer(TimeSpan.FromSeconds(5), () =>
		{
			App.CheckAccessTokenAndNavigate();
			// Returning false stops the timer after one run.
			return false;
		});

	}
}
