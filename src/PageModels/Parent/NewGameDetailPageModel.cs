/*
 * Backs a detail screen for one scheduled game or fine-arts event. The constructor copies the
 * passed schedule entry and flags into bindable properties and picks the title and description
 * text by the fine-arts flag. When the entry lists updated columns, each matching field is colored
 * red and every other field stays black. Two lazily created commands work on the same entry. One
 * opens directions to its address in a maps service. The other downloads the attachment PDF to a
 * fixed temp path once per page instance and opens it from there.
 */
using LorvaRel.Objects;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;
using RalriVio.PublicApiCall;
using System.Collections.ObjectModel;

namespace RalriVio.PageModels.Parent
{
    public class NewGameDetailPageModel : BasePageModel
    {
        public ScheduleCell Game { get; set; }
        public UserMessage SelectedMessage;
        public bool IsSentClicked;
        /// <summary>
        /// Holds the parsed names from Updated_Columns. It stays null when that string is null or
        /// empty, and the color helpers are only called after it has been filled.
        /// </summary>
        public string[] updated_Columns_values;
        private bool _show;
        private bool _isGetDirectionVisible;
        private bool _showVersionTwoHeader;
        private bool _fineArt;
        private string _titleDescription;
        private ObservableCollection<GamesXref> _gameXrefs;
        private double _listHeight;
        private bool _showItinterary;

        /// <summary>
        /// Every field color starts as the default black, so an entry with no updated columns shows
        /// all fields unhighlighted. These auto-properties raise no change notification, so they
        /// must be final before the page binds, which is why the constructor sets them.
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
        /// Field initializers run before the constructor body, so this folder path is ready when
        /// the constructor builds FileLocalLocation from it.
        /// </summary>
        private string storePath = App.Utility.CreateTempFolder("PDFFiles");
        /// <summary>
        /// Black and Red are the only two values the color helpers return on success.
        /// </summary>
        Color Black = AppColors.LEFT_MESSAGE_TEXT_COLOR;
        Color Red = AppColors.RED_COLOR;

