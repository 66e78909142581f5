namespace RalriVio.Pages.Parent;

using RalriVio.Models;

public partial class MessageDetailsAndReplyPage : ContentPage
{
	/// <summary>
	/// Builds each attachment row: name fills the first column, remove button takes the fixed
	/// 25-unit second column.
	/// </summary>
	private DataTemplate CreateAttachmentTemplate()
	{
		return new DataTemplate(() =>
		{
			Grid grid = new Grid
			{
				HeightRequest = 20.0,
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Star },
					new ColumnDefinition { Width = new GridLength(25.0) }
				}
			};

			Label label = new Label
			{
				TextColor = Colors.White
			};
			label.SetBinding(Label.TextProperty, nameof(ChatAttachment.originalFileName));
			grid.Children.Add(label);

			ImageButton imageButton = new ImageButton
			{
				Source = ImageSource.FromFile("cross"),
				BackgroundColor = Colors.Transparent
			};
			Grid.SetColumn(imageButton, 1);
			// The command is taken from the page's BindingContext, not the row's, so every row
			// calls the page's remove command; the page is looked up once when the template's
			// factory runs.
			imageButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.RemoveAttachmentCommand", source: FindByName("MessageAndReplyPage")));
			// The parameter is the row's own ChatAttachment, telling the command which one to
			// remove.
			imageButton.SetBinding(ImageButton.CommandParameterProperty, ".");
			grid.Children.Add(imageButton);

			return grid;
		});
	}
}
