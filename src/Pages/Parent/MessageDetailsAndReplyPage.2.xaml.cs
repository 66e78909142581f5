#nullable disable
#pragma warning disable
namespace RalriVio.Pages.Parent
{
	public partial class MessageDetailsAndReplyPage : global::Microsoft.Maui.Controls.ContentPage
	{
		/// <summary>
		/// Builds the page in code. The send bar and the no-reply note both start hidden, so other
		/// code must make one of them visible. The attach button gets the message editor as its
		/// command parameter.
		/// </summary>
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("MessageAndReplyPage")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("MainPage")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("MainGridSection")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("backButton")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("TitleIcon")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("MoreOptionButton")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("MessageDeatilList")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("EditorViewSection")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("SendMessageControl")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("messageContent")]
		[global::System.Diagnostics.CodeAnalysis.MemberNotNullAttribute("NotReplyLabel")]
		private void InitializeComponent()
		{
			MessageAndReplyPage = this;
			if (this.StyleId == null)	this.StyleId = "MessageAndReplyPage";
			MainPage = new global::RalriVio.Controls.FixedScrollView() { StyleId = "MainPage" };
			MainGridSection = new global::Microsoft.Maui.Controls.Grid() { StyleId = "MainGridSection" };
			var headerGrid = new global::Microsoft.Maui.Controls.Grid();
			backButton = new global::Microsoft.Maui.Controls.ImageButton() { StyleId = "backButton" };
			var titleGrid = new global::Microsoft.Maui.Controls.Grid();
			TitleIcon = new global::Microsoft.Maui.Controls.Image() { StyleId = "TitleIcon" };
			var titleLabel = new global::Microsoft.Maui.Controls.Label();
			MoreOptionButton = new global::Microsoft.Maui.Controls.ImageButton() { StyleId = "MoreOptionButton" };
			MessageDeatilList = new global::Microsoft.Maui.Controls.CollectionView() { StyleId = "MessageDeatilList" };
			EditorViewSection = new global::Microsoft.Maui.Controls.Grid() { StyleId = "EditorViewSection" };
			SendMessageControl = new global::Microsoft.Maui.Controls.Grid() { StyleId = "SendMessageControl" };
			var attachmentsScroll = new global::Microsoft.Maui.Controls.ScrollView();
			var attachmentsStack = new global::Microsoft.Maui.Controls.StackLayout();
			var attachmentButton = new global::Microsoft.Maui.Controls.ImageButton();
			var messageFrame = new global::Microsoft.Maui.Controls.Frame();
			var messageGrid = new global::Microsoft.Maui.Controls.Grid();
			messageContent = new global::Microsoft.Maui.Controls.Editor() { StyleId = "messageContent" };
			var sendImage = new global::Microsoft.Maui.Controls.Image();
			var sendTapGesture = new global::Microsoft.Maui.Controls.TapGestureRecognizer();
			NotReplyLabel = new global::Microsoft.Maui.Controls.Label() { StyleId = "NotReplyLabel" };
			this.SetValue(global::Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
			this.SetValue(global::Microsoft.Maui.Controls.NavigationPage.HasNavigationBarProperty, false);
			this.SetValue (global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, FindStaticResource("WhiteColor"));
			MainPage.SetValue (global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
			MainPage.SetValue (global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
			MainGridSection.SetValue (global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, global::Microsoft.Maui.Graphics.Colors.Transparent);
			MainGridSection.SetValue (global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty, new global::Microsoft.Maui.Controls.RowDefinitionCollection
			{
				new global::Microsoft.Maui.Controls.RowDefinition{ Height = new global::Microsoft.Maui.GridLength(60d, global::Microsoft.Maui.GridUnitType.Absolute)},
				new global::Microsoft.Maui.Controls.RowDefinition{ Height = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Star)},
				new global::Microsoft.Maui.Controls.RowDefinition{ Height = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Auto)}
			});
			MainGridSection.SetValue (global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
			MainGridSection.SetValue (global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
			headerGrid.SetValue (global::Microsoft.Maui.Controls.Grid.RowProperty, 0);
			headerGrid.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty, new global::Microsoft.Maui.Controls.ColumnDefinitionCollection
			{
				new global::Microsoft.Maui.Controls.ColumnDefinition{ Width = new global::Microsoft.Maui.GridLength(30d, global::Microsoft.Maui.GridUnitType.Absolute)},
				new global::Microsoft.Maui.Controls.ColumnDefinition{ Width = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Star)},
				new global::Microsoft.Maui.Controls.ColumnDefinition{ Width = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Auto)}
			});
			headerGrid.SetValue (global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.FillAndExpand);
			headerGrid.SetValue (global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, FindStaticResource("PrimaryBlueColor"));
			headerGrid.SetValue (global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 60d);
			backButton.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
			backButton.SetValue (global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 26d);
			backButton.SetValue (global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 26d);
			backButton.SetValue (global::Microsoft.Maui.Controls.ImageButton.SourceProperty, 
	global::Microsoft.Maui.Controls.ImageSource.FromFile("ios_back.png")
			);
			backButton.SetValue (global::Microsoft.Maui.Controls.ImageButton.PaddingProperty, new global::Microsoft.Maui.Thickness(5d, 0d));
			backButton.SetValue (global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, global::Microsoft.Maui.Graphics.Colors.Transparent);
			backButton.SetValue (global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.EndAndExpand);
			backButton.Clicked += new global::System.EventHandler(this.backButton_Clicked);
			headerGrid.Children.Add (backButton);
			titleGrid.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
			titleGrid.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty, new global::Microsoft.Maui.Controls.ColumnDefinitionCollection
			{
				new global::Microsoft.Maui.Controls.ColumnDefinition{ Width = new global::Microsoft.Maui.GridLength(25d, global::Microsoft.Maui.GridUnitType.Absolute)},
				new global::Microsoft.Maui.Controls.ColumnDefinition{ Width = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Star)}
			});
			titleGrid.SetValue (global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(10d, 0d, 0d, 0d));
			TitleIcon.SetValue (global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 25d);
			TitleIcon.SetValue (global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 25d);
			TitleIcon.SetValue (global::Microsoft.Maui.Controls.Image.AspectProperty, global::Microsoft.Maui.Aspect.AspectFit);
			TitleIcon.SetValue (global::Microsoft.Maui.Controls.Image.SourceProperty, 
	global::Microsoft.Maui.Controls.ImageSource.FromFile("multi_users_white")
			);
			titleGrid.Children.Add (TitleIcon);
			titleLabel.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
			titleLabel.SetValue (global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(5d, 0d));
			titleLabel.SetValue (global::Microsoft.Maui.Controls.Label.FontSizeProperty, 16d);
			titleLabel.SetValue (global::Microsoft.Maui.Controls.Label.TextColorProperty, global::Microsoft.Maui.Graphics.Colors.White);
			titleLabel.SetValue (global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.CenterAndExpand);
			titleLabel.SetBinding (global::Microsoft.Maui.Controls.Label.TextProperty, new global::Microsoft.Maui.Controls.Binding("SelectedMessage.Subject"));
			titleLabel.SetValue (global::Microsoft.Maui.Controls.Label.MaxLinesProperty, 1);
			titleLabel.SetValue (global::Microsoft.Maui.Controls.Label.LineBreakModeProperty, global::Microsoft.Maui.LineBreakMode.TailTruncation);
			titleGrid.Children.Add (titleLabel);
			headerGrid.Children.Add (titleGrid);
			MoreOptionButton.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnProperty, 2);
			MoreOptionButton.SetValue (global::Microsoft.Maui.Controls.ImageButton.SourceProperty, 
	global::Microsoft.Maui.Controls.ImageSource.FromFile("veclipse")
			);
			MoreOptionButton.SetValue (global::Microsoft.Maui.Controls.VisualElement.WidthRequestProperty, 15d);
			MoreOptionButton.SetValue (global::Microsoft.Maui.Controls.VisualElement.HeightRequestProperty, 19d);
			MoreOptionButton.SetValue (global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0d, 0d, 15d, 0d));
			MoreOptionButton.Clicked += new global::System.EventHandler(this.MoreOptionButton_Clicked);
			headerGrid.Children.Add (MoreOptionButton);
			MainGridSection.Children.Add (headerGrid);
			MessageDeatilList.SetValue (global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
			MessageDeatilList.SetValue (global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.StartAndExpand);
			MessageDeatilList.SetValue (global::Microsoft.Maui.Controls.ItemsView.ItemsUpdatingScrollModeProperty, global::Microsoft.Maui.Controls.ItemsUpdatingScrollMode.KeepLastItemInView);
			MessageDeatilList.SetValue (global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(0d, 0d, 0d, 90d));
			MessageDeatilList.SetBinding (global::Microsoft.Maui.Controls.ItemsView.ItemsSourceProperty, new global::Microsoft.Maui.Controls.Binding("GroupMessagesList"));
			MessageDeatilList.SetValue (global::Microsoft.Maui.Controls.ItemsView.RemainingItemsThresholdProperty, 2);
			var messageItemTemplate = new global::Microsoft.Maui.Controls.DataTemplate();
			var messageItemLoader = new global::RalriVio.Pages.Parent.MessageDetailsAndReplyPage.ls ();
			messageItemLoader.parentValues = new object[] { messageItemTemplate, MessageDeatilList, MainGridSection, MainPage, this, };
			messageItemLoader.root = this;
			messageItemTemplate.LoadTemplate = new global::System.Func<object>(messageItemLoader.LoadDataTemplate);
			MessageDeatilList.SetValue (global::Microsoft.Maui.Controls.ItemsView.ItemTemplateProperty, messageItemTemplate);
			MainGridSection.Children.Add (MessageDeatilList);
			MainPage.Children.Add (MainGridSection);
			EditorViewSection.SetValue (global::Microsoft.Maui.Controls.Grid.RowProperty, 2);
			EditorViewSection.SetValue (global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.EndAndExpand);
			SendMessageControl.SetValue (global::Microsoft.Maui.Controls.Grid.RowDefinitionsProperty, new global::Microsoft.Maui.Controls.RowDefinitionCollection
			{
				new global::Microsoft.Maui.Controls.RowDefinition{ Height = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Auto)},
				new global::Microsoft.Maui.Controls.RowDefinition{ Height = new global::Microsoft.Maui.GridLength(50d, global::Microsoft.Maui.GridUnitType.Absolute)}
			});
			SendMessageControl.SetValue (global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, false);
			SendMessageControl.SetValue (global::Microsoft.Maui.Controls.Grid.RowSpacingProperty, 10d);
			SendMessageControl.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnDefinitionsProperty, new global::Microsoft.Maui.Controls.ColumnDefinitionCollection
			{
				new global::Microsoft.Maui.Controls.ColumnDefinition{ Width = new global::Microsoft.Maui.GridLength(20d, global::Microsoft.Maui.GridUnitType.Absolute)},
				new global::Microsoft.Maui.Controls.ColumnDefinition{ Width = new global::Microsoft.Maui.GridLength(1, global::Microsoft.Maui.GridUnitType.Star)},
				new global::Microsoft.Maui.Controls.ColumnDefinition{ Width = new global::Microsoft.Maui.GridLength(25d, global::Microsoft.Maui.GridUnitType.Absolute)}
			});
			SendMessageControl.SetValue (global::Microsoft.Maui.Controls.View.VerticalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.EndAndExpand);
			SendMessageControl.SetValue (global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, new global::Microsoft.Maui.Graphics.Color(0.16862746f, 0.16862746f, 0.16862746f, 1f));
			SendMessageControl.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnSpacingProperty, 15d);
			SendMessageControl.SetValue (global::Microsoft.Maui.Controls.Layout.PaddingProperty, new global::Microsoft.Maui.Thickness(15d));
			attachmentsScroll.SetValue (global::Microsoft.Maui.Controls.Grid.RowProperty, 0);
			attachmentsScroll.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
			attachmentsScroll.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnSpanProperty, 3);
			attachmentsStack.SetBinding (global::Microsoft.Maui.Controls.BindableLayout.ItemsSourceProperty, new global::Microsoft.Maui.Controls.Binding("Attachments"));
			var attachmentItemTemplate = new global::Microsoft.Maui.Controls.DataTemplate();
			var attachmentItemLoader = new global::RalriVio.Pages.Parent.MessageDetailsAndReplyPage.lu ();
			attachmentItemLoader.parentValues = new object[] { attachmentItemTemplate, attachmentsStack, attachmentsScroll, SendMessageControl, EditorViewSection, MainPage, this, };
			attachmentItemLoader.root = this;
			attachmentItemTemplate.LoadTemplate = new global::System.Func<object>(attachmentItemLoader.LoadDataTemplate);
			attachmentsStack.SetValue (global::Microsoft.Maui.Controls.BindableLayout.ItemTemplateProperty, attachmentItemTemplate);
			attachmentsScroll.Content = attachmentsStack;
			SendMessageControl.Children.Add (attachmentsScroll);
			attachmentButton.SetValue (global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
			attachmentButton.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnProperty, 0);
			attachmentButton.SetValue (global::Microsoft.Maui.Controls.ImageButton.SourceProperty, 
	global::Microsoft.Maui.Controls.ImageSource.FromFile("add_attachment_plus.png")
			);
			attachmentButton.SetValue (global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, global::Microsoft.Maui.Graphics.Colors.Transparent);
			attachmentButton.SetBinding (global::Microsoft.Maui.Controls.ImageButton.CommandProperty, new global::Microsoft.Maui.Controls.Binding("AttachmentCommand"));
			attachmentButton.SetValue (global::Microsoft.Maui.Controls.ImageButton.CommandParameterProperty, messageContent);
			SendMessageControl.Children.Add (attachmentButton);
			messageFrame.SetValue (global::Microsoft.Maui.Controls.Compatibility.Layout.PaddingProperty, new global::Microsoft.Maui.Thickness(0d));
			messageFrame.SetValue (global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
			messageFrame.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnProperty, 1);
			var placeholderText = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension)new global::RalriVio.LanguageResource.TranslateExtension() { Text = "SendAMessage" })
				.ProvideValue (CreateServiceProvider(messageContent, global::Microsoft.Maui.Controls.Editor.PlaceholderProperty));
			messageContent.SetValue (global::Microsoft.Maui.Controls.Editor.PlaceholderProperty, placeholderText);
			messageContent.SetBinding (global::Microsoft.Maui.Controls.Editor.TextProperty, new global::Microsoft.Maui.Controls.Binding("MessageText"));
			messageContent.SetValue (global::Microsoft.Maui.Controls.Editor.FontFamilyProperty, FindStaticResource("InterRegular"));
			messageContent.SetBinding (global::Microsoft.Maui.Controls.InputView.MaxLengthProperty, new global::Microsoft.Maui.Controls.Binding("MessageTextLength"));
			messageContent.SetValue (global::Microsoft.Maui.Controls.Editor.TextColorProperty, global::Microsoft.Maui.Graphics.Colors.Black);
			messageContent.SetValue (global::Microsoft.Maui.Controls.Editor.FontSizeProperty, 18d);
			messageContent.SetValue (global::Microsoft.Maui.Controls.VisualElement.BackgroundColorProperty, global::Microsoft.Maui.Graphics.Colors.White);
			messageContent.SetValue (global::Microsoft.Maui.Controls.Editor.PlaceholderColorProperty, global::Microsoft.Maui.Graphics.Colors.Gray);
			messageGrid.Children.Add (messageContent);
			messageFrame.Content = messageGrid;
			SendMessageControl.Children.Add (messageFrame);
			sendImage.SetValue (global::Microsoft.Maui.Controls.Grid.RowProperty, 1);
			sendImage.SetValue (global::Microsoft.Maui.Controls.Grid.ColumnProperty, 2);
			sendImage.SetValue (global::Microsoft.Maui.Controls.Image.SourceProperty, 
	global::Microsoft.Maui.Controls.ImageSource.FromFile("send_white.png")
			);
			sendTapGesture.Tapped += new global::System.EventHandler<global::Microsoft.Maui.Controls.TappedEventArgs>(this.TapGestureRecognizer_Tapped);
			sendImage.GestureRecognizers.Add(sendTapGesture);
			SendMessageControl.Children.Add (sendImage);
			EditorViewSection.Children.Add (SendMessageControl);
			var notReplyText = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension)new global::RalriVio.LanguageResource.TranslateExtension() { Text = "YouCantReplyToThisConversation" })
				.ProvideValue (CreateServiceProvider(NotReplyLabel, global::Microsoft.Maui.Controls.Label.TextProperty));
			NotReplyLabel.SetValue (global::Microsoft.Maui.Controls.Label.TextProperty, notReplyText);
			NotReplyLabel.SetValue (global::Microsoft.Maui.Controls.View.MarginProperty, new global::Microsoft.Maui.Thickness(20d));
			NotReplyLabel.SetValue (global::Microsoft.Maui.Controls.VisualElement.IsVisibleProperty, false);
			NotReplyLabel.SetValue (global::Microsoft.Maui.Controls.View.HorizontalOptionsProperty, global::Microsoft.Maui.Controls.LayoutOptions.CenterAndExpand);
			NotReplyLabel.SetValue (global::Microsoft.Maui.Controls.Label.HorizontalTextAlignmentProperty, global::Microsoft.Maui.TextAlignment.Center);
			EditorViewSection.Children.Add (NotReplyLabel);
			MainPage.Children.Add (EditorViewSection);
			this.SetValue (global::Microsoft.Maui.Controls.ContentPage.ContentProperty, MainPage);
		}

		private object FindStaticResource(string key)
		{
			// Page resources are checked before application resources, so a page key hides an app
			// key of the same name.
			if (this.Resources != null && this.Resources.TryGetValue(key, out var value))
				return value;
			var appResources = global::Microsoft.Maui.Controls.Application.Current?.Resources;
			if (appResources != null && appResources.TryGetValue(key, out value))
				return value;
			// A missing key throws here during page construction instead of leaving the property
			// unset.
			throw new global::System.Collections.Generic.KeyNotFoundException($"StaticResource not found for key {key}");
		}

		private global::System.IServiceProvider CreateServiceProvider(object target, global::Microsoft.Maui.Controls.BindableProperty property)
		{
			var provider = new global::Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider();
			// The target object comes first and this page second, so translation markup can reach
			// both.
			provider.Add (typeof(global::Microsoft.Maui.Controls.Xaml.IProvideValueTarget), new global::Microsoft.Maui.Controls.Xaml.Internals.SimpleValueTargetProvider (new object[] { target, this, }, property, new global::Microsoft.Maui.Controls.Internals.INameScope[0], false));
			return provider;
		}
	}
}
