/*
 * Maps names to image file names, so views refer to images through constants rather than literal
 * strings. Many entries come in pairs that differ only by a state or color suffix, such as checked
 * and unchecked, normal and red, or gray and blue or white. A few values are shared by more than
 * one constant, and a few have no file extension. Because every member is const, each string is
 * copied into the calling code when it is compiled.
 */
namespace RalriVio.Helpers
{
    public static class Images
    {

        /// <summary>
        /// Arrows, check marks, stars and practice visibility each come as two opposite states.
        /// </summary>
        public const string ARROW_RIGHT = "arrow_right.png";
        public const string ARROW_DOWN = "arrow_down.png";
        public const string MESSAGE_CHECKED = "message_checked.png";
        public const string MESSAGE_UNCHECKED = "message_unchecked.png";
        public const string X_DEL = "X_Del.png";
        public const string GREEN_CHECK = "green_check.png";
        public const string SOLID_STAR = "solid_star.png";
        public const string EMPTY_STAR = "empty_star.png";
        public const string HIDE_PRACTICE = "hide_practice.png";
        public const string SHOW_PRACTICE = "show_practice.png";

        /// <summary>
        /// Entry top backgrounds in white and blue, then the checked and unchecked radio button.
        /// </summary>
        public const string ENTRY_WHITE_TOP = "entry_white_top.png";
        public const string ENTRY_BLUE_TOP = "entry_blue_top.png";
        public const string RADIO_CHECKED = "radio_checked.png";
        public const string RADIO_UN_CHECKED = "radio_unchecked.png";

        public const string PHONE_ICON = "phone_icon.png";
        public const string MESSAGE_ICON = "message_icon.png";
        public const string NO_NOTIFICATION_ICON = "no_notification_icon.png";
        public const string DESKTOP_ICON = "desktop_icon.png";
        public const string UNLOCK_GRAY = "unlock_gray.png";
        public const string LOCK = "lock.png";
        public const string CHEST = "chest.png";

        /// <summary>
        /// Normal-state icons for profile, forms, injuries, treatments and files.
        /// </summary>
        public const string PROFILE_NORMAL = "profile_normal.png";
        public const string FORMS_NORMAL = "forms_normal.png";
        public const string INJURIES_NORMAL = "injuries_normal.png";
        public const string TREATMENTS_NORMAL = "treatments_normal.png";
        public const string FILES_NORMAL = "files_normal.png";

        /// <summary>
        /// Gray and green message icons and an x check mark.
        /// </summary>
        public const string GRAY_MESSAGE = "gray_message.png";
        public const string GREEN_MESSAGE = "green_message.png";
        public const string X_CHECK = "x_check.png";

        /// <summary>
        /// Direct, group and announcement message icons; the first two strings are referenced again
        /// under other names further down.
        /// </summary>
        public const string DIRECT_MESSAGE = "direct_message.png";
        public const string GROUP_MESSAGE = "group_message.png";
        public const string ANNOUNCEMENT = "announcement.png";


        /// <summary>
        /// Blue checked and unchecked boxes, plus a gray checkbox.
        /// </summary>
        public const string BLUE_CHECKED = "blue_checked.png";
        public const string BLUE_UN_CHECKED = "blue_unchecked.png";
        public const string CHECKBOX_GRAY = "checkbox_gray.png";

        /// <summary>
        /// Injury file icon and its red variant.
        /// </summary>
        public const string INJURY_FILE = "injury_file.png";
        public const string INJURY_FILE_RED = "injury_file_red.png";

        public const string USER_WHITE_ICON = "user_white_icon.png";
        public const string MULTI_USERS_WHITE = "multi_users_white.png";

        public const string HORN_WHITE = "horn_white.png";
        public const string BELL_SLASH = "bell_slash.png";
        public const string BLACK_BELL = "blackbell.png";

        /// <summary>
        /// The default inbox, alert and sent icons here have selected counterparts for the same
        /// three subjects just below.
        /// </summary>
        public const string DEFAULT_INBOX = "default_inbox.png";
        public const string DEFAULT_ALERT = "default_alert.png";
        public const string DEFAULT_SENT = "default_sent.png";

        public const string SELECTED_ALERT = "selected_alert.png";
        public const string SELECTED_SENT = "selected_sent.png";
        public const string SELECTED_INBOX = "selected_inbox.png";

        public const string MISSING = "Missing.png";

