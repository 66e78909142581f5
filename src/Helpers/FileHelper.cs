/*
 * Builds local file paths for captured media and downloaded attachments, and checks files against
 * limits fetched from a server. GetOutputPath makes a folder under the user's Documents folder and
 * invents a timestamped name when none is given. GetUniquePath then appends _1, _2 and so on until
 * the name is free. GetFileFileMethod and GetFileExtensions fill the two static fields that
 * VerifyFileSize and IsFileFormatSupported read, so they must be awaited first. Until then the
 * size limit is 0, which makes any non-empty file count as too large, and the extension list is
 * empty.
 */
using Newtonsoft.Json;
using RalriVio.Helpers;
using RalriVio.Models;
using MvvmHelpers;

namespace RalriVio.Helpers;

public static class FileHelper
{
    /// <summary>
    /// Limit in megabytes, shared by every caller; set by GetFileFileMethod.
    /// </summary>
    public static double MaximumFileSizeAllowed = 0;
    /// <summary>
    /// Raw text from the service; IsFileFormatSupported matches against it by substring, not by
    /// separate entries.
    /// </summary>
    public static string AllowedFileExtensions = string.Empty;
    /// <summary>
    /// Example: name "photo" for an image with "photo.jpg" already present returns
    /// path/photo_1.jpg, then photo_2.jpg on the next call if that file exists too.
    /// </summary>
    public static string GetUniquePath(MediaFileType type, string path, string name)
    {
        string ext = Path.GetExtension(name);
        if (ext == String.Empty)
        {
            ext = ((type == MediaFileType.Image) ? ".jpg" : ".mp4");
        }

        // The extension is stripped so the counter goes before it rather than after.
        name = Path.GetFileNameWithoutExtension(name);

        string fileName = name + ext;
        int i = 1;

        while (File.Exists(Path.Combine(path, fileName)))
        {
            fileName = name + "_" + (i++) + ext;
        }

        return Path.Combine(path, fileName);
    }

    public static string GetOutputPath(MediaFileType type, string path, string name)
    {

        path = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            path);
        // Creates the folder if it is missing, so the caller can write to the returned path; it
        // does nothing if the folder already exists.
        Directory.CreateDirectory(path);

        string? ImagePrefix = "IMG_";
        string? VideoPrefix = "VID_";
        if (String.IsNullOrWhiteSpace(name))
        {
            string timestamp = DateTime.Now.ToString("yyyMMdd_HHmmss");
            if (type == MediaFileType.Image)
            {
                name = ImagePrefix + timestamp + ".jpg";
            }
            else
            {
                name = VideoPrefix + timestamp + ".mp4";
            }
        }