        /// <summary>
        /// Show is the inverse of isFineArts, so sections bound to Show are visible for games and
        /// hidden for events. The userMessage argument is stored only when it is non-null.
        /// </summary>
        public NewGameDetailPageModel(ScheduleCell GameInfo, int AlertTypeID, bool isFineArts, UserMessage userMessage, bool isSendClicked, bool isGetDirectionVisible = false) : base(false)
        {
            IsNotRootPage = true;
            PageTitle = isFineArts ? LanguageResource.AppResources.EventDetail : LanguageResource.AppResources.GameDetail;
            FineArt = isFineArts;
            Show = !isFineArts;

            Game = GameInfo;
            IsGetDirectionVisible = isGetDirectionVisible;
            IsSentClicked = isSendClicked;
            if (userMessage != null)
            {
                SelectedMessage = userMessage;
            }
            var isNewUIEnabled = App.Settings.GetShowNewUI();
            ShowVersionTwoHeader = isNewUIEnabled;
            ShowItinterary = false;
            ListHeight = 0;
            TitleDescription = isFineArts ? LanguageResource.AppResources.EventDescriptionColon : LanguageResource.AppResources.GameDescriptionColon;
            // The attachment counts as present only for a non-null, non-zero id.
            // OpenGameAttachmentCommand repeats the same check before downloading.
            HasGameAttachment = Game.GameAttachmentId != null && Game.GameAttachmentId != 0;
            FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(storePath, "GameAttachment.pdf");
            // Every page uses the same file name. Deleting it here means a new page never opens a
            // PDF left by an earlier game, and with pdfDownloaded still false, the first tap
            // downloads a fresh copy.
            App.Utility.DeleteFile(FileLocalLocation);

            // For example, if the parsed values include startDate and Field_ID,
            // StartDateTime_TextColor and FacilityName_TextColor become red and the other fields
            // listed here become black.
            if (!String.IsNullOrEmpty(GameInfo.Updated_Columns))
            {
                updated_Columns_values = Constants.GetCommaSeparatedValues(GameInfo.Updated_Columns);
                SchoolName_TextColor = SetFieldColorRedOrBlack("schoolName");
                SportName_TextColor = SetFieldColorRedOrBlack("sportName");
                LevelName_TextColor = SetFieldColorRedOrBlack("levelName");
                TeamName_TextColor = SetFieldColorRedOrBlack("teamName");
                // The facility is flagged when either the opponent's away field id or the field id
                // changed, because either one moves the location.
                FacilityName_TextColor = SetFieldColorPrimaryOrSecondaryForTwoValues("OppFieldAway_ID","Field_ID");
                StartDateTime_TextColor = SetFieldColorRedOrBlack("startDate");
                OppTeamName_TextColor = SetFieldColorRedOrBlack("oppTeamName");
                GameTitle_TextColor = SetFieldColorRedOrBlack("gameTitle");
                SpecialNotes_TextColor = SetFieldColorRedOrBlack("specialNotes");
                GameType_TextColor = SetFieldColorRedOrBlack("gameType");
                TelevisedDisplay_TextColor = SetFieldColorRedOrBlack("televised");
                StudentDissmissalTime_TextColor = SetFieldColorRedOrBlack("student_Dismissal_Time");
                BusDepartureTime_TextColor = SetFieldColorRedOrBlack("bus_Departure_Time");
                // The return-time color follows the bus_Arrival_Time column name.
                BusReturnTime_TextColor = SetFieldColorRedOrBlack("bus_Arrival_Time");
            }
            // The score and summary colors are black whether or not anything changed.
            ScoreTextColor = Black;
            SummaryTextColor = Black;
        }
        /// <summary>
        /// Returns Red when either name appears among the updated columns. columnName2 defaults to
        /// an empty string, so a one-name call tests only that name plus an empty entry. Any
        /// exception is logged, and the method returns a null color.
        /// </summary>
        Color SetFieldColorPrimaryOrSecondaryForTwoValues(string columnName, string columnName2 = "")
        {
            try
            {
                if (Constants.ContainsIgnoreCase(updated_Columns_values, columnName) || Constants.ContainsIgnoreCase(updated_Columns_values, columnName2))
                {
					return Red;
				}
                else
                {
                    return Black;
                }
            }
            catch(Exception ex)
            {
				App.GlobalLog(ex, NewRelicConstant.ALERT_DETAIL_PAGE_MODEL + NewRelicConstant.DOT + NewRelicConstant.SET_FIELD_COLOR_PRIMARY_OR_SECONDARY_FOR_TWO_VALUES);
			}
            return null;
        }

        /// <summary>
        /// The single-column form of the helper above. It has the same Red or Black result and the
        /// same logged null on exception.
        /// </summary>
        Color SetFieldColorRedOrBlack(string columnName)
        {
            try
            {
                if (Constants.ContainsIgnoreCase(updated_Columns_values, columnName))
                {
					return Red;
				}
                else
                {
					return Black;
				}
                
            }
            catch(Exception ex)
            {
				App.GlobalLog(ex, NewRelicConstant.ALERT_DETAIL_PAGE_MODEL + NewRelicConstant.DOT + NewRelicConstant.SET_FIELD_COLOR_RED_OR_BLACK);
			}
            return null;
        }
        /// <summary>
        /// This and the other backed properties call onPropChange with their own name on every set,
        /// even when the value is unchanged, so bound views refresh.
        /// </summary>
        public bool Show
        {
            get { return _show; }
            set
            {
                _show = value;
                onPropChange("Show");
            }
        }

        public bool IsGetDirectionVisible
        {
            get { return _isGetDirectionVisible; }
            set
            {
                _isGetDirectionVisible = value;
                onPropChange("IsGetDirectionVisible");
            }
        }

        public bool ShowVersionTwoHeader
        {
            get { return _showVersionTwoHeader; }
            set
            {
                _showVersionTwoHeader = value;
                onPropChange("ShowVersionTwoHeader");
            }
        }

