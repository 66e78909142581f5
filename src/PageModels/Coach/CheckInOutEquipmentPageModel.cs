/*
 * View model for a page that checks one equipment item in or out. The constructor fixes the mode
 * and the ids for the whole page. In check-out mode, typed text drives a school-or-student search,
 * and a tapped result becomes the selection. An optional photo is taken or picked through a
 * CameraHelper whose file name comes from a GUID. CheckInOutCmd then either makes a plain API call
 * or uploads the photo with the request, and pops the page on success. ImgSrc doubles as the flag
 * that says which of those two paths to take.
 */
using System;
using System.Collections.Generic;
using RalriVio.CoachApiCall;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using LorvaRel.Objects.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Pages.Shared;
using RalriVio.PageModels.Shared;
using Microsoft.Maui.Controls;
using System.Collections.ObjectModel;

namespace RalriVio.PageModels.Coach
{
    public class CheckInOutEquipmentPageModel : BasePageModel
    {
        private FAEquipmentType _fAEquipmentType;
        private int _itemId;
        private int _equipmentId;
        private bool _isCheckingOut;
        private int _schoolId;
        private int _sportId;
        private bool _isLoaned;
        private string _enteredText;
        private Command _textChangedCmd;
        private ObservableCollection<SchoolStudentSearchResultList> _listViewItems;
        private Command _itemTapCommand;
        private SchoolStudentSearchResultList _selectedSchoolStudentSearchResultList;
        private string _imgSrc;
        /// <summary>
        /// Also works as a marker: CheckInOutCmd compares ImgSrc with this value to decide whether
        /// a photo was attached.
        /// </summary>
        private string defaultImage = "equipment_placeholder.png";
        /// <summary>
        /// GUID text shared by the camera file name (with ".png" added) and the fileName query
        /// parameter of the upload path.
        /// </summary>
        private string photoName;
        private CameraHelper cam;
        private Command _takeSelectPictureCmd;
        private Command _checkInOutCmd;

        public CheckInOutEquipmentPageModel(bool isCheckingOut, FAEquipmentType fAEquipmentType, int itemId, int equipmentId, int schoolId,int sportId, bool isLoaned) : base(false)
        {
            IsNotRootPage = true;
            ShowLogo = true;
            ShowTitle = false;
            _isCheckingOut = isCheckingOut;
            _fAEquipmentType = fAEquipmentType;
            _itemId = itemId;
            _equipmentId = equipmentId;
            _schoolId = schoolId;
            _sportId = sportId;
            _isLoaned = isLoaned;
            // These layout flags are plain auto-properties that raise no change notification, so
            // they are only set here, before the view binds.
            if (_isCheckingOut)
            {
                ShowCheckOutLayout = true;
                ShowCheckInLayout = false;
            }
            else
            {
                ShowCheckOutLayout = false;
                ShowCheckInLayout = true;
            }
            photoName = CommonHelper.ConvertToString(Guid.NewGuid());
            cam = new CameraHelper(photoName + ".png");
            ImgSrc = defaultImage;
        }

        public override void OnAppearing(params object[] o)
        {
            base.OnAppearing(o);
            // A fresh list replaces App.TempPhotoFiles each time the page appears.
            App.TempPhotoFiles = new List<string>();
        }

        public string CheckInOutText
        {
            get
            {
                if (!_isCheckingOut)
                    return AppResources.CheckIn;
                else
                    return AppResources.CheckOut;
            }
        }

        public string EnteredText
        {
            get
            {
                return _enteredText;
            }
            set
            {
                // Null is ignored and the previous text is kept. Other values are stored trimmed,
                // so "  Ann " becomes "Ann".
                if (value == null)
                {
                    return;
                }
                _enteredText = CommonHelper.ConvertToTrimString(value);
                onPropChange(nameof(EnteredText));
            }
        }

