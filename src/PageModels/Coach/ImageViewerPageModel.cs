/*
 * Shows one image at a time, taking the starting path from App.SelectedPDFURI, and lets the user
 * swipe through a list of chat files that wraps around at both ends. The current position is not
 * stored. Each swipe finds it by matching ImgSrc against the files' FilePath values. A file
 * without a local path is downloaded into a temporary ChatFiles folder the first time it is
 * viewed. Its path is then saved on the ChatFile so later swipes reuse it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Maui.Controls;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;

namespace RalriVio.PageModels.Coach
{
    public class ImageViewerPageModel : Shared.BasePageModel
    {
        private string _imSrc;
        public string ImgSrc
        {
            get
            {
                return _imSrc;
            }
            set
            {
                _imSrc = value;
                onPropChange("ImgSrc");
            }
        }
        public ObservableCollection<ChatFile> chatfiles { get; set; }
        /// <summary>
        /// With no file list given, the collection is empty, so swipes return at once and the
        /// starting image stays.
        /// </summary>
        public ImageViewerPageModel() : base(true)
        {
            ImgSrc = App.SelectedPDFURI;
            chatfiles = new ObservableCollection<ChatFile>();
        }
        public ImageViewerPageModel(ObservableCollection<ChatFile> files) : base(true)
        {
            chatfiles = files;
            ImgSrc = App.SelectedPDFURI;
        }
        private Command _imageSwiped;

        public Command ImageSwiped
        {
            get
            {
                return _imageSwiped ??= new Command(async (e) =>
                {
                    try
                    {
                        if (chatfiles.Count == 0)
                            return;
                        string tempFilePath = string.Empty;
                        ChatFile file = new ChatFile();
                        // The index comes from the first file whose FilePath equals the displayed
                        // path, so it depends on FilePath already being set for every file that
                        // has been shown.
                        var currentImageIndex = chatfiles.IndexOf(chatfiles.Where(x => x.FilePath == ImgSrc).FirstOrDefault());
                        switch (e as string)
                        {
                            // "right" steps back and "left" steps forward, and each wraps around.
                            // With three files, right from index 0 goes to index 2, and left from
                            // index 2 goes to index 0.
                            case "right":
                                if (currentImageIndex != 0)
                                {
                                    file = chatfiles[currentImageIndex - 1];
                                }
                                else
                                {
                                    file = chatfiles[chatfiles.Count - 1];
                                }
                                break;
                            case "left":
                                if (currentImageIndex != (chatfiles.Count - 1))
                                {
                                    file = chatfiles[currentImageIndex + 1];
                                }
                                else
                                {
                                    file = chatfiles[0];
                                }
                                break;
                        }
                        if (string.IsNullOrEmpty(file.FilePath))
                        {
                            // The temp file is named after FileId, with an extension chosen from
                            // the MIME type. For example, FileId 12 with image/png becomes 12.png
                            // in ChatFiles.
                            if (CommonHelper.AreStringsEqual(file.MimeType, "image/jpeg"))
                            {
                                tempFilePath = App.Utility.GetFilePathFromFolderPathAndFileName(App.Utility.CreateTempFolder("ChatFiles"), file.FileId.ConvertToString() + ".jpeg");
                            }
                            else if (CommonHelper.AreStringsEqual(file.MimeType, "image/png"))
                            {
                                tempFilePath = App.Utility.GetFilePathFromFolderPathAndFileName(App.Utility.CreateTempFolder("ChatFiles"), file.FileId.ConvertToString() + ".png");
                            }
                            else if (CommonHelper.AreStringsEqual(file.MimeType, "image/jpg"))
                            {
                                tempFilePath = App.Utility.GetFilePathFromFolderPathAndFileName(App.Utility.CreateTempFolder("ChatFiles"), file.FileId.ConvertToString() + ".jpg");
                            }
                            ShowLoading();
                            // The download passes the current athlete's district id as a string,
                            // together with the file and the target path.
                            var downloaded = await ChatApiCallCoach.Get().File(file, tempFilePath, App.CurrentAthleteDistrictId.ConvertToString());
                            HideLoading();
                            if (downloaded)
                            {
                                // Saving the path on the shared ChatFile lets the next swipe find
                                // this image's index and skip the download. If the download fails,
                                // ImgSrc keeps showing the previous image.
                                file.FilePath = tempFilePath;
                                ImgSrc = tempFilePath;
                            }
                        }
                        else
                        {
                            ImgSrc = file.FilePath;
                        }
                        tempFilePath = null;
                        file = null;
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.GAME_ALERT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.IMAGE_SWIPED);
                    }
                });
            }
        }
    }
}
