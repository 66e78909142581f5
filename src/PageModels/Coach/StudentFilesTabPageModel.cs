/*
 * Backs a files tab for one athlete. It fetches the athlete's file list and note list from the
 * coach API, sets display flags on each item, downloads a chosen file into a local temp folder and
 * opens it, starts a photo, gallery or file upload flow, and deletes files. The constructor sets
 * the shared state (athlete, district id, temp folder, add-row height) and then starts the load
 * sequence. Each viewer downloads into storePath and sets App.SelectedPDFURI and
 * App.ReadyToCleanPdfTempFolder before opening. The view and delete commands choose their handler
 * from the runtime type of the bound item.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Acr.UserDialogs;
using Microsoft.Maui.Controls.Shapes;
using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Interfaces;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;
using RalriVio.Pages.Coach;
using Command = Microsoft.Maui.Controls.Command;
using CommonHelper = RalriVio.Helpers.CommonHelper;
using Constants = RalriVio.Helpers.Constants;
using RalriVio.CoachApiCall;

namespace RalriVio.PageModels.Coach;

public class StudentFilesTabPageModel : BasePageModel
{
    /// <summary>
    /// Row height for the add-file option on phones; the constructor uses AddFileTabletHeight
    /// instead when the device idiom is Tablet.
    /// </summary>
    private const int AddFileHeight = 40;
    private const int AddFileTabletHeight = 60;
    private readonly AthleteMini _athleteMini;
    private double _addFileRowHeight;
    /// <summary>
    /// Local temp folder named "InjuryFiles", created once in the constructor; every download
    /// target path is built from it.
    /// </summary>
    private string storePath;
    /// <summary>
    /// Guid.Empty when no chat district is given; it is passed as a string to the notes,
    /// injury-file and injury-list calls.
    /// </summary>
    private Guid _districtIdOfChat;
    private bool _fileBotSeparatorVisible;
    private ObservableCollection<GetAthleteFileModel> _fileList;
    private CameraHelper _camera;
    /// <summary>
    /// Milliseconds AddFileCommand waits after a file is picked and before the upload page is
    /// pushed.
    /// </summary>
    public const int Delay = 800;
    public StudentFilesTabPageModel(AthleteMini athleteMini, Guid? districtIdOfChat = null) : base(true)
    {

        // A null argument becomes Guid.Empty, so later calls always get a non-null value to
        // convert to a string.
        _districtIdOfChat = districtIdOfChat ?? Guid.Empty;
        _athleteMini = athleteMini;
        storePath = App.Utility.CreateTempFolder("InjuryFiles");
        // Only coach mode gets a visible add-file row: 60 on a tablet, 40 otherwise, and 0 in any
        // other mode.
        if (App.CurrentAppMode == AppMode.Coach)
        {
            AddFileRowHeight = DeviceInfo.Current.Idiom == DeviceIdiom.Tablet ? AddFileTabletHeight : AddFileHeight;
        }
        else
        {
            AddFileRowHeight = 0;
        }

        // Started without being awaited, so the constructor returns before the lists load and
        // FileList stays null until GetAllFiles assigns it.
        GetData();
    }

    /// <summary>
    /// The three steps are awaited in order, so ShowAddFileOption finishes before GetAllFiles reads
    /// ShowAddFile for the delete buttons. The note list returned by GetRegularNotesList is not
    /// stored anywhere.
    /// </summary>
    private async Task GetData()
    {
        await ShowAddFileOption();
        await GetAllFiles();
        await GetRegularNotesList();
    }

    public double AddFileRowHeight
    {
        get => _addFileRowHeight;
        set
        {
            _addFileRowHeight = value;
            onPropChange(nameof(AddFileRowHeight));
        }
    }

    public bool FileBotSeparatorVisible
    {
        get { return _fileBotSeparatorVisible; }
        set
        {
            _fileBotSeparatorVisible = value;
            onPropChange(nameof(FileBotSeparatorVisible));
        }

    }

    public ObservableCollection<GetAthleteFileModel> FileList
    {
        get { return _fileList; }
        set
        {
            _fileList = value;
            onPropChange(nameof(FileList));
        }
    }

    /// <summary>
    /// Replaces FileList with the server's file list for this athlete and enter year. It returns
    /// silently when offline, and leaves FileList unchanged when the API returns null.
    /// </summary>
    public async Task GetAllFiles()
    {
        try
        {
            if (await IsInternetAvailableAsync() == false)
            {
                return;
            }


            // The loading indicator starts only after the connectivity check, so the early return
            // above needs no HideLoading.
            ShowLoading();
            var result = await AthleteApiCallCoach.Get().AthleteFileList(_athleteMini.MainItem_ID, _athleteMini.EnterYear, App.CurrentUser.UserId);
            if (result is not null)
            {
                var list = JsonConvert.DeserializeObject<ObservableCollection<GetAthleteFileModel>>(CommonHelper.ConvertToString(result));
                // ShowDeleteButton follows ShowAddFile, except that a confidential file also needs
                // IsAllowViewConfidentialForms. Example: ShowAddFile true and a confidential file
                // without that permission gives false; ShowAddFile false gives false for every
                // file.
                foreach (var file in list)
                {
                    file.ShowDeleteButton = ShowAddFile;
                    if (ShowAddFile && file.IsConfidential)
                    {
                        file.ShowDeleteButton = file.IsAllowViewConfidentialForms;
                    }
                }
                // Assigning a new collection raises the FileList change notification, so a bound
                // list redraws with the updated delete flags.
                FileList = new ObservableCollection<GetAthleteFileModel>(list);
            }
            HideLoading();

        }
        catch (Exception ex)
        {
            // Hides the indicator on failure too, so an exception from the call or from
            // deserialization does not leave it showing.
            HideLoading();
            App.GlobalLog(ex, NewRelicConstant.STUDENT_FILES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ALL_FILES);
        }
    }

    /// <summary>
    /// Fetches the athlete's notes and prepares each one for display and download. It returns an
    /// empty collection when offline, on a null result, or on any exception, so a caller never gets
    /// null from the method itself.
    /// </summary>
    private async Task<ObservableCollection<RegularNoteMobile>> GetRegularNotesList()
    {
        try
        {
            if (await IsInternetAvailableAsync() == false)
            {
                return new ObservableCollection<RegularNoteMobile>();
            }

            // One permission check for the current user and coach app mode, reused for every
            // confidential note below.
            var canViewConfile = await UserApiCallCoach.Get().CanUserViewConfidentialForms(CommonHelper.ConvertToString(App.CurrentUser.UserId), CommonHelper.ConvertToString((int)App.CoachAppMode));

            var result = await AthleteApiCallCoach.Get().GetRegularNotesList(CommonHelper.ConvertToString(_athleteMini.MainItem_ID), CommonHelper.ConvertToString(_athleteMini.EnterYear),
                                                                              CommonHelper.ConvertToString(_districtIdOfChat));

            if (result is not null)
            {
                var list = JsonConvert.DeserializeObject<ObservableCollection<RegularNoteMobile>>(CommonHelper.ConvertToString(result));
                var rowCount = 0;
                // Split separators, backslash and dot. Example: "Notes\report.pdf" splits into
                // "Notes", "report" and "pdf".
                var localStorePath = new[] { "\\", "." };

                foreach (var item in list)
                {
                    string[] fileArray = item.FileName.Split(localStorePath, StringSplitOptions.RemoveEmptyEntries);
                    // Alternates row colors by position: rows 0, 2, 4 get the even color and rows
                    // 1, 3 the odd color.
                    item.BackgroundColor = rowCount % 2 == 0 ? AppColors.FILE_ROW_EVEN_COLOR : AppColors.FILE_ROW_ODD_COLOR;
                    // Non-confidential notes always show their button; a confidential one shows it
                    // only if the permission check converts to true. ViewFileCommand ignores notes
                    // whose ShowButton is false.
                    item.ShowButton = item.Confidential ? CommonHelper.ConvertDynamicToBool(canViewConfile) : true;
                    // Marked not downloaded so that the first view of each note fetches it from
                    // the server into FileLocalLocation.
                    item.Downloaded = false;
                    // The local copy is keyed by RealName inside storePath, so two notes with the
                    // same RealName share one local path.
                    item.FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, item.RealName);
                    item.RemoteURL = "Athlete/GetRegularNotesList/";
                    rowCount++;
                }
                return list;
            }
            return new ObservableCollection<RegularNoteMobile>();
        }
        catch (Exception e)
        {
            App.GlobalLog(e, NewRelicConstant.STUDENT_FILES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_REGULAR_NOTES_LIST);
            return new ObservableCollection<RegularNoteMobile>();
        }
    }

    /// <summary>
    /// Opens a note, downloading it on first view and reusing the local copy on later views.
    /// Unsupported extensions stop with an alert before any download.
    /// </summary>
    private async Task ViewRegularNote(RegularNoteMobile Note)
    {
        try
        {
            if (await IsInternetAvailableAsync() == false)
            {
                return;
            }

            // The extension is the text after the last dot. Example: "Notes\report.PDF" gives
            // "PDF", compared below as "pdf". A name with no dot yields the whole name.
            var fileExtension = Note.FileName.Substring(Note.FileName.LastIndexOf(".") + 1);
            var fileExLower = fileExtension.ToLower();

            // Both platforms accept the same six extensions (pdf, png, jpg, jpeg, doc, docx); only
            // the alert text differs.
            if (App.isIOS)
            {
                if (!CommonHelper.AreStringsEqual(fileExLower, "pdf") && !CommonHelper.AreStringsEqual(fileExLower, "png") && !CommonHelper.AreStringsEqual(fileExLower, "jpg") && !CommonHelper.AreStringsEqual(fileExLower, "jpeg") && !CommonHelper.AreStringsEqual(fileExLower, "doc") && !CommonHelper.AreStringsEqual(fileExLower, "docx"))
                {
                    AlertAsync(AppResources.OnlyPdfDocAndImagesFileSupported);
                    return;
                }
            }
            else
            {
                if (!CommonHelper.AreStringsEqual(fileExLower, "pdf") && !CommonHelper.AreStringsEqual(fileExLower, "png") && !CommonHelper.AreStringsEqual(fileExLower, "jpg") && !CommonHelper.AreStringsEqual(fileExLower, "jpeg") && !CommonHelper.AreStringsEqual(fileExLower, "doc") && !CommonHelper.AreStringsEqual(fileExLower, "docx"))
                {
                    AlertAsync(AppResources.OnlyPdfAndImagesFileSupported);
                    return;
                }
            }
            var fileStripped = Note.FileName.Substring(0, Note.FileName.LastIndexOf("."));
            var localStorePath = new[] { "\\" };
            // The name without its extension is split on backslashes, and the first two segments
            // go to the download call. Example: "Notes\report.pdf" gives "Notes" and "report". A
            // name with fewer than two segments makes the index below throw, which the catch logs.
            var fileArray = fileStripped.Split(localStorePath, StringSplitOptions.RemoveEmptyEntries);
            // A note already fetched in this session opens straight from disk with its FileName as
            // the title, with no server call.
            if (Note.Downloaded)
            {
                App.SelectedPDFURI = Note.FileLocalLocation;
                App.ReadyToCleanPdfTempFolder = false;
                Constants.OpenFile(Note.FileLocalLocation, Note.FileName, false);
                return;
            }
            ShowLoading();
            var result = await AthleteApiCallCoach.Get().GetRegularNoteByFileName(fileArray[0], fileArray[1], fileExtension,
                                                                                  Note.FileLocalLocation);
            // Cleared after the download and set again only on success, so a failed download
            // leaves no stale path in App.SelectedPDFURI.
            App.SelectedPDFURI = string.Empty;
            HideLoading();

            if (result is true)
            {
                // Setting Downloaded lets the next view of the same note take the cached branch
                // above.
                Note.Downloaded = true;
                App.SelectedPDFURI = Note.FileLocalLocation;
                App.ReadyToCleanPdfTempFolder = false;
                Constants.OpenFile(Note.FileLocalLocation, Note.DisplayFileName, false);
            }
            else
            {
                UserDialogs.Instance.Alert(AppResources.ErrorOpeningFile, null, null);
            }
        }
        catch (Exception e)
        {
            App.GlobalLog(e, NewRelicConstant.STUDENT_FILES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.VIEW_REGULAR_NOTE);
        }
    }

    /// <summary>
    /// Fetches injury files by athlete ID and the district id. Like the notes loader, it returns an
    /// empty collection when offline, on a null result, or on exception.
    /// </summary>
    private async Task<ObservableCollection<InjuryFileMobile>> GetInjuryFileListByAthleteId()
    {
        try
        {
            if (await IsInternetAvailableAsync() == false)
            {
                return new ObservableCollection<InjuryFileMobile>();
            }

            var result = await AthleteApiCallCoach.Get().GetInjuryFileListByAthleteID(CommonHelper.ConvertToString(_athleteMini.ID),
                                                                                      CommonHelper.ConvertToString(_districtIdOfChat));

            if (result is not null)
            {
                var list = JsonConvert.DeserializeObject<ObservableCollection<InjuryFileMobile>>(CommonHelper.ConvertToString(result));

                return list;
            }
            return new ObservableCollection<InjuryFileMobile>();
        }
        catch (Exception e)
        {
            App.GlobalLog(e, NewRelicConstant.STUDENT_FILES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_FILE_LIST);
            return new ObservableCollection<InjuryFileMobile>();
        }
    }

    /// <summary>
    /// Downloads an injury file into storePath under its FileName and then chooses a viewer by the
    /// extension of that path. Nothing opens if the download result is not true.
    /// </summary>
    private async Task ViewInjuryFile(InjuryFileMobile injuryFile)
    {
        try
        {
            if (await IsInternetAvailableAsync() == false)
            {
                return;
            }

            var fullPath = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, injuryFile.FileName);
            var result = await AthleteApiCallCoach.Get().GetInjuryFile(injuryFile.InjuryFileId, CommonHelper.ConvertToString(_districtIdOfChat), fullPath);

            if (result is true)
            {
                App.SelectedPDFURI = fullPath;
                App.ReadyToCleanPdfTempFolder = false;

                // The extension test uses the lowercased local path, so ".PDF" and ".pdf" take the
                // same branch.
                var contentType = App.SelectedPDFURI.ToLower();

                if (contentType.EndsWith(".jpg") || contentType.EndsWith(".jpeg") || contentType.EndsWith(".png"))
                {
                    Constants.OpenFile(fullPath, injuryFile.FileName, false);
                }
                else if (contentType.EndsWith(".pdf") || (App.isIOS && (contentType.EndsWith(".doc") || contentType.EndsWith(".docx"))))
                {
                    // PDFs on any platform, and doc/docx on iOS only, go through ResizeToA4 first,
                    // and the path it returns is the one opened.
                    fullPath = CommonHelper.ResizeToA4(fullPath, injuryFile.FileName);
                    Constants.OpenFile(fullPath, injuryFile.FileName, false);
                }
                else
                {
                    // Any other type is still downloaded into storePath but shows an alert instead
                    // of opening.
                    AlertAsync(AppResources.OnlyImagesAndPdfCanBeViewed);
                }
            }
        }
        catch (Exception e)
        {
            App.GlobalLog(e, NewRelicConstant.STUDENT_FILES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.VIEW_INJURY_FILE);
        }
    }

    /// <summary>
    /// Overload for entries in FileList. It differs from the injury-file version in three ways: it
    /// maps a "pdf" content type to a MIME type, it opens unknown types anyway, and it shows the
    /// inner exception message on failure.
    /// </summary>
    private async Task ViewInjuryFile(GetAthleteFileModel athleteFileModel)
    {
        try
        {
            if (await IsInternetAvailableAsync() == false)
            {
                return;
            }

            var fullPath = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, athleteFileModel.FileName);
            // The API receives "application/pdf" when the model's content type is "pdf"; any other
            // content type is passed through as it is.
            var contentType = CommonHelper.AreStringsEqual(athleteFileModel.ContentType, "pdf") ? "application/pdf" : athleteFileModel.ContentType;
            var result = await AthleteApiCallCoach.Get().GetAthleteFile(CommonHelper.ConvertToString(athleteFileModel.FileName), CommonHelper.ConvertToString(athleteFileModel.RealName), contentType, fullPath);

            if (result is true)
            {
                App.SelectedPDFURI = fullPath;
                App.ReadyToCleanPdfTempFolder = false;

                var fileContentType = App.SelectedPDFURI.ToLower();

                if (fileContentType.EndsWith(".jpg") || fileContentType.EndsWith(".jpeg") || fileContentType.EndsWith(".png"))
                {
                    Constants.OpenFile(fullPath, athleteFileModel.FileName, false);
                }
                else if (fileContentType.EndsWith(".pdf") || (App.isIOS && (fileContentType.EndsWith(".doc") || fileContentType.EndsWith(".docx"))))
                {
                    fullPath = CommonHelper.ResizeToA4(fullPath, athleteFileModel.FileName);
                    Constants.OpenFile(fullPath, athleteFileModel.FileName, false);
                }
                else
                {
                    // Unlike the injury-file overload, other extensions are passed to OpenFile
                    // rather than refused with an alert.
                    Constants.OpenFile(fullPath, athleteFileModel.FileName, false);
                }
            }
        }
        catch (Exception e)
        {
            // Shows the user the inner exception's message when there is one, before logging the
            // outer exception.
            if (e.InnerException is not null)
            {
                var errorMessage = e.InnerException.Message;
                SimpleAlert(errorMessage);
            }
            App.GlobalLog(e, NewRelicConstant.STUDENT_FILES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ATHLETE_FILE_MODEL);
        }
    }

    /// <summary>
    /// Created on first use and then kept, so the helper that took or picked the file is the same
    /// instance handed to the upload page model.
    /// </summary>
    private CameraHelper CamService => _camera ?? (_camera = new CameraHelper());

    private Command _addFileCommand;
    /// <summary>
    /// Built once and cached. It checks connectivity and camera/photo permission, then offers three
    /// sources. Each successful pick pushes an upload page bound to the shared CamService.
    /// </summary>
    public Command AddFileCommand => _addFileCommand ?? (_addFileCommand = new Command(async () =>
                                   {
                                       try
                                       {
                                           if (await IsInternetAvailableAsync() == false)
                                           {
                                               return;
                                           }
                                           if (await CheckCameraAndPhotoPermission() == false) return;
                                           var choice = await UserDialogs.Instance.ActionSheetAsync(
                                                         AppResources.PleaseChooseAnOptionBelow,
                                                         AppResources.Cancel,
                                                         null,
                                                         null,
                                                         AppResources.TakePhoto, AppResources.ChooseFromGallery,
                                                         AppResources.ChooseFromFiles);
                                           // The case labels are English strings, so the localized
                                           // sheet choice is converted first. Cancel or any
                                           // unmatched text matches no case and does nothing.
                                           choice = ChangeSelectionToEnglish(choice);
                                           switch (choice)
                                           {
                                               case "Take Photo":
                                                   {
                                                       var result = await CamService.TakePicture();
                                                       // A false result from the camera ends the command
                                                       // without pushing a page.
                                                       if (result == false)
                                                       {
                                                           return;
                                                       }

                                                       var pageModel = new NewInjuryFormUploadPageModel(CamService, 0, _athleteMini.ID, _athleteMini.MainItem_ID, true, null);
                                                       var page = new NewInjuryFormUploadPage { BindingContext = pageModel };
                                                       await Push(page);
                                                       break;
                                                   }
                                               case "Choose from gallery":
                                                   {
                                                       var result = await CamService.SelectPicture();
                                                       if (result == false)
                                                       {
                                                           return;
                                                       }

                                                       var pageModel = new NewInjuryFormUploadPageModel(CamService, 0, _athleteMini.ID, _athleteMini.MainItem_ID, true, null);
                                                       var page = new NewInjuryFormUploadPage { BindingContext = pageModel };
                                                       await Push(page);
                                                       break;
                                                   }
                                               case "Choose from files":
                                                   if (await CamService.SelectFile())
                                                   {
                                                       try
                                                       {
                                                           var pageModel = new NewInjuryFormUploadPageModel(CamService, 0, _athleteMini.ID, _athleteMini.MainItem_ID, true, null);
                                                           var page = new NewInjuryFormUploadPage { BindingContext = pageModel };
                                                           // Only the files path waits Delay (800 ms) before
                                                           // pushing the upload page; this path has its own
                                                           // catch with a separate log tag.
                                                           await Task.Delay(Delay);
                                                           await Push(page);
                                                           break;
                                                       }
                                                       catch (Exception e)
                                                       {
                                                           App.GlobalLog(e, "StudentFilesTabViewModel.AddFileCommand");
                                                           break;
                                                       }
                                                   }

                                                   break;
                                           }
                                       }
                                       catch (Exception e)
                                       {
                                           App.GlobalLog(e, NewRelicConstant.STUDENT_FILES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ADD_FILE_COMMAND);
                                       }
                                   }));

    private Command _viewFileCommand;
    /// <summary>
    /// Built once and cached. It runs the viewer matching the bound item's runtime type and shows
    /// the loading indicator around the call. An item of any other type is ignored.
    /// </summary>
    public Command ViewFileCommand => _viewFileCommand ?? (_viewFileCommand = new Command((async (e) =>
    {
        try
        {
            if (e is RegularNoteMobile)
            {
                // Notes whose ShowButton was set false during loading, meaning confidential notes
                // without permission, do nothing when tapped.
                if ((e as RegularNoteMobile).ShowButton == false) return;
                ShowLoading();
                // ViewRegularNote also shows and hides the indicator around its download; the
                // HideLoading after it clears the indicator raised here.
                await ViewRegularNote(e as RegularNoteMobile);
                HideLoading();
            }
            else if (e is InjuryFileMobile)
            {
                ShowLoading();
                await ViewInjuryFile(e as InjuryFileMobile);
                HideLoading();
            }
            else if (e is GetAthleteFileModel)
            {
                ShowLoading();
                await ViewInjuryFile(e as GetAthleteFileModel);
                HideLoading();
            }
        }
        catch (Exception exception)
        {
            App.GlobalLog(exception, NewRelicConstant.STUDENT_FILES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.VIEW_FILE_COMMAND);
        }
    })));

    private Command _deleteFileCommand;
    /// <summary>
    /// Built once and cached. It acts only on GetAthleteFileModel items and asks for confirmation
    /// first; Cancel leaves the file untouched.
    /// </summary>
    public Command DeleteFileCommand => _deleteFileCommand ?? (_deleteFileCommand = new Command((async (e) =>
    {
        try
        {
            if (e is GetAthleteFileModel)
            {
                var answer = await UserDialogs.Instance.ConfirmAsync(AppResources.AreYouSureYouWantToDeleteThisFile, AppResources.DeleteFile, AppResources.Yes, AppResources.Cancel);
                if (answer == true)
                {
                    ShowLoading();
                    await DeleteFile(e as GetAthleteFileModel);
                    HideLoading();
                }
            }
        }
        catch (Exception exception)
        {
            App.GlobalLog(exception, NewRelicConstant.STUDENT_FILES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DELETE_FILE_COMMAND);
        }
    })));

    /// <summary>
    /// Deletes one file by its ID. On success it reloads FileList from the server before the
    /// success alert, so the list already reflects the deletion. It returns silently when offline.
    /// </summary>
    private async Task DeleteFile(GetAthleteFileModel athleteFileModel)
    {
        try
        {
            if (await IsInternetAvailableAsync() == false)
            {
                return;
            }
            var result = await AthleteApiCallCoach.Get().DeleteAthleteFile(athleteFileModel.ID);
            // Only a non-null result whose string form equals "true" counts as success; anything
            // else shows the error alert.
            if (result != null && CommonHelper.AreStringsEqual(CommonHelper.ConvertToString(result), "true"))
            {
                await GetAllFiles();
                await App.SimpleAlert(AppResources.FileDeletedSuccessfully);
            }
            else
            {
                await App.SimpleAlert(AppResources.ErrorWhileDeletingFile);
            }
        }
        catch (Exception exception)
        {
            App.GlobalLog(exception, NewRelicConstant.STUDENT_FILES_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DELETE_FILE);
        }
    }
}
