/*
 * Holds a flat catalogue of text labels naming page models, pages, platform entry points, helpers,
 * services and individual steps or commands, grouped into regions inside one static class. No
 * member runs logic: every member is a public static string field that the type initializer fills
 * in declaration order before any field is first read. Most values are literals, but many
 * page-model labels have a companion ending in _CONSTRUCTOR that appends "Constructor" to the
 * label declared just above it, so that order matters. No field is const or readonly, so a write
 * from anywhere changes the label for the whole process.
 */
namespace RalriVio.Helpers
{
    /// <summary>
    /// Being static, the class cannot be instantiated or derived from, and every label is read as
    /// NewRelicConstant.NAME. There is no explicit static constructor, so the runtime may run the
    /// field initializers at any point up to the first field access, but always all together and
    /// top to bottom. Because the fields are not const, their values cannot be used as switch case
    /// labels or attribute arguments. Callers read the field's current value at run time instead of
    /// having it copied in at compile time.
    /// </summary>
    public static class NewRelicConstant
    {

        #region PageModels

        /// <summary>
        /// Page-model labels hold the class-style name as text, here "AddItineraryPopUpPageModel".
        /// The step labels under it carry no page-model prefix, so a step label such as
        /// SAVE_ITINERARY_COMMAND can be paired with any page-model label.
        /// </summary>
        public static string ADD_ITINERARY_POPUP_PAGEMODEL = "AddItineraryPopUpPageModel";
        /// <summary>
        /// Evaluated once during type initialization: "AddItineraryPopUpPageModel" + "Constructor"
        /// gives "AddItineraryPopUpPageModelConstructor". The source field must stay declared above
        /// this one. If the two were swapped, the source would still be null when this line runs,
        /// and C# concatenation treats null as empty, which would leave just "Constructor".
        /// Assigning a new value to ADD_ITINERARY_POPUP_PAGEMODEL later does not update this field,
        /// because the combined string was already stored.
        /// </summary>
        public static string ADD_ITINERARY_POPUP_PAGEMODEL_CONSTRUCTOR = ADD_ITINERARY_POPUP_PAGEMODEL + "Constructor";
        /// <summary>
        /// This value ends in "Cmd", while many others end in "Command": BACK_COMMAND holds
        /// "BackCmd" and CANCEL_COMMAND holds "CancelCommand". Anything comparing labels sees only
        /// the string value, not the field name, so check the literal before reusing a field for a
        /// new step.
        /// </summary>
        public static string SAVE_ITINERARY_COMMAND = "SaveItineraryCmd";
        /// <summary>
        /// Holds a single period and nothing else, so two labels can be joined into one dotted
        /// label without repeating the literal. For example, MAIN_PAGEMODEL + DOT + INIT_STEP_2
        /// evaluates to "MainPageModel.InitStep2". Because the field is writable, a reassignment
        /// changes every join made afterwards, while strings already built keep the old separator.
        /// </summary>
        public static string DOT = ".";


        /// <summary>
        /// This value starts with a lowercase letter, unlike its neighbours. String equality in
        /// .NET is ordinal and case-sensitive by default, so "ShowClosedChatsCommand" would not
        /// equal it. Keep the casing exactly as written when matching on it.
        /// </summary>
        public static string SHOW_CLOSED_CHATS_COMMAND = "showClosedChatsCommand";
        public static string ADDRESS_COMMAND = "AddressCmd";
        /// <summary>
        /// BACK_COMMAND and BACK_BUTTON_CLICKED hold different text, "BackCmd" and
        /// "BackButtonClicked", so neither one stands in for the other.
        /// </summary>
        public static string BACK_COMMAND = "BackCmd";


        /// <summary>
        /// The value "AddParticipantPageModel" differs from ADD_PARTICIPANT_PAGE
        /// ("AddParticipantPage") in the pages region and from ADD_PARTICIPANT ("AddParticipant")
        /// near the end of the page-model region. The three are independent strings.
        /// </summary>
        public static string ADD_PARTICIPANT_PAGEMODEL = "AddParticipantPageModel";
        public static string ADD_PARTICIPANT_PAGEMODEL_CONSTRUCTOR = ADD_PARTICIPANT_PAGEMODEL + "Constructor";

        public static string SHOW_AND_HIDE_TABS = "ShowAndHideTabs";
        /// <summary>
        /// The field name and its value disagree: SHOW_SEARCH_LIST holds "SetNewSearchList". Code
        /// reading the field gets the value, so a text search for this label must use
        /// "SetNewSearchList", not the field name.
        /// </summary>
        public static string SHOW_SEARCH_LIST = "SetNewSearchList";
        public static string ATHLETE_NAME_OR_SID_CHANGED_COMMAND = "AthleteNameOrSIDChangedCmd";
        public static string CHECK_ALL_LIST = "CheckAllList";
        public static string ITEM_TABBED_COMMAND = "ItemTabbedCommand";



        /// <summary>
        /// These step labels sit after the add-participant page-model label, but nothing in code
        /// ties them to it; position or region in this class creates no link. UPDATE_STATUS
        /// ("UpdateStatus") is also a separate label from UPDATE_MESSAGE_STATUS and
        /// UPDATE_NON_MESSAGE_STATUS.
        /// </summary>
        public static string UPDATE_STATUS = "UpdateStatus";
        public static string EXECUTE_NEXT_COMMAND = "ExecuteNextCommand";
        public static string CREATE_RECIPIENT_LIST = "CreateRecipientList";
        public static string EXECUTE_RESET_SELECTION_COMMAND = "ExecuteResetSelectionCommand";
        public static string EXECUTE_RESET_FILTER_SELECTION_COMMAND = "ExecuteResetFilterSelectionCommand";
        public static string EXECUTE_OPEN_FILTER_POPUP_COMMAND = "ExecuteOpenFilterPopUpCommand";
        public static string EXECUTE_APPLY_FILTER_COMMAND = "ExecuteApplyFilterCommand";

        /// <summary>
        /// These are three separate labels: "AllTypeTap", "EligibleTypeTap" and
        /// "NonEligibleTypeTap". The last contains the text of the second, so a substring test for
        /// "EligibleTypeTap" matches both of them. An equality test matches only one.
        /// </summary>
        public static string ALL_TYPE_TAP = "AllTypeTap";
        public static string ELIGIBLE_TYPE_TAP = "EligibleTypeTap";
        public static string NON_ELIGIBLE_TYPE_TAP = "NonEligibleTypeTap";


        public static string ADD_SPECIAL_TEST_PAGEMODEL = "AddSpecialTestPageModel";
        /// <summary>
        /// Evaluates to "AddSpecialTestPageModelConstructor". ADD_SPECIAL_TEST_COMMAND
        /// ("AddSpecialTestCommand") and DELETE_SP_TEST_COMMAND ("DeleteSpTestCommand"), in the
        /// new-injury group, are separate literals with no shared prefix logic.
        /// </summary>
        public static string ADD_SPECIAL_TEST_PAGEMODEL_CONSTRUCTOR = ADD_SPECIAL_TEST_PAGEMODEL + "Constructor";
        public static string FINISH_COMMAND = "FinishCommand";
        public static string CANCEL_COMMAND = "CancelCommand";


        public static string ADD_TREATMENT_PAGEMODEL = "AddTreatmentPageModel";
        public static string ADD_TREATMENT_PAGEMODEL_CONSTRUCTOR = ADD_TREATMENT_PAGEMODEL + "Constructor";
        /// <summary>
        /// The value is a lowercase "init". It differs from INIT_NEW ("InitNew"), INIT_VALUE
        /// ("InitValue"), INIT_STEP_2 ("InitStep2") and INIT_BUTTONS ("InitButtons"). Under
        /// case-sensitive comparison it also does not equal "Init".
        /// </summary>
        public static string INIT = "init";
        public static string GET_GUARDIAN_DETAILS = "GetGuardianDetails";
        public static string GET_ATHLETE_NOTIFICATION_STATUS = "GetAthleteNotificationStatus";
        public static string GET_SPORTS = "GetSports";
        public static string SELECTED_INJURY = "SelectedInjury";
        public static string EXECUTE_PDF_ATTACHED_COMMAND = "ExecutePdfAttachedCommand";
        public static string EXECUTE_HAS_TWO_COMMUNICATION_COMMAND = "ExecuteHasTwoCommunicationCommand";
        public static string GET_SINGLE_TREATMENT_INFO = "GetSingleTreatmentInfo";
        public static string ADD_TREATMENT_SAVE = "AddTreatmentSave";
        public static string SAVE_TREATMENT = "SaveTreatment";
        public static string DELETE_TREATMENT_TAP_HANDLER = "DeleteTreatmentTapHandler";
        public static string LV_TAP_COMMAND = "LVTapCommand";
        public static string GET_BODY_SIDES = "GetBodySides";
        public static string GET_ANATOMICAL_SITES = "GetAnatomicalSites";
        public static string GET_MODALITIES = "GetModalities";
        public static string GET_THERAPEUTIC_EXERCISES = "GetTherapeuticExercises";
        public static string ARROW_CLICKED_CMD = "ArrowClickedCmd";
        public static string EXECUTE_NOTIFY_TO_GUARDIAN_COMMAND = "ExecuteNotifyToGuardianCommand";
        public static string UPDATE_TEMP_LIST = "UpdateTempList";


