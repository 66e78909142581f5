using Acr.UserDialogs;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using RalriVio.LanguageResource;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// Shows how to add a searched schedule's feed to a calendar app. The feed's address is the one
    /// the schedule search results put in App.Android_iCalURL before opening the page.
    /// </summary>
    public class SyncCalendarInstructionPageModel : BasePageModel
    {
        public SyncCalendarInstructionPageModel() : base(true)
        {
            IsNotRootPage = true;
            PageTitle = AppResources.Instruction;
            iCalURL = App.Android_iCalURL;
        }

        public string iCalURL { get; set; }

        private Command _copyToClipboardCmd;
        public Command CopyToClipboardCmd
        {
            get =>
            _copyToClipboardCmd ??= new Command(async () =>
            {
                await Clipboard.SetTextAsync(iCalURL);
                UserDialogs.Instance.Toast(new ToastConfig(AppResources.UrlHasBeenCopiedToClipboard));
            });
        }
    }
}
