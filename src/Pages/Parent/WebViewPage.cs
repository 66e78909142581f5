using Acr.UserDialogs;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Microsoft.Maui.Storage;
using RalriVio.Helpers;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using System.Linq;
using Newtonsoft.Json.Linq;
using Android.Content;
using Android.Provider;
using Microsoft.Maui.Graphics;
namespace RalriVio.Pages.Parent;

public partial class WebViewPage : ContentPage
{
    #region Global Declaration
    static string Title = string.Empty;
    private string DistrictGUID = string.Empty;
    private string _previousUrl = string.Empty;
    private string _currentUrl = string.Empty;
    #endregion
    public WebViewPage(string url, string title, string districtGUID)
    {

        InitializeComponent();
        // The label always shows the back-to-forms text. The title argument is only kept for
        // pushed pages.
        titleLabel.Text = LanguageResource.AppResources.BackToForms;
        Title = title;
        DistrictGUID = districtGUID;
        webView.Source = new UrlWebViewSource { Url = url };
        webView.Navigating += WebView_Navigating;
        webView.Navigated += WebView_Navigated;
    }
    #region Common Methods
    #region NavigatingCommand and NavigatedCommand
    /// <summary>
    /// Event handler for when the WebView is navigating, records the current source URL as the previous URL.
    /// </summary>
    /// <param name="sender"> The WebView that is navigating.</param>
    /// <param name="e">The WebNavigatingEventArgs containing navigation details.</param>
    private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
    {
        var urlSource = webView.Source as UrlWebViewSource;
        if (urlSource != null)
        {
            // The URL is taken from the Source property before the new navigation starts, not from
            // the navigation target.
            _previousUrl = urlSource.Url;
        }
    }

    /// <summary>
    /// Event handler for when the WebView has completed navigation, updates the current URL.
    /// </summary>
    /// <param name="sender">The WebView that has completed navigation.</param>
    /// <param name="e">The WebNavigatedEventArgs containing navigation details.</param>
    private void WebView_Navigated(object? sender, WebNavigatedEventArgs e)
    {
        if (!string.IsNullOrEmpty(_currentUrl))
        {
            _previousUrl = _currentUrl;
        }
        _currentUrl = e?.Url ?? string.Empty;
    }
    #endregion