        public static string ATHLETE_SEARCH_DETAIL_PAGEMODEL = "AthleteSearchDetailPageModel";
        public static string ATHLETE_SEARCH_DETAIL_PAGEMODEL_CONSTRUCTOR = ATHLETE_SEARCH_DETAIL_PAGEMODEL + "Constructor";
        public static string SEARCH_ATHLETE_TASK = "SearchAthleteTask";
        public static string TAP_HANDLER = "TapHandler";
        public static string GET_STUDENT_DATA = "GetStudentData";
        public static string GET_ATHLETE_DETAIL = "GetAthleteDetail";
        public static string GET_SPORTS_OF_SELECTED_SCHOOL = "GetSportsOfSelectedSchool";
        public static string GET_MY_SCHOOLS = "GetMySchools";

        
        /// <summary>
        /// This value ends in "ViewModel", not "PageModel", and so does
        /// UPCOMING_WEEK_PARTICIPANTS_VIEWMODEL. Anything that picks out page-model labels by a
        /// "PageModel" ending would miss these two.
        /// </summary>
        public static string ATHLETE_SEARCH_MASTER_VIEWMODEL = "AthleteSearchMasterViewModel";
        /// <summary>
        /// Composed from the view-model label above: "AthleteSearchMasterViewModel" + "Constructor"
        /// gives "AthleteSearchMasterViewModelConstructor".
        /// </summary>
        public static string ATHLETE_SEARCH_MASTER_VIEWMODEL_CONSTRUCTOR = ATHLETE_SEARCH_MASTER_VIEWMODEL + "Constructor";
        public static string INIT_YEAR_OBJECT = "InitYearObject";
        public static string HANDLE_YEARS = "HandleYears";
        public static string GET_LEVELS_OF_SELECTED_SCHOOL_AND_SPORT = "GetLevelsOfSelectedSchoolAndSport";
        /// <summary>
        /// Differs from GET_TEAMS_OF_SELECTED_SCHOOL_AND_SPORT_AND_LEVEL_MS only by the trailing
        /// "_MS" in that field's value, "GetTeamsOfSelectedSchoolAndSportAndLevel_MS". A StartsWith
        /// test on this value matches both, so compare whole strings to tell them apart.
        /// </summary>
        public static string GET_TEAMS_OF_SELECTED_SCHOOL_AND_SPORT_AND_LEVEL = "GetTeamsOfSelectedSchoolAndSportAndLevel";
        public static string CURRENT_YEAR_TAP = "CurrentYearTap";
        public static string RESET_SEARCH_AND_SAVE_DEFAULT_YEAR = "ResetSearchAndSaveDefaultYear";
        public static string FUTURE_YEAR_TAP = "FutureYearTap";
        public static string RESET_SEARCH = "ResetSearch";
        public static string ROSTER_CMD = "RosterCmd";
        public static string FLAGGED_STUDENT_COMMAND = "FlaggedStudentCommand";
        public static string SEARCH_ATHLETE = "SearchAthlete";
        public static string STUDENT_CMD = "StudentCmd";
        public static string EXECUTE_SEARCH_COMMAND = "ExecuteSearchCommand";
        public static string RESET = "Reset";
        public static string CLEAR_COMMAND = "ClearCommand";
        public static string GET_ATHLETE_SEARCH_OBJECT = "GetAthleteSearchObject";
        public static string UPDATE_DEFAULT_YEAR = "UpdateDefaultYear";
        public static string SELECTED_STUDENT_TAPPED = "SelectedStudentTapped";


        public static string ATTACH_INJURY_PAGEMODEL = "AttachInjuryPageModel";
        public static string ATTACH_INJURY_PAGEMODEL_CONSTRUCTOR = ATTACH_INJURY_PAGEMODEL + "Constructor";
        public static string BTN_SELECT_CMD = "BtnSelectCmd";
        public static string GET_INJURIES_TASK = "GetInjuriesTask";

        
        /// <summary>
        /// SKIP_COMMAND and GET_APPROVED_PROVIDERS_BY_SCHOOL_ID follow the attach-injury labels
        /// without a page-model label of their own. The value "GetApprovedProvidersBySchoolId" ends
        /// in "Id", while GET_SCHOOLS_BY_ACCOUNT_ID holds "GetSchoolsByAccountID" with "ID", so
        /// copy each casing exactly.
        /// </summary>
        public static string SKIP_COMMAND = "SkipCommand";
        public static string GET_APPROVED_PROVIDERS_BY_SCHOOL_ID = "GetApprovedProvidersBySchoolId";


        /// <summary>
        /// Some page-model labels, this one included, have no _CONSTRUCTOR companion.
        /// CUSTOM_MULTIOPTIONS_PAGEMODEL, MULTI_OPTIONS_PAGEMODEL, HOME_PAGEMODEL and the EMR
        /// labels are also plain. A new companion must be declared below its source label to pick
        /// up its value.
        /// </summary>
        public static string ATTACHMENT_PAGEMODEL = "AttachmentPageModel";
        /// <summary>
        /// OPEN_ATTACHMENT ("OpenAttachment") and OPEN_ATTACHMENTS ("OpenAttachments"), declared
        /// with the inbox labels, differ only by the final "s".
        /// </summary>
        public static string OPEN_ATTACHMENT = "OpenAttachment";
        public static string OPEN_COACH_ATTACHMENT_FILE = "OpenCoachAttachmentFile";
        public static string OPEN_PARENT_ATTACHMENT_FILE = "OpenParentAttachmentFile";
        public static string GET_ATTACHMENT_LIST = "GetAttachmentList";


        public static string ATTENDANCE_OVERVIEW_PAGEMODEL = "AttendanceOverviewPageModel";
        public static string ATTENDANCE_OVERVIEW_PAGEMODEL_CONSTRUCTOR = ATTENDANCE_OVERVIEW_PAGEMODEL + "Constructor";

        public static string TAKE_ATTENDANCE_COMMAND = "TakeAttendanceCommand";
        public static string GET_ATTENDANCE_TRACKER_SETTINGS = "GetAttendanceTrackerSettings";
        public static string GET_ATTENDANCE_LEVEL_TYPE = "GetAttendanceLevelType";


        public static string CHAT_PAGEMODEL = "ChatPageModel";
        /// <summary>
        /// Composes to "ChatPageModelConstructor". Several chat step labels below share a leading
        /// substring: GET_CHAT_HISTORY ("GetChatHistory") begins GET_CHAT_HISTORY_COUNT
        /// ("GetChatHistoryCount") in the chat-history group.
        /// </summary>
        public static string CHAT_PAGEMODEL_CONSTRUCTOR = CHAT_PAGEMODEL + "Constructor";
        public static string ON_APPEARING = "OnAppearing";
        public static string PROCESS_STUDENT_INFO_CELL_HEIGHT = "ProcessStudentInfoCellHeight";
        public static string STUDENT_CELL_TAPPED = "StudentCellTapped";
        public static string SWIPE_COMMAND = "SwipeCommand";

        /// <summary>
        /// Each permission label has its own exact text: "CameraPermissionCheck" and
        /// "StoragePermissionCheck" here, and later "MicPermissionCheck",
        /// "StorageWritePermissionCheck" and the bare "PermissionCheck". All five end with
        /// "PermissionCheck", so an EndsWith test would match every one of them.
        /// </summary>
        public static string CAMERA_PERMISSION_CHECK = "CameraPermissionCheck";
        public static string STORAGE_PERMISSION_CHECK = "StoragePermissionCheck";
        public static string REMOVE_IMAGE = "RemoveImage";
        public static string CAMERA_COMMAND = "CameraCommand";
        public static string SELECT_PICTURE = "SelectPicture";
        public static string TAKE_PICTURE = "TakePicture";
        public static string SEND_MESSAGE = "SendMessage";
        public static string VIEW_HEALTH_FILE_CMD = "ViewHealthFileCmd";
        public static string CREATE_NEW_CHAT = "CreateNewChat";
        public static string MULTIPLE_CHAT_PARTICIPANTS_CMD = "MultipleChatParticipantsCmd";
        public static string USER_DETAILS_CMD = "UserDetailsCmd";
        public static string GET_INITIALS = "GetInitials";

        public static string GET_CHAT_HISTORY = "GetChatHistory";
        public static string PROCESS_CHAT = "ProcessChat";
        public static string APPEND_REMOTE_MESSAGE = "AppendRemoteMessage";
        public static string GET_SELECTED_MEDIA = "GetSelectedMedia";
        public static string CREATE_MESSAGE = "CreateMessage";
        public static string APPEND_LOCAL_MESSAGE = "AppendLocalMessage";

        public static string ATTACH_STUDENT_INJURY_CMD = "AttachStudentInjuryCmd";
        public static string ATTACH_CONTACTS_CMD = "AttachContactsCmd";
        public static string REFRESH_STUDENT_BUBBLE_THING = "RefreshStudentBubbleThing";
        
        public static string HEALTH_ACTION_TASK = "HealthActionTask";
        public static string HYPERLINK_TAP_HANDLER = "HyperLinkTapHandler";
        public static string SUBMIT_HEALTH_ACTION_CMD = "SubmitHealthActionCmd";
        public static string EDIT_HEALTH_ACTION_CMD = "EditHealthActionCmd";
        public static string ATTACH_STUDENT_TO_CHAT = "AttachStudentToChat";


        public static string CHAT_PARTICIPANTS_LIST_PAGEMODEL = "ChatParticipantsListPageModel";
        /// <summary>
        /// Evaluates to "ChatParticipantsListPageModelConstructor". HEALTH_USER_CMD and
        /// PROVIDER_USER_CMD follow it with "Cmd" endings.
        /// </summary>
        public static string CHAT_PARTICIPANTS_LIST_PAGEMODEL_CONSTRUCTOR = CHAT_PARTICIPANTS_LIST_PAGEMODEL + "Constructor";

        public static string HEALTH_USER_CMD = "HealthUserCmd";
        public static string PROVIDER_USER_CMD = "ProviderUserCmd";

        /// <summary>
        /// The field name runs CHECKIN together, while the value is "CheckInOutEquipmentPageModel"
        /// with a capital I. Its companion composes to "CheckInOutEquipmentPageModelConstructor",
        /// and CHECK_IN_OUT_CMD holds "CheckInOutCmd".
        /// </summary>
        public static string CHECKIN_OUT_EQUIPMENT_PAGEMODEL = "CheckInOutEquipmentPageModel";
        public static string CHECKIN_OUT_EQUIPMENT_PAGEMODEL_CONSTRUCTOR = CHECKIN_OUT_EQUIPMENT_PAGEMODEL + "Constructor";

        public static string TEXT_CHANGED_CMD = "TextChangedCmd";
        public static string GET_SCHOOL_STUDENT_NAME = "GetSchoolStudentName";
        public static string TAKE_SELECT_PICTURE_CMD = "TakeSelectPictureCmd";
        public static string CHECK_IN_OUT_CMD = "CheckInOutCmd";


        public static string CLOSE_INJURY_POPUP_PAGEMODEL = "CloseInjuryPopupPageModel";
        /// <summary>
        /// Evaluates to "CloseInjuryPopupPageModelConstructor". This value spells "Popup" with a
        /// lowercase u, as do the edit-note, sent-message and inbox-reply popup labels, whereas
        /// ADD_ITINERARY_POPUP_PAGEMODEL holds "PopUp". One case-sensitive pattern cannot match
        /// both spellings.
        /// </summary>
        public static string CLOSE_INJURY_POPUP_PAGEMODEL_CONSTRUCTOR = CLOSE_INJURY_POPUP_PAGEMODEL + "Constructor";

        
        public static string BTN_CONFIRM_CLOSE_CHAT = "BtnConfirmCloseChat";


        /// <summary>
        /// Holds "ComposeMessageCommon", with no PageModel ending, even though it opens a group.
        /// COMPOSE_MESSAGE_COMMAND ("ComposeMessageCommand"), COMPOSE_CMD ("ComposeCmd") and
        /// Compose_Message_Search_Result_Page are all different strings.
        /// </summary>
        public static string COMPOSE_MESSAGE_COMMON = "ComposeMessageCommon";
        public static string GET_LIST_BASED_ON_TAB_CLICKED = "GetListBasedOnTabClicked";
        public static string ADD_DATA_TO_THE_LIST = "AddDataToTheList";