        // GetUniquePath already returns a rooted path, and Path.Combine returns a rooted second
        // argument unchanged, so the result is simply that path.
        return Path.Combine(path, GetUniquePath(type, path, name));
    }

    /// <summary>
    /// Returns true when the file is larger than MaximumFileSizeAllowed, meaning it is too big. The
    /// whole file is read into memory only to measure its length.
    /// </summary>
    public static bool VerifyFileSize(string FilePath)
    {
        string vNewfilename = Path.GetFileName(FilePath);
        byte[] imgBytes;
        using (var reader = new StreamReader(FilePath))
        {
            imgBytes = null;
            using (var memoryStream = new MemoryStream())
            {
                reader.BaseStream.CopyTo(memoryStream);
                imgBytes = memoryStream.ToArray();
            }
        }
        // Example: 6,291,456 bytes gives 6.0 MB, which exceeds the 5 MB fallback limit, so the
        // method returns true.
        double length = GetFileSizeInMB((int)imgBytes.Length);
        if (length > MaximumFileSizeAllowed)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Divides by 1024 twice, so 5,242,880 bytes becomes 5.0.
    /// </summary>
    public static double GetFileSizeInMB(int FileLength)
    {
        return FileLength / 1024f / 1024.0;
    }

    public static bool IsFileFormatSupported(string FileName)
    {
        string FileExtension = Path.GetExtension(FileName);
        // A name with no extension yields "", and any string contains "", so such a file always
        // passes. A substring match also lets ".doc" pass when only ".docx" is listed.
        if(AllowedFileExtensions.Contains(FileExtension))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Maps the MIME type to an extension and names the file after the attachment id inside the
    /// temp "AttachmentFiles" folder. An unlisted MIME type returns an empty string.
    /// </summary>
    public static string GetFileLocation(string mimeType, string FileName, string FileTittle, string NotificationAttachmentId)
    {
        string attachmentPath;
        attachmentPath = App.Utility.CreateTempFolder("AttachmentFiles");
        string AttachmentLocalPath = string.Empty;
        // Only RTF is inferred when the MIME type is missing; other attachments without a type
        // fall to default and get an empty path.
        if (string.IsNullOrEmpty(mimeType))
        {
            if (FileName.Contains(".rtf")||(FileTittle.Contains(".rtf")))
            {
                mimeType = "application/rtf";
            }
        }
        switch (mimeType)
        {
            case "application/pdf":
                AttachmentLocalPath = App.Utility.GetFilePathFromFolderPathAndFileName(attachmentPath, NotificationAttachmentId + ".pdf");
                break;

            case "image/jpeg":
                AttachmentLocalPath = App.Utility.GetFilePathFromFolderPathAndFileName(attachmentPath, NotificationAttachmentId + ".jpeg");
                break;

            case "image/jpg":
                AttachmentLocalPath = App.Utility.GetFilePathFromFolderPathAndFileName(attachmentPath, NotificationAttachmentId + ".jpg");
                break;

            case "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet":
                AttachmentLocalPath = App.Utility.GetFilePathFromFolderPathAndFileName(attachmentPath, NotificationAttachmentId + ".xlsx");
                break;

            case "application/vnd.openxmlformats-officedocument.wordprocessingml.document":
                AttachmentLocalPath = App.Utility.GetFilePathFromFolderPathAndFileName(attachmentPath, NotificationAttachmentId + ".docx");
                break;

            case "application/msword":
                AttachmentLocalPath = App.Utility.GetFilePathFromFolderPathAndFileName(attachmentPath, NotificationAttachmentId + ".doc");
                break;

            case "text/plain":
                AttachmentLocalPath = App.Utility.GetFilePathFromFolderPathAndFileName(attachmentPath, NotificationAttachmentId + ".txt");
                break;

            case "image/gif":
                AttachmentLocalPath = App.Utility.GetFilePathFromFolderPathAndFileName(attachmentPath, NotificationAttachmentId + ".gif");
                break;

            case "image/png":
                AttachmentLocalPath = App.Utility.GetFilePathFromFolderPathAndFileName(attachmentPath, NotificationAttachmentId + ".png");
                break;

            case "application/zip":
                AttachmentLocalPath = App.Utility.GetFilePathFromFolderPathAndFileName(attachmentPath, NotificationAttachmentId + ".zip");
                break;

            case "text/html":
                AttachmentLocalPath = App.Utility.GetFilePathFromFolderPathAndFileName(attachmentPath, NotificationAttachmentId + ".html");
                break;

            case "application/vnd.ms-word.document.macroEnabled.12":
                AttachmentLocalPath = App.Utility.GetFilePathFromFolderPathAndFileName(attachmentPath, NotificationAttachmentId + ".docm");
                break;

            case "application/vnd.ms-excel.sheet.macroEnabled.12":
                AttachmentLocalPath = App.Utility.GetFilePathFromFolderPathAndFileName(attachmentPath, NotificationAttachmentId + ".xlsm");
                break;

            case "application/rtf":
                AttachmentLocalPath = App.Utility.GetFilePathFromFolderPathAndFileName(attachmentPath, NotificationAttachmentId + ".rtf");
                break;

            case "application/vnd.ms-excel":
                AttachmentLocalPath = App.Utility.GetFilePathFromFolderPathAndFileName(attachmentPath, NotificationAttachmentId + ".xls");
                break;
            default:
                break;
        }
        return AttachmentLocalPath;
    }

    /// <summary>
    /// Reads the maximum attachment size from the endpoint for the current app mode. A null
    /// response or any exception sets the limit to 5 MB.
    /// </summary>
    public static async Task GetFileFileMethod()
    {
        try
        {
            dynamic FileSize = string.Empty;
            if (App.CurrentAppMode == Enums.CurrentAppMode.Notification)
            {
                FileSize = await DataService.getDataFromService("Notification/MaxAttachmentFileSize", "");
            }
            else
            {
                FileSize = await RestService.Get("messenger/MaxAttachmentFileSize");
            }

            if (FileSize != null)
            {
                // The service value is treated as a byte count, so 10485760 becomes 10.0 MB.
                var loadedData = JsonConvert.DeserializeObject<int>(CommonHelper.ConvertToString(FileSize));

                double MaxAllowedFileSIze = GetFileSizeInMB(loadedData);
                MaximumFileSizeAllowed = MaxAllowedFileSIze;
            }
            else
            {
                MaximumFileSizeAllowed = 5;
            }
        }
        catch (Exception E)
        {
            MaximumFileSizeAllowed = 5;
        }
    }

    /// <summary>
    /// Loads the allowed-extension text from the endpoint for the current app mode. On a null
    /// response or an exception, the previous value is kept.
    /// </summary>
    public static async Task GetFileExtensions()
    {
        try
        {
            dynamic FileExtension = string.Empty;
            if (App.CurrentAppMode == Enums.CurrentAppMode.Notification)
            {
                FileExtension = await DataService.getDataFromService("Notification/GetFileExtension", "");
            }
            else
            {
                FileExtension = await RestService.Get("messenger/GetFileExtension");
            }

            if (FileExtension != null)
            {
                // The response is assigned through dynamic and stored as-is for substring checks.
                AllowedFileExtensions = FileExtension;
            }
        }
        catch (Exception E)
        {

        }
    }
}
