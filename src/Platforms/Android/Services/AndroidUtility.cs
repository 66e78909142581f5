/*
 * Android implementation of IUtility, covering file and temp-folder helpers, image resizing and
 * JPEG compression, media picking, toasts, orientation and logging. Picking starts in
 * PickPhotosAsync or PickVideosAsync. PickMediaAsync stores a TaskCompletionSource in
 * mediaPickedTcs and launches a chooser under MultiPickerResultCode, and it awaits that task. The
 * task completes only when OnActivityResult receives the same request code. OnActivityResult turns
 * each returned URI into a MediaFile through CreateMediaFileFromUri and GetRealPathFromURI, which
 * write rotated full-size and quarter-scale copies into the TmpMedia folder. It raises a per-item
 * event and a completion event, and then finishes the task.
 */
using System.Collections.ObjectModel;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Media;
using Android.OS;
using AndroidX.Core.Content;
using LorvaRel.Objects;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Interfaces;
using RalriVio.Models;
using RalriVio.Platforms.Android.Helpers;
using ContentPage = Microsoft.Maui.Controls.ContentPage;
using Environment = System.Environment;
using Path = System.IO.Path;

namespace RalriVio.Platforms.Android.Services;

public class AndroidUtility : IUtility
{
    /// <summary>
    /// Always false on Android.
    /// </summary>
    public bool IsIphoneXOrAbove()
    {
        return false;
    }
    
    public byte[] ReadFileToBufferFromAbsoluteFilePath(string filepath)
    {
        return System.IO.File.ReadAllBytes(filepath);
    }

    public bool WriteAllBytesToFile(string location, byte[] bytes)
    {
        bool result = false;
        // Failures are logged and reported as false instead of being thrown.
        try
        {
            System.IO.File.WriteAllBytes(location, bytes);
            result = true;
        }
        catch (Exception ee)
        {
            App.GlobalLog(ee, "");
        }
        return result;
    }
    
    public string GetFilePathFromFolderPathAndFileName(string folderpath, string filename)
    {
        return System.IO.Path.Combine(folderpath, filename);
    }

    /// <summary>
    /// Returns Path.Combine(GetTempPath(), folderName) and creates the folder only if it is absent,
    /// so existing contents are kept.
    /// </summary>
    public string CreateTempFolder(string folderName)
    {
        var destinationFolder = string.Empty;
        var folderPath = Path.GetTempPath();

        // Create a directory in the temporary folder
        destinationFolder = Path.Combine(folderPath, folderName);

        if (!Directory.Exists(destinationFolder))
        {
            Directory.CreateDirectory(destinationFolder);
        }
        return destinationFolder;
    }
    
    public void DeleteTempFolder(string folderName)
    {
        // Get the path to the temporary directory
        string tempDirectoryPath = System.IO.Path.Combine(Path.GetTempPath(), folderName);

        if (string.IsNullOrEmpty(tempDirectoryPath) || !Directory.Exists(tempDirectoryPath))
        {
            return;
        }

        // Delete all files in the directory inside the temporary directory
        foreach (string filePath in Directory.GetFiles(tempDirectoryPath))
        {
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }
        }

