namespace RalriVio.Pages.Coach;

/// <summary>
/// Shows the downloaded file at App.SelectedPDFURI (the model's PdfSource). The content is a
/// RelativeLayout so that ViewFactory.CreatePage can add its top bar above the file.
/// </summary>
public partial class GameAttachmentPDFViewer : ContentPage
{
    public GameAttachmentPDFViewer()
    {
        InitializeComponent();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // The temporary PDF folder may be cleaned once the viewer is gone.
        App.ReadyToCleanPdfTempFolder = true;
    }
}
