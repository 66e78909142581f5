/*
 * Backs the detail screen for one scheduled game. The constructor copies fields from the selected
 * ScheduleCell into bindable properties, picks the address lines and directions address by app
 * mode, and shows bus times only when they are present. It then starts loading itinerary stops
 * without awaiting them and deletes any earlier attachment file. The commands open map directions
 * for the venue or a tapped stop, and download and then open the game's PDF attachment. The
 * constructor's deletion and the attachment command both work on the one local file path held in
 * FileLocalLocation.
 */
using Microsoft.Maui.Controls;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace RalriVio.PageModels.Parent
{
    public class GameDetailPageModel : BasePageModel
    {
        public ScheduleCell Schedule { get; set; }
        public bool ShowScore { get; set; }
        public string BusDepartureTime { get; set; }
        public string BusReturnTime { get; set; }
        public string StudentDismissalTime { get; set; }
        public bool BusDetailVisible { get; set; }
        public bool ShowSpecialNotes { get; set; }
        /// <summary>
        /// Field initializers run before the constructor body, so this folder path is ready when
        /// the constructor builds FileLocalLocation from it.
        /// </summary>
        string storePath = App.Utility.CreateTempFolder("PDFFiles"); 

        string _fullAddress;
        string FileLocalLocation;
        public GameDetailPageModel(ScheduleCell selectedGame, string sportLevel) : base(false)
        {
            IsNotRootPage = true;
            PageTitle = AppResources.EventDetail;
            ShowLogo = true;
            ShowTitle = false;
            IsAddVisible = App.showAds;
            GameDescription = selectedGame.Description;
            // Joins the start date, formatted as full month name, day and four-digit year, with
            // the schedule's Time text, separated by one space.
            GameDateTime = DateFormatString.GetDateInFormat(selectedGame.startDateTime, "MMMM d, yyyy") + " " + selectedGame.Time;
            SportLevel = sportLevel;
            SchoolName = selectedGame.SchoolName;
            Facility = selectedGame.FacilityName;
            // Destination text for DirectionCommand. Parent mode uses Address alone; other modes
            // use FullAddress.
            _fullAddress = App.CurrentAppMode == AppMode.Parent ? selectedGame.Address : selectedGame.FullAddress;
            // Stays "N/A" when Address is null or empty, in both modes.
            FacilityAddressLine1 = "N/A";
            if (App.CurrentAppMode == AppMode.Parent)
            {
                if (!string.IsNullOrEmpty(selectedGame.Address))
                    FacilityAddressLine1 = selectedGame.Address;
              
            }
            else
            {
                if (!string.IsNullOrEmpty(selectedGame.Address))
                    FacilityAddressLine1 = selectedGame.Address;

                // The second address line is set only outside Parent mode, so in Parent mode it
                // stays null. City, State and Zip must all be non-empty, or the line shows "N/A".
                FacilityAddressLine2 = "N/A";
                if (!string.IsNullOrEmpty(selectedGame.City) && !string.IsNullOrEmpty(selectedGame.State) && !string.IsNullOrEmpty(selectedGame.Zip))
                    FacilityAddressLine2 = selectedGame.City + ", " + selectedGame.State + " " + selectedGame.Zip;
              
            }
            DisplayScore = selectedGame.DisplayScore;
            ShowScore = !string.IsNullOrEmpty(selectedGame.Score);
            Summary = selectedGame.Summary;
            
            ShowSummary = !string.IsNullOrEmpty(selectedGame.Summary);
            // The itinerary list starts with zero height and a zero-size row. GetGameXrefs reveals
            // it once stops arrive.
            ListHeight = 0;
            ShowItinterary = 0;
            // Not awaited, so the constructor returns before the stops load. GetGameXrefs catches
            // its own exceptions, and its notifying setters update the view when it finishes.
            GetGameXrefs(selectedGame.ScheduleIDInt);
            FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, "GameAttachment.pdf");
            // The file name is fixed, so deleting it here means each new page model starts without
            // a file left by an earlier one. pdfDownloaded also starts false, so the first tap
            // downloads fresh.
            App.Utility.DeleteFile(FileLocalLocation);
            Schedule = selectedGame;
            // A null or zero id means there is no attachment. OpenGameAttachmentCommand repeats
            // the same check.
            HasGameAttachment = !(Schedule.GameAttachmentId == null || Schedule.GameAttachmentId == 0);
            ShowSpecialNotes = !string.IsNullOrEmpty(Schedule.SpecialNotes);
            SpecialNotes = ShowSpecialNotes ? Schedule.SpecialNotes : "";
            BusDetailVisible = false;
            // Bus details show only for games that are not practices and only when all three time
            // strings are non-null. If any one is missing, the whole block stays hidden.
            if (selectedGame.PracticeIsPractice == false && selectedGame.BusDepartureTime != null && selectedGame.BusReturnTime != null && selectedGame.StudentDismissalTime != null)
            {
                BusDetailVisible = true;
                BusDepartureTime = selectedGame.BusDepartureTime;
                BusReturnTime = selectedGame.BusReturnTime;
                StudentDismissalTime = selectedGame.StudentDismissalTime;

                // Parsing is used only to check the year. The displayed values keep the original
                // strings unless they are replaced below.
                DateTime busDepartureTime = DateTime.Parse(selectedGame.BusDepartureTime);
                DateTime busReturnTime = DateTime.Parse(selectedGame.BusReturnTime);
                DateTime studentDismissalTime = DateTime.Parse(selectedGame.StudentDismissalTime);

                // Any time whose year is before 2008 shows as "N/A". For example, a value that
                // parses to year 1 hides that single field while the other two remain.
                if (busDepartureTime.Year < 2008)
                    BusDepartureTime = "N/A";
                if (busReturnTime.Year < 2008)
                    BusReturnTime = "N/A";
                if (studentDismissalTime.Year < 2008)
                    StudentDismissalTime = "N/A";
            }
        }
        public string DisplayScore { get; set; }
        public string SpecialNotes { get; set; }
        public string GameDescription { get; set; }
        public string Summary { get; set; }
        public bool ShowSummary { get; set; }
        public string GameDateTime { get; set; }
        public string SportLevel { get; set; }
        public string SchoolName { get; set; }
        public string Facility { get; set; }
        public string FacilityAddressLine1 { get; set; }
        public string FacilityAddressLine2 { get; set; }

        /// <summary>
        /// The properties from here on raise onPropChange because GetGameXrefs and the attachment
        /// logic set them after construction.
        /// </summary>
        ObservableCollection<GameXrefMobile> _gameXrefs;
        public ObservableCollection<GameXrefMobile> GameXrefs
        {
            get { return _gameXrefs; }
            set { _gameXrefs = value; onPropChange(nameof(GameXrefs)); }
        }
        double _listHeight;
        public double ListHeight
        {
            get { return _listHeight; }
            set { _listHeight = value; onPropChange(nameof(ListHeight)); }
        }
        /// <summary>
        /// Used as a grid row size: 0 collapses the itinerary row, and Star lets it take the
        /// remaining space.
        /// </summary>
        Microsoft.Maui.GridLength _showItinterary;
        public Microsoft.Maui.GridLength ShowItinterary
        {
            get { return _showItinterary; }
            set { _showItinterary = value; onPropChange(nameof(ShowItinterary)); }
        }

        /// <summary>
        /// Created on first access of DirectionCommand and reused after that.
        /// </summary>
        Command _directionCommand;

        /************************************************************
        * Purpose: Sending to comman to UI for how get direction of game.
        * Inputs:  
        * Outputs: Update _directionCommand
        ************************************************************/
        public Command DirectionCommand => _directionCommand ?? (_directionCommand = new Command(async () =>
        {
            try
            {
                // Spaces in the destination become '+'; no other characters are escaped. iOS opens
                // Apple Maps and other platforms open Google Maps, with the address as the
                // destination.
                var url = string.Empty;
                if (App.isIOS)
                {
                    url = $@"http://maps.apple.com/?daddr={_fullAddress.Replace(" ", "+")}";
                }
                else
                {
                    url = $"http://maps.google.com/?daddr={_fullAddress.Replace(" ", "+")}";
                }
                // Set only before launching venue directions, not for itinerary stops.
                App.Settings.SetAppRatePopupShow(true);
                // If _fullAddress is null, Replace above throws and the catch logs the error
                // instead of opening a map.
                await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(new Uri(url));

            }
            catch (Exception exep)
            {
                App.GlobalLog(exep, NewRelicConstant.GAME_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DIRECTION_COMMAND);
            }
        }));

        Command _addressTapped;

        /************************************************************
        * Purpose: Sending to comman to UI for how get direction of itinerary stop.
        * Inputs:  
        * Outputs: Update _addressTapped
        ************************************************************/
        public Command AddressTapped => _addressTapped ?? (_addressTapped = new Command(async (e) =>
        {
            try
            {
                // If the command parameter is not a GameXrefMobile, o is null and the next line
                // throws, and the catch logs it. A stop with an empty address does nothing.
                var o = e as GameXrefMobile;
                if (string.IsNullOrEmpty(o.CombinedAddress))
                    return;

                var url = string.Empty;
                if (App.isIOS)
                {
                    url = $@"http://maps.apple.com/?daddr={o.CombinedAddress.Replace(" ", "+")}";
                }
                else
                {
                    url = $"http://maps.google.com/?daddr={o.CombinedAddress.Replace(" ", "+")}";
                }

                await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(new Uri(url));

            }
            catch (Exception exep)
            {
                App.GlobalLog(exep, NewRelicConstant.GAME_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.ADDRESS_TAPPED);
            }
        }));

        Command _shareEventCommand;
        public Command ShareEventCommand => _shareEventCommand ?? (_shareEventCommand = new Command(() =>
        {

        }));
        public async Task GetGameXrefs(int ID)
        {
            // When offline the method returns before showing the loader, so the itinerary stays
            // hidden.
            if (!await IsInternetAvailableAsync()) return;
            ShowLoading();
            try
            {

                var xrefs = await EventApiCallPublic.Get().GetGameXrefs(CommonHelper.ConvertToString(ID));
                // Stops are shown in ascending StartTime order.
                GameXrefs = new ObservableCollection<GameXrefMobile>(xrefs.OrderBy(x => x.StartTime));
                // Each row is given 45 units plus 20 for padding. For example, 3 stops give
                // 3*45+20 = 155, and none gives 0.
                ListHeight = GameXrefs.Count != 0 ? GameXrefs.Count * 45 + 20 : 0;
                ShowItinterary = GameXrefs.Count != 0 ? Microsoft.Maui.GridLength.Star : 0;
                HideLoading();
            }
            catch (Exception exp)
            {
                // On failure the loader is hidden and the list keeps its earlier, hidden sizing.
                HideLoading();
                App.GlobalLog(exp, NewRelicConstant.GAME_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_GAME_XREFS);
            }
        }

        bool _hasGameAttachment;
        public bool HasGameAttachment
        {
            get { return _hasGameAttachment; }
            set { _hasGameAttachment = value; onPropChange(nameof(HasGameAttachment)); }
        }

        Command _openGameAttachmentCommand;
        /// <summary>
        /// Set only after a successful download, so later taps on this page reopen the cached file.
        /// A failed download leaves it false, so the next tap tries again.
        /// </summary>
        bool pdfDownloaded;
        public Command OpenGameAttachmentCommand => _openGameAttachmentCommand ?? (_openGameAttachmentCommand = new Command(async () =>
        {
            try
            {
                if (!await IsInternetAvailableAsync()) return;
                if (Schedule.GameAttachmentId == null || Schedule.GameAttachmentId == 0) return;
                
                if (!pdfDownloaded) {
                    ShowLoading();
                    // Writes the PDF to FileLocalLocation and returns whether the download
                    // succeeded.
                    var downloaded = await EventApiCallPublic.Get().GetGameAttachment(Schedule.GameAttachmentId, FileLocalLocation);
                    HideLoading();
                    if (downloaded)
                        pdfDownloaded = true;
                    else
                    {
                        Alert(AppResources.ErrorWhileDownloadingPdf);
                        return;
                    }
                }
                // Reached either after a fresh download or when pdfDownloaded already shows the
                // file is present at FileLocalLocation.
                Constants.OpenFile(FileLocalLocation, Constants.GenerateFileName(), false);
            }
            catch (Exception exp)
            {
                App.GlobalLog(exp, NewRelicConstant.GAME_DETAIL_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.OPEN_GAME_ATTACHMENT_COMMAND);
            }
        }));
    }
}