        /// <summary>
        /// Three similar multi-option labels hold different text: "CustomMultiOptionsPageModel",
        /// "MultiOptionsPageModel" and "SchoolMultiOptionPageModel", the last with a singular
        /// "Option". Only SCHOOL_MULTI_OPTION_PAGEMODEL has a composed constructor label.
        /// </summary>
        public static string CUSTOM_MULTIOPTIONS_PAGEMODEL = "CustomMultiOptionsPageModel";
        public static string PLUS_COMMAND = "PlusCommand";
        public static string MINUS_COMMAND = "MinusCommand";
        public static string CLOSE_AND_CONTINUE_COMMAND = "CloseAndContinueCommand";


        public static string DELETE_ACCOUNT_PAGEMODEL = "DeleteAccountPageModel";
        /// <summary>
        /// Evaluates to "DeleteAccountPageModelConstructor". DELETE_ACCOUNT_CMD
        /// ("DeleteAccountCmd") and DELETE_ACCOUNT_POST_DATA_SERVICE in the data-service region are
        /// separate labels.
        /// </summary>
        public static string DELETE_ACCOUNT_PAGEMODEL_CONSTRUCTOR = DELETE_ACCOUNT_PAGEMODEL + "Constructor";

        public static string LOAD_TABLE_DATA = "LoadTableData";
        public static string SET_ORIGIN_TYPE_AND_ADDRESS = "SetOriginTypeAndAddress";
        public static string DELETE_ACCOUNT_CMD = "DeleteAccountCmd";


        public static string EDIT_EVENT_PAGEMODEL = "EditEventPageModel";
        /// <summary>
        /// Evaluates to "EditEventPageModelConstructor". Each schedule action below has its own
        /// label. UNPOSTPONE_SCHEDULE's value "UnpostponeSchedule" contains "postponeSchedule" only
        /// with a lowercase p, so a case-sensitive search for "PostponeSchedule" finds only
        /// POSTPONE_SCHEDULE.
        /// </summary>
        public static string EDIT_EVENT_PAGEMODEL_CONSTRUCTOR = EDIT_EVENT_PAGEMODEL + "Constructor";
        public static string INIT_NEW = "InitNew";
        public static string SECTION_SHOW_HIDE_COMMAND = "SectionShowHideCommand";
        public static string GET_TEAM_PRIVACY_SETTINGS = "GetTeamPrivacySettings";
        public static string SAVE_TEAM_PRIVACY_SETTINGS = "SaveTeamPrivacySettings";
        public static string CREATE_TIME_STRING = "CreateTimeString";
        /// <summary>
        /// SAVE_COMMAND ("SaveCommand"), SAVE_CMD ("SaveCmd"), EXECUTE_SAVE_COMMAND
        /// ("ExecuteSaveCommand") and SAVE_NOTE_CMD ("SaveNoteCmd") are four distinct labels. The
        /// only thing that distinguishes them is their exact text.
        /// </summary>
        public static string SAVE_COMMAND = "SaveCommand";
        public static string FACILITY_CHECK = "FacilityCheck";
        public static string EVENT_INFO_IS_DIRTY = "EventInfoIsDirty";
        public static string EXECUTE_UPDATE_COMMAND = "ExecuteUpdateCommand";
        public static string CANCEL_SCHEDULE = "CancelSchedule";
        public static string DELETE_SCHEDULE = "DeleteSchedule";
        public static string POSTPONE_SCHEDULE = "PostponeSchedule";
        public static string UNPOSTPONE_SCHEDULE = "UnpostponeSchedule";
        public static string RESCHEDULE = "Reschedule";
        public static string DELETE_SCHEDULE_COMMAND = "DeleteScheduleCommand";
        public static string ADD_ITINERARY = "AddItinerary";
        public static string DELETE_XREF = "DeleteXref";
        public static string GET_GAME_XREFS = "GetGameXrefs";
        public static string ADDRESS_TAPPED = "AddressTapped";
        public static string GET_SCHEDULE_PICKER_OPTIONS = "GetSchedulePickerOptions";
        public static string OPEN_GAME_ATTACHMENT_COMMAND = "OpenGameAttachmentCommand";
        public static string DELETE_GAME_ATTACHMENT_COMMAND = "DeleteGameAttachmentCommand";
        public static string REFRESH_TARGET_GAME = "RefreshTargetGame";


        public static string EDIT_NOTE_POPUP_PAGEMODEL = "EditNotePopupPageModel";
        /// <summary>
        /// Evaluates to "EditNotePopupPageModelConstructor".
        /// </summary>
        public static string EDIT_NOTE_POPUP_PAGEMODEL_CONSTRUCTOR = EDIT_NOTE_POPUP_PAGEMODEL + "Constructor";
        public static string SAVE_NOTE_CMD = "SaveNoteCmd";


        public static string EQUIPMENT_TRACKER_PAGEMODEL = "EquipmentTrackerPageModel";
        /// <summary>
        /// Evaluates to "EquipmentTrackerPageModelConstructor". The FA equipment labels are spread
        /// over several groups: GET_FA_EQUIPMENT_COUNT here, GET_FA_EQUIPMENT_ITEMS and
        /// GET_FA_EQUIPMENT in the inventory groups, and UPLOAD_FA_EQUIPMENT, whose value
        /// "uploadFAEquipment" starts in lower case.
        /// </summary>
        public static string EQUIPMENT_TRACKER_PAGEMODEL_CONSTRUCTOR = EQUIPMENT_TRACKER_PAGEMODEL + "Constructor";

        public static string GET_FA_EQUIPMENT_COUNT = "GetFAEquipmentCount";
        /// <summary>
        /// TAP_CMD ("TapCmd"), TAP_COMMAND ("TapCommand") and TAP_HANDLER ("TapHandler") share the
        /// word "Tap" and differ only in their endings.
        /// </summary>
        public static string TAP_CMD = "TapCmd";


        public static string GAME_ALERT_PAGEMODEL = "GameAlertPageModel";
        /// <summary>
        /// Evaluates to "GameAlertPageModelConstructor". No step labels follow it before the next
        /// page-model label.
        /// </summary>
        public static string GAME_ALERT_PAGEMODEL_CONSTRUCTOR = GAME_ALERT_PAGEMODEL + "Constructor";


        public static string IMAGE_VIEWER_PAGEMODEL = "ImageViewerPageModel";
        /// <summary>
        /// Evaluates to "ImageViewerPageModelConstructor". IMAGE_SWIPED holds "ImageSwiped" with no
        /// separator between its words.
        /// </summary>
        public static string IMAGE_VIEWER_PAGEMODEL_CONSTRUCTOR = IMAGE_VIEWER_PAGEMODEL + "Constructor";
        public static string IMAGE_SWIPED = "ImageSwiped";


        public static string INBOX_MESSAGE_PAGEMODEL = "InboxMessagePageModel";
        public static string INBOX_MESSAGE_PAGEMODEL_CONSTRUCTOR = INBOX_MESSAGE_PAGEMODEL + "Constructor";

        /// <summary>
        /// The value contains an underscore, "EditCompletedCommand_CurrentPageNum", and is stored
        /// as one string. Anything that split labels on underscores would cut it in two.
        /// </summary>
        public static string EDIT_COMPLETED_COMMAND_CURRENT_PAGE_NUM = "EditCompletedCommand_CurrentPageNum";
        public static string EXECUTE_FILTER_SELECTION_COMMAND = "ExecuteFilterSelectionCommand";
        /// <summary>
        /// GET_MESSAGES_TOTAL_COUNT, GET_MESSAGES_FILTER and GET_MESSAGES all begin with
        /// "GetMessages". The non-message group mirrors them with values such as
        /// "GetNonMessagesTotalCount", so match these labels by equality, not by prefix.
        /// </summary>
        public static string GET_MESSAGES_TOTAL_COUNT = "GetMessagesTotalCount";
        public static string GET_NEW_MESSAGE_COUNT = "GetNewMessageCount";
        public static string GET_MESSAGES_FILTER = "GetMessagesFilter";
        public static string GET_MESSAGES = "GetMessages";
        public static string TOGGLE_EDIT = "ToggleEdit";
        public static string DELETE_SELECTED_ITEMS = "DeleteSelectedItems";
        public static string CELL_DELETE = "CellDelete";
        public static string UPDATE_MESSAGE_STATUS = "UpdateMessageStatus";
        public static string REFRESH_MESSAGES = "RefreshMessages";

        public static string OPEN_ATTACHMENTS = "OpenAttachments";
        public static string COMPOSE_MESSAGE_COMMAND = "ComposeMessageCommand";
        public static string PREVIOUS_BTN_COMMAND = "PreviousBtnCommand";
        public static string EDIT_ACTION_COMMAND = "EditActionCommand";


        public static string INBOX_NON_MESSAGE_PAGEMODEL = "InboxNonMessagePageModel";
        /// <summary>
        /// Evaluates to "InboxNonMessagePageModelConstructor", which differs from the inbox-message
        /// companion "InboxMessagePageModelConstructor" only by the inserted "Non".
        /// </summary>
        public static string INBOX_NON_MESSAGE_PAGEMODEL_CONSTRUCTOR = INBOX_NON_MESSAGE_PAGEMODEL + "Constructor";

        public static string GET_NON_MESSAGES_TOTAL_COUNT = "GetNonMessagesTotalCount";
        public static string GET_NEW_NON_MESSAGE_COUNT = "GetNewNonMessageCount";
        public static string GET_NON_MESSAGES = "GetNonMessages";
        public static string UPDATE_NON_MESSAGE_STATUS = "UpdateNonMessageStatus";
        public static string REFRESH_ALERTS = "RefreshAlerts";

        public static string INVENTORY_LIST_PAGEMODEL = "InventoryListPageModel";
        /// <summary>
        /// Evaluates to "InventoryListPageModelConstructor". INVENTORY_TYPE_LIST_PAGEMODEL below
        /// composes to "InventoryTypeListPageModelConstructor".
        /// </summary>
        public static string INVENTORY_LIST_PAGEMODEL_CONSTRUCTOR = INVENTORY_LIST_PAGEMODEL + "Constructor";
        public static string GET_FA_EQUIPMENT_ITEMS = "GetFAEquipmentItems";


        public static string INVENTORY_TYPE_LIST_PAGEMODEL = "InventoryTypeListPageModel";
        public static string INVENTORY_TYPE_LIST_PAGEMODEL_CONSTRUCTOR = INVENTORY_TYPE_LIST_PAGEMODEL + "Constructor";
        public static string FA_EQUIPMENT_CELL_TAP_COMMAND = "FAEquipmentCellTapCommand";
        public static string GET_FA_EQUIPMENT = "GetFAEquipment";


        public static string MAIN_PAGEMODEL = "MainPageModel";
        /// <summary>
        /// Evaluates to "MainPageModelConstructor". MAIN_PAGE_CONSTRUCTOR in the pages region holds
        /// the different literal "MainPageConstructor", and MAIN_PAGE holds "MainPage.xaml.cs", so
        /// the page and page-model labels do not coincide.
        /// </summary>
        public static string MAIN_PAGEMODEL_CONSTRUCTOR = MAIN_PAGEMODEL + "Constructor";

