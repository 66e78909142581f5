/*
 * Lets the user pick how a public treatment is identified and then opens the detail page. The SID,
 * NameAndDoB and Continue commands each return early when offline, otherwise store the chosen mode
 * in the shared static App.SelectedPublicTreatmentMode and only then create a new detail page
 * model and page, hide its navigation bar and push it. The Exit command pops this page after the
 * same connectivity check.
 */
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Pages.Coach;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach;

public class PublicTreatmentModePageModel : BasePageModel
{
    /// <summary>
    /// Each command is built on first access and cached here, so every later read returns the same
    /// instance.
    /// </summary>
    Command _SIDCommand;
	Command _NameAndDoBCommand;
	Command _ExitCommand;
    Command _ContinueCommand;

    public PublicTreatmentModePageModel() : base(true)
    {
        IsNotRootPage = false;
        PageTitle = AppResources.PublicTreatment;
        ShowLogo = false;
        ShowTitle = true;
        Spot4Img = "medical_icon_blue.png";
    }

    public Command SIDCommand => _SIDCommand ?? (_SIDCommand = new Command(async () => 
    {
	    // When offline, the command ends here: the mode stays unchanged and no page is pushed.
	    if (!await IsInternetAvailableAsync())
		    return;
        App.SelectedPublicTreatmentMode = PublicTreatmentMode.SID;
        var publicTreatmentModeDetailPageModel = new PublicTreatmentModeDetailPageModel();
        var publicTreatmentModeDetailPage = new PublicTreatmentModeDetailPage();
        publicTreatmentModeDetailPage.BindingContext = publicTreatmentModeDetailPageModel;
        NavigationPage.SetHasNavigationBar(publicTreatmentModeDetailPage, false);
        Push(publicTreatmentModeDetailPage);
    }));

	public Command NameAndDoBCommand => _NameAndDoBCommand ?? (_NameAndDoBCommand = new Command(async () => 
	{
		if (!await IsInternetAvailableAsync())
			return;
		App.SelectedPublicTreatmentMode = PublicTreatmentMode.NameAndDoB;
		var publicTreatmentModeDetailPageModel = new PublicTreatmentModeDetailPageModel();
		var publicTreatmentModeDetailPage = new PublicTreatmentModeDetailPage();
		publicTreatmentModeDetailPage.BindingContext = publicTreatmentModeDetailPageModel;
		NavigationPage.SetHasNavigationBar(publicTreatmentModeDetailPage, false);
        Push(publicTreatmentModeDetailPage);
    }));

    public Command ExitCommand => _ExitCommand ?? (_ExitCommand = new Command(async () =>
    {
	    if (!await IsInternetAvailableAsync())
		    return;
        // Exit is also gated on connectivity, so while offline the user stays on this page.
        Navigation.PopAsync();
    }));

    public Command ContinueCommand => _ContinueCommand ?? (_ContinueCommand = new Command(async (s) => 
    {
	    if (!await IsInternetAvailableAsync())
		    return;
        // Only a parameter that compares equal to "UseSID" selects SID. Any other value falls back
        // to NameAndDoB, so a parameter of "UseName" gives NameAndDoB.
        App.SelectedPublicTreatmentMode = CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(s), "UseSID") ? PublicTreatmentMode.SID : PublicTreatmentMode.NameAndDoB;
        var publicTreatmentModeDetailPageModel = new PublicTreatmentModeDetailPageModel();
        var publicTreatmentModeDetailPage = new PublicTreatmentModeDetailPage();
        publicTreatmentModeDetailPage.BindingContext = publicTreatmentModeDetailPageModel;
        NavigationPage.SetHasNavigationBar(publicTreatmentModeDetailPage, false);
        Push(publicTreatmentModeDetailPage);
    }));
}
