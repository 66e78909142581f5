/*
 * Holds the app's shared palette as public static fields, some as parsed Color objects and some as
 * raw hex or color-name strings that the caller must convert. All values are created once, when
 * the class is first touched, and because the fields are not readonly any assignment changes the
 * color for every later reader.
 */
namespace RalriVio.Helpers
{
    public class AppColors
    {
        /// <summary>
        /// Color fields are built from "#RRGGBB" text, which parses as an opaque color, or from
        /// "#AARRGGBB" text.
        /// </summary>
        public static Color ATHLETE_BLUE_COLOR = Color.FromArgb("#002E62");
        public static Color FINE_ART_RED_COLOR = Color.FromArgb("#AB0535");
        public static Color PICKER_ENABLE_COLOR = Color.FromArgb("#FFFFFF");
        /// <summary>
        /// With eight digits the first pair is alpha, so the 00 here makes this white fully
        /// transparent.
        /// </summary>
        public static Color TABS_AND_ICON_BG_COLOR = Color.FromArgb("#00FFFFFF");
        /// <summary>
        /// Kept as a string, unlike its neighbours, so a caller must convert it before using it
        /// where a Color is needed.
        /// </summary>
        public static string PLACE_HOLDER_COLOR = "#CCCCCC";
        public static Color VIEW_BG_COLOR = Color.FromArgb("#f7f7f7");
        public static Color ELIGIBLE_GREEN_COLOR = Color.FromArgb("#4CB944");
        public static Color NOT_ELIGIBLE_RED_COLOR = Color.FromArgb("#B94C44");
        public static Color LEFT_MESSAGE_COLOR = Color.FromArgb("#EAEAEA");
        public static Color RIGHT_MESSAGE_COLOR = Color.FromArgb("#0088FF");
        public static Color LEFT_MESSAGE_TEXT_COLOR = Color.FromArgb("#343434");
        public static Color BLACK_COLOR = Color.FromArgb("#000000");
        public static Color DISABLE_GRAY_COLOR = Color.FromArgb("#b8b8b8");
        public static Color LIST_BG_EVEN_ROW_GREY_COLOR = Color.FromArgb("#e6e6e6");
        public static Color LIST_BG_ODD_ROW_GREY_COLOR = Color.FromArgb("#EDEDED");
        public static Color LIST_BG_ODD_ROW_VIEW_BG_COLOR = Color.FromArgb("#E0E0E0");
        /// <summary>
        /// An alpha of FF means opaque, so this renders the same as the six-digit "#343434".
        /// </summary>
        public static Color INJURY_DATE_UNKNOWN = Color.FromArgb("#FF343434");
        public static Color SAVE_BUTTON_GREEN_COLOR = Color.FromArgb("#45C05F");
        public static Color BUTTON_BLUE_COLOR = Color.FromArgb("#002D62");
        public static Color UNREAD_MESSAGE_COLOR = Color.FromArgb("#e0e0e0");
        public static Color TRY_AGAIN_RED_COLOR = Color.FromArgb("#ff1a1a");

        public static Color POSTPONE_COLOR = Color.FromArgb("#FAFA65");
        public static Color CANCEL_SCHEDULE_COLOR = Color.FromArgb("#FF0000");
        public static Color RESCHEDULE_COLOR = Color.FromArgb("#FAC140");
        public static Color EDIT_GAME_COLOR = Color.FromArgb("#cccccc");

        public static Color DARK_GREY_COLOR = Color.FromArgb("#979797");

        /// <summary>
        /// Both search colors add an FF alpha prefix to a plain tint; for example, "#fffac0c0" is
        /// the same opaque color as ROW_BACKGROUND_COLOR's "#fac0c0".
        /// </summary>
        public static Color NOT_ELIGIBLE_RED_COLOR_ATHLETE_SEARCH = Color.FromArgb("#fffac0c0");
        public static Color ELIGIBLE_GREEN_COLOR_ATHLETE_SEARCH = Color.FromArgb("#ffa8e39d");

        public static Color FLAGGED_COLOR = Color.FromArgb("#FFE44D");
        public static Color ROW_BACKGROUND_COLOR = Color.FromArgb("#fac0c0");
        public static Color FORMS_LIST_FOOTER_TEXT_COLOR_GREY = Color.FromArgb("#CCCCCC");
        public static Color FORMS_LIST_FOOTER_TEXT_COLOR_BLUE = Color.FromArgb("#007BFF");
        public static Color CHECKBOX_ENABLE_BLUE_COLOR = Color.FromArgb("#2680EB");

        public static Color RED_COLOR = Color.FromArgb("#FF4500");
        public static Color BLUE_COLOR = Color.FromArgb("#007AFF");
        public static Color GRAY_COLOR = Color.FromArgb("#848484");
        public static Color GREEN_COLOR = Color.FromArgb("#008000");
        public static Color ELIGIBILITY_RED_COLOR = Color.FromArgb("#A70000");

        /// <summary>
        /// Every value from here on is a string. Several repeat the hex of a Color above, such as
        /// FORM_NOT_APPROVED_COLOR and NOT_ELIGIBLE_RED_COLOR, but they are separate fields, so
        /// editing one leaves the other unchanged.
        /// </summary>
        public static string ENABLE_PRACTICE_LABEL_COLOR = "#213A6B";
        public static string FORM_NOT_APPROVED_COLOR = "#B94C44";
        public static string FORM_APPROVED_COLOR = "#4CB944";
        public static string APPROVED_COLOR_STRING = "#28a745";
        public static string PENDING_APPROVAL_COLOR_STRING = "#E5B700";
        public static string DISABLE_PRACTICE_LABEL_COLOR = "#8E8E93";
        public static string WHITE_COLOR = "#ffffff";
        public static string GREY_COLOR = "#8c8c8c";
        public static string TREATMENT_DISABLE_COLOR = "#989898";
        public static string TREATMENT_ENABLE_COLOR = "#343434";
        public static string STAR_IMAGE_YELLOW = "#ffff00";
        public static string STAR_IMAGE_GRAY = "#666666";
        public static string CHECKBOX_ACCEPTED_COLOR = "#002D62";
        public static string CHECKBOX_DENIED_COLOR = "#AB0535";
        public static string FILE_ROW_EVEN_COLOR = "#e6e6e6";
        public static string FILE_ROW_ODD_COLOR = "#f7f7f7";
        public static string APP_STATUS_BAR_COLOR = "#03448d";
        /// <summary>
        /// Eight-digit strings use the same alpha-first order, so the leading FF makes these two
        /// opaque.
        /// </summary>
        public static string INJURY_STATUS = "#FFBB0000";
        public static string RTP_COMPLETE = "#fffca103";
        /// <summary>
        /// These two hold color names rather than hex codes, so any code that parses them must
        /// accept named colors.
        /// </summary>
        public static string INVALID = "Red";
        public static string VALID = "Green";
        public static string HEALTH_FORMS_LIST_FOOTER_TEXT_COLOR = "#CCCCCC";
    }
}