        /// <summary>
        /// Text shorter than 3 characters clears both the results and the selection. For example,
        /// "An" clears them, while "Ann" runs a search. GetSchoolStudentName is started without
        /// being awaited, so the command returns before the results arrive.
        /// </summary>
        public Command TextChangedCmd => _textChangedCmd ?? (_textChangedCmd = new Command(() =>
        {
            if (String.IsNullOrEmpty(EnteredText))
            {
                ListViewItems = new ObservableCollection<SchoolStudentSearchResultList>();
                SelectedSchoolStudentSearchResultList = null;
            }
            else if (EnteredText.Length < 3)
            {
                ListViewItems = new ObservableCollection<SchoolStudentSearchResultList>();
                SelectedSchoolStudentSearchResultList = null;
            }
            else
            {
                // If the text no longer matches the selected entry's trimmed FullNameSID, the
                // selection is dropped. This stops an earlier pick from being submitted under
                // edited text.
                if (SelectedSchoolStudentSearchResultList != null && EnteredText != CommonHelper.ConvertToTrimString(SelectedSchoolStudentSearchResultList.FullNameSID))
                    SelectedSchoolStudentSearchResultList = null;
                GetSchoolStudentName();
            }
        }));

        public ObservableCollection<SchoolStudentSearchResultList> ListViewItems
        {
            get
            {
                return _listViewItems;
            }
            set
            {
                _listViewItems = value;
                onPropChange(nameof(ListViewItems));
            }
        }

        public Command ItemTapCommand => _itemTapCommand ?? (_itemTapCommand = new Command((e) =>
        {
            var item = e as SchoolStudentSearchResultList;
            // The tapped item's four fields are copied into a new object rather than stored by
            // reference.
            SelectedSchoolStudentSearchResultList = new SchoolStudentSearchResultList
            {
                ID = item.ID,
                SID = item.SID,
                FullNameSID = item.FullNameSID,
                SearchType = item.SearchType
            };
            // Setting the text to FullNameSID makes the comparison in TextChangedCmd match, so the
            // selection survives the text change this triggers.
            EnteredText = SelectedSchoolStudentSearchResultList.FullNameSID;
            ListViewItems = new ObservableCollection<SchoolStudentSearchResultList>();
        }));

        public SchoolStudentSearchResultList SelectedSchoolStudentSearchResultList
        {
            get
            {
                return _selectedSchoolStudentSearchResultList;
            }
            set
            {
                _selectedSchoolStudentSearchResultList = value;
                onPropChange("SelectedSchoolStudentSearchResult");
            }
        }