        public bool FineArt
        {
            get { return _fineArt; }
            set
            {
                _fineArt = value;
                onPropChange("FineArt");
            }
        }

        public string TitleDescription
        {
            get { return _titleDescription; }
            set
            {
                _titleDescription = value;
                onPropChange("TitleDescription");
            }
        }

        public ObservableCollection<GamesXref> GameXrefs
        {
            get { return _gameXrefs; }
            set
            {
                _gameXrefs = value;
                onPropChange("GameXrefs");
            }
        }

        public double ListHeight
        {
            get { return _listHeight; }
            set
            {
                _listHeight = value;
                onPropChange("ListHeight");
            }
        }

        public bool ShowItinterary
        {
            get { return _showItinterary; }
            set
            {
                _showItinterary = value;
                onPropChange("ShowItinterary");
            }
        }
        /// <summary>
        /// ScoreTextColor and SummaryTextColor raise no notification, so changes made after the
        /// page binds would not reach the view.
        /// </summary>
        public Color ScoreTextColor { get; set; }
        public Color SummaryTextColor { get; set; }

        private Command _addressLinkCommand;
        /// <summary>
        /// The command is built on first access and then reused. Without internet it does nothing.
        /// Spaces in the address become '+' for the query string, while other characters are passed
        /// unescaped into the daddr destination parameter.
        /// </summary>
        public Command AddressLinkCommand => _addressLinkCommand ?? (_addressLinkCommand = new Command(async () =>
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }
            string map = string.Empty;
            string target = Game.FullAddress;
            // On iOS, the Apple Maps URL is used. Every other platform gets a Google Maps URL.
            if (App.isIOS)
            {
                map = "http://maps.apple.com/?daddr=" + target.Replace(' ', '+');
            }
            else
            {
                map = "http://maps.google.com/?daddr=" + target.Replace(' ', '+');
            }

            await Launcher.OpenAsync(new Uri(map));
        }));

        private string FileLocalLocation;

        bool _hasGameAttachment;
        public bool HasGameAttachment
        {
            get { return _hasGameAttachment; }
            set
            {
                _hasGameAttachment = value;
                onPropChange("HasGameAttachment");
            }
        }
        /// <summary>
        /// Set only after a successful download. Later taps then open the existing local file
        /// without contacting the server again.
        /// </summary>
        bool pdfDownloaded;
        private Command _openGameAttachmentCommand;
        public Command OpenGameAttachmentCommand => _openGameAttachmentCommand ?? (_openGameAttachmentCommand = new Command(async () =>
        {
            try
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                // Without a real attachment id, the command quietly does nothing.
                if (Game.GameAttachmentId == null || Game.GameAttachmentId == 0)
                {
                    return;
                }

                if (!pdfDownloaded)
                {
                    ShowLoading();
                    // Downloads the attachment to FileLocalLocation and reports success as a bool.
                    var result = await EventApiCallPublic.Get().GetGameAttachment(Game.GameAttachmentId, FileLocalLocation);
                    HideLoading();
                    if (result)
                    {
                        pdfDownloaded = true;
                    }
                    else
                    {
                        // On failure, the command alerts and returns with pdfDownloaded still
                        // false, so the next tap tries the download again.
                        Alert(LanguageResource.AppResources.ErrorWhileDownloadingPdf);
                        return;
                    }

                }
                // Opens the local copy under a generated display name. This runs after a fresh
                // download or when the file was already downloaded.
                Constants.OpenFile(FileLocalLocation, Constants.GenerateFileName(), false);
            }
			catch (Exception ex)
			{
				// Any exception in the command is logged here and not rethrown, so the page stays
				// open.
				App.GlobalLog(ex, NewRelicConstant.ALERT_DETAIL_PAGE_MODEL + NewRelicConstant.DOT + NewRelicConstant.OPEN_GAME_ATTACHMENT_COMMAND);
            }
        }));

    }
}
