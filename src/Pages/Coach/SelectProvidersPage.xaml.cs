namespace RalriVio.Pages.Coach;

[Microsoft.Maui.Controls.Xaml.XamlFilePath("Pages/Coach/SelectProvidersPage.xaml")]
public partial class SelectProvidersPage : ContentPage
{
	public SelectProvidersPage()
	{
		InitializeComponent();
	}

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Subscribes only when the binding context is SelectProvidersPageModel; each appearance
        // adds another handler.
        if (BindingContext is PageModels.Coach.SelectProvidersPageModel viewModel)
        {
            viewModel.AddOrRemoveHeight += ViewModel_AddOrRemoveHeight;
        }
    }

    void ViewModel_AddOrRemoveHeight()
    {
        // Setting Fill first, then FillAndExpand, changes the property twice so the layout is
        // invalidated even when it already held FillAndExpand.
        MainLayout.VerticalOptions = LayoutOptions.Fill;
        MainLayout.VerticalOptions = LayoutOptions.FillAndExpand;
    }

}
