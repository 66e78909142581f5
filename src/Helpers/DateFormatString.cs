/*
 * Holds .NET custom date and time format strings as constants, plus two helpers that render the
 * current local time or a given DateTime with one of them. In these formats a backslash-escaped
 * slash prints a literal "/", while a bare "/" is replaced by the current culture's date
 * separator.
 */
using System;

namespace RalriVio.Helpers
{
    public static class DateFormatString
    {
        public const string MMMM_dd_yyyy = "MMMM dd, yyyy";
        public const string MMM = "MMM";
        /// <summary>
        /// The escaped slash keeps "/" as the separator in every culture, so this gives a numeric
        /// month/day/year such as 03/07/2025.
        /// </summary>
        public const string MMM_dd_yyyy = "MM\\/dd\\/yyyy";
        public const string h_mm_tt = "h:mm tt";
        public const string MMMM_dd_yyyy_h_mm_tt = "MMMM dd, yyyy h:mm tt";
        public const string M_dd_yyyy_h_mm_tt = "M\\/dd\\/yyyy h:mm tt";
        public const string yyyyMMddHHmmss = "yyyyMMddHHmmss";
        public const string yyyyMMdd_HHmmss = "yyyyMMdd-HHmmss";
        public const string MM_dd_yy = "MM\\/dd\\/yy";
        public const string MMM_dd_yyyy_h_mm_tt = "MMM dd yyyy h:mm tt";
        public const string MM_dd_yy_h_mm_tt = "MM\\/dd\\/yy h:mm tt";
        public const string M_dd = "M\\/dd";
        public const string MMM_dd = "MMM dd";
        public const string ddd = "ddd";
        public const string hh_mm_tt = "hh:mm tt";
        public const string MMM_d_yyyy  = "MMM d, yyyy";
        public const string MMMM_d_yyyy = "MMMM d, yyyy";

        public const string yyyyMMdd = "yyyyMMdd";

        public const string MM_dd_yyyy_h_mm_tt = "MM\\/dd\\/yyyy h:mm tt";
        public const string ddd_MMM_dd_yyyy = "ddd MMM dd, yyyy";

        public const string hh_mm_tt_string = "hh:mm tt";

        /// <summary>
        /// Unlike the escaped variants, this bare "/" becomes the culture's date separator, so
        /// output can show "." or "-" instead.
        /// </summary>
        public const string MM_dd_yyyy = "MM/dd/yyyy";
        public const string dd_MM_yyyy = "dd/MM/yyyy";
        public const string h_mm_tt_string = "h:mm tt";
        /// <summary>
        /// A "yyy" year pads to at least three digits, so for four-digit years it prints the same
        /// as "yyyy".
        /// </summary>
        public const string yyyMMdd_HHmmss = "yyyMMdd_HHmmss";

        public const string yyyy_MM_dd = "yyyy-MM-dd";

        public const string MMM_dd_yyyy_hh_mm_tt = "MMM dd, yyyy hh:mm tt";


        public static string GetTodayDateInFormat(string format)
        {
            // Uses local time and the current culture, so month and day names follow the device
            // language.
            return DateTime.Now.ToString(format);
        }

        public static string GetDateInFormat(DateTime dateValue, string format)
        {
            // An invalid format string makes ToString throw FormatException; here it becomes an
            // empty string, so callers cannot tell a bad format from an empty result.
            try
            {
                return dateValue.ToString(format);
            }
            catch 
            {
                return string.Empty;
            }
        }
    }
}