    #region OnAppearing
    /// <summary>
    /// Called when the page appears on the screen.
    /// Returns to the previous screen if the current URL is the sign-out page.
    /// Registers for messages to open a URL in a new screen and to handle file downloads and viewing.
    /// For a file URL, asks the user whether to download the file or view it.
    /// </summary>
    protected async override void OnAppearing()
    {
        base.OnAppearing();
        // Returning to this page after a pushed page reached the sign-out page closes this page
        // too, so the user lands back in the app instead of on a finished form.
        if (!string.IsNullOrEmpty(_currentUrl) && _currentUrl.Contains("CloseBrowser.aspx"))
        {
            _ = await Navigation.PopAsync();
            return;
        }
        // Handlers are registered on every appearance and removed in OnDisappearing. Only the
        // visible page reacts to messages, and the pairing avoids registering the same recipient
        // twice, which WeakReferenceMessenger rejects with an exception.
        WeakReferenceMessenger.Default.Register<OpenInNewScreenMessage>(this, (r, message) =>
        {
            var url = message.Value;
            // The pushed URL is recorded first so that, when this page reappears, the sign-out
            // check in OnAppearing sees the page that was opened from here.
            _currentUrl = url;
            // The new page gets the same static Title and this page's DistrictGUID, so nested
            // screens keep the same context.
            Navigation.PushAsync(new WebViewPage(url, Title, DistrictGUID));
        });

        WeakReferenceMessenger.Default.Register<DownloadFile>(this, async (r, message) =>
        {
            try
            {
                string url = message.Value;
                // Cancel or dismissing the sheet returns text that matches neither choice, so
                // nothing happens.
                string Action = await this.DisplayActionSheet(LanguageResource.AppResources.WhatWouldYouLikeToDo, LanguageResource.AppResources.Cancel, null, LanguageResource.AppResources.Download, LanguageResource.AppResources.View);
                if (CommonHelper.AreStringsEqual(Action, LanguageResource.AppResources.Download))
                {
                    await SaveFileToDownloadsAsync(url);
                }
                else if (CommonHelper.AreStringsEqual(Action, LanguageResource.AppResources.View))
                {
                    try
                    {
                        await ViewFileInAndroid(url);
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in download or view only clears the loading indicator. The user gets
                // no error message.
                UserDialogs.Instance.HideLoading();
            }
        });
    }
    #endregion

    #region View File (In Apps Itself Android)
    private async Task ViewFileIniOS(string url)
    {
        UserDialogs.Instance.ShowLoading();
        HttpClient httpClient = new HttpClient();
        var fileBytes = await httpClient.GetByteArrayAsync(url);
        string fileName = GetFileName(url);
        // Files with the same name overwrite each other in the app data directory.
        string filePath = Path.Combine(FileSystem.AppDataDirectory, fileName);
        File.WriteAllBytes(filePath, fileBytes);
        UserDialogs.Instance.HideLoading();
        string fileExtension = Path.GetExtension(filePath)?.ToLowerInvariant();
        string newFileName = Constants.GetMimeType(fileExtension);
        UserDialogs.Instance.HideLoading();
        App.OpenFile.Open(filePath, string.Empty, false);
    }
    private static string GetExtensionFromUrl(string url)
    {
        var uri = new Uri(url);
        var queryParams = HttpUtility.ParseQueryString(uri.Query);
        string? extension = null;
        // Query values are checked in query order. The first value with an extension wins, and
        // null is returned when none has one.
        foreach (string param in queryParams)
        {
            var value = queryParams[param];
            if (!string.IsNullOrEmpty(value))
            {
                var fileExtension = Path.GetExtension(value);
                if (!string.IsNullOrEmpty(fileExtension))
                {
                    extension = fileExtension;
                    break;
                }
            }
        }
        return extension;
    }

    private async Task ViewFileInAndroid(string url)
    {
        UserDialogs.Instance.ShowLoading(); // Start a loading indicator
        HttpClient httpClient = new HttpClient();
        var fileBytes = await httpClient.GetByteArrayAsync(url); // Download the file content as a byte array
        string fileName = GetFileName(url);
        string filePath = Path.Combine(FileSystem.AppDataDirectory, fileName); // Create a file path in the app's data directory
        File.WriteAllBytes(filePath, fileBytes); // Write the file bytes to the local storage
        UserDialogs.Instance.HideLoading();
        // The file is handed to another app on the device through the platform launcher.
        await Launcher.OpenAsync(new OpenFileRequest
        {
            File = new ReadOnlyFile(filePath)
        });
    }
    private static string GetFileNameFromUrl(string url)
    {
        var uri = new Uri(url);
        var queryParams = HttpUtility.ParseQueryString(uri.Query);
        // Path.GetFileName keeps only the name part of the FileName value. When the parameter is
        // absent, the result is null and the URL path is used instead.
        var fileName = Path.GetFileName(queryParams["FileName"]);
        // If FileName exists in the query, use its name part
        if (!string.IsNullOrEmpty(fileName))
        {
            return fileName;
        }
        // If FileName is not found in the URL, use the file name from the URL path
        return Path.GetFileName(uri.AbsolutePath);
    }
    private async Task SaveFileToDownloadsAsync(string url)
    {
        // Off Android, "download" behaves like view: the file is saved in app data and opened.
        if (DeviceInfo.Platform != DevicePlatform.Android)
        {
            UserDialogs.Instance.ShowLoading(); // Start a loading indicator
            HttpClient httpClient = new HttpClient();
            var fileBytes = await httpClient.GetByteArrayAsync(url); // Download the file content as a byte array
            string fileName = GetFileName(url);
            string filePath = Path.Combine(FileSystem.AppDataDirectory, fileName); // Create a file path in the app's data directory
            File.WriteAllBytes(filePath, fileBytes); // Write the file bytes to the local storage
            UserDialogs.Instance.HideLoading();
            await Launcher.OpenAsync(new OpenFileRequest
            {
                File = new ReadOnlyFile(filePath)
            });
        }
        else
        {
            // On Android the file goes through MediaStore into the public Downloads folder. A
            // denied permission shows an alert and stops before any download.
            var status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            if (status != PermissionStatus.Granted)
            {
                await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert(LanguageResource.AppResources.PermissionDenied, LanguageResource.AppResources.CannotAccessDownloadsFolder, LanguageResource.AppResources.Ok);
                return;
            }

            try
            {
                // Start a loading indicator
                UserDialogs.Instance.ShowLoading();

                // Extract the file name from the URL or set a default
                string fileName = GetFileName(url);

                // Download the file content as a byte array
                var fileBytes = await new HttpClient().GetByteArrayAsync(url);

                var context = Android.App.Application.Context;
                var contentResolver = context.ContentResolver;

                // Prepare metadata for the file
                var contentValues = new ContentValues();
                // These values give the Downloads entry its name and type. The MIME type is looked
                // up from the file name.
                contentValues.Put(MediaStore.IMediaColumns.DisplayName, fileName);
                contentValues.Put(MediaStore.IMediaColumns.MimeType, Constants.GetMimeType(fileName));
                // The RelativePath places the entry under Downloads rather than at the root of the
                // collection.
                contentValues.Put(MediaStore.IMediaColumns.RelativePath, global::Android.OS.Environment.DirectoryDownloads);

                // Insert metadata into MediaStore
                var uri = contentResolver.Insert(MediaStore.Downloads.ExternalContentUri, contentValues);
                using (var outputStream = contentResolver.OpenOutputStream(uri))
                {
                    // Write the file bytes to the output stream
                    outputStream.Write(fileBytes, 0, fileBytes.Length);
                    // Stop the loading indicator
                    UserDialogs.Instance.HideLoading();

                    // Show a success message
                    Android.Widget.Toast.MakeText(context, LanguageResource.AppResources.FileDownloadedToDownloadsFolder, Android.Widget.ToastLength.Long).Show();
                }
            }
            catch (Exception ex)
            {
                // Stop the loading indicator in case of error
                UserDialogs.Instance.HideLoading();
            }
        }
    }
    #endregion

    #region OnDisappearing
    /// <summary>
    /// Called when the page is no longer visible.
    /// Unregisters from the messages to prevent memory leaks.
    /// </summary>
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Unregistering here pairs with the registration in OnAppearing, so a page hidden under a
        // pushed page stops receiving messages.
        WeakReferenceMessenger.Default.Unregister<OpenInNewScreenMessage>(this);
        WeakReferenceMessenger.Default.Unregister<DownloadFile>(this);
    }
    #endregion

    #region Back Arrow Click
    /// <summary>
    /// Handles the back button or gesture navigation logic to properly manage 
    /// browsing history within the WebView and app's navigation stack.
    /// 
    /// Use case:
    /// When navigating within the WebView, the URL might change, but if the URL 
    /// contains "CloseBrowser.aspx", it indicates that this URL page is the standard 
    /// sign-out page. In such cases, instead of navigating back within the WebView 
    /// history, the user is navigated back within the app.
    /// </summary>
    private async void OnBackImageTapped(object sender, TappedEventArgs e)
    {
        if (webView.CanGoBack)
        {
            // If the page before this one was the sign-out page, going back in the browser would
            // land on it again. The app page is closed instead.
            if (!string.IsNullOrEmpty(_previousUrl) && _previousUrl.Contains("CloseBrowser.aspx"))
            {
                await Navigation.PopAsync();
            }
            else
            {
                webView.GoBack();
            }
        }
        else
        {
            // With no browser history left, the back arrow leaves this page.
            await Navigation.PopAsync();
        }
    }
    #endregion

    #region Get File Name
    private string GetFileName(string url)
    {
        string fileName = GetFileNameFromUrl(url);
        if (fileName.Contains(".aspx"))
        {
            fileName = "FileName" + GetExtensionFromUrl(url);
        }
        return fileName;
    }
    #endregion
    #endregion
}
