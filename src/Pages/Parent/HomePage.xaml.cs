/*
 * Prepares the parent home page each time it appears. It subscribes to the view model's height
 * event and loads the status flag and latest app version, then runs a version check. It fetches
 * the messenger version once while the app flag is set, checks storage permission, and only then
 * shows the main grid and hides loading.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Plugin.MauiMTAdmob.Extra;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Parent;
using RalriVio.PageModels.Shared;
namespace RalriVio.Pages.Parent;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class HomePage : ContentPage
{
    /// <summary>
    /// Casts BindingContext, so any other context type throws on access.
    /// </summary>
    protected HomePageModel ViewModel { get => (HomePageModel)BindingContext; }
    public HomePage()
    {
        InitializeComponent();     
        SetBanderID();
    }

    void SetBanderID()
    {
    }

    private void failedToLoad(object sender, MTEventArgs e)
    {
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            ViewModel.AddOrRemoveHeight += Vm_AddOrRemoveHeight;
            var version = VersionTracking.CurrentVersion;
            await ViewModel.GetNewRelicStatus();
            ViewModel.LatestAppVersion = await ViewModel.GetAppVersion();
            ViewModel.IsAddVisible = App.showAds;
            var check = new VersionCheck();

            // A non-BasePageModel context returns here, leaving the grid hidden and loading shown.
            if (BindingContext is not BasePageModel viewModel)
                return;
            check.checkVersion(ViewModel.LatestAppVersion, viewModel);
            // Clearing the flag makes later appearances skip this fetch.
            if(App.isPageAppeared)
            {
                await ViewModel.GetMessengerVersion();
                App.isPageAppeared = false;
            }

            ViewModel.storagePermissionCheck();
            MainGrid.IsVisible = true;
            App.HideLoading();
        }
        catch(Exception ex)
        {
            // Any failure skips revealing the grid and hiding loading.
            App.GlobalLog(ex, NewRelicConstant.HOME_PAGE + NewRelicConstant.DOT + NewRelicConstant.ON_APPEARING);
        }
    }

    /// <summary>
    /// Both views end with FillAndExpand vertical options.
    /// </summary>
    private void Vm_AddOrRemoveHeight()
    {
        MainView.VerticalOptions = LayoutOptions.Fill;
        MainView.VerticalOptions = LayoutOptions.FillAndExpand;
        MainGrid.VerticalOptions = LayoutOptions.Fill;
        MainGrid.VerticalOptions = LayoutOptions.FillAndExpand;

    }

    private sealed partial class PageState
    {
        public PageState()
        {
        }
    }
}