        public static string OPEN_PENDING_STUFF = "OpenPendingStuff";
        public static string INIT_STEP_2 = "InitStep2";
        public static string SET_FOOTER = "SetFooter";
        public static string GET_SCHOOL_LEVEL_LIST = "GetSchoolLevelList";
        public static string GET_EVENTS_MOBILE = "GetEventsMobile";
        public static string GET_USER_COMPLIANCE = "GetUserCompliance";
        public static string HEALTH_MSG_CMD = "HealthMsgCmd";
        public static string INIT_BUTTONS = "InitButtons";
        public static string PUBLIC_TREATMENT_MODE_COMMAND = "PublicTreatmentModeCommand";
        public static string PUBLIC_PT_COMMAND = "PublicPTCommand";

        public static string MULTI_OPTIONS_PAGEMODEL = "MultiOptionsPageModel";


        public static string NEW_CHAT_HISTORY_PAGEMODEL = "NewChatHistoryPageModel";
        /// <summary>
        /// Evaluates to "NewChatHistoryPageModelConstructor".
        /// </summary>
        public static string NEW_CHAT_HISTORY_PAGEMODEL_CONSTRUCTOR = NEW_CHAT_HISTORY_PAGEMODEL + "Constructor";
        public static string MIC_PERMISSION_CHECK = "MicPermissionCheck";
        public static string NEXT_BTN_COMMAND = "NextBtnCommand";
        /// <summary>
        /// The value "MenuItem_Swiped" keeps an underscore between its parts, unlike IMAGE_SWIPED
        /// ("ImageSwiped").
        /// </summary>
        public static string MENU_ITEM_SWIPED = "MenuItem_Swiped";
        public static string SLIDER_TAPPED = "SliderTapped";
        public static string CHANGE_CHAT_STATUS = "ChangeChatStatus";
        public static string NEW_CHAT_COMMAND = "NewChatCommand";
        public static string GET_CHAT_HISTORY_COUNT = "GetChatHistoryCount";
        public static string REFRESH_LV_COMMAND = "RefreshLVCommand";

        public static string NEW_INJURY_FILE_UPLOAD_PAGEMODEL = "NewInjuryFileUploadPageModel";
        /// <summary>
        /// Evaluates to "NewInjuryFileUploadPageModelConstructor". The form-upload companion below
        /// gives "NewInjuryFormUploadPageModelConstructor", one word different.
        /// </summary>
        public static string NEW_INJURY_FILE_UPLOAD_PAGEMODEL_CONSTRUCTOR = NEW_INJURY_FILE_UPLOAD_PAGEMODEL + "Constructor";
        public static string UPLOAD_FILE_COMMAND = "UploadFileCommand";


        public static string NEW_INJURY_FORM_UPLOAD_PAGEMODEL = "NewInjuryFormUploadPageModel";
        public static string NEW_INJURY_FORM_UPLOAD_PAGEMODEL_CONSTRUCTOR = NEW_INJURY_FORM_UPLOAD_PAGEMODEL + "Constructor";
        public static string OPEN_FILE = "OpenFile";
        public static string GET_ATHLETES_FORMS_BY_CRITERIA = "GetAthletesFormsByCriteria";


        public static string NEW_INJURY_OVERVIEW_PAGEMODEL = "NewInjuryOverviewPageModel";
        public static string NEW_INJURY_OVERVIEW_PAGEMODEL_CONSTRUCTOR = NEW_INJURY_OVERVIEW_PAGEMODEL + "Constructor";

        public static string MODIFY_INJURY = "ModifyInjury";
        /// <summary>
        /// Labels ending in "Pro", such as "ModifyInjuryPro", "GetInjuryRefDetailsPro" and
        /// "SelectedAnatomicalSitePro", are separate strings from their shorter forms. Equality
        /// with "ModifyInjury" does not match "ModifyInjuryPro".
        /// </summary>
        public static string MODIFY_INJURY_PRO = "ModifyInjuryPro";
        public static string GET_INJURY_INFO_DETAILS = "GetInjuryInfoDetails";
        public static string GET_INJURY_INFO = "GetInjuryInfo";
        public static string GET_BODY_SITES = "GetBodySites";
        public static string GET_INJURY_TYPES = "GetInjuryTypes";
        public static string GET_OBSERVATION = "GetObservation";
        public static string GET_PALPATIONS = "GetPalpations";
        public static string GET_ALL_TREATMENTS = "GetAllTreatments";
        public static string EDIT_TREATMENT_TAP_HANDLER = "EditTreatmentTapHandler";
        public static string ADD_INJURY_NOTES_COMMAND = "AddInjuryNotesCommand";
        public static string EDIT_MEDICAL_NOTES_TAP_HANDLER = "EditMedicalNotesTapHandler";
        public static string GET_MEDICAL_NOTES = "GetMedicalNotes";
        public static string SAVE_NEW_MEDICAL_NOTES = "SaveNewMedicalNotes";
        public static string RECALCULATE_COACH_NOTE_LV_HEIGHT = "RecalculateCoachNoteLVHeight";
        public static string GET_COACH_NOTES = "GetCoachNotes";
        public static string EDIT_COACH_NOTES_TAP_HANDLER = "EditCoachNotesTapHandler";
        public static string SAVE_COACH_NOTES = "SaveCoachNotes";
        public static string TAP_COMMAND = "TapCommand";

        public static string ADD_INJURY_FILE_COMMAND = "AddInjuryFileCommand";
        public static string PERMISSION_CHECK = "PermissionCheck";
        public static string STORAGE_WRITE_PERMISSION_CHECK = "StorageWritePermissionCheck";
        public static string GET_INJURY_FILE_LIST = "GetInjuryFileList";
        public static string VIEW_FILE_COMMAND = "ViewFileCommand";
        public static string INJURY_FILE_TAP_HANDLER_ASYNC = "InjuryFileTapHandlerAsync";
        public static string CLOSE_INJURY_CMD = "CloseInjuryCmd";


        public static string NEW_STUDENT_OVERVIEW_PAGEMODEL = "NewStudentOverviewPageModel";
        /// <summary>
        /// Evaluates to "NewStudentOverviewPageModelConstructor".
        /// </summary>
        public static string NEW_STUDENT_OVERVIEW_PAGEMODEL_CONSTRUCTOR = NEW_STUDENT_OVERVIEW_PAGEMODEL + "Constructor";

        public static string SELECTED_TAB = "SelectedTab";
        public static string CHANGE_TAB_ASYNC = "ChangeTabAsync";


        public static string NEW_INJURY_PAGEMODEL = "NewInjuryPageModel";
        /// <summary>
        /// Evaluates to "NewInjuryPageModelConstructor". EMR_NEW_INJURY_PAGEMODEL holds
        /// "EMRNewInjuryPageModel", which contains this value as a substring, so a Contains test
        /// for "NewInjuryPageModel" matches both.
        /// </summary>
        public static string NEW_INJURY_PAGEMODEL_CONSTRUCTOR = NEW_INJURY_PAGEMODEL + "Constructor";
        public static string GET_INJURY_REF_DETAILS = "GetInjuryRefDetails";
        public static string INIT_GET_METHODS = "InitGetMethods";
        public static string FILL_OUT_EXISTING_INJURY_INFO = "FillOutExistingInjuryInfo";
        public static string CONCUSSION_LOC_TAP = "ConcussionLocTap";
        public static string GET_CONCUSSION_LOC_LIST = "GetConcussionLocList";
        public static string LOSS_OF_CONSCIOUSNESS_TAP = "LossOfConsciousnessTap";
        public static string GET_LOSS_OF_CONSCIOUSNESS_LIST = "GetLossOfConsciousnessList";
        public static string GET_UNCONSCIOUS_LENGTH = "GetUnconsciousLength";
        public static string GET_HEAD_CONTACT_ITEM = "GetHeadContactItem";
        public static string GET_TEAM_LEVEL = "GetTeamLevel";
        public static string MOST_RECENT_LOSS_OF_CONSCIOUSNESS_RAD_BTN_TAP = "MostRecentLossOfConsciousnessRadBtnTap";
        public static string GET_MOST_RECENT_LOSS_OF_CONSCIOUSNESS_RAD_BTN_LIST = "GetMostRecentLossOfConsciousnessRadBtnList";
        public static string GET_SURFACE_TYPE = "GetSurfaceType";
        public static string GET_INJURY_NATURE = "GetInjuryNature";
        public static string GET_WHERE_INJURY_OCCURRED = "GetWhereInjuryOccurred";
        
        public static string LOAD_INJURY_REF_LIST = "LoadInjuryRefList";
        public static string LOAD_ALL_DROP_DOWN_LIST = "LoadAllDropDownList";
        public static string INIT_VALUE = "InitValue";

        public static string EXECUTE_GUARDIAN_TEXT_CHANGED_COMMAND = "ExecuteGuardianTextChangedCommand";
        public static string BUILD_SELECTED_CHECKBOXES_FROM_SOURCE_AS_STRING = "BuildSelectedCheckboxesFromSourceAsString";

        public static string GET_INITIAL_TREATMENTS = "GetInitialTreatments";

        public static string GET_REFERRED_TO = "GetReferredTo";

        public static string GET_REFERRED_LOCATIONS = "GetReferredLocations";

        public static string GET_FOLLOW_UP_PLANS = "GetFollowUpPlans";

        public static string DELETE_SP_TEST_COMMAND = "DeleteSpTestCommand";

        public static string ADD_SPECIAL_TEST_COMMAND = "AddSpecialTestCommand";

        public static string SEND_MEDICAL_NOTE_MESSAGE_ASYNC = "SendMedicalNoteMessageAsync";

        public static string SAVE_INJURY = "SaveInjury";

        public static string ATTACH_INJURY_TO_CHAT_AND_NAVIGATE_BACK_TO_CHAT_SCREEN = "AttachInjuryToChatAndNavigateBackToChatScreen";

        public static string PARTICIPANT_PAGEMODEL = "ParticipantPageModel";
        /// <summary>
        /// Evaluates to "ParticipantPageModelConstructor". "AddParticipantPageModel" ends with
        /// "ParticipantPageModel", so an EndsWith test on this value also matches the
        /// add-participant label.
        /// </summary>
        public static string PARTICIPANT_PAGEMODEL_CONSTRUCTOR = PARTICIPANT_PAGEMODEL + "Constructor";
        public static string BACK_BUTTON_CLICKED = "BackButtonClicked";
        public static string REMOVED_ITEM = "RemovedItem";


