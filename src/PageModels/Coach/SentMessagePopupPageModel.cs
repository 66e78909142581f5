/*
 * Backs the popup that shows one sent message and its first attachment. SentMessagePageModel sets
 * SelectedMessage and AttachmentMobile before it binds this model. Both getters create an empty
 * model when unset, so bindings never receive null. Opening the attachment passes its path and
 * name to Constants.OpenFile.
 */
using System.Windows.Input;
using CommunityToolkit.Maui.Views;
using MvvmHelpers;
using Microsoft.Maui.ApplicationModel;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach
{
    public class SentMessagePopupPageModel : BasePageModel
    {
        NotificationSmallMobile _selectedMessage;
        NotificationAttachmentMobile _attachmentMobile;

        #region Attch method
        public SentMessagePopupPageModel() : base(false)
        {

        }
        /// <summary>
        /// Checks StorageRead and asks for it only when it is not granted. It returns a message
        /// string if the request is refused, and null when access is granted or when an exception
        /// was logged.
        /// </summary>
        public async Task<String> storagePermissionCheck()
        {
            try
            {
                var status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                if (PermissionStatus.Granted != status)
                {
                    if (await Permissions.RequestAsync<Permissions.StorageRead>() != PermissionStatus.Granted)
                        return "Storage permission is required for taking photo";
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.SENT_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.STORAGE_PERMISSION_CHECK);
            }
            return null;
        }
        #endregion


        public bool ShowAdditionalInfo
        {
            get => true;
        }

        public NotificationSmallMobile SelectedMessage
        {
            get => _selectedMessage ?? (_selectedMessage = new NotificationSmallMobile());
            set
            {
                _selectedMessage = value;
                onPropChange(nameof(SelectedMessage));
            }
        }

        public NotificationAttachmentMobile AttachmentMobile
        {
            get => _attachmentMobile ?? (_attachmentMobile = new NotificationAttachmentMobile());
            set
            {
                _attachmentMobile = value;
                onPropChange(nameof(AttachmentMobile));
            }
        }

        ICommand _closePopupCommand;
        public ICommand ClosePopupCommand => _closePopupCommand ?? (_closePopupCommand = new Microsoft.Maui.Controls.Command(ExecuteClosePopupCommand));
        /// <summary>
        /// Has no body here.
        /// </summary>
        private void ExecuteClosePopupCommand()
        {
        }

        ICommand _openAttachmentsCommand;
        public ICommand OpenAttachmentsCommand => _openAttachmentsCommand ?? (_openAttachmentsCommand = new MvvmHelpers.Commands.AsyncCommand(ExecuteOpenAttachmentsCommand));
        /// <summary>
        /// Uses the empty fallback attachment when none was set. Any exception from opening the
        /// file is logged and not shown to the user.
        /// </summary>
        private async Task ExecuteOpenAttachmentsCommand()
        {
            try
            {
                Constants.OpenFile(this.AttachmentMobile.FilePath, this.AttachmentMobile.FileName);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.SENT_MESSAGE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.OPEN_ATTACHMENT);
            }
        }
    }
}