        /// <summary>
        /// Menu icons, several followed by a red variant whose file name adds _red.
        /// </summary>
        public const string MENU_HOME = "menu_home.png";
        public const string HOUSE_OUTLINE = "house_outline.png";
        public const string MENU_SPORT_MSG = "menu_sport_msg.png";
        public const string ENVELOPE_RED = "envelope_red.png";
        public const string MENU_SCHEDULES = "menu_schedules.png";
        public const string MENU_SCHEDULES_RED = "menu_schedule_red.png";
        public const string MENU_STUDENT = "menu_student.png";
        public const string MENU_STUDENT_RED = "menu_student_red.png";

        public const string FOOTBALL = "football.png";
        public const string THEATER_MASKS = "theater_masks.png";

        /// <summary>
        /// About, contact and logout menu icons, with red variants for about and logout.
        /// </summary>
        public const string MENU_ABOUT = "menu_about.png";
        public const string MENU_ABOUT_RED = "menu_about_red.png";
        public const string MENU_CONTACT_US = "menu_contact_us.png";
        public const string MENU_LOGOUT = "menu_logout.png";
        public const string LOGOUT_RED = "logout_red.png";

        /// <summary>
        /// Public treatment menu icon and its red variant.
        /// </summary>
        public const string MENU_PUBLIC_TREATMENT = "menu_public_treatment.png";
        public const string MENU_PUBLIC_TREATMENT_RED = "menu_public_treatment_red.png";

        /// <summary>
        /// Attendance appears in a blue and a plain menu version, alongside the performance tracker
        /// icon.
        /// </summary>
        public const string MENU_ATTENDANCE_ICON_BLUE = "menu_attendance_icon_blue.png";
        public const string ATTENDANCE_MENU_ICON = "attendance_menu_icon.png";
        public const string MENU_PTRACKER = "menu_ptracker.png";

        public const string INVENTORY_MENU_ICON = "inventory_menu_icon.png";

        /// <summary>
        /// Settings gear and its red variant.
        /// </summary>
        public const string SETTING_GEAR = "setting_gear.png";
        public const string SETTING_GEAR_RED = "setting_gear_red.png";

        /// <summary>
        /// These two hold the same strings as GROUP_MESSAGE and DIRECT_MESSAGE, so either name
        /// yields the same file.
        /// </summary>
        public const string GROUP_MESSAGE_IMAGE = "group_message.png";
        public const string DIRECT_MESSAGE_IMAGE = "direct_message.png";

        /// <summary>
        /// Injury announcements and daily treatments share compose_treatment.png.
        /// </summary>
        public const string INJURY_ANNOUNCEMENT_IMAGE = "compose_treatment.png";
        public const string DAILY_TREATMENT_IMAGE = "compose_treatment.png";
        public const string SCHEDULE_ALERTS_IMAGE = "compose_schedule_alert";

        /// <summary>
        /// Sent, starred and archive views all use messages_path, which, like the schedule alert
        /// value above, has no file extension.
        /// </summary>
        public const string SENT_MESSAGE_IMAGE = "messages_path";
        public const string ANNOUNCEMENT_GRAY_IMAGE = "announcement_gray.png";

        public const string STARRED_MESSAGE_IMAGE = "messages_path";
        /// <summary>
        /// Closed threads reuse the same lock.png as LOCK.
        /// </summary>
        public const string CLOSED_MESSAGE_IMAGE = "lock.png";
        public const string ARCHIVE_MESSAGE_IMAGE = "messages_path";

        public const string FLAG_USA = "flag_usa.png";
        public const string FLAG_SPAIN = "flag_spain.png";
        public const string EDIT_OUTLINE = "edit_outline.png";
        public const string RO_INJURYOVERVIEW_ICON_MODIFY_RED = "ro_injuryoverview_icon_modify_red.png";

        /// <summary>
        /// Home and away game icons.
        /// </summary>
        public const string HOME_GAME_ICON = "home_game_icon.png";
        public const string AWAY_GAME_ICON = "away_game_icon.png";

        public const string EQUIPMENT_PLACEHOLDER = "equipment_placeholder.png";

        public const string BLACK_FILES = "black_files.png";
        public const string RO_TREATMENT_CIRCLEARROW = "RO_Treatment_CircleArrow.png";
        public const string RO_TREATMENT_CIRCLEARROW_RED = "RO_Treatment_CircleArrow_red.png";
        public const string ATTENTION = "attention.png";
        /// <summary>
        /// ANNOUNCEMENT_GRAY holds a differently spelled file name from ANNOUNCEMENT_GRAY_IMAGE, so
        /// the two constants name different files.
        /// </summary>
        public const string ANNOUNCEMENT_GRAY = "anouncement_gray.png";
        public const string RO_ICON_MODIFY = "ro_icon_modify.png";
        /// <summary>
        /// UNREADCIRCLE, UNREAD_CIRCLE and UNREAD_CIRCLE_Image hold three different strings, so the
        /// constant chosen decides which file name is requested.
        /// </summary>
        public const string UNREADCIRCLE = "unreadcircle.png";