        public static string PRACTICE_PAGEMODEL = "PracticePageModel";
        /// <summary>
        /// Evaluates to "PracticePageModelConstructor". PRACTICE_PAGE ("PracticePage.xaml.cs") and
        /// PRACTICE_GAME_DETAIL_PAGEMODEL are separate labels.
        /// </summary>
        public static string PRACTICE_PAGEMODEL_CONSTRUCTOR = PRACTICE_PAGEMODEL + "Constructor";
        public static string EDIT_COMMAND = "EditCommand";
        public static string INIT_EVENT_TITLE = "InitEventTitle";


        public static string PRE_EXISTING_INJURY_LIST_PAGEMODEL = "PreExistingInjuryListPageModel";
        public static string VIEW_INJURY_CMD = "ViewInjuryCmd";


        public static string PUBLIC_PERFORMANCE_TRACKER_DETAIL_PAGEMODEL = "PublicPerformanceTrackerDetailPageModel";
        /// <summary>
        /// This value uses the shortened "Perf" ("GetPerfTrackerRawList"), while the page-model
        /// labels around it spell out "PerformanceTracker".
        /// </summary>
        public static string GET_PERF_TRACKER_RAW_LIST = "GetPerfTrackerRawList";
        public static string BUILD_PERFORMANCE_TRACKER_LIST_HISTORY_ITEM_SOURCE = "BuildPerformanceTrackerListHistoryItemSource";
        public static string EXECUTE_SAVE_COMMAND = "ExecuteSaveCommand";
        public static string RESET_FILTER = "ResetFilter";


        public static string PUBLIC_PERFORMANCE_TRACKER_MASTER_PAGEMODEL = "PublicPerformanceTrackerMasterPageModel";
        /// <summary>
        /// Evaluates to "PublicPerformanceTrackerMasterPageModelConstructor". The detail page-model
        /// label above has no constructor companion.
        /// </summary>
        public static string PUBLIC_PERFORMANCE_TRACKER_MASTER_PAGEMODEL_CONSTRUCTOR = PUBLIC_PERFORMANCE_TRACKER_MASTER_PAGEMODEL + "Constructor";

        public static string GET_TRACKED_ITEMS_OF_SELECTED_SCHOOL_AND_SPORT_AND_LEVEL_AND_TEAM = "GetTrackedItemsOfSelectedSchoolAndSportAndLevelAndTeam";
        public static string VIEW_HISTORY_COMMAND = "ViewHistoryCommand";
        public static string ADD_NEW_ENTRY_COMMAND = "AddNewEntryCommand";


        public static string PUBLIC_TREATMENT_MODE_DETAIL_PAGEMODEL = "PublicTreatmentModeDetailPageModel";
        /// <summary>
        /// Evaluates to "PublicTreatmentModeDetailPageModelConstructor".
        /// PUBLIC_TREATMENT_MODE_COMMAND ("PublicTreatmentModeCommand") in the main page-model
        /// group is a different label.
        /// </summary>
        public static string PUBLIC_TREATMENT_MODE_DETAIL_PAGEMODEL_CONSTRUCTOR = PUBLIC_TREATMENT_MODE_DETAIL_PAGEMODEL + "Constructor";

        public static string ATHLETE_CHECK = "AthleteCheck";
        public static string OPEN_ANATOMICAL_SUB_SITES_COMMAND = "OpenAnatomicalSubSitesCommand";
        public static string GET_SUB_ANATOMICAL_SITE_IDS = "GetSubAnatomicalSiteIds";
        public static string SIGN_IN_TREATMENT = "SignInTreatment";
        public static string EXIT_COMMAND = "ExitCommand";
        public static string SELECTED_ANATOMICAL_SITE_PRO = "SelectedAnatomicalSitePro";
        /// <summary>
        /// SID_COMMAND ("SIDCommand") and NAME_AND_DOB_COMMAND ("NameAndDoBCommand") keep their
        /// capitalisation exactly, including the lowercase o in "DoB".
        /// </summary>
        public static string SID_COMMAND = "SIDCommand";
        public static string NAME_AND_DOB_COMMAND = "NameAndDoBCommand";
        public static string CONTINUE_COMMAND = "ContinueCommand";


        public static string SCHEDULE_DETAIL_PAGEMODEL = "ScheduleDetailPageModel";
        /// <summary>
        /// Evaluates to "ScheduleDetailPageModelConstructor". It is distinct from
        /// SCHEDULE_DETAIL_PAGE_CONSTRUCTOR ("ScheduleDetailPageConstructor") in the
        /// dependency-service region.
        /// </summary>
        public static string SCHEDULE_DETAIL_PAGEMODEL_CONSTRUCTOR = SCHEDULE_DETAIL_PAGEMODEL + "Constructor";
        public static string SELECTED_ACTION = "SelectedAction";
        public static string SELECTED_LOCATION = "SelectedLocation";
        public static string CONVERT_TIME = "ConvertTime";
        public static string GET_GAME_TYPES = "GetGameTypes";
        public static string UPDATE_COMMAND = "UpdateCommand";
        public static string GAME_INFO_IS_DIRTY = "GameInfoIsDirty";
        public static string SELECTED_SCHOOL = "SelectedSchool";
        /// <summary>
        /// The "_MS" ending here, and the "_AS" endings below, are literal parts of the values:
        /// "SelectedSport_MS" versus "SelectedSport_AS". SELECTED_SCHOOL ("SelectedSchool") and
        /// SELECTED_LEVEL ("SelectedLevel") carry no such ending.
        /// </summary>
        public static string SELECTED_SPORT_MS = "SelectedSport_MS";
        public static string SELECTED_LEVEL = "SelectedLevel";
        public static string SET_TIME_VALUES = "SetTimeValues";
        public static string CALL_PAGE_APIS = "CallPageApis";

        public static string SCHEDULE_SEARCH_DETAIL_PAGEMODEL = "ScheduleSearchDetailPageModel";
        /// <summary>
        /// Evaluates to "ScheduleSearchDetailPageModelConstructor". The master label below composes
        /// to "ScheduleSearchMasterPageModelConstructor".
        /// </summary>
        public static string SCHEDULE_SEARCH_DETAIL_PAGEMODEL_CONSTRUCTOR = SCHEDULE_SEARCH_DETAIL_PAGEMODEL + "Constructor";
        public static string SYNC_CAL_COMMAND = "SyncCalCommand";
        public static string ADD_NEW_COMMAND = "AddNewCommand";
        public static string SEARCH_SCHEDULE_TASK = "SearchScheduleTask";

        public static string SCHEDULE_SEARCH_MASTER_PAGEMODEL = "ScheduleSearchMasterPageModel";
        public static string SCHEDULE_SEARCH_MASTER_PAGEMODEL_CONSTRUCTOR = SCHEDULE_SEARCH_MASTER_PAGEMODEL + "Constructor";

        public static string SELECTED_STATE_AS = "SelectedState_AS";
        public static string SELECTED_DISTRICT_AS = "SelectedDistrict_AS";
        public static string SELECTED_SCHOOL_NAME_AS = "SelectedSchoolName_AS";
        public static string SELECTED_SPORT_AS = "SelectedSport_AS";
        public static string GET_ALL_STATES = "GetAllStates";
        public static string GET_DISTRICTS_OF_STATE_AS = "GetDistrictsOfState_AS";
        public static string GET_SCHOOLS_OF_DISTRICT_AS = "GetSchoolsOfDistrict_AS";
        public static string GET_SCHOOLS_OF_STATE_AS = "GetSchoolsOfState_AS";
        public static string GET_SPORTS_OF_SCHOOL_AS = "GetSportsOfSchool_AS";
        public static string GET_TEAMS_OF_SPORT_AS = "GetTeamsOfSport_AS";


        public static string SCHOOL_MULTI_OPTION_PAGEMODEL = "SchoolMultiOptionPageModel";
        /// <summary>
        /// Evaluates to "SchoolMultiOptionPageModelConstructor".
        /// </summary>
        public static string SCHOOL_MULTI_OPTION_PAGEMODEL_CONSTRUCTOR = SCHOOL_MULTI_OPTION_PAGEMODEL + "Constructor";


        public static string SEARCH_ROSTER_PAGEMODEL = "SearchRosterPageModel";
        /// <summary>
        /// Evaluates to "SearchRosterPageModelConstructor".
        /// </summary>
        public static string SEARCH_ROSTER_PAGEMODEL_CONSTRUCTOR = SEARCH_ROSTER_PAGEMODEL + "Constructor";
        public static string GET_TEAMS_OF_SELECTED_SCHOOL_AND_SPORT_AND_LEVEL_MS = "GetTeamsOfSelectedSchoolAndSportAndLevel_MS";
        public static string SEARCH_COMMAND = "SearchCommand";


        public static string SEARCH_STUDENT_DETAIL_PAGEMODEL = "SearchStudentDetailPageModel";
        /// <summary>
        /// Evaluates to "SearchStudentDetailPageModelConstructor".
        /// </summary>
        public static string SEARCH_STUDENT_DETAIL_PAGEMODEL_CONSTRUCTOR = SEARCH_STUDENT_DETAIL_PAGEMODEL + "Constructor";
        public static string SEARCH_STUDENT_ENABLED = "SearchStudentEnabled";
        public static string SEARCH_STUDENT_CMD = "SearchStudentCmd";
        public static string SEARCH_STUDENT_BY_NAME_OR_ID_TASK = "SearchStudentByNameOrIDTask";


        public static string STUDENT_SELECTED_CMD = "StudentSelectedCmd";


        public static string SELECT_PROVIDERS_PAGEMODEL = "SelectProvidersPageModel";
        /// <summary>
        /// Evaluates to "SelectProvidersPageModelConstructor".
        /// </summary>
        public static string SELECT_PROVIDERS_PAGEMODEL_CONSTRUCTOR = SELECT_PROVIDERS_PAGEMODEL + "Constructor";
        public static string RAD_BTN_CLICKED_CMD = "RadBtnClickedCmd";
        public static string FROM_CHAT_SCREEN = "FromChatScreen";
        public static string GET_USERS_LORVAREL = "GetUsers_LorvaRel";
        public static string SEARCH_TEXT = "SearchText";
        public static string BUILD_PROVIDER_LIST = "BuildProviderList";
        /// <summary>
        /// The field name splits FLEX_BOX, but the value is "DeselectFlexboxItemCommand" with a
        /// lowercase b. A comparison with "DeselectFlexBoxItemCommand" would not match.
        /// </summary>
        public static string DESELECT_FLEX_BOX_ITEM_COMMAND = "DeselectFlexboxItemCommand";


        public static string SELECT_USERS_FOR_VIDEO_CALL_PAGEMODEL = "SelectUsersForVideoCallPageModel";
        /// <summary>
        /// Evaluates to "SelectUsersForVideoCallPageModelConstructor". No step labels follow it.
        /// </summary>
        public static string SELECT_USERS_FOR_VIDEO_CALL_PAGEMODEL_CONSTRUCTOR = SELECT_USERS_FOR_VIDEO_CALL_PAGEMODEL + "Constructor";


