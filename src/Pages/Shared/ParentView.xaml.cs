/*
 * Intercepts the back button: while the bound page model shows the parent view, it restores the
 * welcome view and its background and consumes the press; otherwise the default back handling
 * runs.
 */
using RalriVio.PageModels.Shared;

namespace RalriVio.Pages.Shared;

public partial class ParentView : ContentPage

{
    public ParentView()

    {
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        if (BindingContext != null)
        {
            var vm = (EntryPageModel)BindingContext;
            if (vm != null && vm.ShowParentView == true)
            {
                vm.ShowWelcomeView = true;
                vm.ShowParentView = false;

                vm.BGImage = vm.entryTopWhite;
                OnPropertyChanged("viewModel");
                // True swallows the press so the page stays open.
                return true;
            }
            else
            {
                // False lets the platform's normal back navigation proceed.
                return false;
            }
        }
        else

        {

            return false;

        }

    }
}
