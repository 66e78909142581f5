/*
 * Backs a game or event detail screen opened from an alert. The constructor fills bindable state
 * from the given game. It picks title texts by the fine-arts flag and splits the game's
 * comma-separated list of updated columns, so each changed field is drawn red and the rest keep
 * the default text color. For fine-arts events it also starts loading cross-reference rows, which
 * later size the itinerary list. Two lazily built commands open map directions to the game address
 * and download the game's PDF attachment into a temp folder, then open it.
 */
using LorvaRel.Objects;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Color = Microsoft.Maui.Graphics.Color;

namespace RalriVio.PageModels.Parent
{
    public class AlertDetailPageModel : BasePageModel
    {

#region variables starts

        /// <summary>
        /// Kept only when the caller passes a non-null message; otherwise it stays null.
        /// </summary>
        public UserMessage SelectedMessage;
        public bool IsSentClicked;
        /// <summary>
        /// Filled only when the game has a non-empty updated-columns string, and read by both color
        /// helpers, so those helpers are called only after it is set.
        /// </summary>
        public string[] updated_Columns_values;
        bool _isBustimeVisible;
        bool _isScoreVisible;
        bool _isSummaryVisible;
        bool _show;
        private bool _isGetDirectionVisible;
        bool _showVersionTwoHeader;
        bool _fineArt;
        string _titleDescription;
        ObservableCollection<GamesXref> _gameXrefs;
        double _listHeight;
        bool _showItinterary;
        /// <summary>
        /// Default and highlight colors that the field-color helpers and the score and summary
        /// colors choose between.
        /// </summary>
        private Color Black = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        private Color Red = AppColors.RED_COLOR;
        /// <summary>
        /// These color properties raise no change notification, so the view sees only the values
        /// assigned during construction.
        /// </summary>
        public Color SchoolName_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color SportName_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color LevelName_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color TeamName_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color Location_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color GameTitle_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color GameType_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color TelevisedDisplay_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color Student_Dismissal_Time_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color FacilityName_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color StartDateTime_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color SpecialNotes_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color OppTeamName_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color StudentDissmissalTime_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color BusDepartureTime_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        public Color BusReturnTime_TextColor { get; set; } = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        
        /// <summary>
        /// Together these give the itinerary list height: one row each plus a fixed extra. For
        /// example, 3 rows give 3 * 50 + 50 = 200.
        /// </summary>
        private const int ROW_HEIGHT = 50;
        private const int EXTRA_HEIGHT = 50;

#endregion variables ends

#region constructor starts

        public AlertDetailPageModel(AlertGameDetail GameInfo, int AlertTypeID, bool isFineArts, UserMessage userMessage, bool isSendClicked, bool isGetDirectionVisible = false) : base(false)
        {
            IsNotRootPage       = true;


            // Fine-arts items get event wording and hide the Show-bound content; games get game
            // wording.
            PageTitle           = isFineArts ? LanguageResource.AppResources.EventDetail : LanguageResource.AppResources.GameDetail;
            FineArt             = isFineArts;
            Show                = !isFineArts;
            Game                = GameInfo;
            IsGetDirectionVisible = isGetDirectionVisible;
            IsSentClicked = isSendClicked;


            if (userMessage != null)
            {
                SelectedMessage = userMessage;
            }

            bool isTwoHeader      = App.Settings.GetShowNewUI();
            ShowVersionTwoHeader  = isTwoHeader;
            ShowItinterary        = false;
            ListHeight            = 0;
            TitleDescription      = isFineArts ? LanguageResource.AppResources.EventDescriptionColon : LanguageResource.AppResources.GameDescriptionColon;
            // A null or zero attachment id both mean there is no attachment.
            HasGameAttachment     = Game.GameAttachmentId != null && Game.GameAttachmentId!=0;
            // storePath is a field initializer, so it has already run when this line executes.
            // Deleting any earlier file at this fixed name makes each new page instance download
            // the attachment again.
            FileLocalLocation     = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, "GameAttachment.pdf");
            App.Utility.DeleteFile(FileLocalLocation);
            if (!string.IsNullOrEmpty(GameInfo.updated_Columns))
            {
                updated_Columns_values      = Constants.GetCommaSeparatedValues(GameInfo.updated_Columns);
                SchoolName_TextColor        = SetFieldColorRedOrBlack("schoolName");
                SportName_TextColor         = SetFieldColorRedOrBlack("sportName");
                LevelName_TextColor         = SetFieldColorRedOrBlack("levelName");
                TeamName_TextColor          = SetFieldColorRedOrBlack("teamName");
                // The facility field turns red if either of the two field-id columns changed.
                FacilityName_TextColor      = SetFieldColorPrimaryOrSecondaryForTwoValues("OppFieldAway_ID", "Field_ID");
                StartDateTime_TextColor     = SetFieldColorRedOrBlack("startDate");
                OppTeamName_TextColor       = SetFieldColorRedOrBlack("oppTeamName");
                GameTitle_TextColor         = SetFieldColorRedOrBlack("gameTitle");
                SpecialNotes_TextColor      = SetFieldColorRedOrBlack("specialNotes");
                GameType_TextColor          = SetFieldColorRedOrBlack("gameType");
                TelevisedDisplay_TextColor  = SetFieldColorRedOrBlack("televised");
                StudentDissmissalTime_TextColor = SetFieldColorRedOrBlack("student_Dismissal_Time");
                BusDepartureTime_TextColor  = SetFieldColorRedOrBlack("bus_Departure_Time");
                BusReturnTime_TextColor     = SetFieldColorRedOrBlack("bus_Arrival_Time");
            }
            ScoreTextColor = Black;
            SummaryTextColor = Black;
            // Alert type 4 reddens the score and 5 reddens the summary; any other value leaves
            // both in the default color.
            if (AlertTypeID == 4)
            {
                ScoreTextColor        = Red;
            }
            else if (AlertTypeID == 5)
            {
                SummaryTextColor      = Red;
            }

