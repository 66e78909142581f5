/*
 * Loads the attachment list for the selected message and opens a tapped attachment, using the
 * coach notification API or the public messenger API depending on App.CurrentAppMode.
 * GetAttachmentList fetches the list for SelectedMessage, deserializes it into AttachmentList
 * items, replaces Attacthments and refreshes the count text. OpenAttachmentCommand hands a tapped
 * item to the matching open method, which downloads the file to a local path and then opens it.
 * Each path checks connectivity first and logs exceptions through App.GlobalLog instead of
 * rethrowing them.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Newtonsoft.Json;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;

namespace RalriVio.PageModels.Coach;
public class AttachmentPageModel : BasePageModel
{
    #region Declarations

    private string _attacthmentCount;
    private UserMessage _selectedMessage;
    private ObservableCollection<AttachmentList> _attacthments;

    #endregion

    #region Init
    public AttachmentPageModel() : base(true)
    {

    }
    #endregion
    #region Properties    

    public string AttacthmentCount
    {
        get { return _attacthmentCount; }
        set { _attacthmentCount = value; onPropChange(nameof(AttacthmentCount)); }
    }
    public UserMessage SelectedMessage
    {
        // Lazily creates an empty UserMessage so callers never read null; the setter raises no
        // change notification.
        get { return _selectedMessage ?? (_selectedMessage = new ()); }
        set { _selectedMessage = value; }
    }
    public ObservableCollection<AttachmentList> Attacthments
    {
        get => _attacthments;
        set { _attacthments = value; onPropChange(nameof(Attacthments)); }
    }
    #endregion

    #region Commands
    public ICommand OpenAttachmentCommand
    {
        get
        {
            // Each read of the property builds a new Command wrapping OpenAttachment.
            return new Command(OpenAttachment);
        }
    }
    #endregion

    #region Methods    
    /// <summary>
    /// The command handler is async void, so this catch is the last place its errors are handled.
    /// If the parameter is not an AttachmentList, nothing is opened and the loader is simply hidden
    /// again.
    /// </summary>
    private async void OpenAttachment(object obj)
    {
        try
        {
            ShowLoading();
            if (obj is AttachmentList attachment)
            {
                if (App.CurrentAppMode == AppMode.Coach)
                {
                    await OpenCoachAttachmentFile(attachment);
                }
                else
                {
                    await OpenParentAttachmentFile(attachment);
                }
            }
            HideLoading();
        }
        catch (Exception ex)
        {
            HideLoading();
            App.GlobalLog(ex, $"{NewRelicConstant.ATTACHMENT_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.OPEN_ATTACHMENT}");
        }
    }
    private async Task OpenCoachAttachmentFile(AttachmentList attachment)
    {
        try
        {
            if (!await IsInternetAvailableAsync())
            {
                // When offline, it returns quietly and the caller hides the loader.
                return;
            }
            var Item = attachment;
            if (Item != null)
            {
                // The local path comes from the MIME type, file name, title and attachment id, and
                // is built before the download so the file is written there.
                var FileLocalLocation = FileHelper.GetFileLocation(Item.MIMEType, Item.FileName, Item.FileTitle, Item.NotificationAttachmentId.ConvertToString());
                // The file is opened only when the download reports success and the path is
                // non-empty.
                if (await NotificationApiCallCoach.Get()
                    .GetAttachments(Item.NotificationID.ConvertToString(), Item.FileName, FileLocalLocation) && !string.IsNullOrEmpty(FileLocalLocation))
                {
                    Constants.OpenFile(FileLocalLocation, Item.FileTitle,false);
                }
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, $"{NewRelicConstant.ATTACHMENT_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.OPEN_COACH_ATTACHMENT_FILE}");
        }
    }
    private async Task OpenParentAttachmentFile(AttachmentList attachment)
    {
        try
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }
            var Item = attachment;
            if (Item != null)
            {
                var FileLocalLocation = FileHelper.GetFileLocation(Item.MIMEType, Item.FileName, Item.FileTitle, Item.NotificationAttachmentId.ConvertToString());
                // The public API takes the whole attachment item rather than a notification id and
                // file name.
                if (await MessengerApiCallPublic.Get()
                    .GetAttachments(Item, FileLocalLocation) && !string.IsNullOrEmpty(FileLocalLocation))
                {
                    Constants.OpenFile(FileLocalLocation, Item.FileTitle,false);
                }
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, $"{NewRelicConstant.ATTACHMENT_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.OPEN_PARENT_ATTACHMENT_FILE}");
        }
    }
    public async Task GetAttachmentList()
    {
        try
        {
            if (!await IsInternetAvailableAsync())
            {
                // The connectivity check runs before ShowLoading, so no loader appears when
                // offline.
                return;
            }
            ShowLoading();
            // Declared as dynamic because either API may supply the result; it is turned into a
            // string and parsed as JSON below.
            dynamic? responseList = null;
            if (App.CurrentAppMode == AppMode.Coach)
            {
                responseList = await NotificationApiCallCoach.Get()
                    .GetFullAttachmentListByNotificationID(SelectedMessage);
            }
            else
            {
                responseList = await MessengerApiCallPublic.Get()
                    .GetFullAttachmentListByNotificationID(SelectedMessage);
            }
            // A null response leaves the previous list and count unchanged.
            if (responseList != null)
            {
                // If the JSON yields null, the ObservableCollection constructor throws
                // ArgumentNullException, which the catch below logs.
                var LstNewData = JsonConvert.DeserializeObject<List<AttachmentList>>(CommonHelper.ConvertToString(responseList));
                Attacthments = new ObservableCollection<AttachmentList>(LstNewData);
                // The count is stored as text, so three items give "3".
                AttacthmentCount = Attacthments.Count.ConvertToString();
            }
            HideLoading();
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, $"{NewRelicConstant.ATTACHMENT_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_ATTACHMENT_LIST}");
            // Hiding the loader here keeps it from staying visible after a failure.
            HideLoading();
        }
    }
    #endregion
}
