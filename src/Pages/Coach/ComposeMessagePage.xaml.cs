using RalriVio.PageModels.Coach;

namespace RalriVio.Pages.Coach;

public partial class ComposeMessagePage : ContentPage
{
    public ComposeMessagePage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The page model raises AddOrRemoveHeight without a null check when a section opens or the
    /// tab changes, so the page subscribes as soon as it gets its page model; the page then lays
    /// itself out again for the new height.
    /// </summary>
    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        if (BindingContext is ComposeMessagePageModel viewModel)
        {
            viewModel.AddOrRemoveHeight -= ViewModel_AddOrRemoveHeight;
            viewModel.AddOrRemoveHeight += ViewModel_AddOrRemoveHeight;
        }
    }

    private void ViewModel_AddOrRemoveHeight(bool addHeight)
    {
        InvalidateMeasure();
    }
}