            if (isFineArts)
            {
                // This task is not awaited, so the constructor returns first. The list, its height
                // and the itinerary flag update later through change notifications.
                GetGameXrefs();
            }

            if (IsGetDirectionVisible)
            {
                // The three visibility flags start false, so this call leaves their values as they
                // were and only raises their change notifications.
                ShowAndHideProperties(false, false, false);  // isBusTimeVisible = false,isScoreVisible = false,isSummaryVisible = false
            }
        }
        void ShowAndHideProperties(bool isBustimeVisible, bool isScoreVisible, bool isSummaryVisible)
        {
            IsBustimeVisible = isBustimeVisible;
            IsScoreVisible   = isScoreVisible;
            IsSummaryVisible = isSummaryVisible;
        }

#endregion constructor ends

#region prop block starts
        

        public bool IsBustimeVisible
        {
            get => _isBustimeVisible;
            set
            {
                _isBustimeVisible = value;
                onPropChange("IsBustimeVisible");
            }
        }

        public bool IsScoreVisible
        {
            get => _isScoreVisible;
            set
            {
                _isScoreVisible = value;
                onPropChange("IsScoreVisible");
            }
        }

        public bool IsSummaryVisible
        {
            get => _isSummaryVisible;
            set
            {
                _isSummaryVisible = value;
                onPropChange("IsSummaryVisible");
            }
        }

