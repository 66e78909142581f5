using RalriVio.PageModels.Parent;

namespace RalriVio.Pages.Parent;

/// <summary>
/// Second step of the schedule search: a school of the chosen district (Schedule_SchoolSearchPageModel).
/// </summary>
public partial class Schedule_SchoolSearchPage : ContentPage
{
    public Schedule_SchoolSearchPage()
    {
        InitializeComponent();
    }

    // The page model filters its schools by the text typed, handed to it as plain text.
    private void SchoolSearchBar_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (BindingContext is Schedule_SchoolSearchPageModel model)
        {
            model.SearchBarTextChangedCommand.Execute(e.NewTextValue);
        }
    }
}
