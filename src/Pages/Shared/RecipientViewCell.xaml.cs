/*
 * Grid-based cell whose content comes from its paired XAML markup.
 */
namespace RalriVio.Pages.Shared;

public partial class RecipientViewCell : Grid
{
public RecipientViewCell()
{
// Loads the XAML-declared child elements.
InitializeComponent();
    }
}
