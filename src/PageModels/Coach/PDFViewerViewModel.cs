namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// The model of GameAttachmentPDFViewer, the viewer of a game alert's attachment: the file
    /// that GameAlertPageModel downloaded, at App.SelectedPDFURI.
    /// </summary>
    public class PDFViewerViewModel : PDFViewerPageModel
    {
        public PDFViewerViewModel() : base()
        {
        }
    }
}
