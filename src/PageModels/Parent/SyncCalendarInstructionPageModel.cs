/*
 * Holds the calendar feed link shown on the instruction page and lets the user copy it. The
 * constructor stores the link in iCalURL. CopyToClipboardCmd is created on first access; it checks
 * for a connection, puts iCalURL on the clipboard and then shows a confirmation toast.
 */
using System;
using Microsoft.Maui.Controls;
using RalriVio.PageModels.Shared;
using System.Diagnostics.Metrics;
using RalriVio.Helpers;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Acr.UserDialogs;
using RalriVio.LanguageResource;

namespace RalriVio.PageModels.Parent
{
    public class SyncCalendarInstructionPageModel : BasePageModel
    {
        public SyncCalendarInstructionPageModel(string link) : base(true)
        {
            IsNotRootPage = true;
            PageTitle = AppResources.Instruction;
            iCalURL = link;
        }

        public string iCalURL { get; set; }

        private Command _copyToClipboardCmd;
        public Command CopyToClipboardCmd
        {
            get =>
            _copyToClipboardCmd ??= new Command(async () =>
            {
                // Without a connection the copy is skipped and no toast appears.
                if(!await IsInternetAvailableAsync())
                {
                    return;
                }
                await Clipboard.SetTextAsync(iCalURL);
                Acr.UserDialogs.UserDialogs.Instance.Toast(new ToastConfig(AppResources.UrlHasBeenCopiedToClipboard));
                return;
            });
        }
    }
}