        /// <summary>
        /// Returns with no message when offline. _isLoaned is passed as a string, and the API
        /// result replaces ListViewItems wholesale.
        /// </summary>
        private async Task GetSchoolStudentName()
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                ShowLoading();
                ListViewItems = await UserApiCallCoach.Get().GetSchoolsOrStudentsForCheckingInOutEquipment(CommonHelper.ConvertToString(_isLoaned), CommonHelper.ConvertToTrimString(EnteredText),_schoolId, _sportId);
                HideLoading();
            }
            catch (Exception ex)
            {
                // On failure the error is logged, the spinner is hidden and an alert is shown.
                // ListViewItems keeps its previous contents.
                App.GlobalLog(ex, NewRelicConstant.CHECKIN_OUT_EQUIPMENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_SCHOOL_STUDENT_NAME);
                HideLoading();
                AlertAsync(AppResources.ErrorWhileSearchingStudentsSchools);
            }
        }

        public string ImgSrc
        {
            get
            {
                return _imgSrc;
            }
            set
            {
                _imgSrc = value;
                onPropChange(nameof(ImgSrc));
            }
        }

        /// <summary>
        /// A parameter of "0" takes a new photo; any other value picks one from storage. On success
        /// ImgSrc becomes the path read from App.SelectedFile. On cancel it returns to the
        /// placeholder, which drops any earlier photo from the submission. On an exception ImgSrc
        /// is left unchanged.
        /// </summary>
        public Command TakeSelectPictureCmd => _takeSelectPictureCmd ?? (_takeSelectPictureCmd = new Command(async (e) =>
        {
            if (e as string == "0")
            {
                try
                {
                    var picked = await cam.TakePicture();
                    if (picked)
                    {
                        ImgSrc = App.SelectedFile.Path;
                    }
                    else
                        ImgSrc = defaultImage;
                }
                catch (Exception ex)
                {
                    App.GlobalLog(ex, NewRelicConstant.CHECKIN_OUT_EQUIPMENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.TAKE_SELECT_PICTURE_CMD);
                    AlertAsync(AppResources.AnErrorOccurredWhileSelectingPicture);
                }
            }
            else
            {
                try
                {
                    var picked = await cam.SelectPicture();
                    if (picked)
                    {
                        ImgSrc = App.SelectedFile.Path;
                    }
                    else
                        ImgSrc = defaultImage;
                }
                catch (Exception ex)
                {
                    App.GlobalLog(ex, NewRelicConstant.CHECKIN_OUT_EQUIPMENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.TAKE_SELECT_PICTURE_CMD);
                    AlertAsync(AppResources.AnErrorOccurredWhileSelectingPicture);
                }
            }
        }));

        public bool ShowCheckOutLayout
        {
            get;
            set;
        }

        public bool ShowCheckInLayout
        {
            get;
            set;
        }

        public Command CheckInOutCmd => _checkInOutCmd ?? (_checkInOutCmd = new Command(async () =>
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                // The literal text "null" is sent for whichever id does not apply, because both
                // values go into the request as strings.
                string athleteId = "null";
                string loanedSchoolId = "null";
                // Check-out requires a selected entry. A Student search type fills athleteId; any
                // other type fills loanedSchoolId. Check-in sends "null" for both.
                if (_isCheckingOut)
                {
                    if (SelectedSchoolStudentSearchResultList != null)
                    {
                        if (SelectedSchoolStudentSearchResultList.SearchType == Enums.SearchType.Student)
                        {
                            athleteId = CommonHelper.ConvertToString(SelectedSchoolStudentSearchResultList.ID);
                        }
                        else
                        {
                            loanedSchoolId = CommonHelper.ConvertToString(SelectedSchoolStudentSearchResultList.ID);
                        }
                    }
                    else
                    {
                        AlertAsync(AppResources.PleaseEnterAValidSchoolOrStudent);
                        return;
                    }
                }
                ShowLoading();
                // With no photo, success is judged by whether the string form of the result
                // contains "success". A null result produces no message at all.
                if (CommonHelper.AreStringsEqual(ImgSrc, defaultImage))
                {
                    ShowLoading();
                    var result = await UserApiCallCoach.Get().CheckInOutFAEquipmentItem((int)_fAEquipmentType, _equipmentId, _itemId, athleteId, loanedSchoolId, _isCheckingOut);
                    HideLoading();
                    if (result != null)
                    {
                        if (CommonHelper.ConvertToString(result).Contains("success"))
                        {
                            await AlertAsync($"Equipment is {(_isCheckingOut ? "checked out!" : "checked in!")}");
                            App.Settings.SetAppRatePopupShow(true);
                            Pop();
                        }
                        else
                            await AlertAsync($"Error while {(_isCheckingOut ? "checking out" : "checking in")}.");
                    }
                }
                else
                {
                    // With a photo, every parameter travels in this query string, and the camera
                    // helper uploads the file saved under photoName with ".png".
                    string path = $"User/CheckInOutFAEquipmentItem?inventoryType={(int)_fAEquipmentType}&instrumentId={_equipmentId}&itemId={_itemId}&athleteId={athleteId}&loanedSchoolId={loanedSchoolId}&isCheckingOut={_isCheckingOut}&fileName={photoName}";
                    ShowLoading();
                    var uploadDone = await cam.uploadFAEquipment(path, photoName + ".png");
                    HideLoading();
                    if (uploadDone)
                    {
                        // After a success the app-rating popup flag is set, and then the page is
                        // popped.
                        await AlertAsync($"Equipment is {(_isCheckingOut ? "checked out!" : "checked in!")}");
                        App.Settings.SetAppRatePopupShow(true);
                        Pop();
                    }
                    else
                    {
                        await AlertAsync($"Error while {(_isCheckingOut ? "checking out" : "checking in")}.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the API or upload, is logged and reported with
                // the same error text as a failed result.
                App.GlobalLog(ex, NewRelicConstant.CHECKIN_OUT_EQUIPMENT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.CHECK_IN_OUT_CMD);
                HideLoading();
                AlertAsync($"Error while {(_isCheckingOut ? "checking out" : "checking in")}.");
            }
        }));
    }
}
