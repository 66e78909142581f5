/*
 * Handles the taps on the confirmation screen a coach sees after sending a message. One handler
 * replaces the app's main page with a new navigation root for the coach messenger. Another removes
 * three earlier pages from the stack and then pops this one. A third shows a localized coming-soon
 * alert.
 */
namespace RalriVio.Pages.Coach
{
	public partial class SentMessageSuccessfullyPage : ContentPage
	{
        /// <summary>
        /// Casts BindingContext on every read, so it throws if another type is bound.
        /// </summary>
        protected RalriVio.PageModels.Coach.SentMessageSuccessfullyPageModel ViewModel => (RalriVio.PageModels.Coach.SentMessageSuccessfullyPageModel)BindingContext;

		public SentMessageSuccessfullyPage()
		{
			InitializeComponent();
        }

        void ReturnToMessage_Tapped(System.Object sender, System.EventArgs e)
        {
            Page PageToOpen = App.ViewFactory.CreatePageWithGrid(
            RalriVio.Enums.AppMode.Coach,
            ".Coach.MessengerViewModel",
            ".Coach.MessengerPage",
            true,
            null, null, null,
            true, true);

            // Setting MainPage to a new NavigationPage discards the whole existing stack instead
            // of popping back through it.
            var Page = new NavigationPage(PageToOpen);

            Application.Current.MainPage = Page;
        }

        async void NewMessage_Tapped(System.Object sender, System.EventArgs e)
        {
            // Each removal shifts the stack, so Count - 2 always names the page just beneath this
            // one. With a stack of [Home, Form, Conversation, Message, this], the three removals
            // leave [Home, this], and PopAsync returns to Home. At least four pages must sit below
            // this one.
            Page MessagePage = this.Navigation.NavigationStack[this.Navigation.NavigationStack.Count - 2];

            this.Navigation.RemovePage(MessagePage);

            Page ConversationPage = this.Navigation.NavigationStack[this.Navigation.NavigationStack.Count - 2];

            this.Navigation.RemovePage(ConversationPage);

            Page ChatFormPage = this.Navigation.NavigationStack[this.Navigation.NavigationStack.Count - 2];

            this.Navigation.RemovePage(ChatFormPage);

            await this.Navigation.PopAsync();
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            Application.Current.MainPage.DisplayAlert(
                LanguageResource.AppResources.ComingSoon,
                LanguageResource.AppResources.ComingSoonMessage,
                LanguageResource.AppResources.Ok);
        }
    }
}
