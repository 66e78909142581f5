/*
 * Sets a transparent, light-content status bar on each appearance, and turns a back press during
 * the parent view into a return to the welcome view.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Platform;
using RalriVio.PageModels.Shared;

namespace RalriVio.Pages.Shared
{
    public partial class EntryPage : ContentPage
    {
        public EntryPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reapplied on every appearance, not once in the constructor.
            StatusBar.SetColor(Colors.Transparent);
            StatusBar.SetStyle(StatusBarStyle.LightContent);
        }

        protected override bool OnBackButtonPressed()
        {
            if (BindingContext is EntryPageModel viewModel)
            {
                // Returning true consumes the back press so the page stays, after swapping the
                // view flags and background back to the welcome state.
                if (viewModel.ShowParentView)
                {
                    viewModel.ShowWelcomeView = true;
                    viewModel.ShowParentView = false;
                    viewModel.BGImage = viewModel.entryTopWhite;
                    OnPropertyChanged("viewModel");
                    return true;
                }
                else
                {
                    // False hands the press to the platform's default back handling, as does a
                    // binding context that is not an EntryPageModel.
                    return false;
                }
                
            }
            else
            {
                return false;
            }
        }
    }
}
