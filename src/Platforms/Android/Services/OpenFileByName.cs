/*
 * Opens a file in an external viewer. It copies the file into the app's external "Downloads" files
 * folder and picks a MIME type from the extension. It builds a file URI below API 24, or a
 * FileProvider content URI with authority "<package>.fileprovider" from API 24 on. It then starts
 * an ACTION_VIEW intent with read permission. Any error is logged and an alert is shown.
 */
using Android.Content;
using Android.OS;
using Android.Provider;
using RalriVio.Interfaces;

namespace RalriVio.Platforms.Android.Services
{
    public class OpenFileByName : IOpenFileByName
    {
        public void Open(string filePath, string fileName, bool needFileName)
        {
            try
            {
                byte[] data = new byte[0];

                // With needFileName, the source is filePath + "/" + fileName. For example,
                // "/data/x" and "report.pdf" give "/data/x/report.pdf"; otherwise filePath alone
                // is read.
                if(needFileName)
                    data = System.IO.File.ReadAllBytes(filePath + "/" + fileName);
                else
                    data = System.IO.File.ReadAllBytes(filePath);

                string state = global::Android.OS.Environment.ExternalStorageState;

                var extRoot = global::Android.App.Application.Context.GetExternalFilesDir("Downloads");
                // The copy is always named fileName, even when needFileName is false, and
                // WriteAllBytes overwrites an existing file of that name.
                var path = extRoot.AbsolutePath + "/" + fileName;

                System.IO.File.WriteAllBytes(path, data);

                var file = new Java.IO.File(path);
                file.SetReadable(true);

                string fileMimeType = string.Empty;
                string extension;

                if(needFileName)
                    extension = Path.GetExtension(filePath + "/" + fileName);
                else
                    extension = Path.GetExtension(filePath);

                switch(extension.ToLower())
                {
                    case ".txt":
                        fileMimeType = "text/plain";
                        break;
                    case ".doc":
                    case ".docx":
                        fileMimeType = "application/msword";
                        break;
                    case ".pdf":
                        fileMimeType = "application/pdf";
                        break;
                    case ".xls":
                    case ".xlsx":
                        fileMimeType = "application/vnd.ms-excel";
                        break;
                    case ".png":
                    case ".jpg":
                    case ".jpeg":
                        fileMimeType = "image/jpeg";
                        break;
                    case ".gif":
                        fileMimeType = "image/gif";
                        break;
                    case ".zip":
                        fileMimeType = "application/zip";
                        break;
                    case ".rtf":
                        fileMimeType = "application/rtf";
                        break;
                    case ".html":
                        fileMimeType = "text/html";
                        break;

                    case ".docm":
                        fileMimeType = "application/vnd.ms-word.document.macroEnabled.12";
                        break;
                    case ".xlsm":
                        fileMimeType = "application/vnd.ms-excel.sheet.macroEnabled.12";
                        break;
                    default:
                        fileMimeType = "*/*";
                        break;
                }

                global::Android.Net.Uri uri = global::Android.Net.Uri.FromFile(file);

                if((int) Build.VERSION.SdkInt < 24)
                {
                    uri = global::Android.Net.Uri.FromFile(file);
                }
                else
                {
                    // Requires a FileProvider registered under the package name plus
                    // ".fileprovider", or GetUriForFile throws and the catch shows the alert.
                    uri = AndroidX.Core.Content.FileProvider.GetUriForFile(global::Android.App.Application.Context, global::Android.App.Application.Context.ApplicationContext.PackageName + ".fileprovider", file);
                }

                Intent intent = new Intent(Intent.ActionView);

                intent.SetDataAndType(uri, fileMimeType);
                // NewTask is needed because the activity is started from the application context
                // rather than an activity.
                intent.SetFlags(ActivityFlags.ClearWhenTaskReset | ActivityFlags.NewTask);
                // Lets the receiving app read the content URI without holding storage permission.
                intent.AddFlags(ActivityFlags.GrantReadUriPermission);

                global::Android.App.Application.Context.StartActivity(intent);
            }
            catch (Exception ex)
            {
                // Any failure, from reading the source to launching the viewer, ends here.
                App.GlobalLog(ex, "OpenFileByName.Open.Android");
                App.SimpleAlert("Error while trying to open file, Please try again");
            }
        }
    }
}
