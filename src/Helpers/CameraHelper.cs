/*
 * Captures a photo, picks a photo, video or any file, and posts files as multipart form data to
 * the coach API under the current user's bearer token. Each selection method sets UploadEnabled to
 * false, keeps the chosen file in the private `file` field or in PickedFile, and mirrors it into
 * app-wide state: App.SelectedFile, App.SelectedPickedFile, App.MediaSelectedType and
 * App.TempPhotoFiles. upload, UploadFormFile and uploadFAEquipment send whatever those fields
 * hold, so a selection call must come first. The other upload methods take their files as
 * arguments. The two permission methods return a message when access is denied and null when it is
 * granted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using LorvaRel.Objects.SignalR;
using RalriVio.CoachApiCall;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Enums;
using RalriVio.LanguageResource;
using RalriVio.Models;
using MediaFile = Plugin.Media.Abstractions.MediaFile;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;

namespace RalriVio.Helpers
{
    public class CameraHelper
    {
        /// <summary>
        /// Starts empty rather than null. Only the MediaLabel setter writes it, and Regex.Replace
        /// throws ArgumentNullException on null, so this field never holds null.
        /// </summary>
        string _mediaLabel = string.Empty;
        /// <summary>
        /// Preview shown for the current selection. It is set to null for a video or a general
        /// file, since those have no image preview.
        /// </summary>
        ImageSource _imageSource = null;

        // Maui Media
        public FileResult PickedFile;

        // Xamarin
        MediaFile file;
        /// <summary>
        /// Display name of the last photo or file chosen. SelectVideo and
        /// TakeSinglePictureForPDFScanner leave it unchanged.
        /// </summary>
        string _selectedFileName = null;
		/// <summary>
		/// Path of the last picked video. Only SelectVideo writes it, and it is read through
		/// VideoURI.
		/// </summary>
		string _videoURI;

		/// <summary>
		/// Leaves MediaLabel empty. With an empty label, TakePicture names the photo just ".jpg",
		/// because "" does not end with ".png".
		/// </summary>
		public CameraHelper() { }

        public CameraHelper(string mediaLabel)
        {
            // Assigned through the property so the setter's character filter applies.
            MediaLabel = mediaLabel;
        }

        public bool ShowActivity { get; private set; }

        /// <summary>
        /// Set only when a capability check fails. It is never reset, so after a cancelled pick
        /// (false with no message) it can still hold text from an earlier failure.
        /// </summary>
        public string ErrorMessage { get; private set; }

        public string MediaLabel
        {
            get { return _mediaLabel; }
            // Removes every character except ASCII letters, digits and spaces. For example,
            // "Knee-MRI #2" is stored as "KneeMRI 2".
            set { _mediaLabel = Regex.Replace(value, @"[^a-zA-Z0-9 ]", string.Empty); }
        }

        /// <summary>
        /// Image preview of the current photo. Photos taken through the plugin or picked from the
        /// gallery use a stream source; the MAUI camera path uses a file source.
        /// </summary>
        public ImageSource DisplayImage
        {
            get { return _imageSource; }
            set { _imageSource = value; }
        }

        public string SelectedFileName
        {
            get { return _selectedFileName; }
            set { _selectedFileName = value; }
        }

        /// <summary>
        /// Read-only view of the last video path.
        /// </summary>
        public string VideoURI => _videoURI;

        /// <summary>
        /// Picks a video from the gallery. Unlike the photo methods, it does not set
        /// App.SelectedFile, App.SelectedPickedFile or SelectedFileName. Only the `file` field, the
        /// video URI and the media type change. It rethrows errors after logging them, so callers
        /// must handle exceptions.
        /// </summary>
        public async Task<bool> SelectVideo()
        {
            try
            {
                // Disabled first, so any early return or exception leaves uploading off until a
                // selection succeeds.
                UploadEnabled = false;
                // When picking is not supported, the method returns false and the `file` field
                // keeps whatever an earlier selection put there.
                if (!CrossMedia.Current.IsPickVideoSupported)
                {
                    ErrorMessage = "Permissions not granted to videos";
                    return false;
                }

                // ConfigureAwait(true) resumes on the captured context, so the property and App
                // updates below run where the call started.
                file = await CrossMedia.Current.PickVideoAsync().ConfigureAwait(true);

                // A null result means the user cancelled. No ErrorMessage is set in that case.
                if (file == null)
                {
                    return false;
                }

                DisplayImage = null;
                App.MediaSelectedType = MediaSelected.SelectedVideo;
                UploadEnabled = true;
                // The Contains check adds each path to the app-wide list once, so picking the same
                // file twice does not duplicate it.
                if (!App.TempPhotoFiles.Contains(file.Path))
                {
                    App.TempPhotoFiles.Add(file.Path);
				}
				_videoURI = file.Path;

				return true;
            }
            catch (Exception ex)
            {
                // Turns uploading off, hides any loading overlay the caller may have shown, logs
                // under a camera-service tag, and rethrows.
                UploadEnabled = false;
                UserDialogs.Instance.HideLoading();
                App.GlobalLog(ex, NewRelicConstant.CAMERA_SERVICE + NewRelicConstant.DOT + NewRelicConstant.SELECT_VIDEO);
                throw;
            }
        }

        /// <summary>
        /// True only after a selection succeeds. Every selection method except
        /// TakeSinglePictureForPDFScanner clears it on entry; the upload methods never change it.
        /// </summary>
        public bool UploadEnabled { get; private set; }

        /// <summary>
        /// Takes a photo with the MAUI MediaPicker instead of the media plugin. It copies the
        /// capture into the app cache and wraps that copy in a plugin MediaFile, so upload methods
        /// that read the `file` field handle it the same way as plugin photos. Errors are logged
        /// and rethrown.
        /// </summary>
        public async Task<bool> TakePictureiOSAsync()
        {
            try
            {
                UploadEnabled = false;
                // Returns false with no ErrorMessage when the device cannot capture.
                if (!MediaPicker.IsCaptureSupported)
                    return false;

                FileResult photo = await MediaPicker.CapturePhotoAsync();
                if (photo == null)
                    return false;

                // The cache copy is named after the captured file's own name.
                var tempFilePath = Path.Combine(FileSystem.CacheDirectory, photo.FileName);

                // The capture is written to disk because later steps read it by path: ReadFully,
                // and the compression in upload.
                using (var stream = await photo.OpenReadAsync())
                using (var fileStream = File.OpenWrite(tempFilePath))
                    await stream.CopyToAsync(fileStream);
             
                DisplayImage = ImageSource.FromFile(tempFilePath);
                App.MediaSelectedType = MediaSelected.TakenPicture;
                UploadEnabled = true;
                if (!App.TempPhotoFiles.Contains(tempFilePath))
                {
                    App.TempPhotoFiles.Add(tempFilePath);
                }
                // The stream factories here return null, so GetStream on this object yields null.
                // Consumers must read it through Path, as ReadFully does. The cache path also
                // serves as the album path.
                App.SelectedFile = new MediaFile(tempFilePath, () => { return null; }, () => { return null; }, tempFilePath, photo.FileName);
                file = App.SelectedFile;
                // Clears the picked-file slot so app-wide state points at only this photo.
                App.SelectedPickedFile = null;
                SelectedFileName = photo.FileName;

                return true;
            }
            catch (Exception ex)
            {
                UploadEnabled = false;
                App.GlobalLog(ex, NewRelicConstant.CAMERA_SERVICE + NewRelicConstant.DOT + NewRelicConstant.TAKE_PICTURE_IOS_ASYNC);
                throw;
            }
        }

        /// <summary>
        /// Takes a photo with the media plugin. Initialize runs first because the plugin's
        /// capability flags are checked right after it. Errors are logged and rethrown.
        /// </summary>
        public async Task<bool> TakePicture()
        {
            try
            {
                UploadEnabled = false;
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable
                    || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    ErrorMessage = AppResources.NoCameraAvailable;
                    return false;
                }

                // Builds the stored name from the sanitized label. For example, a label "Ankle 1"
                // becomes "Ankle 1.jpg"; a ".png" suffix would be kept as is.
                var medialabelStr = MediaLabel;
                if (!medialabelStr.EndsWith(".png"))
                {
                    medialabelStr += ".jpg";
                }

                // Saves the photo full size at quality 100 under the "RalriVio" directory and to
                // the album. Metadata is saved everywhere except iOS.
                file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = "RalriVio",
                    Name = medialabelStr,
                    PhotoSize = PhotoSize.Full,
                    CompressionQuality = 100,
                    SaveMetaData = !App.isIOS,
                    SaveToAlbum = true
                }).ConfigureAwait(true);

                if (file == null)
                {
                    return false;
                }

                // The lambda reads the `file` field each time the image loads, not a copy. If a
                // later selection replaces the field, this source streams the new file.
                DisplayImage =  ImageSource.FromStream(() =>
                {
                    return file.GetStream();
                });
                App.MediaSelectedType = MediaSelected.TakenPicture;
                UploadEnabled = true;
                if (!App.TempPhotoFiles.Contains(file.Path))
                {
                    App.TempPhotoFiles.Add(file.Path);
                }
                // Publishes the photo app-wide and clears the picked-file slot, so only one
                // selection is current.
                App.SelectedFile = file;
                App.SelectedPickedFile = null;
                SelectedFileName = App.SelectedFile.OriginalFilename;

                return true;
            }
            catch (Exception ex)
            {
                UploadEnabled = false;
                App.GlobalLog(ex, NewRelicConstant.CAMERA_SERVICE + NewRelicConstant.DOT + NewRelicConstant.TAKE_PICTURE);
                throw;
            }
        }

        /// <summary>
        /// Picks an existing photo from the gallery at full size and quality 100, then updates the
        /// preview and app state the same way TakePicture does. Errors are logged and rethrown.
        /// </summary>
        public async Task<bool> SelectPicture()
        {
            try
            {
                UploadEnabled = false;
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    ErrorMessage = AppResources.PermissionsNotGrantedToPhotos;
                    return false;
                }

                file = await CrossMedia.Current.PickPhotoAsync(new Plugin.Media.Abstractions.PickMediaOptions()
                {
                    PhotoSize = PhotoSize.Full,
                    CompressionQuality = 100,
                });

                if (file == null)
                {
                    return false;
                }

                // Like TakePicture, this preview reopens whatever the `file` field holds each time
                // it loads.
                DisplayImage = ImageSource.FromStream(() =>
                 {
                     return file.GetStream();
                 });

                App.MediaSelectedType = MediaSelected.SelectedPicture;
                UploadEnabled = true;
                if (!App.TempPhotoFiles.Contains(file.Path))
                {
                    App.TempPhotoFiles.Add(file.Path);
                }
                App.SelectedFile = file;
                App.SelectedPickedFile = null;
                SelectedFileName = App.SelectedFile.OriginalFilename;

                return true;
            }
            catch (Exception ex)
            {
                UploadEnabled = false;
                UserDialogs.Instance.HideLoading();
                App.GlobalLog(ex, NewRelicConstant.CAMERA_SERVICE + NewRelicConstant.DOT + NewRelicConstant.SELECT_PICTURE);
                throw;
            }
        }

        /// <summary>
        /// Uploads the photo or video held in the `file` field to an injury or athlete endpoint and
        /// returns true on success. If the field is null, ReadFully throws and the catch returns
        /// false. That happens after SelectFile, which clears the field. All errors, including the
        /// argument check below, are logged and turned into false rather than thrown.
        /// </summary>
        public async Task<bool> upload(int InjuryID = 0, int AthleteId = 0, string customFileName = "")
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var fileName = string.Empty;
                    if (!string.IsNullOrEmpty(customFileName))
                    {
                        // Routing the name through MediaLabel strips unsafe characters. A
                        // timestamp label loses its hyphen and becomes 14 digits.
                        MediaLabel = customFileName;
                    }
                    else
                    {
                        MediaLabel = DateTime.Now.ToString("yyyyMMdd-HHmmss");
                    }
                    // The name is filtered again after CommonHelper.ConvertToTrimString, given
                    // ".jpg", and has its spaces turned into underscores. For example, "Left knee"
                    // becomes "Left_knee.jpg", provided the helper returns it unchanged.
                    fileName = CommonHelper.ConvertToTrimString(MediaLabel);
                    fileName = Regex.Replace(fileName, @"[^a-zA-Z0-9 ]", string.Empty) + ".jpg";
                    fileName = fileName.Replace(" ", "_");

                    //Read File
                    var fileBytes = ReadFully(file);

                    // Compress File
                    if (fileName.EndsWith("jpg", StringComparison.OrdinalIgnoreCase) || fileName.EndsWith("png", StringComparison.OrdinalIgnoreCase))
                    {
                        // Because the name always ends in ".jpg" here, this branch always runs. A
                        // non-null result from Constants.CompressImage replaces the bytes; a null
                        // result keeps the original bytes.
                        if (fileBytes != null)
                        {
                            var compressedBytes = Constants.CompressImage(file.Path);
                            if (compressedBytes != null)
                            {
                                fileBytes = compressedBytes;
                            }
                        }
                        else
                        {
                            fileBytes = ReadFully(file);
                        }
                    }

                    //set content
                    var multiPartContent = new ByteArrayContent(fileBytes);
                    // Every upload is labelled image/jpeg, whatever the file holds. The Name
                    // parameter carries the selected media type as text.
                    multiPartContent.Headers.ContentType = MediaTypeHeaderValue.Parse("image/jpeg");
                    multiPartContent.Headers.ContentDisposition = ContentDispositionHeaderValue.Parse("attachment");
                    // Values are wrapped in literal quotes because NameValueHeaderValue does not
                    // add them.
                    multiPartContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("FileName", "\"" + fileName + "\""));
                    multiPartContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("Name", "\"" + CommonHelper.ConvertToString(App.MediaSelectedType) + "\""));

                    //Create Multipart Content
                    var multi = new MultipartFormDataContent();
                    // Added without a part name; the name travels only in the content-disposition
                    // parameters set above.
                    multi.Add(multiPartContent);

                    //Set Access token, Base URL
                    client.DefaultRequestHeaders.Add("Authorization", "bearer " + App.CurrentUser.AccessToken);
                    // A new HttpClient is created and disposed on every call. If App.CurrentUser
                    // is null, the line above throws and the method returns false.
                    client.BaseAddress = new Uri(ServerSites.CoachApiSite);

                    //Get endpoint
                    var endPoint = string.Empty;
                    bool isAthleteFile = false;
                    // Chooses the endpoint. InjuryID 5 with AthleteId 0 gives the injury URL
                    // ".../5". InjuryID 0 with AthleteId 9 gives the athlete URL with athlete and
                    // district query values and marks an athlete file. InjuryID 5 with AthleteId 9
                    // falls to the third branch, so it uses the injury URL and ignores the
                    // athlete. Any other mix, such as InjuryID -1, throws, and the catch returns
                    // false.
                    if (InjuryID > 0 && AthleteId == 0)
                    {
                        endPoint = AthleteEndPointCoach.ATHLETE_UPLOAD_INJURY_FILE + CoachAttribute.SLASH + CommonHelper.ConvertToString(InjuryID);
                    }
                    else if (InjuryID == 0 && AthleteId > 0)
                    {
                        isAthleteFile = true;
                        endPoint = $"{AthleteEndPointCoach.ATHLETE_UPLOAD_ATHLETE_FILE}{CoachAttribute.QUESTION_MARK}{CoachAttribute.ATHLETE_ID}{AthleteId}{CoachAttribute.AMPERSAND}{CoachAttribute.DISTRICT_GUID}{CommonHelper.ConvertToString(App.DistrictGuid)}";
                    }
                    else if (InjuryID > 0)
                    {
                        endPoint = AthleteEndPointCoach.ATHLETE_UPLOAD_INJURY_FILE + CoachAttribute.SLASH + CommonHelper.ConvertToString(InjuryID);
                    }
                    else
                    {
                        throw new Exception("Either InjuryId or AthleteId must be provided to upload file");
                    }

                    // The multipart content is disposed once the request completes; the using
                    // block disposes the client.
                    var response = await client.PostAsync(endPoint, multi);
                    multi.Dispose();

                    // On an error status, the user sees an alert naming the file and the method
                    // returns false. The `file` field is not disposed in that case.
                    if (!response.IsSuccessStatusCode)
                    {
                        UserDialogs.Instance.Alert(AppResources.ErrorWhileUploading + fileName);
                        return false;
                    }

                    var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    // Only injury uploads parse the response. It is read as a list of
                    // InjuryFileUploadResult, and each payload is broadcast over SignalR when a
                    // connection exists. Those calls are not awaited.
                    if (!isAthleteFile && !string.IsNullOrEmpty(body))
                    {
                        var fileUploadResults = JsonConvert.DeserializeObject<List<InjuryFileUploadResult>>(body);
                        foreach (var fileUploadResult in fileUploadResults)
                        {
                            foreach (var payload in fileUploadResult.Payloads)
                            {
                                App.SignalR?.InvokeAsync(SignalRMessageHubEvent.BroadcastNewMessage, payload);
                            }
                        }
                    }
                    // Disposes the MediaFile after success but leaves the field pointing at it.
                    file.Dispose();
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.CAMERA_SERVICE + NewRelicConstant.DOT + NewRelicConstant.UPLOAD);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lets the user pick any file and copies it into the app cache. Unlike the other pickers,
        /// errors are logged and returned as false rather than rethrown.
        /// </summary>
        public async Task<bool> SelectFile()
        {
            try
            {
                UploadEnabled = false;
                var result = await FilePicker.PickAsync();
                if (result == null)
                    return false;

                // Define a local path for saving the file
                var localFilePath = Path.Combine(FileSystem.CacheDirectory, result.FileName);

                // Save the file to a local directory
                using (var sourceStream = await result.OpenReadAsync())
                {
                    using (var destinationStream = File.Create(localFilePath))
                    {
                        await sourceStream.CopyToAsync(destinationStream);
                    }
                }

                App.MediaSelectedType = MediaSelected.SelectedFile;
                UploadEnabled = true;
                // Clearing the field means UploadFormFile sends PickedFile, while upload and
                // uploadFAEquipment return false until a photo or video is chosen again.
                file = null;
                DisplayImage = null;
                App.SelectedPickedFile = result;
                SelectedFileName = result.FileName;
                if (!App.TempPhotoFiles.Contains(localFilePath))
                {
                    App.TempPhotoFiles.Add(localFilePath);
                }
                // The cache copy's path is stored app-wide. PickedFile still points at the
                // picker's own path, and that is the path UploadFormFile reads.
                App.SelectedPickedFileLocation = localFilePath;
                PickedFile = App.SelectedPickedFile;

                return true;
            }
            catch (Exception ex)
            {
                UploadEnabled = false;
                UserDialogs.Instance.HideLoading();
                App.GlobalLog(ex, NewRelicConstant.CAMERA_SERVICE + NewRelicConstant.DOT + NewRelicConstant.SELECT_FILE);
                return false;
            }
        }

        /// <summary>
        /// Uploads the current photo or picked file as a note attached to an athlete item. The form
        /// values travel in the query string. The name comes from FormName, or from the current
        /// time when FormName is empty. On success, both selections are cleared; on failure or
        /// exception, they are kept.
        /// </summary>
        public async Task<bool> UploadFormFile(int AthleteID, int MainItemId, string Confidential, int OnlineFormYear, string FormName = "", string FormId = "", string FormStart = "")
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var fileName = string.Empty;

                    if (!string.IsNullOrEmpty(FormName))
                    {
                        MediaLabel = FormName;
                    }
                    else
                    {
                        MediaLabel = DateFormatString.GetTodayDateInFormat("yyyyMMdd-HHmmss");
                    }

                    // Create fileBytes
                    byte[] fileBytes = null;

                    // A camera or gallery file in the field takes precedence over PickedFile, and
                    // SelectFile clears the field, so a file picked after a photo is the one
                    // sent. If neither is set, fileBytes stays null and the
                    // ByteArrayContent constructor throws, which ends in the catch and returns
                    // false.
                    if (file != null)
                    {
                        fileBytes = ReadFully(file);
                        fileName = CommonHelper.ConvertToTrimString(MediaLabel);
                        fileName = Regex.Replace(fileName, @"[^a-zA-Z0-9 ]", string.Empty) + ".jpg";
                        fileName = fileName.Replace(" ", "_");
                    }
                    else if (PickedFile != null)
                    {
                        // The picked file keeps its own extension. For example, with a picked
                        // "scan.pdf" and FormName "Physical Form", the name becomes
                        // "Physical_Form.pdf". A file with no extension produces a name ending in
                        // ".".
                        var extension = Path.GetExtension(PickedFile.FileName)?.TrimStart('.');
                        fileBytes = File.ReadAllBytes(PickedFile.FullPath);
                        fileName = CommonHelper.ConvertToTrimString(MediaLabel);
                        fileName = Regex.Replace(fileName, @"[^a-zA-Z0-9 ]", string.Empty) + "." + extension;
                        fileName = fileName.Replace(" ", "_");
                    }

                    // Compression needs the `file` field, so a picked .jpg or .png is sent without
                    // compression.
                    if (fileName.EndsWith("jpg", StringComparison.OrdinalIgnoreCase) || fileName.EndsWith("png", StringComparison.OrdinalIgnoreCase))
                    {
                        if (fileBytes != null && file != null)
                        {
                            var compressedBytes = Constants.CompressImage(file.Path);
                            if (compressedBytes != null)
                            {

                                fileBytes = compressedBytes;
                            }
                        }
                    }

                    //set content
                    var multiPartContent = new ByteArrayContent(fileBytes);
                    // The part is labelled image/jpeg even when the picked file is a PDF or
                    // another type.
                    multiPartContent.Headers.ContentType = MediaTypeHeaderValue.Parse("image/jpeg");
                    multiPartContent.Headers.ContentDisposition = ContentDispositionHeaderValue.Parse("attachment");
                    multiPartContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("FileName", "\"" + fileName + "\""));
                    multiPartContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("Name", "\"" + CommonHelper.ConvertToString(App.MediaSelectedType) + "\""));

                    //Create Multipart Content
                    var multi = new MultipartFormDataContent();
                    multi.Add(multiPartContent);

                    //Set Access token, Base URL
                    client.DefaultRequestHeaders.Add("Authorization", "bearer " + App.CurrentUser.AccessToken);
                    client.BaseAddress = new Uri(ServerSites.CoachApiSite);

                    //Get endpoint
                    var endPoint = AthleteEndPointCoach.ATHLETE_UPLOAD_NOTE + CoachAttribute.QUESTION_MARK
                        + CoachAttribute.ATHLETE_ID + AthleteID + CoachAttribute.AMPERSAND
                        + CoachAttribute.MAIN_ITEM_ID + MainItemId + CoachAttribute.AMPERSAND
                        + CoachAttribute.NOTE_NAME + Uri.EscapeDataString(FormName ?? string.Empty) + CoachAttribute.AMPERSAND
                        + CoachAttribute.IS_CONFIDENTIAL + Uri.EscapeDataString(Confidential ?? string.Empty) + CoachAttribute.AMPERSAND
                        + CoachAttribute.FORM_ID + Uri.EscapeDataString(FormId ?? string.Empty) + CoachAttribute.AMPERSAND
                        + CoachAttribute.ONLINE_FORM_YEAR + OnlineFormYear + CoachAttribute.AMPERSAND
                        + CoachAttribute.USER_LOGIN_ID + App.CurrentUser.UserId + CoachAttribute.AMPERSAND
                        + CoachAttribute.DISTRICT_GUID + App.DistrictGuid + CoachAttribute.AMPERSAND
                        + CoachAttribute.FORM_START_DATE + Uri.EscapeDataString(FormStart ?? string.Empty);

                    // In the URL built above, the string arguments are escaped with
                    // Uri.EscapeDataString and null strings become empty. The numbers, the user id
                    // and the district GUID are appended as they are.
                    var response = await client.PostAsync(endPoint, multi);
                    multi.Dispose();

                    if (!response.IsSuccessStatusCode)
                    {
                        UserDialogs.Instance.Alert(AppResources.ErrorWhileUploading + fileName);
                        return false;
                    }
                    var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    // Both selections are cleared only after a successful post, so the next call
                    // needs a fresh selection.
                    PickedFile = null;
                    file = null;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.CAMERA_SERVICE + NewRelicConstant.DOT + NewRelicConstant.UPLOAD_FORM_FILE);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uploads a stored InjuryFile to one injury. The parameter named file hides the field, so
        /// the bytes come from file.FilePath, and the name is its FileName with ".jpg" added. On
        /// success it disposes App.SelectedFile, not the argument.
        /// </summary>
        public async Task<bool> uploadFileForNewInjury(int InjuryID, InjuryFile file)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var fileName = file.FileName + ".jpg";

                    //set content
                    var multiPartContent = new ByteArrayContent(File.ReadAllBytes(file.FilePath));
                    multiPartContent.Headers.ContentType = MediaTypeHeaderValue.Parse("image/jpeg");
                    multiPartContent.Headers.ContentDisposition = ContentDispositionHeaderValue.Parse("attachment");
                    multiPartContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("FileName", "\"" + fileName + "\""));
                    multiPartContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("Name", "\"" + CommonHelper.ConvertToString(App.MediaSelectedType) + "\""));

                    //Create Multipart Content
                    var multi = new MultipartFormDataContent();
                    multi.Add(multiPartContent);

                    //Set Access token, Base URL
                    client.DefaultRequestHeaders.Add("Authorization", "bearer " + App.CurrentUser.AccessToken);
                    client.BaseAddress = new Uri(ServerSites.CoachApiSite);

                    // If InjuryID is not positive, endPoint stays empty and the request goes to
                    // the BaseAddress alone.
                    var endPoint = string.Empty;
                    if (InjuryID > 0)
                    {
                        endPoint = AthleteEndPointCoach.ATHLETE_UPLOAD_INJURY_FILE + CoachAttribute.SLASH + CommonHelper.ConvertToString(InjuryID);
                    }

                    var response = await client.PostAsync(endPoint, multi);
                    multi.Dispose();

                    if (!response.IsSuccessStatusCode)
                    {
                        UserDialogs.Instance.Alert(AppResources.ErrorWhileUploading + fileName);
                        return false;
                    }
                    App.SelectedFile.Dispose();
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.CAMERA_SERVICE + NewRelicConstant.DOT + NewRelicConstant.UPLOAD_FILE_FOR_NEW_INJURY);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends every media file in one multipart request to a chat message's upload endpoint,
        /// which also carries the current athlete's district id. An empty collection posts an empty
        /// multipart body; a null collection throws, and the catch returns false.
        /// </summary>
        public async Task<bool> uploadMultipleToHealth(Guid ChatMessageID, ObservableCollection<Models.MediaFile> mediaFiles)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    //Create Multipart Content
                    var multi = new MultipartFormDataContent();

                    //insert old files
                    foreach (var fileData in mediaFiles)
                    {
                        // The name is the last '/' segment of the path. For example,
                        // "/cache/IMG_1.jpg" gives "IMG_1.jpg", while a path ending in '/' gives
                        // an empty segment, which is replaced by a generated name.
                        var fileName = fileData.Path.Split('/').LastOrDefault();
                        if (string.IsNullOrEmpty(fileName))
                        {
                            fileName = Constants.GenerateFileName();
                        }

                        //set content
                        var multiPartContent = new ByteArrayContent(File.ReadAllBytes(fileData.Path));
                        multiPartContent.Headers.ContentType = MediaTypeHeaderValue.Parse("image/jpeg");
                        multiPartContent.Headers.ContentDisposition = ContentDispositionHeaderValue.Parse("attachment");
                        multiPartContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("FileName", "\"" + fileName + "\""));
                        // Each part is tagged with its own file's media type rather than the
                        // app-wide selection.
                        multiPartContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("Name", "\"" + CommonHelper.ConvertToString(fileData.mediaSelected) + "\""));
                        multi.Add(multiPartContent);
                    }
                    //Set Access token, Base URL
                    client.DefaultRequestHeaders.Add("Authorization", "bearer " + App.CurrentUser.AccessToken);
                    client.BaseAddress = new Uri(ServerSites.CoachApiSite);

                    var endPoint = ChatEndPointCoach.CHAT_UPLOAD_FILE + ChatMessageID.ToString() + "/" + CommonHelper.ConvertToString(App.CurrentAthleteDistrictId);

                    var response = await client.PostAsync(endPoint, multi);
                    multi.Dispose();

                    if (!response.IsSuccessStatusCode)
                    {
                        UserDialogs.Instance.Alert(AppResources.ErrorWhileUploadingFiles);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.CAMERA_SERVICE + NewRelicConstant.DOT + NewRelicConstant.UPLOAD_MULTIPLE_TO_HEALTH);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Posts medical documents for an injury: any listed files plus one optional MediaFile, all
        /// in a single request. The file parameter hides the field. If both inputs are null, an
        /// empty multipart body is still posted.
        /// </summary>
        public async Task<bool> uploadMedDocToHealth(int injuryId ,InjuryFileType injuryFileType , ObservableCollection<Models.MediaFile> mediaFiles = null, MediaFile file = null)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    //Create Multipart Content
                    var multi = new MultipartFormDataContent();

                    //insert old files
                    if (mediaFiles != null)
                    {
                        foreach (var fileData in mediaFiles)
                        {
                            var fileName = fileData.Path.Split('/').LastOrDefault();
                            if (string.IsNullOrEmpty(fileName))
                            {
                                fileName = Constants.GenerateFileName();
                            }

                            //set content
                            var multiPartContent = new ByteArrayContent(File.ReadAllBytes(fileData.Path));
                            multiPartContent.Headers.ContentType = MediaTypeHeaderValue.Parse("image/jpeg");
                            multiPartContent.Headers.ContentDisposition = ContentDispositionHeaderValue.Parse("attachment");
                            multiPartContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("FileName", "\"" + fileName + "\""));
                            multiPartContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("Name", "\"" + CommonHelper.ConvertToString(fileData.mediaSelected) + "\""));
                            multi.Add(multiPartContent);
                        }
                    }
                    
                    //insert taken file if any
                    if (file != null)
                    {
                        // Uses the same last-segment naming as the list loop above, with a
                        // generated name as fallback.
                        var fileName = file.Path.Split('/').LastOrDefault();
                        if (string.IsNullOrEmpty(fileName))
                        {
                            fileName = Constants.GenerateFileName();
                        }

                        //set content
                        var multiPartContent = new ByteArrayContent(File.ReadAllBytes(file.Path));
                        multiPartContent.Headers.ContentType = MediaTypeHeaderValue.Parse("image/jpeg");
                        multiPartContent.Headers.ContentDisposition = ContentDispositionHeaderValue.Parse("attachment");
                        multiPartContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("FileName", "\"" + fileName + "\""));
                        // The single file is tagged with the app-wide media type, not a per-file
                        // value.
                        multiPartContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("Name", "\"" + App.MediaSelectedType.ToString() + "\""));
                        multi.Add(multiPartContent);
                    }
                
                    //Set Access token, Base URL
                    client.DefaultRequestHeaders.Add("Authorization", "bearer " + App.CurrentUser.AccessToken);
                    client.BaseAddress = new Uri(ServerSites.CoachApiSite);

                    // The injury file type is sent as its integer value in the path, followed by
                    // the current athlete's district id.
                    var endPoint = AthleteEndPointCoach.ATHLETE_UPLOAD_INJURY_FILE + CoachAttribute.SLASH + CommonHelper.ConvertToString(injuryId) + CoachAttribute.SLASH + (int)injuryFileType + CoachAttribute.SLASH + CommonHelper.ConvertToString(App.CurrentAthleteDistrictId);

                    var response = await client.PostAsync(endPoint, multi);
                    multi.Dispose();

                    // On success, the response is handled like upload's: each payload is broadcast
                    // over SignalR, and those calls are not awaited. An error status shows an
                    // alert and returns false.
                    if (response.IsSuccessStatusCode)
                    {
                        var body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                        if (!string.IsNullOrEmpty(body))
                        {
                            var fileUploadResults = JsonConvert.DeserializeObject<List<InjuryFileUploadResult>>(body);
                            foreach (var fileUploadResult in fileUploadResults)
                            {
                                foreach (var payload in fileUploadResult.Payloads)
                                {
                                    App.SignalR?.InvokeAsync(SignalRMessageHubEvent.BroadcastNewMessage, payload);
                                }
                            }
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.Alert(AppResources.ErrorWhileUploadingFiles);
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.CAMERA_SERVICE + NewRelicConstant.DOT + NewRelicConstant.UPLOAD_MED_DOC_TO_HEALTH);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Posts the `file` field as image/png, under the caller's file name, to a caller-supplied
        /// relative endpoint. An error status returns false without an alert; a success disposes
        /// the MediaFile.
        /// </summary>
        public async Task<bool> uploadFAEquipment(string endpoint, string fName)
        {
            try
            {
                using (var client = new HttpClient())
                {
                    //set content
                    var multiPartContent = new ByteArrayContent(ReadFully(file));
                    multiPartContent.Headers.ContentType = MediaTypeHeaderValue.Parse("image/png");
                    multiPartContent.Headers.ContentDisposition = ContentDispositionHeaderValue.Parse("attachment");
                    multiPartContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("FileName", "\"" + fName + "\""));
                    multiPartContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("Name", "\"" + CommonHelper.ConvertToString(App.MediaSelectedType) + "\""));

                    //Create Multipart Content
                    var multi = new MultipartFormDataContent();
                    multi.Add(multiPartContent);

                    //Set Access token, Base URL
                    client.DefaultRequestHeaders.Add("Authorization", "bearer " + App.CurrentUser.AccessToken);
                    client.BaseAddress = new Uri(ServerSites.CoachApiSite);

                    //Get endpoint
                    var response = await client.PostAsync(endpoint, multi);
                    multi.Dispose();

                    if (!response.IsSuccessStatusCode)
                        return false;

                    file.Dispose();
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.CAMERA_SERVICE + NewRelicConstant.DOT + NewRelicConstant.UPLOAD_FA_EQUIPMENT);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts with float division before widening to double. For example, 3,145,728 bytes
        /// gives 3.0 MB.
        /// </summary>
        static double ConvertBytesToMegabytes(long bytes)
        {
            return (bytes / 1024f) / 1024f;
        }

        /// <summary>
        /// Loads the whole file into memory by path. A null file throws NullReferenceException, and
        /// a missing path throws an IO exception, both of which the calling methods catch.
        /// </summary>
        static byte[] ReadFully(MediaFile file)
        {
            return File.ReadAllBytes(file.Path);
        }
        /// <summary>
        /// Takes one full-size photo, named MediaLabel plus ".jpg", into the "FMS" directory. It
        /// sets only the `file` field, the media type and the temp-file list. No preview is made,
        /// and UploadEnabled, App.SelectedFile and SelectedFileName stay as they were. Errors are
        /// logged and rethrown.
        /// </summary>
        public async Task<bool> TakeSinglePictureForPDFScanner()
        {
            try
            {
                await CrossMedia.Current.Initialize();

                if (!CrossMedia.Current.IsCameraAvailable
                    || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    ErrorMessage = "No camera available!";
                    return false;
                }

                file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Directory = "FMS",
                    Name = MediaLabel + ".jpg",
                    PhotoSize = PhotoSize.Full,
                    CompressionQuality = 100
                }).ConfigureAwait(true);

                if (file == null)
                {
                    return false;
                }

                App.MediaSelectedType = MediaSelected.TakenPicture;
                if (!App.TempPhotoFiles.Contains(file.Path))
                {
                    App.TempPhotoFiles.Add(file.Path);
                }
                return true;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.CAMERA_SERVICE + NewRelicConstant.DOT + NewRelicConstant.TAKE_SINGLE_PICTURE_FOR_PDF_SCANNER);
                throw;
            }
        }

        /// <summary>
        /// Checks camera permission and requests it if needed, returning a message when it is still
        /// denied. Only once the camera is granted does it go on to the storage check, so null
        /// means both were granted.
        /// </summary>
        public async Task<string> PermissionCheck()
        {
            if (await Permissions.CheckStatusAsync<Permissions.Camera>() != PermissionStatus.Granted)
            {
                if(await Permissions.RequestAsync<Permissions.Camera>() != PermissionStatus.Granted)
                {
                    return "Camera permission is required for taking photo";
                }
            }

            return await storagePermissionCheck();
        }

        /// <summary>
        /// Checks and, if needed, requests storage-read permission. Returns null when granted, or a
        /// message when the request is denied.
        /// </summary>
        public async Task<string> storagePermissionCheck()
        {
            if (await Permissions.CheckStatusAsync<Permissions.StorageRead>() != PermissionStatus.Granted)
            {
                if(await Permissions.RequestAsync<Permissions.StorageRead>() != PermissionStatus.Granted)
                {
                    return "Storage permission is required for taking photo";
                }
            }

            return null;
        }
    }
}