        public static string SENT_MESSAGE_PAGEMODEL = "SentMessagePageModel";
        public static string SENT_MESSAGE_PAGEMODEL_CONSTRUCTOR = SENT_MESSAGE_PAGEMODEL + "Constructor";
        public static string EXECUTE_SELECTED_MESSAGE_COMMAND = "ExecuteSelectedMessageCommand";

        public static string SENT_MESSAGE_POPUP_PAGEMODEL = "SentMessagePopupPageModel";
        /// <summary>
        /// Evaluates to "SentMessagePopupPageModelConstructor", whereas
        /// SENT_MESSAGE_PAGEMODEL_CONSTRUCTOR above gives "SentMessagePageModelConstructor".
        /// </summary>
        public static string SENT_MESSAGE_POPUP_PAGEMODEL_CONSTRUCTOR = SENT_MESSAGE_POPUP_PAGEMODEL + "Constructor";

        public static string SETTING_PAGEMODEL = "SettingPageModel";
        /// <summary>
        /// Evaluates to "SettingPageModelConstructor". SETTING_PAGEMODEL_PARENT
        /// ("SettingPageModel_Parent") and SETTING_NOTIFICATION_DETAIL_PAGEMODEL are separate
        /// labels with no composed companions.
        /// </summary>
        public static string SETTING_PAGEMODEL_CONSTRUCTOR = SETTING_PAGEMODEL + "Constructor";
        public static string RESET_PWD_CMD = "ResetPwdCmd";

        public static string SPORT_MSG_PAGEMODEL = "SportMsgPageModel";
        /// <summary>
        /// Evaluates to "SportMsgPageModelConstructor".
        /// </summary>
        public static string SPORT_MSG_PAGEMODEL_CONSTRUCTOR = SPORT_MSG_PAGEMODEL + "Constructor";
        public static string IMAGE_SELECTED_CMD = "ImageSelectedCmd";
        public static string COMPOSE_CMD = "ComposeCmd";


        public static string STUDENT_FILES_TAB_PAGEMODEL = "StudentFilesTabPageModel";
        /// <summary>
        /// Evaluates to "StudentFilesTabPageModelConstructor". DELETE_FILE_COMMAND and DELETE_FILE
        /// below differ only by the "Command" ending.
        /// </summary>
        public static string STUDENT_FILES_TAB_PAGEMODEL_CONSTRUCTOR = STUDENT_FILES_TAB_PAGEMODEL + "Constructor";
        public static string GET_DATA = "GetData";
        public static string GET_ALL_FILES = "GetAllFiles";
        public static string GET_REGULAR_NOTES_LIST = "GetRegularNotesList";
        public static string VIEW_REGULAR_NOTE = "ViewRegularNote";
        public static string VIEW_INJURY_FILE = "ViewInjuryFile";
        public static string GET_ATHLETE_FILE_MODEL = "GetAthleteFileModel";
        public static string ADD_FILE_COMMAND = "AddFileCommand";
        public static string DELETE_FILE_COMMAND = "DeleteFileCommand";
        public static string DELETE_FILE = "DeleteFile";


        public static string STUDENT_FORMS_TAB_PAGEMODEL = "StudentFormsTabPageModel";
        /// <summary>
        /// Each student tab page model composes its companion the same way, for example
        /// "StudentFormsTabPageModelConstructor" here and "StudentInjuriesTabPageModelConstructor"
        /// below.
        /// </summary>
        public static string STUDENT_FORMS_TAB_PAGEMODEL_CONSTRUCTOR = STUDENT_FORMS_TAB_PAGEMODEL + "Constructor";
        public static string GET_ATHLETE_FORMS = "GetAthleteForms";


        public static string STUDENT_INJURIES_TAB_PAGEMODEL = "StudentInjuriesTabPageModel";
        public static string STUDENT_INJURIES_TAB_PAGEMODEL_CONSTRUCTOR = STUDENT_INJURIES_TAB_PAGEMODEL + "Constructor";
        public static string TAB_CLICKED = "TabClicked";
        public static string ADD_TREATMENT_COMMAND = "AddTreatmentCommand";
        public static string GET_SELECTED_YEAR = "GetSelectedYear";
        public static string ADD_INJURY_TAP_HANDLER = "AddInjuryTapHandler";
        public static string INJURY_TAP_HANDLER = "InjuryTapHandler";


        public static string STUDENT_MESSAGES_TAB_PAGEMODEL = "StudentMessagesTabPageModel";
        public static string STUDENT_MESSAGES_TAB_PAGEMODEL_CONSTRUCTOR = STUDENT_MESSAGES_TAB_PAGEMODEL + "Constructor";


        public static string STUDENT_PROFILE_TAB_PAGEMODEL = "StudentProfileTabPageModel";
        public static string STUDENT_PROFILE_TAB_PAGEMODEL_CONSTRUCTOR = STUDENT_PROFILE_TAB_PAGEMODEL + "Constructor";
        public static string GET_DISTRICT_SEASONS = "GetDistrictSeasons";
        public static string GET_STUDENT_ELIGIBILITY = "GetStudentEligibility";
        public static string GET_STUDENT_STATE_FORMS = "GetStudentStateForms";


        public static string STUDENT_TREATMENTS_TAB_PAGEMODEL = "StudentTreatmentsTabPageModel";
        public static string STUDENT_TREATMENTS_TAB_PAGEMODEL_CONSTRUCTOR = STUDENT_TREATMENTS_TAB_PAGEMODEL + "Constructor";


        public static string TAKE_ATTENDANCE_PAGEMODEL = "TakeAttendancePageModel";
        /// <summary>
        /// Evaluates to "TakeAttendancePageModelConstructor". TAKE_ATTENDANCE_COMMAND
        /// ("TakeAttendanceCommand") in the attendance overview group is a different label.
        /// </summary>
        public static string TAKE_ATTENDANCE_PAGEMODEL_CONSTRUCTOR = TAKE_ATTENDANCE_PAGEMODEL + "Constructor";
        public static string GET_STUDENTS = "GetStudents";
        public static string EDIT_CMD = "EditCmd";
        public static string RESET_CMD = "ResetCmd";
        public static string SAVE_CMD = "SaveCmd";


        public static string VIEW_EVENT_DETAILS_PAGEMODEL = "ViewEventDetailsPageModel";
        public static string VIEW_EVENT_DETAILS_PAGEMODEL_CONSTRUCTOR = VIEW_EVENT_DETAILS_PAGEMODEL + "Constructor";


        public static string USER_DETAILS_PAGEMODEL = "UserDetailsPageModel";
        public static string USER_DETAILS_PAGEMODEL_CONSTRUCTOR = USER_DETAILS_PAGEMODEL + "Constructor";
        public static string GET_PROVIDERS_DETAILS = "GetProvidersDetails";
        public static string GET_HEALTH_DETAILS = "GetHealthDetails";
        public static string GET_PROFILE_PIC = "GetProfilePic";


        /// <summary>
        /// Has no constructor companion. The three step labels that follow hold
        /// "GetParticipantList", "DeleteParticipant" and "AddParticipant".
        /// </summary>
        public static string UPCOMING_WEEK_PARTICIPANTS_VIEWMODEL = "UpcomingWeekParticipantsViewModel";
        public static string GET_PARTICIPANT_LIST = "GetParticipantList";
        public static string DELETE_PARTICIPANT = "DeleteParticipant";
        public static string ADD_PARTICIPANT = "AddParticipant";

        public static string ADD_STUDENT_CLAIM_PAGEMODEL = "AddStudent_ClaimPageModel";
        /// <summary>
        /// Evaluates to "AddStudent_ClaimPageModelConstructor". The underscore in the source value
        /// is carried into the composed one.
        /// </summary>
        public static string ADD_STUDENT_CLAIM_PAGEMODEL_CONSTRUCTOR = ADD_STUDENT_CLAIM_PAGEMODEL + "Constructor";
        public static string CLAIM_BTN_CLICKED = "ClaimBtnClicked";
        public static string REQUIRED_FIELDS_ARE_FILLED = "RequiredFieldsAreFilled";
        public static string RESET_BTN_CLICKED = "ResetBtnClicked";


        public static string ADD_STUDENT_SELECT_STATE_DISTRICT_PAGEMODEL = "AddStudent_SelectStateDistrictPageModel";
        /// <summary>
        /// Evaluates to "AddStudent_SelectStateDistrictPageModelConstructor".
        /// </summary>
        public static string ADD_STUDENT_SELECT_STATE_DISTRICT_PAGEMODEL_CONSTRUCTOR = ADD_STUDENT_SELECT_STATE_DISTRICT_PAGEMODEL + "Constructor";
        public static string GET_STATES = "GetStates";
        public static string GET_DISTRICTS = "GetDistricts";
        public static string STATE_UNFOCUS_COMMAND = "StateUnfocusCommand";
        public static string DISTRICT_UNFOCUS_COMMAND = "DistrictUnfocusCommand";
        public static string ENTRY_TEXT_CHANGED_COMMAND = "EntryTextChangedCommand";

        public static string ALERT_DETAIL_PAGE_MODEL = "AlertDetailPageModel";
        /// <summary>
        /// The source field is spelled ALERT_DETAIL_PAGE_MODEL, with an extra underscore, while
        /// this companion uses PAGEMODEL. The value is still "AlertDetailPageModel" +
        /// "Constructor", that is "AlertDetailPageModelConstructor". Renaming the source field
        /// means updating the reference here.
        /// </summary>
        public static string ALERT_DETAIL_PAGEMODEL_CONSTRUCTOR = ALERT_DETAIL_PAGE_MODEL + "Constructor";
        public static string SET_FIELD_COLOR_PRIMARY_OR_SECONDARY_FOR_TWO_VALUES = "SetFieldColorPrimaryOrSecondaryForTwoValues";
        public static string SET_FIELD_COLOR_RED_OR_BLACK = "SetFieldColorRedOrBlack";
        public static string ADDRESS_LINK_COMMAND = "AddressLinkCommand";

        public static string ALERT_PAGE_MODEL = "AlertPageModel";
        public static string NAVIGATE_TO_GAME_BY_ID = "NavigateToGameByID";
        public static string GET_SELECTED_ALERT_ITEM = "GetSelectedAlertItem";
        public static string EDIT_COMMANDS = "EditCommands";
        public static string GET_ALERT_LIST = "GetAlertList";


        public static string ALERT_PRACTICE_DETAIL_PAGEMODEL = "AlertPracticeDetailPageModel";
        public static string APPLE_CONFIRM_INFO_PAGEMODEL = "AppleConfirmInfoPageModel";
        public static string GAME_DETAIL_PAGEMODEL = "GameDetailPageModel";
        public static string DIRECTION_COMMAND = "DirectionCommand";


