/*
 * Chooses a row template per list item: OrgNameCell items get OrgNameViewCell, all others
 * RecipientViewCell, from two templates built once in the constructor.
 */
using RalriVio.Models;

namespace RalriVio.Pages.Shared
{
    public class SelectRecipientTemplateSelector : DataTemplateSelector
    {
        DataTemplate _orgNameDataTemplate;
		DataTemplate _recipientDataTemplate;

		public SelectRecipientTemplateSelector()
		{
			_orgNameDataTemplate = new DataTemplate(typeof(OrgNameViewCell));
			_recipientDataTemplate = new DataTemplate(typeof(RecipientViewCell));
		}

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Null or any item that is not an OrgNameCell falls to the recipient template.
            if (item is OrgNameCell)
            {
                return _orgNameDataTemplate;
            }
			else
				return _recipientDataTemplate;
		}
    }
}