        public const string PDF = "pdf.png";

        /// <summary>
        /// Messenger entry buttons for sports and fine arts.
        /// </summary>
        public const string SPORT_MESSENGER_BUTTON = "sport_messenager_button.png";
        public const string FINE_ARTS_MESSENGER = "fineartsmessenger.png";

        /// <summary>
        /// Schedule and student buttons each come with a red variant.
        /// </summary>
        public const string SCHEDULE_BUTTON = "schedule_button.png";
        public const string SCHEDULE_RED = "schedule_red.png";

        public const string STUDENT_BUTTON = "student_button.png";
        public const string STUDENT_RED = "student_red.png";

        /// <summary>
        /// Plain buttons for treatment, attendance, performance and inventory, with no red variant.
        /// </summary>
        public const string TREATMENT_BUTTON = "treatment_button.png";
        public const string ATTENDANCE_BUTTON = "attendance_button.png";
        public const string PERFORMANCE_BUTTON = "performancebutton.png";
        public const string INVENTORY_BUTTON = "inventorybutton.png";

        /// <summary>
        /// White and gray pairs for direct and group messages, then white compose and message
        /// icons.
        /// </summary>
        public const string DIRECT_MESSAGE_WHITE = "direct_message_white.png";
        public const string DIRECT_USER_GRAY = "direct_user_gray.png";
        public const string GROUP_MESSAGE_WHITE = "group_message_white.png";
        public const string GROUP_USER_GRAY = "group_user_gray.png";
        public const string COMPOSE_TREATMENT_WHITE = "compose_treatment_white.png";
        public const string COMPOSE_SCHEDULE_ALERT_WHITE = "compose_schedule_alert_white.png";
        public const string MESSAGES_PATH_WHITE = "messages_path_white.png";

        /// <summary>
        /// Gray and white icons for sent, announcement, star, archive and lock.
        /// </summary>
        public const string SENT_GRAY = "sent_gray.png";
        public const string ANNOUNCEMENT_WHITE = "announcement_white.png";
        public const string STAR_GRAY_ICON = "star_gray_icon.png";
        public const string COMPOSE_ARCHIVE_GRAY = "compose_archive_gray.png";
        public const string LOCK_WHITE = "lock_white.png";
        public const string GRAY_LOCK = "gray_lock.png";

        public const string UNREAD_CIRCLE = "unread_circle.png";
        public const string UNREAD_CIRCLE_Image = "UnreadCircle.png";

        /// <summary>
        /// Bottom bar icons, one per section, eight in all.
        /// </summary>
        public const string BTMBAR_HOME = "btmbar_home.png";
        public const string BTMBAR_SCHEDULE = "btmbar_schedule.png";
        public const string BTMBAR_STUDENT = "btmbar_student.png";
        public const string BTMBAR_MESSAGES = "btmbar_messages.png";
        public const string BTMBAR_TREATMENT = "btmbar_treatment.png";
        public const string BTMBAR_PERFORMANCE = "btmbar_performance.png";
        public const string BTMBAR_INVENTORY = "btmbar_inventory.png";
        public const string BTMBAR_ATTENDANCE = "btmbar_attendance.png";

        /// <summary>
        /// The only JPEG among these entries.
        /// </summary>
        public const string LORVAREL_BACKGROUND_IMG = "lorvarel_background_img.jpg";
        /// <summary>
        /// Five gray icons whose blue counterparts follow with the same subjects in the same order.
        /// </summary>
        public const string VECTOR_ICON_GRAY = "vector_icon_gray.png";
        public const string MEDICAL_ICON_GRAY = "medical_icon_gray.png";
        public const string CHAT_ICON_GRAY = "chat_icon_gray.png";
        public const string CALENDAR_ICON_GRAY = "calendar_icon_gray.png";
        public const string HOME_GRAY_ICON= "home_gray_icon.png";

        public const string VECTOR_ICON_BLUE = "vector_icon_blue.png";
        public const string MEDICAL_ICON_BLUE = "medical_icon_blue.png";
        public const string CHAT_ICON_BLUE = "chat_icon_blue.png";
        public const string CALENDAR_ICON_BLUE = "calendar_icon_blue.png";
        public const string HOME_BLUE_ICON = "home_blue_icon.png";


    }
}
