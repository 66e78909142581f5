/*
 * Platform services behind one interface: file reads and writes, temporary folders, image
 * resizing, photo and video picking, calendar subscription, toasts, badge count, screen
 * orientation and native logging. The pick methods return lists, and two events carry either a
 * single MediaFile or a finished list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using LorvaRel.Objects;
using System.Threading.Tasks;
using RalriVio.Models;

namespace RalriVio.Interfaces
{
    public interface IUtility
    {
        byte[] ReadFileToBufferFromAbsoluteFilePath(string filepath);
        bool WriteAllBytesToFile(string location, byte[] bytes);
        string GetFilePathFromFolderPathAndFileName(string folderpath, string filename);
        string CreateTempFolder(string folderName);
        void DeleteTempFolder(string folderName);
        void CleanUpTempFolder(List<string> files);
        void DeleteFile(string path);
        /// <summary>
        /// Callers that omit the limits get 1024 and 150.
        /// </summary>
        byte[] ResizeAndCompressImage(Stream fileStream, double maxHeightOrWidthAllowed = 1024, double MaxKbAllowed = 150);

        void SyncAndSubscribeCalendar(string ICS_Url);
        bool IsIphoneXOrAbove();
        ObservableCollection<InjuryFile> GetTempFiles();

        event EventHandler<MediaFile> OnMediaPicked;
        event EventHandler<IList<MediaFile>> OnMediaPickedCompleted;

        Task<IList<MediaFile>> PickPhotosAsync();
        Task<IList<MediaFile>> PickVideosAsync();

        void Clean();

        MediaFile CreateMediafileForCamera(string path, string fileName);

        void Toast(string title, string body);
        void SetBadgeCount(int count);
        void Landscape();
        void Portrait();
        string GetUTTypePDF();

        void NativeLog(string s);
    }

    

}