        public static string HOME_PAGEMODEL = "HomePageModel";
        public static string GET_STUDENT_LIST = "GetStudentList";
        public static string STUDENT_TAP_COMMAND = "StudentTapCommand";
        public static string ADD_STUDENT = "AddStudent";
        public static string VIEW_CLOSE_COMMAND = "ViewCloseCommand";
        public static string GET_NEXT_5_EVENTS = "GetNext5Events";
        public static string EVENT_SELECTED_COMMAND = "EventSelectedCommand";
        public static string GO_TO_SEARCH_SCHEDULE_CMD = "GoToSearchScheduleCmd";
        public static string FAVORITE_SCHEDULE_SELECTED_COMMAND = "FavoriteScheduleSelectedCommand";
        public static string GET_FAVORITE_SCHEDULES = "GetFavoriteSchedules";


        public static string INBOX_REPLY_POPUP_PAGEMODEL = "InboxReplyPopupPageModel";
        public static string CHOOSE_FILE_COMMAND = "ChooseFileCommand";
        public static string VALIDATE = "Validate";


        public static string ONE_TIME_LOGIN_PAGEMODEL = "OneTimeLoginPageModel";
        public static string SEND_EMAIL_CMD = "SendEmailCmd";
        public static string CONTINUE_CMD = "ContinueCmd";

        public static string PRACTICE_GAME_DETAIL_PAGEMODEL = "PracticeGameDetailPageModel";

        /// <summary>
        /// The schedule search page-model values put an underscore after "Schedule", as in
        /// "Schedule_DistrictSearchPageModel". SCHEDULE_SEARCH_MASTER_PAGEMODEL holds
        /// "ScheduleSearchMasterPageModel" with none.
        /// </summary>
        public static string SCHEDULE_DISTRICT_SEARCH_PAGEMODEL = "Schedule_DistrictSearchPageModel";
        public static string DISTRICT_TAP_COMMAND = "DistrictTapCommand";

        public static string SCHEDULE_LEVEL_SEARCH_PAGEMODEL = "Schedule_LevelSearchPageModel";
        public static string LEVEL_TAPPED_CMD = "LevelTappedCmd";
        public static string GET_LEVELS = "GetLevels";


        public static string SCHEDULE_SCHOOL_SEARCH_PAGEMODEL = "Schedule_SchoolSearchPageModel";
        public static string SEARCH_SCHOOLS = "SearchSchools";
        public static string SCHOOL_SELECTED_COMMAND = "SchoolSelectedCommand";


        public static string SCHEDULE_SPORT_SEARCH_PAGEMODEL = "Schedule_SportSearchPageModel";
        public static string SPORT_TAPPED_CMD = "SportTappedCmd";


        public static string SCHEDULE_TEAM_SEARCH_PAGEMODEL = "Schedule_TeamSearchPageModel";
        public static string TEAM_TAPPED_CMD = "TeamTappedCmd";
        public static string GET_TEAMS = "GetTeams";

        
        public static string SCHEDULE_PAGEMODEL = "SchedulePageModel";

        public static string GET_SCHOOLS_BY_ACCOUNT_ID = "GetSchoolsByAccountID";


        public static string SETTING_NOTIFICATION_DETAIL_PAGEMODEL = "SettingNotificationDetailPageModel";
        public static string UPDATE_SEND_GAME_UPDATE = "Update_SendGameUpdate";


        public static string SETTING_PAGEMODEL_PARENT = "SettingPageModel_Parent";
        public static string GET_NOTIFICATION_LIST = "GetNotificationList";
        public static string REGISTER_BUTTON_CLICKED = "RegisterButtonClicked";


        public static string STUDENT_DETAIL_PAGEMODEL = "StudentDetailPageModel";
        public static string GET_HEALTH_CARE_LOGO = "GetHealthCareLogo";
        public static string GET_TEAM_MODELS = "GetTeamModels";
        public static string GET_STUDENT_FORM_MINI = "GetStudentFormMini";
        public static string GET_STUDENT_FORM_MINI_JSON = "GetStudentFormMiniJson";
        public static string FORM_TAPPED_CMD = "FormTappedCmd";
        public static string ADD_REMOVE_ACTIVITIES = "AddRemoveActivities";
        public static string REMOVE_STUDENT_COMMAND = "RemoveStudentCommand";

        
        public static string TEAM_SCHEDULE_PAGEMODEL = "TeamSchedulePageModel";
        public static string FAVORITE_COMMAND = "FavoriteCommand";


        public static string UPDATE_EMAIL_PAGEMODEL = "UpdateEmailPageModel";
        /// <summary>
        /// Evaluates to "UpdateEmailPageModelConstructor". It is the last composed companion in the
        /// page-model region.
        /// </summary>
        public static string UPDATE_EMAIL_PAGEMODEL_CONSTRUCTOR = UPDATE_EMAIL_PAGEMODEL + "Constructor";
        public static string UPDATE_EMAIL_COMMAND = "UpdateEmailCommand";


        public static string EMR_ADD_TREATMENT_PAGEMODEL = "EMRAddTreatmentPageModel";
        public static string EMR_NEW_INJURY_OVERVIEW_PAGEMODEL = "EMRNewInjuryOverviewPageModel";
        public static string EMR_NEW_INJURY_PAGEMODEL = "EMRNewInjuryPageModel";
        public static string GET_ANATOMICAL_SUB_SITES = "GetAnatomicalSubSites";
        public static string CREATE_MEDICAL_NOTE_ASYNC = "CreateMedicalNoteAsync";
        public static string GET_STUDENT_FORM_LINK = "GetStudentFormLink";
        /// <summary>
        /// Unlike the upper-case names around it, this field name mixes case. Its value
        /// "ComposeMessageSearchResultPage" ends in "Page" rather than "PageModel", even though it
        /// sits in the page-model region.
        /// </summary>
        public static string Compose_Message_Search_Result_Page = "ComposeMessageSearchResultPage";


        #endregion PageModels

        #region BasePageModels
        /// <summary>
        /// Regions only group lines for reading and create no scope, so this label is read as
        /// NewRelicConstant.ADD_INJURY_OR_TREATMENT_PAGE_MODEL, like every other field.
        /// </summary>
        public static string ADD_INJURY_OR_TREATMENT_PAGE_MODEL = "AddInjuryOrTreatmentPageModel";

        #endregion BasePageModels
        #region Android

        /// <summary>
        /// Some values name a source file rather than a type and include the extension:
        /// "MainActivity.cs" here, and several ".xaml.cs" values in the pages region.
        /// </summary>
        public static string MAIN_ACTIVITY = "MainActivity.cs";
        public static string ON_CREATE = "OnCreate";
        public static string ON_UNHANDLED_EXCEPTION = "OnUnhandledException";

        #endregion Android

        #region Helpers

        public static string CONNECTIVITY_HELPER = "ConnectivityHelper" ;
        public static string IS_INTERNET_AVAILABLE_ASYNC = "IsInternetAvailableAsync";
        public static string GET_INTERNET_STATUS_ASYNC = "GetInternetStatusAsync";

        /// <summary>
        /// EDIT_FORM_COMMAND and CONFIRM_POPUP_BTN_CLICKED sit in the helpers region but carry no
        /// helper prefix. Their place inside a region adds nothing to their values.
        /// </summary>
        public static string EDIT_FORM_COMMAND = "EditFormCommand";
        public static string CONFIRM_POPUP_BTN_CLICKED = "ConfirmPopupBtnClicked";

        #endregion Helpers

        #region services
        /// <summary>
        /// RESTSERVICE holds "RestService", and DATASERVICE below holds "DataService". The field
        /// names drop the word break that the values keep through capitalisation.
        /// </summary>
        public static string RESTSERVICE = "RestService";
        public static string GET_GEO_POSITION = "GetGeoPosition";
        public static string JSON_DESERIALIZE = "JsonDeserialize";
        public static string GET_AD_UNIT_ID = "GetAdUnitId";
        public static string GET_CANCELLABLE = "GetCancellable";
        public static string GET_DYNAMIC = "GetDynamic";
        public static string POST_CANCELLABLE = "PostCancellable";
        public static string POST_DYNAMIC = "PostDynamic";
        public static string POST_MESSAGE_LIST = "PostMessageList";
        public static string POST_ATTACHMENT = "PostAttachment";
        public static string DOWNLOAD_FILE = "DownloadFile";
        #endregion services

        #region BasePageModel

        /// <summary>
        /// BASE_PAGE_MODEL holds "BasePageModel". ADD_INJURY_OR_TREATMENT_PAGE_MODEL in the earlier
        /// base region is a separate label, and GET_MESSENGER_VERSION and TOGGLED follow this one
        /// without a prefix.
        /// </summary>
        public static string BASE_PAGE_MODEL = "BasePageModel";

        public static string GET_MESSENGER_VERSION = "GetMessengerVersion";
        public static string TOGGLED = "Toggled";

        #endregion BasePageModel

        #region Dataservice

        public static string DATASERVICE = "DataService";
        public static string POST_ASYNC = "PostAsync";
        public static string GET_ASYNC = "GetAsync";
        /// <summary>
        /// Several data-service values start in lower case ("getFileFromService",
        /// "postDataToService" and others), while POST_ASYNC, GET_ASYNC and GET_RESPONSE_ASYNC are
        /// capitalised. Comparisons are case-sensitive, so copy each value exactly.
        /// </summary>
        public static string GET_FILE_FROM_SERVICE = "getFileFromService";
        public static string GET_BYTE_ARRAY_FROM_SERVICE = "getByteArrayFromService";
        public static string POST_DATA_MESSAGE_LIST_TO_SERVICE = "postDataMessageListToService";
        public static string POST_DATA_TO_SERVICE = "postDataToService";
        public static string GET_RESPONSE_ASYNC = "GetResponseAsync";
        /// <summary>
        /// POST_DATA_TO_SERVICE ("postDataToService") is a leading substring of
        /// POST_DATA_TO_SERVICE_WITH_BASIC and POST_DATA_TO_SERVICE_NO_RETURN.
        /// "postDataToServiceWithBasic" in turn begins "postDataToServiceWithBasicForgot", so only
        /// whole-string equality tells these labels apart.
        /// </summary>
        public static string POST_DATA_TO_SERVICE_WITH_BASIC = "postDataToServiceWithBasic";
        public static string GET_DATA_FROM_SERVICE_CANCELLABLE = "getDataFromServiceCancellable";
        public static string GET_DATA_FROM_SERVICE = "getDataFromService";
        public static string POST_DATA_TO_SERVICE_WITH_BASIC_FORGOT = "postDataToServiceWithBasicForgot";
        public static string GET_DATA_FROM_SERVICE_WITHOUT_SERIALIZE_OBJECT = "getDataFromServiceWithoutSerializeObject";
        /// <summary>
        /// This value, "DeleteAccountPostDataService", is capitalised, unlike its lowercase
        /// neighbours. DELETE_DATA_TO_SERVICE returns to the lowercase style with
        /// "deleteDataToService".
        /// </summary>
        public static string DELETE_ACCOUNT_POST_DATA_SERVICE = "DeleteAccountPostDataService";
        public static string POST_DATA_TO_SERVICE_NO_RETURN = "postDataToServiceNoReturn";

