using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Health
{
    /// <summary>
    /// Uploads a medical document to the injury whose overview opened this page (the overviews
    /// keep it in App.SelectedInjuryInfo). The user picks a file and may give it a name; the
    /// overview's file list is reloaded after a good upload and the page closes.
    /// </summary>
    public class UploadMedicalDocumentPageModel : BasePageModel
    {
        private readonly CameraHelper CamService = new CameraHelper();
        private readonly InjuryInfo _injuryInfo;

        public UploadMedicalDocumentPageModel() : base(true)
        {
            IsNotRootPage = true;
            PageTitle = AppResources.UploadCapitalLetters;
            ShowLogo = false;
            ShowTitle = true;
            _injuryInfo = App.SelectedInjuryInfo;
        }

        string _documentName = string.Empty;
        /// <summary>
        /// The name the document is sent under; empty keeps the picked file's own name.
        /// </summary>
        public string DocumentName
        {
            get => _documentName;
            set { _documentName = value; onPropChange("DocumentName"); }
        }

        string _selectedFileName = string.Empty;
        public string SelectedFileName
        {
            get => _selectedFileName;
            set { _selectedFileName = value; onPropChange("SelectedFileName"); }
        }

        Command _selectFileCommand;
        public Command SelectFileCommand => _selectFileCommand ??= new Command(async () =>
        {
            if (await CamService.SelectFile())
            {
                SelectedFileName = CamService.SelectedFileName;
            }
        });

        Command _uploadCommand;
        public Command UploadCommand => _uploadCommand ??= new Command(async () => await Upload());

        async Task Upload()
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            // No file chosen: nothing is sent.
            if (CamService.PickedFile == null || string.IsNullOrEmpty(App.SelectedPickedFileLocation))
            {
                await AlertAsync(AppResources.SelectFiles);
                return;
            }

            if (_injuryInfo == null || _injuryInfo.InjuryID <= 0)
            {
                await AlertAsync(AppResources.ErrorPleaseTryAgain);
                return;
            }

            try
            {
                ShowLoading();
                // The upload sends the file under the last segment of its path, so a named
                // document is copied to a file of that name first.
                var path = App.SelectedPickedFileLocation;
                var name = Regex.Replace(CommonHelper.ConvertToTrimString(DocumentName), "[^a-zA-Z0-9 ]", string.Empty).Replace(" ", "_");
                if (!string.IsNullOrEmpty(name))
                {
                    var folder = Path.Combine(Path.GetDirectoryName(path), Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(folder);
                    var namedPath = Path.Combine(folder, name + Path.GetExtension(path));
                    File.Copy(path, namedPath, true);
                    App.TempPhotoFiles.Add(namedPath);
                    path = namedPath;
                }

                var files = new ObservableCollection<Models.MediaFile>
                {
                    new Models.MediaFile { FileName = Path.GetFileName(path), Path = path, mediaSelected = MediaSelected.SelectedFile }
                };
                bool isSuccess = await CamService.uploadMedDocToHealth(_injuryInfo.InjuryID, InjuryFileType.MedicalDocument, files);
                if (!isSuccess)
                {
                    HideLoading();
                    return;
                }

                // The overview below this page (NewInjuryOverviewPageModel or
                // EMRNewInjuryOverviewPageModel, matched by name) lists the injury's files; it is
                // a page of its own, or the selected view of a student's overview.
                var overview = Navigation.NavigationStack.Reverse()
                    .Select(x => x.BindingContext is Coach.NewStudentOverviewPageModel student ? student.SelectedView?.BindingContext : x.BindingContext)
                    .FirstOrDefault(x => x != null && (x.GetType().Name == "NewInjuryOverviewPageModel" || x.GetType().Name == "EMRNewInjuryOverviewPageModel"));
                if (overview != null)
                {
                    await (Task)((dynamic)overview).GetInjuryFileList();
                }

                App.SelectedPickedFile = null;
                App.SelectedPickedFileLocation = null;
                HideLoading();
                await Pop();
            }
            catch (Exception ex)
            {
                HideLoading();
                App.GlobalLog(ex, NewRelicConstant.UPLOAD_MED_DOC_TO_HEALTH);
            }
        }
    }
}
