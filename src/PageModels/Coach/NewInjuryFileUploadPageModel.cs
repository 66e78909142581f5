/*
 * Lets the user attach a picked or captured file, with a text label, to one of an athlete's
 * injuries, using state already held by the shared CameraHelper and App.SelectedPickedFile. The
 * first constructor loads the athlete's injuries into a picker. The upload command sends the file
 * through CamService.upload. It then refreshes the file list on the page just below this one in
 * the navigation stack, and pops back to that page. The view button is shown only while
 * App.SelectedPickedFile is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Emr.Injury;
using RalriVio.PageModels.Shared;
using RalriVio.Pages.Emr.Injury;
using RalriVio.PageModels;
using Application = Microsoft.Maui.Controls.Application;

namespace RalriVio.PageModels.Coach
{
    /// <summary>
    /// Pairs a file name with the file's raw bytes.
    /// </summary>
    public class MediaFileModel
    {
        public string FileName { get; set; }
        public byte[] File { get; set; }
    }

    public class NewInjuryFileUploadPageModel : Shared.BasePageModel
    {
        string storePath;
        private int _injuryId = 0;
        private int _athleteID = 0;
        private bool UploadRightAway;

        private Guid _districtIdOfChat;

        private Helpers.CameraHelper CamService;

        private ObservableCollection<IDValuePair> _openInjurySource;
        private IDValuePair _selectedInjury;
        public bool _pickerEnabled = true;
        public bool _isViewButtonVisible = true;
        private ImageSource _displayImage;
        private string _mediaLabel = string.Empty;
        private Command _uploadFileCommand;

        /// <summary>
        /// Clears the camera helper's label, then starts GetInjuriesTask without awaiting it, so
        /// the picker fills in only when the API call returns.
        /// </summary>
        public NewInjuryFileUploadPageModel(Helpers.CameraHelper _cam, int injuryId = 0, int athleteId = 0,
            bool _uploadRightAway = true, Guid? _districtIdOfChat = null)
        : base(true)
        {
            CamService = _cam;
            CamService.MediaLabel = string.Empty;
            _injuryId = injuryId;
            _athleteID = athleteId;
            // A missing district becomes Guid.Empty, and that value is still sent to the injury
            // list request as a string.
            this._districtIdOfChat = _districtIdOfChat ?? Guid.Empty;

            GetInjuriesTask();
            BackBtnPressed = new Command(() => { Pop(); });
            OpenFileCommend = new Command(() => { OpenFile(); });
            DisplayImage = CamService.DisplayImage;

            // Each assignment goes through the MediaLabel setter, and only the last one, the
            // selected file name, is kept.
            MediaLabel = CamService.MediaLabel;
            this.UploadRightAway = _uploadRightAway;
            MediaLabel = CamService.MediaLabel;
            MediaLabel = CamService.SelectedFileName;

            if (App.SelectedPickedFile != null)
            {
                IsViewButtonVisible = true;
            }
            else
            {
                IsViewButtonVisible = false;
            }
        }

        /// <summary>
        /// Unlike the first constructor, this one never loads injuries, so SelectedInjury stays
        /// null and an upload uses the injuryId passed here. UploadRightAway also defaults to false
        /// here, and with false the upload command only trims the label.
        /// </summary>
        public NewInjuryFileUploadPageModel(Helpers.CameraHelper _cam, String medialabel, int injuryId = 0, int athleteId = 0, bool _uploadRightAway = false)
        : base(true)
        {
            CamService = _cam;
            _injuryId = injuryId;
            _athleteID = athleteId;
            OpenFileCommend = new Command(() => { OpenFile(); });
            BackBtnPressed = new Command(() => { Pop(); });
            DisplayImage = CamService.DisplayImage;
            this.UploadRightAway = _uploadRightAway;
            CamService.MediaLabel = medialabel;
            MediaLabel = CamService.MediaLabel;
            MediaLabel = CamService.SelectedFileName;
            storePath = App.Utility.CreateTempFolder("TempFile");

            if (App.SelectedPickedFile != null)
            {
                IsViewButtonVisible = true;
            }
            else
            {
                IsViewButtonVisible = false;
            }
        }

        /// <summary>
        /// Opens the picked file from its stored location, but only while the view button is
        /// visible, which implies App.SelectedPickedFile was set at construction.
        /// </summary>
        void OpenFile()
        {
            if (IsViewButtonVisible)
            {
                Helpers.Constants.OpenFile(App.SelectedPickedFileLocation, App.SelectedPickedFile.FileName,false);
            }
        }

        public bool PickerEnabled { get { return _pickerEnabled; } set { _pickerEnabled = value; onPropChange("PickerEnabled"); } }

        public bool IsViewButtonVisible { get { return _isViewButtonVisible; } set { _isViewButtonVisible = value; onPropChange("IsViewButtonVisible"); } }
        public Command BackBtnPressed { get; set; }

        public Command OpenFileCommend { get; set; }
        public ObservableCollection<IDValuePair> OpenInjurySource
        {
            get
            {
                return _openInjurySource;
            }
            set
            {
                _openInjurySource = value;
                onPropChange("OpenInjurySource");
            }
        }

        public IDValuePair SelectedInjury
        {
            get
            {
                return _selectedInjury;
            }
            set
            {
                _selectedInjury = value;
                onPropChange("SelectedInjury");
            }
        }

        public ImageSource DisplayImage
        {
            get
            {
                return _displayImage;
            }
            set
            {
                _displayImage = value;
                onPropChange("DisplayImage");
            }
        }

        /// <summary>
        /// Bound to the label entry, so every keystroke passes through the setter's filtering.
        /// </summary>
        public string MediaLabel
        {
            get
            {
                return _mediaLabel;
            }
            set
            {
                // Removes every character that is not an ASCII letter, digit or space, so "X-ray
                // #2" becomes "Xray 2".
                _mediaLabel = Regex.Replace(value, "[^a-zA-Z0-9 ]", string.Empty);
                // Alerts the user when the filtered label is over 75 characters and then keeps its
                // first 74, so an 80-character label ends up 74 long.
                if (this._mediaLabel.Length > 75)
                {
                    SimpleAlert(AppResources.MaximumLengthAllowedForMediaLabel);
                    this._mediaLabel = this._mediaLabel.Substring(0, 74);
                }
                onPropChange("MediaLabel");
            }
        }

        /// <summary>
        /// Fetches the injury summary for _athleteID and the district, and puts a placeholder with
        /// ID 0 ahead of the returned injuries. When _injuryId is 0 the placeholder is selected.
        /// Otherwise the matching injury is selected, or null if none matches, and the picker is
        /// locked. A null result leaves the list unchanged, and exceptions are only logged.
        /// </summary>
        public async Task GetInjuriesTask()
        {
            try
            {
                PickerEnabled = true;
                var result = await AthleteApiCallCoach.Get().GetInjuryListSummary(CommonHelper.ConvertToString(_athleteID), CommonHelper.ConvertToString(_districtIdOfChat));
                if (result != null)
                {
                    // Each InjuryInfoMobile becomes an ID/value pair of its InjuryID and
                    // ChiefComplaint for display in the picker.
                    List<Models.InjuryInfoMobile> InjuryLists = JsonConvert.DeserializeObject<List<Models.InjuryInfoMobile>>(CommonHelper.ConvertToString(result));
                    List<IDValuePair> injlistIDPair = new List<IDValuePair> {
                    new IDValuePair{ ID = 0, Value = AppResources.SelectInjuryOptional
                    }};
                    injlistIDPair.AddRange(InjuryLists.Select(o => new IDValuePair()
                    {
                        ID = o.InjuryID,
                        Value = o.ChiefComplaint
                    }));

                    OpenInjurySource = new ObservableCollection<IDValuePair>(injlistIDPair);

                    SelectedInjury = _injuryId == 0 ? OpenInjurySource.First() : OpenInjurySource.FirstOrDefault(id => id.ID == _injuryId);

                    if (_injuryId != 0)
                    {
                        PickerEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_FILE_UPLOAD_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURIES_TASK);
            }
        }

        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public Command UploadFileCommand { get => _uploadFileCommand ?? (_uploadFileCommand = new Command(async () => {
            try
            {
                // Trimming reassigns through the setter, so the uploaded label is both filtered
                // and trimmed.
                MediaLabel = CommonHelper.ConvertToTrimString(MediaLabel);
                if (UploadRightAway)
                {
                    ShowLoading();
                    // Uses the picker's selection, which is 0 for the placeholder, or the
                    // constructor's injury ID when nothing is selected. A failed upload shows an
                    // alert and leaves this page open.
                    bool isSuccess = await CamService.upload(SelectedInjury?.ID ?? _injuryId, _athleteID, MediaLabel);
                    HideLoading();
                    if (!isSuccess)
                    {
                        SimpleAlert(AppResources.ErrorWhileUploadingPhoto);
                        return;
                    }

                    // Takes the page directly beneath this one and casts its binding context to
                    // NewStudentOverviewPageModel. With a stack of three pages, index is 1.
                    int index = Application.Current.MainPage.Navigation.NavigationStack.Count - 2;
                    NewStudentOverviewPageModel pm =
                            Navigation.NavigationStack[index].BindingContext as
                            NewStudentOverviewPageModel;

                    // Refreshes whichever tab that page is showing. Both injury overview variants
                    // also reload the "Files" tab when it is present and not null in _viewList.
                    if (pm.SelectedView.BindingContext is NewInjuryOverviewPageModel)
                    {
                        NewInjuryOverviewPageModel model = pm.SelectedView.BindingContext as NewInjuryOverviewPageModel;
                        ShowLoading();
                        await model.GetInjuryFileList();
                        if (pm._viewList.ContainsKey("Files") == true && pm._viewList["Files"] != null)
                        {
                            await (pm._viewList["Files"].BindingContext as StudentFilesTabPageModel).GetAllFiles();
                        }
                        HideLoading();
                    }
                    else if (pm.SelectedView.BindingContext is EMRNewInjuryOverviewPageModel)
                    {

                        EMRNewInjuryOverviewPageModel model = pm.SelectedView.BindingContext as EMRNewInjuryOverviewPageModel;
                        ShowLoading();
                        await model.GetInjuryFileList();
                        if (pm._viewList.ContainsKey("Files") == true && pm._viewList["Files"] != null)
                        {
                            await (pm._viewList["Files"].BindingContext as StudentFilesTabPageModel).GetAllFiles();
                        }
                        HideLoading();
                    }
                    else if (pm.SelectedView.BindingContext is StudentFilesTabPageModel)
                    {
                        StudentFilesTabPageModel model = pm.SelectedView.BindingContext as StudentFilesTabPageModel;
                        ShowLoading();
                        await model.GetAllFiles();
                        HideLoading();
                    }
                    // Pops only after the refresh, so the page underneath already lists the new
                    // file. The pop happens even when the selected view matches none of the three
                    // types.
                    Pop();

                }
            }
            catch (Exception ex)
            {
                // Any failure during upload, navigation lookup or refresh is logged under the
                // upload command's name and not rethrown.
                App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_FILE_UPLOAD_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.UPLOAD_FILE_COMMAND);
            }
        })); }
    }
}