        // Delete the directory if it's empty
        if (Directory.GetDirectories(tempDirectoryPath).Length == 0 && Directory.GetFiles(tempDirectoryPath).Length == 0)
        {
            Directory.Delete(tempDirectoryPath);
        }
    }
    
    public void SyncAndSubscribeCalendar(string ICS_Url)
    {
    }

    /// <summary>
    /// First deletes every file directly in the temp root (not files inside subfolders such as
    /// TempFile), then each listed path. Only the second loop catches errors; an exception in the
    /// first loop propagates to the caller.
    /// </summary>
    public void CleanUpTempFolder(List<string> files)
    {
        foreach (string filePath in System.IO.Directory.GetFiles(Path.GetTempPath()))
        {
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }
        }

        foreach (var file in files)
        {
            try
            {
                if (System.IO.File.Exists(file))
                {
                    System.IO.File.Delete(file);
                }
            }
            catch (Exception e){
                App.GlobalLog(e, "");
            }
        }
    }

    /// <summary>
    /// Copies the stream to bytes and reads only the bounds to choose a sample size. It then
    /// decodes, caps the longest side at 1024, and re-encodes as JPEG, starting at quality 100 and
    /// lowering it by 10 until the bytes are at most MaxKbAllowed * 1000 (150 gives 150000). Any
    /// exception is swallowed, and the result is then the last attempt or an empty array.
    /// </summary>
    public byte[] ResizeAndCompressImage(Stream fileStream, double maxHeightOrWidthAllowed = 1024,  double MaxKbAllowed = 150)
    {
        byte[] compressedImage = new byte[0];
        try
        {
            var imageByteArray = new byte[0];
            using (var m = new MemoryStream())
            {
                fileStream.CopyTo(m);
                imageByteArray = m.ToArray();
                m.Dispose();
            }

            // Set Options
            var images = new global::Android.Graphics.BitmapFactory.Options
            {
                InJustDecodeBounds = true
            };

            // With InJustDecodeBounds set, the decode fills OutHeight and OutWidth without
            // allocating pixels, so huge images can be measured cheaply.
            global::Android.Graphics.BitmapFactory.DecodeByteArray(imageByteArray, 0, imageByteArray.Length, images);
            int srcHeight = images.OutHeight;
            int srcWidth = images.OutWidth;
            int inSampleSize = 1;
            int height = Math.Max(srcHeight, srcWidth);

            // Example: a 4032x3024 photo has a longest side above 4000, so sample size 4 decodes
            // it at 1008x756. That is already within 1024, so it skips the rescale branch.
            if (height > 4000)
            {
                inSampleSize = 4;
            } else if (height > 2000)
            {
                inSampleSize = 2;
            }
            else
            {
                inSampleSize = 1;
            }
            //Create right size bitmap
            var resizedImage = global::Android.Graphics.BitmapFactory.DecodeByteArray(imageByteArray, 0, imageByteArray.Length, new global::Android.Graphics.BitmapFactory.Options
            {
                InSampleSize = inSampleSize,
                InJustDecodeBounds = false
            });
            // Check if  bitmap is bigger than listed sizes
            float actualHeight = 0;
            float actualWidth = 0;
            int imageHeight = resizedImage.Height;
            int imageWidth = resizedImage.Width;

            // Example: 3000x2000 samples by 2 to 1500x1000. Width is larger, so width becomes 1024
            // and height becomes 1024*1000/1500 = 682.67, which is truncated to 682.
            if (Math.Max(imageHeight, imageWidth) > 1024)
            {
                if (imageHeight > imageWidth)
                {
                    actualHeight = 1024;
                    actualWidth = (actualHeight * imageWidth) / imageHeight;
                }
                else
                {
                    actualWidth = 1024;
                    actualHeight = (actualWidth * imageHeight) / imageWidth;
                }
                var finalImage = Bitmap.CreateScaledBitmap(resizedImage, (int)actualWidth, (int)actualHeight, true);
                //compress image

                bool isSizeBiggerThanAllowed = false;
                int reduceImageQualityBy = 100;
                long imageSize = 0;

                // Each pass re-encodes from the same bitmap rather than from the previous JPEG, so
                // quality loss does not stack. The flag turns true once the output fits the limit,
                // which ends the loop.
                while (!isSizeBiggerThanAllowed)
                {
                    using (var m = new MemoryStream())
                    {
                        finalImage.Compress(global::Android.Graphics.Bitmap.CompressFormat.Jpeg, (int)reduceImageQualityBy, m);
                        compressedImage = m.ToArray();
                        imageSize = compressedImage.Length;
                        m.Dispose();
                    }

                    if (imageSize > ((MaxKbAllowed * 1000)))
                    {
                        reduceImageQualityBy = reduceImageQualityBy - 10;
                    }
                    else
                    {
                        isSizeBiggerThanAllowed = true;
                    }
                }
                // Recycle frees the native pixel memory at once; neither bitmap may be used after
                // this.
                resizedImage.Recycle();
                finalImage.Recycle();
            }
            else
            {
                //Check if image is bigger than allowed size
                bool isSmallifiedSizeBiggerThanAllowed = false;
                int smallReduceImageQualityBy = 100;
                long smallImageSize = 0;

                // Same quality-stepping loop, applied to the decoded bitmap directly because it
                // already fits within 1024.
                while (!isSmallifiedSizeBiggerThanAllowed)
                {  
     
                    using (var m = new MemoryStream())
                    {
                        resizedImage.Compress(Bitmap.CompressFormat.Jpeg, (int)smallReduceImageQualityBy, m);
                        compressedImage = m.ToArray();
                        smallImageSize = compressedImage.Length;
                        m.Dispose();
                    }

                    if (smallImageSize > ((MaxKbAllowed * 1000)))
                    {
                        smallReduceImageQualityBy = smallReduceImageQualityBy - 10;
                    }
                    else
                    {
                        isSmallifiedSizeBiggerThanAllowed = true;
                    }
                  
                }
                resizedImage.Recycle();
            }
        }
        catch (Exception e)
        {

        }
        // The variable starts as an empty array, so a failure before the first Compress yields
        // zero bytes.
        return compressedImage;
    }
    
    /// <summary>
    /// Lists files in &lt;temp&gt;/TempFile whose names end in ".jpg" (case-sensitive, so ".JPG" is
    /// skipped). FileName drops the extension. Directory.GetFiles returns full paths, and
    /// Path.Combine returns a rooted second argument unchanged, so FilePath is that full path.
    /// </summary>
    public ObservableCollection<InjuryFile> GetTempFiles()
    {
        ObservableCollection<InjuryFile> _sourceFiles = new ObservableCollection<InjuryFile>();
        var amazonFolder = Path.Combine(Path.GetTempPath(), "TempFile"); 
        if (Directory.Exists(amazonFolder))
        {
            string[] fileEntries = Directory.GetFiles(amazonFolder);
            foreach (string fileName in fileEntries){
                
                if (System.IO.File.Exists(fileName) &&  fileName.EndsWith(".jpg"))
                {
                    var file = new InjuryFile
                    {
                        FileName =Path.GetFileNameWithoutExtension(fileName),
                        FilePath = GetFilePathFromFolderPathAndFileName(amazonFolder, fileName),
                    };
                 
                    _sourceFiles.Add(file);
                }
            }
        }
        
        return _sourceFiles;
    }
    
    /// <summary>
    /// Acts only on MultiPickerResultCode. On a non-Ok result, files stays null and the awaiting
    /// task gets null. On Ok with null data, no events fire, and the task still completes with an
    /// empty list.
    /// </summary>
    public void OnActivityResult(int requestCode, global::Android.App.Result resultCode, Intent data)
    {
        ObservableCollection<MediaFile> files = null;
        if (requestCode == this.MultiPickerResultCode)
        {
            if (resultCode == global::Android.App.Result.Ok)
            {
                files = new ObservableCollection<MediaFile>();

                if (data != null)
                {

                    var clipData = data.ClipData;

                    // Multi-selection arrives in ClipData; a single pick arrives only in
                    // data.Data. Items whose conversion returns null are skipped.
                    if (clipData != null)
                    {
                        for (var i = 0; i < clipData.ItemCount; i++)
                        {
                            global::Android.Net.Uri uri = clipData.GetItemAt(i).Uri;
                            MediaFile file = this.CreateMediaFileFromUri(uri);
                            if (file != null)
                            {
                                files.Add(file);
                                
                                // Trigger an event for this individual image
                                OnMediaPicked?.Invoke(this, file);
                            }
                        }
                    }
                    else
                    {
                        global::Android.Net.Uri uri = data.Data;
                        MediaFile file = this.CreateMediaFileFromUri(uri);
                        if (file != null)
                        {
                            files.Add(file);

                            OnMediaPicked?.Invoke(this, file);
                        }
                    }

                    // Raised after every per-item OnMediaPicked event, with the same list that
                    // completes the task.
                    OnMediaPickedCompleted?.Invoke(this, files);
                    var p = Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();
                }
            }

            // TrySetResult does not throw if the task already has a result, so a repeated callback
            // is harmless.
            this.mediaPickedTcs?.TrySetResult(files);
        }
    }
    
    /// <summary>
    /// Writes a full-scale and a quarter-scale EXIF-rotated JPEG into TmpMedia. Example:
    /// ".../IMG_1.jpg" produces IMG_1.jpg and IMG_1-THUMBNAIL.jpg. FileName comes from
    /// fileNameWithExtension, not from path.
    /// </summary>
    public MediaFile CreateMediafileForCamera(string path, string fileNameWithExtension)
    {
        MediaFile file = null;
        string fileFullPath = string.Empty;
        string fileFullPathPreview = string.Empty;
        string fileName = Path.GetFileNameWithoutExtension(path);
        string fileExtension = Path.GetExtension(path) ?? string.Empty;
        MediaFileType type = MediaFileType.Image;

        var photoArray = ImageHelpers.RotateImage(path, 1);    //will be compressed in different scale on app (not 100 quality)
        var photoArrayPreview = ImageHelpers.RotateImage(path, .25f); 
        
        fileFullPath = FileHelper.GetOutputPath(MediaFileType.Image, TemporalDirectoryName, fileName + fileExtension);
        System.IO.File.WriteAllBytes(fileFullPath, photoArray);

        fileFullPathPreview = FileHelper.GetOutputPath(MediaFileType.Image, TemporalDirectoryName, $"{fileName}-THUMBNAIL{fileExtension}");
        System.IO.File.WriteAllBytes(fileFullPathPreview, photoArrayPreview);

        // A MediaFile is built only when both output paths are non-empty; otherwise null is
        // returned.
        if (!string.IsNullOrEmpty(fileFullPath) && !string.IsNullOrEmpty(fileFullPathPreview))
        {
            file = new MediaFile
            {
                FileName = fileNameWithExtension,
                Path = fileFullPath,
                Type = type,
                PreviewPath = fileFullPathPreview,
                mediaSelected = MediaSelected.TakenPicture
            };
        }
        return file;
    }

    public event EventHandler<MediaFile> OnMediaPicked;  //for individual image
    public event EventHandler<IList<MediaFile>> OnMediaPickedCompleted;  //for completing list

    /// <summary>
    /// Gets the MIME type and a file path for the URI. Image types get rotated full and thumbnail
    /// copies in TmpMedia. Video types keep the original path and get a JPEG thumbnail. Any other
    /// type leaves both paths empty and returns null, as does an unresolvable path.
    /// </summary>
    private MediaFile CreateMediaFileFromUri(global::Android.Net.Uri uri)
    {
        MediaFile file = null;
        var contentType = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity.ContentResolver.GetType(uri);
        var path = GetRealPathFromURI(uri);
        if (path != null)
        {
            string fileFullPath = string.Empty;
            string fileFullPathPreview = string.Empty;
            string fileName = Path.GetFileNameWithoutExtension(path);
            string fileExtension = Path.GetExtension(path) ?? string.Empty;
            MediaFileType type = MediaFileType.Image;

            // The prefix is compared against the enum name "Image" ignoring case, so "image/jpeg"
            // matches.
            if (contentType.StartsWith(System.Enum.GetName(typeof(MediaFileType), MediaFileType.Image), StringComparison.CurrentCultureIgnoreCase))
            {
                var photoArray = ImageHelpers.RotateImage(path, 1);    //will be compressed in different scale on app (not 100 quality)
                var photoArrayPreview = ImageHelpers.RotateImage(path, .25f);     
                
                fileFullPath = FileHelper.GetOutputPath(MediaFileType.Image, TemporalDirectoryName, fileName + fileExtension);
                System.IO.File.WriteAllBytes(fileFullPath, photoArray);

                fileFullPathPreview = FileHelper.GetOutputPath(MediaFileType.Image, TemporalDirectoryName, $"{fileName}-THUMBNAIL{fileExtension}");
                System.IO.File.WriteAllBytes(fileFullPathPreview, photoArrayPreview);
            }
            else if (contentType.StartsWith(System.Enum.GetName(typeof(MediaFileType), MediaFileType.Video), StringComparison.CurrentCultureIgnoreCase))
            {
                // Videos are not copied; the MediaFile points at the source file.
                fileFullPath = path;
                
                var thumb = ThumbnailUtils.CreateVideoThumbnail(path, global::Android.Provider.ThumbnailKind.MiniKind);
                fileFullPathPreview = FileHelper.GetOutputPath(MediaFileType.Image, TemporalDirectoryName, string.Concat(fileName, "-THUMBNAIL", fileExtension));
                var fileStream = new FileStream(fileFullPathPreview, FileMode.Create);
                if (thumb == null)
                {
                 // Without a thumbnail the method returns here with file still null, so the item
                 // is dropped by the caller.
                 return file;
                }
                thumb.Compress(Bitmap.CompressFormat.Jpeg, 100, (Stream)fileStream);
                fileStream.Close();
                type = MediaFileType.Video;
            }

            if (!string.IsNullOrEmpty(fileFullPath) && !string.IsNullOrEmpty(fileFullPathPreview))
            {
                file = new MediaFile
                {
                    Path = fileFullPath,
                    Type = type,
                    PreviewPath = fileFullPathPreview,
                    mediaSelected = MediaSelected.SelectedPicture
                };
            }
        }
        return file;
    }

    /// <summary>
    /// Resolves a content URI to a file path. If the first query exposes a _data column, that value
    /// is used. Otherwise the document id is split on ':' and MediaStore is queried by _id:
    /// "image:42" uses the Images tables with id "42", "video:7" switches to the Video tables, and
    /// any other prefix keeps Images. Errors show a toast and return null.
    /// </summary>
    public static string GetRealPathFromURI(global::Android.Net.Uri contentURI)
    {
        //Fetching real path as per requirement of image resizer library 
        ICursor cursor = null;
        string filePath = string.Empty;
        try
        {
            filePath = string.Empty;
            cursor = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity.ContentResolver.Query(contentURI, null, null, null, null);
            // The cursor must be positioned on a row before GetColumnIndex and GetString can read
            // it.
            cursor.MoveToFirst();
            int idxData = cursor.GetColumnIndex("_data");
            if (idxData != -1)
            {
                var contentType = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity.ContentResolver.GetType(contentURI);
                int idx = cursor.GetColumnIndex("_id");
                filePath = cursor.GetString(idxData);
            }
            else
            {
                string wholeID = global::Android.Provider.DocumentsContract.GetDocumentId(contentURI);
                string id = wholeID.Split(':')[1];
                string sel = "_id=?";
                string[] column = { "_data" };
                var uriInternal = global::Android.Provider.MediaStore.Images.Media.InternalContentUri;
                var uriExternal = global::Android.Provider.MediaStore.Images.Media.ExternalContentUri;
                switch (wholeID.Split(':')[0])
                {
                    case "video":
                        uriInternal = global::Android.Provider.MediaStore.Video.Media.InternalContentUri;
                        uriExternal = global::Android.Provider.MediaStore.Video.Media.ExternalContentUri;
                        sel = "_id=?";
                        column = new string[] { "_data" };
                        break;
                    case "image":
                        sel = "_id=?";
                        column = new string[] { "_data" };
                        break;
                }
                column = new string[] { "_data" };

                cursor = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity.ContentResolver.Query(uriInternal, column, sel, new string[] { id }, null);
                // If the internal table has no matching row, the query is repeated on the external
                // table.
                if (cursor.Count == 0)
                {
                    cursor = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity.ContentResolver.Query(uriExternal, column, sel, new string[] { id }, null);

                }
                // Throws if the column is absent, which lands in the catch, shows the toast and
                // returns null.
                int columnIndex = cursor.GetColumnIndexOrThrow("_data");
                cursor.MoveToFirst();
                filePath = cursor.GetString(columnIndex);
            }
            return filePath;
        }
        catch (Exception ex)
        {

            global::Android.Widget.Toast.MakeText(Microsoft.Maui.ApplicationModel.Platform.CurrentActivity, LanguageResource.AppResources.UnableToGetPath, global::Android.Widget.ToastLength.Long).Show();
        }
        finally
        {
            // Runs on success and failure and closes whichever cursor the variable holds when the
            // method exits.
            if (cursor != null)
            {
                cursor.Close();
                cursor.Dispose();
            }

        }
        // Reached only after an exception, because the try block returns otherwise.
        return null;
    }

    /// <summary>
    /// Deletes MyDocuments/TmpMedia only when it exists and is empty; otherwise nothing happens.
    /// </summary>
    public void Clean()
    {
        var documentsPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), TemporalDirectoryName);
        if (System.IO.Directory.Exists(documentsPath) && System.IO.Directory.GetFileSystemEntries(documentsPath).Length == 0)
        {
            System.IO.Directory.Delete(documentsPath);
        }
    }

    public async Task<IList<MediaFile>> PickPhotosAsync()
    {
        // Photos and videos share one request code, so OnActivityResult handles both the same way.
        return await this.PickMediaAsync("image/*", "Select Images", this.MultiPickerResultCode);
    }

    public async Task<IList<MediaFile>> PickVideosAsync()
    {
        return await this.PickMediaAsync("video/*", "Select Videos", this.MultiPickerResultCode);
    }

    /// <summary>
    /// One shared field: each new pick replaces it, and OnActivityResult completes only the most
    /// recent pick's task.
    /// </summary>
    private TaskCompletionSource<IList<MediaFile>> mediaPickedTcs;

    /// <summary>
    /// The resultCode parameter is passed as the request code to StartActivityForResult. The
    /// returned task does not finish until OnActivityResult handles that code.
    /// </summary>
    private async Task<IList<MediaFile>> PickMediaAsync(string type, string title, int resultCode)
    {
        this.mediaPickedTcs = new TaskCompletionSource<IList<MediaFile>>();

        var intent = new Intent(Intent.ActionPick);
        intent.SetType(type);
        intent.PutExtra(Intent.ExtraAllowMultiple, true);
        Microsoft.Maui.ApplicationModel.Platform.CurrentActivity.StartActivityForResult( Intent.CreateChooser(intent, title), resultCode);

        return await this.mediaPickedTcs.Task;
    }

    /// <summary>
    /// Queued on the main thread and not awaited, so it returns before the toast shows. The toast
    /// sits at the top, 15 pixels down.
    /// </summary>
    public void Toast(string title, string body)
    {
        MainThread.InvokeOnMainThreadAsync(() =>
        {
            global::Android.Widget.Toast toast = global::Android.Widget.Toast.MakeText(global::Android.App.Application.Context, $"{title}\n\"{body}\"", global::Android.Widget.ToastLength.Long);
            
            // Customize the location of the toast (e.g., top)
            toast.SetGravity(global::Android.Views.GravityFlags.Top, 0, 15);

            // Customize the appearance by setting a background color
            var view = toast.View;
            // toast.View can be null, and then the toast keeps its default look.
            if (view != null)
            {
                view.Background.SetColorFilter(new global::Android.Graphics.Color(0, 45, 98), PorterDuff.Mode.SrcIn);
            
                // Customize the text appearance (e.g., change text color)
                global::Android.Widget.TextView textView = view.FindViewById<global::Android.Widget.TextView>(global::Android.Resource.Id.Message);
                textView.SetTextColor(new global::Android.Graphics.Color(237, 242, 238)); // Set text color to white
                textView.SetTextSize(global::Android.Util.ComplexUnitType.Dip, 12);
            }
            // Show the toast
            toast.Show();
        });
    }
    
    /// <summary>
    /// No effect on Android.
    /// </summary>
    public void SetBadgeCount(int count)
    {
        try
        {
        }
        catch (Exception)
        {

        }
    }
    
    /// <summary>
    /// Forces the current activity into landscape; Portrait below does the reverse.
    /// </summary>
    public void Landscape()
    {
        Microsoft.Maui.ApplicationModel.Platform.CurrentActivity.RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Landscape;
    }
    
    public void Portrait()
    {
        Microsoft.Maui.ApplicationModel.Platform.CurrentActivity.RequestedOrientation = global::Android.Content.PM.ScreenOrientation.Portrait;
    }
    
    public void DeleteFile(string path)
    {
        if (System.IO.File.Exists(path))
        {
            System.IO.File.Delete(path);
        }
    }
    
    /// <summary>
    /// Empty on Android.
    /// </summary>
    public string GetUTTypePDF()
    {
        return "";
    }
    
    /// <summary>
    /// Logged at Info level under the "LorvaRel" tag.
    /// </summary>
    public void NativeLog(string s)
    {
        global::Android.Util.Log.Info("LorvaRel", s);
    }
    /// <summary>
    /// Request code matched in OnActivityResult for both photo and video picks.
    /// </summary>
    private int MultiPickerResultCode = 9793;
    /// <summary>
    /// Shared instance created when the type is first used.
    /// </summary>
    public static AndroidUtility ShareInstance  = new ();
    /// <summary>
    /// Subfolder name given to FileHelper.GetOutputPath for picked media, and removed by Clean when
    /// empty.
    /// </summary>
    private const string TemporalDirectoryName = "TmpMedia";
    const string EqualsSignAndQuestionMark = "=?";
}
