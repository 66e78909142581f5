namespace RalriVio.Pages.Health;

/// <summary>
/// Upload of a medical document to an injury; ViewFactory binds it to an
/// UploadMedicalDocumentPageModel.
/// </summary>
public partial class UploadMedicalDocumentPage : ContentPage
{
	public UploadMedicalDocumentPage()
	{
		InitializeComponent();
	}
}
