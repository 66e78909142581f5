/*
 * Prepares the coach's game alert view for the schedule held in App.SelectedSchedule. It decides
 * whether the game note is shown and colors each schedule detail red when its change timestamp is
 * less than 48 hours before now, otherwise black. All of this is worked out once in the
 * constructor, so the plain auto-properties it sets carry no change notification. When the
 * schedule has an attachment, the command downloads it once into a temporary PDF folder, publishes
 * its path on App.SelectedPDFURI and pushes the PDF viewer page.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Graphics;
using Plugin.Firebase.CloudMessaging;
using RalriVio.Enums;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;
using System;
using Microsoft.Maui.Controls;

using RalriVio.CoachApiCall;
using static RalriVio.Helpers.CommonHelper;
using System.Text.Json;
using RalriVio.Helpers;
using LorvaRel.Objects;

namespace RalriVio.PageModels.Coach
{
    public class GameAlertPageModel : Shared.BasePageModel
    {
        #region Initialisation

        /// <summary>
        /// Tablet and phone heights are both 40, so the device check in the constructor yields the
        /// same height on both.
        /// </summary>
        private const int HeightGameNoteTablet = 40;
        private const int HeightGameNotePhone = 40;
        private const int Two_Days_Cap_In_Hours = 48;
        public GameAlertPageModel() : base(true)
        {
            // Read once from the app-wide selection; every later color and attachment check uses
            // this reference.
            _SelectedSchedule = App.SelectedSchedule;
            // The note is shown at its height only when App.DistrictID matches the schedule's
            // district. Otherwise it is hidden and given zero height so it takes no space.
            if (App.DistrictID == _SelectedSchedule.DistrictID)
            {
                IsGameNoteVisible = true;
                GameNoteHeight = (App.IsTablet ? HeightGameNoteTablet : HeightGameNotePhone);
            }
            else
            {
                IsGameNoteVisible = false;
                GameNoteHeight = 0;
            }
            // Each comparison subtracts a change timestamp from now. A detail changed 47 hours ago
            // gives 47, which is below 48, so it is red; 49 hours gives black. A timestamp later
            // than now gives a negative value, so it is also red.
            var CurrentDateTime = DateTime.Now;
            int qualifyingHours = Two_Days_Cap_In_Hours;
            double FieldIDDateTotalHours = (CurrentDateTime - _SelectedSchedule.FieldID_Date).TotalHours;
            double OppFieldAwayIDDateTotalHours = (CurrentDateTime - _SelectedSchedule.OppFieldAwayID_Date).TotalHours;
            // Facility and start time each combine two timestamps, so a recent change to either
            // one turns the whole label red.
            if (FieldIDDateTotalHours < qualifyingHours || OppFieldAwayIDDateTotalHours < qualifyingHours)
            {
                FacilityName_TextColor = Red;
            }
            else
            {
                FacilityName_TextColor = Black;
            }
            double StartDateDateTotalHours = (CurrentDateTime - _SelectedSchedule.StartDate_Date).TotalHours;
            double StartTimeDateTotalHours = (CurrentDateTime - _SelectedSchedule.StartTime_Date).TotalHours;
            if (StartDateDateTotalHours < qualifyingHours || StartTimeDateTotalHours < qualifyingHours)
            {
                StartDateTime_TextColor = Red;
            }
            else
            {
                StartDateTime_TextColor = Black;
            }
            if ((CurrentDateTime - _SelectedSchedule.OppTeamName_Date).TotalHours < qualifyingHours)
            {
                OppTeamName_TextColor = Red;
            }
            else
            {
                OppTeamName_TextColor = Black;
            }
            if ((CurrentDateTime - _SelectedSchedule.SpecialNotes_Date).TotalHours < qualifyingHours)
            {
                SpecialNotes_TextColor = Red;
            }
            else
            {
                SpecialNotes_TextColor = Black;
            }
            if ((CurrentDateTime - _SelectedSchedule.StudentDissmissalTime_Date).TotalHours < qualifyingHours)
            {
                StudentDissmissalTime_TextColor = Red;
            }
            else
            {
                StudentDissmissalTime_TextColor = Black;
            }
            if ((CurrentDateTime - _SelectedSchedule.BusDepartureTime_Date).TotalHours < qualifyingHours)
            {
                BusDepartureTime_TextColor = Red;
            }
            else
            {
                BusDepartureTime_TextColor = Black;
            }
            if ((CurrentDateTime - _SelectedSchedule.BusReturnTime_Date).TotalHours < qualifyingHours)
            {
                BusReturnTime_TextColor = Red;
            }
            else
            {
                BusReturnTime_TextColor = Black;
            }
            // A null id and an id of zero both count as no attachment.
            HasGameAttachment = _SelectedSchedule.GameAttachmentId != null && _SelectedSchedule.GameAttachmentId != 0;
        }
        #endregion

        #region Properties

        public bool IsGameNoteVisible { get; set; }
        public double GameNoteHeight { get; set; }
        public ScheduleMobile _SelectedSchedule { get; set; }

        /// <summary>
        /// Field initializers run before the constructor body, so these colors are already set when
        /// the constructor assigns them to the label properties.
        /// </summary>
        private Color Black = Colors.Black;
        private Color Red = AppColors.RED_COLOR;
        public Color FacilityName_TextColor { get; set; }
        public Color StartDateTime_TextColor { get; set; }
        public Color OppTeamName_TextColor { get; set; }
        public Color SpecialNotes_TextColor { get; set; }
        public Color StudentDissmissalTime_TextColor { get; set; }
        public Color BusDepartureTime_TextColor { get; set; }
        public Color BusReturnTime_TextColor { get; set; }
        /// <summary>
        /// Evaluated for each instance as it is built, and the resulting folder path is reused for
        /// the downloaded file.
        /// </summary>
        string storePath = App.Utility.CreateTempFolder("PDFFiles");
        private bool _hasGameAttachment;
        public bool HasGameAttachment
        {
            get
            {
                return _hasGameAttachment;
            }
            set
            {
                _hasGameAttachment = value;
                onPropChange("HasGameAttachment");
            }
        }
        /// <summary>
        /// Set after the first successful download, so later taps reopen the local file instead of
        /// downloading again. It lasts only as long as this page model.
        /// </summary>
        bool pdfDownloaded = false;

        #endregion

        #region Commands
        private Command _openGameAttachmentCommand;
        public Command OpenGameAttachmentCommand
        {
            get
            {
                return _openGameAttachmentCommand ??= new Command(async () => {
                    try
                    {
                        if (!_SelectedSchedule.GameAttachmentId.HasValue)
                            return;

                        // The file name is fixed, so every download writes to the same
                        // GameAttachment.pdf path inside the folder.
                        var FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, "GameAttachment.pdf");
                        if (!pdfDownloaded)
                        {
                            ShowLoading();
                            var fileDownloaded = await ScheduleApiCallCoach.Get().GetGameAttachment(_SelectedSchedule, FileLocalLocation);
                            HideLoading();
                            if (fileDownloaded)
                            {
                                pdfDownloaded = true;
                            }
                            else
                            {
                                // After a failed download the flag stays false, so the next tap
                                // tries again.
                                SimpleAlert(LanguageResource.AppResources.ErrorWhileDownloadingPdf);
                                return;
                            }
                        }
                        // The viewer page is created without arguments. The only place this code
                        // hands over the file path is App.SelectedPDFURI, which is set before the
                        // page is created.
                        App.SelectedPDFURI = FileLocalLocation;
                        App.ReadyToCleanPdfTempFolder = false;
                        Page page = App.ViewFactory.CreatePage(AppMode.Coach, ".Coach.PDFViewerViewModel", ".Coach.GameAttachmentPDFViewer");
                        await Push(page);
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.GAME_ALERT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.OPEN_GAME_ATTACHMENT_COMMAND);
                    }
                });
            }
        }

        #endregion

    }
}
