/*
 * Backs a page where a coach attaches a form or labelled media file to an athlete, optionally tied
 * to an open injury. The first constructor loads the athlete forms list in the background, and
 * GetInjuriesTask must be called separately to fill the injury picker. UploadFileCommand checks
 * that a form or label is chosen, then uploads through the shared CameraHelper. After a successful
 * upload it finds the student overview page directly beneath this one, refreshes whichever file
 * list that page is showing, and pops back to it. MediaLabel cleans and length-limits any label
 * before it is used as the upload name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using System.Net.Http;
using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio.PageModels.Shared;
using RalriVio.Views;
using SkiaSharp;

namespace RalriVio.PageModels.Coach
{
    public class NewInjuryFormUploadPageModel : BasePageModel
    {
        /// <summary>
        /// Created lazily on first access to SelectedIndexComand, so every binding shares one
        /// instance.
        /// </summary>
        Command _selectedIndexComand;

        /// <summary>
        /// Only 0 and non-zero matter. The upload sends "true" for 0 and "false" for anything else.
        /// The first constructor starts it at 1; the second leaves it at 0.
        /// </summary>
        int _SelectedIndex;


        /// <summary>
        /// Set only by the second constructor, to the temp folder it creates.
        /// </summary>
        string storePath;
        int _injuryId;
        int _athleteID;
        int _mainItemId;
        /// <summary>
        /// When false, UploadFileCommand checks the selection and then does nothing more.
        /// </summary>
        bool UploadRightAway;
        /// <summary>
        /// Guid.Empty when no chat district is given, and always in the second constructor. It is
        /// sent as a string to the injury summary call.
        /// </summary>
        Guid _districtIdOfChat;

        /// <summary>
        /// Used when uploading a form. It clears the shared CameraHelper label, starts loading
        /// forms without waiting, and shows the view button only if App already holds a picked
        /// file.
        /// </summary>
        public NewInjuryFormUploadPageModel(CameraHelper _cam, int injuryId = 0, int athleteId = 0, int mainItemId = 0, bool _uploadRightAway = true, Guid? _districtIdOfChat = null) : base(true)
        {
            CamService = _cam;
            CamService.MediaLabel = string.Empty;
            _injuryId = injuryId;
            _athleteID = athleteId;
            _mainItemId = mainItemId;
            this._districtIdOfChat = _districtIdOfChat ?? Guid.Empty;

            SelectedIndex = 1;
            // This is async void, so the constructor returns before AthleteForms is filled.
            GetAthletesFormsByCriteria();
            BackBtnPressed = new Command(() =>
            {
                Pop();
            });
            OpenFileCommend = new Command(() =>
            {
                OpenFile();
            });

            DisplayImage = CamService.DisplayImage;
            UploadRightAway = _uploadRightAway;

            if(App.SelectedPickedFile==null)
                IsViewButtonVisible = false;
            else
                IsViewButtonVisible = true;

            SelectedDateForm = DateTime.Now;
        }

        public Command SelectedIndexComand
        {
            get
            {
                // The argument is converted to a string and then parsed as an integer. A null
                // argument leaves SelectedIndex unchanged.
                return _selectedIndexComand ?? (_selectedIndexComand = new Command(async (e) =>
                {

                    if (e != null)
                    {
                        SelectedIndex = e.ConvertToString().ConvertToInteger();
                    }

                }));
            }
        }
        public int SelectedIndex
        {
            get
            {
                return _SelectedIndex;
            }
            set
            {
                _SelectedIndex = value;
                onPropChange("SelectedIndex");
            }
        }

        /// <summary>
        /// Used when uploading labelled media. It fixes the label up front, does not load forms,
        /// and defaults to not uploading right away. The injury picker and view button keep their
        /// field defaults, both true.
        /// </summary>
        public NewInjuryFormUploadPageModel(CameraHelper _cam, string medialabel, int injuryId = 0, int athleteId = 0, bool _uploadRightAway=false) : base(true)
        {
            CamService = _cam;
            _injuryId = injuryId;
            _athleteID = athleteId;
            BackBtnPressed = new Command(() =>
            {
                Pop();
            });
            OpenFileCommend = new Command(() =>
            {
                OpenFile();
            });
            DisplayImage = CamService.DisplayImage;
            UploadRightAway = _uploadRightAway;
            CamService.MediaLabel = medialabel;
            // The label is read back from CamService and passed through the MediaLabel setter, so
            // it is cleaned before it is shown.
            MediaLabel = CamService.MediaLabel;
            storePath = App.Utility.CreateTempFolder("TempFile");
            SelectedDateForm = DateTime.Now;

        }

        private void OpenFile()
        {
            try
            {
                // The button flag stands in for a null check. When true, App.SelectedPickedFile is
                // assumed to be set. Failures are logged rather than raised.
                if (IsViewButtonVisible)
                {
                    Constants.OpenFile(App.SelectedPickedFile.FullPath, App.SelectedPickedFile.FileName, false);
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_FORM_UPLOAD_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.OPEN_FILE}");
            }
        }


        public bool PickerEnabled
        {
            get { return _pickerEnabled; }
            set
            {
                _pickerEnabled = value;
                onPropChange(nameof(PickerEnabled));
            }
        }
        public bool IsViewButtonVisible
        {
            get { return _isViewButtonVisible; }
            set
            {
                _isViewButtonVisible = value;
                onPropChange(nameof(IsViewButtonVisible));
            }
        }

        #region PROPERTIES
            public Command BackBtnPressed { get; set; }
            public Command OpenFileCommend { get; set; }

            ObservableCollection<IDValuePair> _openInjurySource;
            public ObservableCollection<IDValuePair> OpenInjurySource
            {
                get => _openInjurySource;
                set
                {
                    _openInjurySource = value;
                    onPropChange(nameof(OpenInjurySource));
                }
            }



            ObservableCollection<GetAthletesFormsByCriteriaModel> _athleteForms;
            public ObservableCollection<GetAthletesFormsByCriteriaModel> AthleteForms
            {
                get => _athleteForms;
                set
                {
                    _athleteForms = value;
                    onPropChange(nameof(AthleteForms));
                }
            }

            IDValuePair _selectedInjury;
            public IDValuePair SelectedInjury
            {
                get => _selectedInjury;
                set
                {
                    _selectedInjury = value;
                    onPropChange(nameof(SelectedInjury));
                }
            }

            GetAthletesFormsByCriteriaModel _selectedForm;
            public GetAthletesFormsByCriteriaModel SelectedForm
            {
                get => _selectedForm;
                set
                {
                    _selectedForm = value;
                    onPropChange(nameof(SelectedForm));
                }
            }
            ImageSource _displayImage;
            public ImageSource DisplayImage
            {
                get => _displayImage;
                set
                {
                    _displayImage = value;
                    onPropChange(nameof(DisplayImage));
                }
            }
        /// <summary>
        /// Key looked up in the overview page's _viewList to find the Files tab, if one has been
        /// created.
        /// </summary>
        const string Files = "Files";

        #endregion




        #region METHODS

        private async void GetAthletesFormsByCriteria()
        {
            try
            {
                // Returns quietly when offline, so AthleteForms stays null and the form picker is
                // empty.
                if (!await IsInternetAvailableAsync()) return;
                // Forms are filtered by the current district, the coach's user id and the app
                // mode, not by the athlete.
                var instanceResult = await AthleteApiCallCoach.Get().GetAthletesFormsByCriteria(App.DistrictID, App.DistrictGuid, App.CurrentUser.UserId, (int)App.CoachAppMode);
                if (instanceResult != null)
                {
                    AthleteForms = JsonConvert.DeserializeObject<ObservableCollection<GetAthletesFormsByCriteriaModel>>(CommonHelper.ConvertToString(instanceResult));

                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_FORM_UPLOAD_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_ATHLETES_FORMS_BY_CRITERIA}");
            }
        }

        public async Task GetInjuriesTask()
        {
            try
            {
                if (!await IsInternetAvailableAsync()) return;
                // Enabled before the call so the picker is usable while loading. It is disabled
                // again only when an injury id was given up front.
                PickerEnabled = true;
                var instanceResult = await AthleteApiCallCoach.Get().GetInjuryListSummary(CommonHelper.ConvertToString(_athleteID), CommonHelper.ConvertToString(_districtIdOfChat));
                if (instanceResult != null)
                {


                    var openInjuryListInScopeForStudent = JsonConvert.DeserializeObject<List<InjuryInfoMobile>>(CommonHelper.ConvertToString(instanceResult));

                    // Entry 0 is an "optional" placeholder, so choosing no injury is a valid
                    // selection.
                    List<IDValuePair> source = new List<IDValuePair>()
                    {
                         new IDValuePair() { ID = 0, Value = AppResources.SelectInjuryOptional }
                    };

                    // For example, two open injuries with ids 12 and 15 give a list of [0
                    // placeholder, 12, 15].
                    source.AddRange(openInjuryListInScopeForStudent.Select(o => new IDValuePair() { ID = o.InjuryID, Value = o.ChiefComplaint }));

                    OpenInjurySource = new ObservableCollection<IDValuePair>(source);

                    if (_injuryId == 0)
                        SelectedInjury =  OpenInjurySource.First();
                    else
                        SelectedInjury = OpenInjurySource.FirstOrDefault(id => id.ID == _injuryId);

                    if (_injuryId != 0)
                        PickerEnabled = false;
                }

            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_FORM_UPLOAD_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_INJURIES_TASK}");
            }
        }

        #endregion


        CameraHelper CamService;

        DateTime _selectedDateForm;
        public DateTime SelectedDateForm
        {
            get => _selectedDateForm;
            set
            {
                _selectedDateForm = value;
                onPropChange("SelectedDateForm");
            }
        }

        Command _uploadFileCommand;
        public Command UploadFileCommand
        {
            get
            {
                return _uploadFileCommand ?? (_uploadFileCommand = new Command(async () =>
                {
                    try
                    {
                        // The upload needs a name from one of two places. The chosen form's name
                        // is used first; the media label is used only when no form is chosen.
                        if (SelectedForm == null && string.IsNullOrEmpty(MediaLabel))
                        {
                            await AlertAsync(AppResources.PleaseSelectEligibilityOrAlternateForm);
                            return;
                        }

                        if (UploadRightAway)
                        {

                            ShowLoading();

                            // to upload file to server and save to DB
                            bool response = await CamService.UploadFormFile(_athleteID, _mainItemId, SelectedIndex == 0 ? "true" : "false", App.EnterYear, SelectedForm == null ? MediaLabel : SelectedForm.FormName, SelectedForm == null ? string.Empty : CommonHelper.ConvertToString(SelectedForm.ID), SelectedForm == null ? DateFormatString.GetTodayDateInFormat(CustomDateFormat.ISOFormat) : DateFormatString.GetDateInFormat(SelectedDateForm, CustomDateFormat.ISOFormat));

                            HideLoading();

                            // On failure the page stays open so the user can try again.
                            if (!response)
                            {
                                SimpleAlert(AppResources.ErrorWhileUploadingPhoto);
                                return;
                            }
                            else
                            {
                                // The top of the stack is this page, so Count - 2 is the page
                                // below it. For a stack of 4 pages, that is index 3 - 1 = 2. That
                                // page is expected to be a NewStudentOverviewPageModel.
                                var idx = Application.Current.MainPage.Navigation.NavigationStack.Count - 2;

                                NewStudentOverviewPageModel pageModel = Navigation.NavigationStack[idx].BindingContext as NewStudentOverviewPageModel;

                                // Only the tab currently on show is checked. The injury overview
                                // gets its file list refreshed, and then the Files tab too, if it
                                // has been created.
                                if (pageModel.SelectedView.BindingContext is NewInjuryOverviewPageModel)
                                {
                                    NewInjuryOverviewPageModel _pageModel = (NewInjuryOverviewPageModel)pageModel.SelectedView.BindingContext;
                                    ShowLoading();
                                    await _pageModel.GetInjuryFileList();


                                    if (pageModel._viewList.ContainsKey(Files) && pageModel._viewList[Files] != null)
                                    {
                                        StudentFilesTabPageModel _pageModel1 = pageModel._viewList[Files].BindingContext as StudentFilesTabPageModel;
                                        await _pageModel1.GetAllFiles();
                                    }
                                    HideLoading();
                                }
                                else if (pageModel.SelectedView.BindingContext is StudentFilesTabPageModel)
                                {
                                    StudentFilesTabPageModel _pageModel = (StudentFilesTabPageModel)pageModel.SelectedView.BindingContext;
                                    ShowLoading();
                                    await _pageModel.GetAllFiles();
                                    HideLoading();
                                }
                            }

                            // Reached only after a successful upload and refresh.
                            Pop();
                        }
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_FORM_UPLOAD_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.UPLOAD_FILE_COMMAND}");
                    }
                }));
            }
        }


        /// <summary>
        /// Backing fields for PickerEnabled and IsViewButtonVisible. Both start true, so both stay
        /// true in the second constructor.
        /// </summary>
        public bool _pickerEnabled = true;
        public bool _isViewButtonVisible = true;

        string _mediaLabel = string.Empty;
        public string MediaLabel
        {
            get => _mediaLabel;
            set
            {
                // Keeps only ASCII letters, digits and spaces, so "Knee X-ray #2" becomes "Knee
                // Xray 2". A null value is rejected by Regex.Replace, and the exception is thrown
                // to the caller.
                _mediaLabel = Regex.Replace(value, @"[^a-zA-Z0-9 ]", string.Empty);

                // Labels over 75 characters raise an alert and are cut to their first 74
                // characters. For example, an 80-character label keeps characters 0 to 73.
                if (_mediaLabel.Length > 75)
                {
                    SimpleAlert(AppResources.MaximumLengthAllowedForMediaLabel);
                    _mediaLabel = _mediaLabel.Substring(0, 74);
                }

                onPropChange("MediaLabel");
            }
        }
    }
}
