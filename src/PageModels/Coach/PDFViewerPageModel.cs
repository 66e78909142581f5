using System;
using System.IO;

namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// Shows one downloaded file (a PDF) from its local path. The caller puts the path in
    /// App.SelectedPDFURI before the page is created.
    /// </summary>
    public class PDFViewerPageModel : Shared.BasePageModel
    {
        public PDFViewerPageModel() : base(true)
        {
            IsNotRootPage = true;
            FilePath = App.SelectedPDFURI;
            FileName = string.IsNullOrEmpty(FilePath) ? string.Empty : Path.GetFileName(FilePath);
            PageTitle = FileName;
            ShowTitle = true;
        }

        /// <summary>
        /// The local path of the file shown.
        /// </summary>
        public string FilePath { get; }

        public string FileName { get; }

        /// <summary>
        /// The file as the viewer loads it.
        /// </summary>
        public string PdfSource => string.IsNullOrEmpty(FilePath) ? string.Empty : new Uri(Path.GetFullPath(FilePath)).AbsoluteUri;
    }
}