        /// <summary>
        /// Returns red when either column name is in the updated list, matching case-insensitively.
        /// An empty second name is also passed to the match. On an exception it logs and returns
        /// null instead of a color.
        /// </summary>
        private Color SetFieldColorPrimaryOrSecondaryForTwoValues(string columnName, string columnName2 = "")
        {
            try
            {
                if (Constants.ContainsIgnoreCase(updated_Columns_values, columnName) || Constants.ContainsIgnoreCase(updated_Columns_values, columnName2))
                    return Red;
                else
                    return Black;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ALERT_DETAIL_PAGE_MODEL + NewRelicConstant.DOT + NewRelicConstant.SET_FIELD_COLOR_PRIMARY_OR_SECONDARY_FOR_TWO_VALUES);
                return null;
            }
        }

        /// <summary>
        /// Single-column version of the check above: red if the column appears in the updated list
        /// ignoring case, otherwise the default color, and null after a logged exception.
        /// </summary>
        private Color SetFieldColorRedOrBlack(string columnName)
        {
            try
            {
                if (Constants.ContainsIgnoreCase(updated_Columns_values, columnName))
                    return Red;
                else
                    return Black;
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ALERT_DETAIL_PAGE_MODEL + NewRelicConstant.DOT + NewRelicConstant.SET_FIELD_COLOR_RED_OR_BLACK);
                return null;
            }
        }

        public AlertGameDetail Game { get; set; }

        public bool Show
        {
            get => _show;
            set
            {
                _show = value;
                onPropChange("Show");
            }
        }

        public bool IsGetDirectionVisible
        {
            get => _isGetDirectionVisible;
            set
            {
                _isGetDirectionVisible = value;
                onPropChange("IsGetDirectionVisible");
            }
        }

        public bool ShowVersionTwoHeader
        {
            get => _showVersionTwoHeader;
            set
            {
                _showVersionTwoHeader = value;
                onPropChange("ShowVersionTwoHeader");
            }
        }

        public bool FineArt
        {
            get => _fineArt;
            set
            {
                _fineArt = value;
                onPropChange("FineArt");
            }
        }

        public string TitleDescription
        {
            get => _titleDescription;
            set
            {
                _titleDescription = value;
                onPropChange("TitleDescription");
            }
        }

        public ObservableCollection<GamesXref> GameXrefs
        {
            get => _gameXrefs;
            set
            {
                _gameXrefs = value;
                onPropChange("GameXrefs");
            }
        }

        public double ListHeight
        {
            get => _listHeight;
            set
            {
                _listHeight = value;
                onPropChange("ListHeight");
            }
        }

        public bool ShowItinterary
        {
            get => _showItinterary;
            set
            {
                _showItinterary = value;
                onPropChange("ShowItinterary");
            }
        }

        public Color ScoreTextColor
        {
            get; set;
        }

        public Color SummaryTextColor
        {
            get; set;
        }

        Command _addressLinkCommand;
        /// <summary>
        /// Built on first access and reused afterwards. It returns quietly when offline.
        /// </summary>
        public Command AddressLinkCommand => _addressLinkCommand ?? (_addressLinkCommand = new Command(async () =>
        {
            if (!await IsInternetAvailableAsync()) return;

            string path = string.Empty;
            string addr = Game.FullAddress;
            // Spaces in the address become '+' in the query. iOS opens Apple Maps with the address
            // as destination; every other platform uses the Google Maps URL.
            if (App.isIOS)
            {
                path = "http://maps.apple.com/?daddr=" + addr.Replace(" ", "+");
            }
            else
            {
                path = "http://maps.google.com/?daddr=" + addr.Replace(" ", "+");
            }
            await Launcher.OpenAsync(new Uri(path));
        }));

        private string FileLocalLocation;

        bool _hasGameAttachment;
        public bool HasGameAttachment
        {
            get => _hasGameAttachment;
            set
            {
                _hasGameAttachment = value;
                onPropChange("HasGameAttachment");
            }
        }

        /// <summary>
        /// Set only after a successful download, so later taps open the cached file. A failed
        /// download leaves it false, so the next tap tries again.
        /// </summary>
        private bool pdfDownloaded;

        Command _openGameAttachmentCommand;
        public Command OpenGameAttachmentCommand => _openGameAttachmentCommand ?? (_openGameAttachmentCommand = new Command(async () =>
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                    return;

                // Same no-attachment rule as HasGameAttachment: null or zero means there is
                // nothing to fetch.
                if (Game.GameAttachmentId == null || Game.GameAttachmentId==0) return;

                if (!pdfDownloaded)
                {
                    ShowLoading();
                    // The loading indicator covers only the download. Any other status than true
                    // shows the download error alert and stops before opening.
                    var status = await EventApiCallPublic.Get().GetGameAttachment(Game.GameAttachmentId, FileLocalLocation);
                    HideLoading();

                    if (status == true)
                        pdfDownloaded = true;
                    else
                    {
                        Alert(LanguageResource.AppResources.ErrorWhileDownloadingPdf);
                        return;
                    }
                }

                // Reached either right after a successful download or directly when an earlier tap
                // already downloaded the file.
                Constants.OpenFile(FileLocalLocation, Constants.GenerateFileName(), false);
            }
            catch (Exception ex)
            {
                // Any exception in the command is logged and swallowed, so the tap simply does
                // nothing more.
                App.GlobalLog(ex, NewRelicConstant.ALERT_DETAIL_PAGE_MODEL + NewRelicConstant.DOT + NewRelicConstant.OPEN_GAME_ATTACHMENT_COMMAND);
            }
        }));

        #endregion prop block ends

        #region cmd block starts
        /// <summary>
        /// Loads the event's cross-reference rows, sorted by start time, and derives the list
        /// layout from how many came back. It returns without changes when offline.
        /// </summary>
        public async Task GetGameXrefs()
        {
            if (!await IsInternetAvailableAsync())
                return;


            ShowLoading();

            // The game id is sent to the service as a string.
            var data = await EventApiCallPublic.Get().GetGameXrefsAlerts(CommonHelper.ConvertToString(Game.ID));
            GameXrefs = new ObservableCollection<GamesXref>(data.OrderBy(x => x.StartTime));
            // An empty result gives height 0 rather than the extra 50, so an empty list takes no
            // space.
            ListHeight = GameXrefs.Count != 0 ? GameXrefs.Count * ROW_HEIGHT + EXTRA_HEIGHT : 0;
            ShowItinterary = GameXrefs.Count != 0;
            // This overwrites the fine-arts flag set in the constructor: an event with no rows
            // ends up with FineArt false.
            FineArt = GameXrefs.Count != 0;


            HideLoading();
        }

#endregion cmd block ends

        /// <summary>
        /// Holds the temp folder path for the PDF. The file path built from it is reused for
        /// deleting, downloading and opening the attachment.
        /// </summary>
        private string storePath = App.Utility.CreateTempFolder("PDFFiles");
    }
    }
