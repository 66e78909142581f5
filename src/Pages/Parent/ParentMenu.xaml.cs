namespace RalriVio.Pages.Parent;

public partial class ParentMenu : ContentView
{
    #region "Constructor"

    /// <summary>
    /// The parent's side menu, FanMenu's twin with the parent's pages; it has no bindings itself:
    /// the page's BindingContext gives MenuOptionClicked.
    /// </summary>
    public ParentMenu()
    {
        InitializeComponent();
    }
    #endregion
}