        public static string DELETE_DATA_TO_SERVICE = "deleteDataToService";

        public static string HEALTH_LOGIN = "HealthLogin";

        #endregion DataService

        #region DependencyServices
        public static string VIEW_FACTORY = "ViewFactory";
        public static string CREATE_PAGE_WITH_GRID = "CreatePageWithGrid";
        public static string CREATE_PAGE = "CreatePage";
        public static string COMMON_HELPER = "CommonHelper";
        /// <summary>
        /// The value "ConvertUInt64ToInt" keeps the digits as part of the text. The field name
        /// splits U_INT64 but the value does not.
        /// </summary>
        public static string CONVERT_U_INT64_TO_INT = "ConvertUInt64ToInt";
        public static string CAMERA_SERVICE = "CameraService";
        public static string UPLOAD_FA_EQUIPMENT = "uploadFAEquipment";
        public static string SELECT_VIDEO = "SelectVideo";
        public static string TAKE_PICTURE_IOS_ASYNC = "TakePictureiOSAsync";
        /// <summary>
        /// UPLOAD holds a lowercase "upload", and UPLOAD_FILE_FOR_NEW_INJURY,
        /// UPLOAD_MULTIPLE_TO_HEALTH and UPLOAD_MED_DOC_TO_HEALTH also start in lower case.
        /// UPLOAD_FORM_FILE and UPLOAD_FILE_COMMAND start with a capital U.
        /// </summary>
        public static string UPLOAD = "upload";
        public static string SELECT_FILE = "SelectFile";
        public static string UPLOAD_FORM_FILE = "UploadFormFile";
        public static string UPLOAD_FILE_FOR_NEW_INJURY = "uploadFileForNewInjury";
        public static string UPLOAD_MULTIPLE_TO_HEALTH = "uploadMultipleToHealth";
        public static string UPLOAD_MED_DOC_TO_HEALTH = "uploadMedDocToHealth";
        public static string TAKE_SINGLE_PICTURE_FOR_PDF_SCANNER = "TakeSinglePictureForPDFScanner";

        public static string ALERT_GAME_DETAIL = "AlertGameDetail";
        public static string FORMAT_DATE = "FormatDate";
        public static string SCHEDULE_DETAIL_PAGE = "ScheduleDetailPage.xaml.cs";
        /// <summary>
        /// This is a literal, not a composed value: SCHEDULE_DETAIL_PAGE + "Constructor" would give
        /// "ScheduleDetailPage.xaml.csConstructor". The field therefore does not follow edits to
        /// SCHEDULE_DETAIL_PAGE and must be changed by hand.
        /// </summary>
        public static string SCHEDULE_DETAIL_PAGE_CONSTRUCTOR = "ScheduleDetailPageConstructor";

        #endregion DependencyServices

        #region Pages and Shared PageModels

        public static string ADDRESS_HYPER_LINK_TAPPED = "AddressHyperLink_Tapped";
        public static string ADD_PARTICIPANT_PAGE = "AddParticipantPage";
        public static string COACH_MENU = "CoachMenu.xaml.cs";
        /// <summary>
        /// The page constructor labels here follow the same literal pattern.
        /// COACH_MENU_CONSTRUCTOR, COMPOSE_MESSAGE_PAGE_CONSTRUCTOR, MAIN_PAGE_CONSTRUCTOR,
        /// SETTING_PAGE_CONSTRUCTOR and GAME_DETAIL_PAGE_CONSTRUCTOR each drop the ".xaml.cs" of
        /// their file-name partner.
        /// </summary>
        public static string COACH_MENU_CONSTRUCTOR = "CoachMenuConstructor";
        public static string COMPOSE_MESSAGE_PAGE = "ComposeMessagePage.xaml.cs";
        public static string COMPOSE_MESSAGE_PAGE_CONSTRUCTOR = "ComposeMessagePageConstructor";
        public static string MAIN_PAGE = "MainPage.xaml.cs";
        public static string MAIN_PAGE_CONSTRUCTOR = "MainPageConstructor";
        public static string MESSENGER_PAGE = "MessengerPage.xaml.cs";
        /// <summary>
        /// MESSENGER_PAGE and PRACTICE_PAGE have no constructor companion.
        /// </summary>
        public static string PRACTICE_PAGE = "PracticePage.xaml.cs";
        public static string SETTING_PAGE = "SettingPage.xaml.cs";
        public static string SETTING_PAGE_CONSTRUCTOR = "SettingPageConstructor";
        public static string GAME_DETAIL_PAGE = "GameDetailPage.xaml.cs";
        public static string GAME_DETAIL_PAGE_CONSTRUCTOR = "GameDetailPageConstructor";
        public static string NEW_MESSENGER_PAGEMODEL = "NewMessengerPageModel";
        /// <summary>
        /// MESSAGE_DETAIL_AND_REPLY_PAGE ("MessageDetailAndReplyPage") and HOME_PAGE ("HomePage")
        /// carry no file extension, unlike the ".xaml.cs" values around them.
        /// </summary>
        public static string MESSAGE_DETAIL_AND_REPLY_PAGE = "MessageDetailAndReplyPage";
        public static string GO_TO_PREVIOUS_SCREEN = "GoToPreviousScreen";
        public static string HOME_PAGE = "HomePage";
        /// <summary>
        /// Unlike the rest, the field name App is not upper case. Its value is the file-style
        /// "App.xaml.cs".
        /// </summary>
        public static string App = "App.xaml.cs";
        public static string UPDATE_TOKEN = "UpdateToken";
        public static string GET_USER_DETAIL_INFO = "GetUserDetailInfo";

        public static string GET_SINGLE_GAME_MOBILE_BY_GUID = "GetSingleGameMobileByGuid";

        public static string GET_SINGLE_PRACTICE_MOBILE_BY_GUID = "GetSinglePracticeMobileByGuid";

        public static string OPEN_MESSAGE = "OpenMessage";

        public static string GET_INJURY_REF_DETAILS_PRO = "GetInjuryRefDetailsPro";

        public static string OPEN_CHAT_PAGE = "OpenChatPage";
        public static string CURRENT_PAGE_IS_CHAT_PAGE = "CurrentPageIsChatPage";
        public static string CURRENT_CHAT_PAGE_MATCHES_CHAT_ID = "CurrentChatPageMatchesChatID";

        public static string GET_USER_EXTRA_FIELDS = "GetUserExtraFields";

        public static string CONTINUE_WITH_ONE_TIME_LOGIN = "ContinueWithOneTimeLogin";

        public static string PARENT_UPDATE_DEVICE_TOKEN = "ParentUpdateDeviceToken";
        public static string ON_FIREBASE_PARENT_TOKEN_REFRESH = "OnFirebaseParentTokenRefresh";
        /// <summary>
        /// The messenger labels from here on spell versions as words, "VersionOne" and
        /// "VersionTwo". Most end in "Parent" or "Coach" as written, some with "In" or "For" before
        /// "Coach". None is built from another.
        /// </summary>
        public static string SHOW_ANNOUNCEMENT_IN_MESSENGER_VERSION_ONE_PARENT = "ShowAnnouncementInMessengerVersionOneParent";
        public static string SHOW_MESSENGER_VERSION_ONE_MESSAGE_DETAIL_PAGE_PARENT = "ShowMessengerVersionOneMessageDetailPageParent";
        public static string SHOW_MESSENGER_VERSION_ONE_GAME_ALERT_DETAIL_SCREEN_COACH = "ShowMessengerVersionOneGameAlertDetailScreenCoach";
        public static string SHOW_MESSENGER_VERSION_TWO_MESSAGE_DETAIL_SCREEN_FOR_COACH = "ShowMessengerVersionTwoMessageDetailScreenForCoach";

        public static string SHOW_INJURY_AND_TREATMENT_IN_MESSENGER_VERSION_TWO_PARENT = "ShowInjuryAndTreatmentInMessengerVersionTwoParent";
        public static string SHOW_INJURY_AND_TREATMENT_IN_MESSENGER_VERSION_TWO_COACH = "ShowInjuryAndTreatmentInMessengerVersionTwoCoach";


        public static string SHOW_MESSENGER_VERSION_ONE_MESSAGE_DETAIL_SCREEN_IN_COACH = "ShowMessengerVersionOneMessageDetailScreenInCoach";
        public static string UPDATE_MESSAGE_STATUS_MESSENGER_VERSION_ONE_INBOX = "UpdateMessageStatusMessengerVersionOneInbox";


        /// <summary>
        /// Unlike most labels, this value is dot-qualified with three prefixes ending in
        /// "PageModels.Shared.", and the text after the last period is "ForgotPasswordPageModel".
        /// The login and reset-password labels below use the same qualified form, so comparing
        /// against a short name would not match them.
        /// </summary>
        public static string FORGOT_PASSWORD_PAGEMODEL = "LorvaRel.PageModels.Shared.ForgotPasswordPageModel";
        public static string RESET_ACCOUNT_BUTTON_CLICKED = "ResetAccountButtonClicked";


        /// <summary>
        /// Same qualified form, ending in "LoginPageModel" after the last period.
        /// </summary>
        public static string LOGIN_PAGEMODEL = "LorvaRel.PageModels.Shared.LoginPageModel";
        /// <summary>
        /// FACEBOOK_LOGIN_COMMAND, EXTERNAL_LOGIN_FB, EXTERNAL_APPLE_SIGN_IN and LOGIN_GOOGLE_ASYNC
        /// are separate labels. The value "ExternalLoginFB" keeps its two final capitals as
        /// written.
        /// </summary>
        public static string FACEBOOK_LOGIN_COMMAND = "FacebookLoginCommand";
        public static string EXTERNAL_LOGIN_FB = "ExternalLoginFB";
        public static string EXTERNAL_APPLE_SIGN_IN = "ExternalAppleSignIn";

        public static string EXECUTE_LOGIN_COMMAND = "ExecuteLoginCommand";

        public static string LOGIN_GOOGLE_ASYNC = "LoginGoogleAsync";

        /// <summary>
        /// This value is also dot-qualified, but it ends in "ResetPasswordMessageSentModel",
        /// without "Page". An EndsWith("PageModel") test would not pick it out.
        /// </summary>
        public static string RESET_PASSWORD_MESSAGE_SENT_MODEL = "LorvaRel.PageModels.Shared.ResetPasswordMessageSentModel";
        public static string RESEND_BUTTON_CLICKED = "ResendButtonClicked";
        /// <summary>
        /// RESEND_BUTTON_CLICKED and SUBMIT_BUTTON_CLICKED are the last labels in the class. A new
        /// plain label may go anywhere, but a composed one must still be declared after the field
        /// it reads.
        /// </summary>
        public static string SUBMIT_BUTTON_CLICKED = "SubmitButtonClicked";

        #endregion
    }
}
