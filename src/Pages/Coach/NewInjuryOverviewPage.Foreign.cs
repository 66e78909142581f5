// Kept out of the build: a piece of NewInjuryOverviewPage that belongs to another program (an
// employee's injury summary taking a list of `Injury` with DateOnly dates, sorenessCompare,
// injuryFreedom and longestInjury labels, UserGlobal and NewInjuryBar), none of which exist in this
// project. The page's own code-behind is NewInjuryOverviewPage.xaml.cs.
// from NewInjuryOverviewPage.3.xaml.cs
namespace RalriVio.Pages.Coach
{
public partial class NewInjuryOverviewPage : ContentView
{
	public NewInjuryOverviewPage(List<Injury> injuries, decimal? averageSoreness)
	{
		InitializeComponent();
		AverageSorenessGot = averageSoreness;

		// A null score makes "< 3" false, so null reaches the next branch. Scores below 3 are
		// green, 3 to 6 orange, above 6 red.
		if (averageSoreness < 3)
		{
			sorenessCompare.TextColor = Colors.Green;
		}
		else if (averageSoreness == null)
		{
			sorenessCompare.TextColor = Colors.Black;
		}
		else
		{
			if (averageSoreness  > 6)
			{
				sorenessCompare.TextColor = Colors.Red;
			}
			else
			{
				sorenessCompare.TextColor = Colors.Orange;
			}
		}

		if (injuries.Where(_ => _.EndDate != null).Any())
		{
			// An injury ending today or later counts as ongoing. Only an end date before today
			// gives a day count.
			if (injuries.Where(_ => _.EndDate != null).MaxBy(_ => _.EndDate).EndDate < DateOnly.FromDateTime(DateTime.Now.Date))
			{
				// The end date is taken at 10 PM, so the count is one less than the calendar gap.
				// An injury that ended two days ago shows 1, and one that ended yesterday shows 0.
				injuryFreedom.Text = "Days since last reported Injury: " + (DateTime.Now.Date - injuries.Where(_ => _.EndDate != null).MaxBy(_ => _.EndDate).EndDate.ToDateTime(TimeOnly.Parse("10:00 PM"))).Days;
			}
			else
			{
				injuryFreedom.Text = "This employee is current with an injury.";
			}
		}
		else
		{
			injuryFreedom.Text = "This employee has not reported any injuries.";
		}

		if (injuries.Where(_ => _.EndDate != null).Any())
		{
			longestInjury.Text = "Their longest injury was " + injuries.Where(_ => _.EndDate != null).MaxBy(_ => (_.EndDate.ToDateTime(TimeOnly.MinValue) - _.StartDate.ToDateTime(TimeOnly.MinValue))).Description + " and it lasted for " + injuries.Where(_ => _.EndDate != null).Max(_ => (_.EndDate.ToDateTime(TimeOnly.MinValue) - _.StartDate.ToDateTime(TimeOnly.MinValue)).Days) + " days";
		}
		else
		{
			longestInjury.Text = "This employee has not reported any injuries";
		}

		BindingContext = this;
	}

	public decimal? AverageSorenessGot { get; set; }

	private async void PopupBaseView_BackgroundClicked(object sender, EventArgs e)
	{
		// The fade is not awaited, so the modal pops while this view is still fading.
		AnimationExtensions.FadeTo(this, immediateAnimation: false, 0, 75);
		NavigationPage ownerNavigationPage = UserGlobal.CurrentUser.NavigationPage;
		if (ownerNavigationPage != null)
		{
			// Only a NewInjuryBar on top of the modal stack is closed.
			if (ownerNavigationPage.Navigation.ModalStack.LastOrDefault() is NewInjuryBar bar)
			{
				AnimationExtensions.FadeTo(bar, immediateAnimation: false, 0, 100);
				await ownerNavigationPage.Navigation.PopModalAsync();
			}
		}
	}
}
}
