using System;
using System.Data;
using System.Globalization;

namespace RalriVio.Helpers
{
    /// <summary>
    /// Reads a column of a row by name, forgiving what a row of the injury record may hold: a
    /// column that is missing or null gives the empty value of the type instead of throwing.
    /// </summary>
    public static class DataRecordExtensions
    {
        /// <summary>
        /// The column's value as text; empty when the column is missing or null.
        /// </summary>
        public static string GetStringValue(this IDataRecord record, string column)
        {
            var value = GetValue(record, column);
            if (value is null)
            {
                return string.Empty;
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
        }

        /// <summary>
        /// The column's value as a whole number; 0 when it is missing, null or not a number.
        /// </summary>
        public static int GetInt32Value(this IDataRecord record, string column)
        {
            var value = GetValue(record, column);
            switch (value)
            {
                case null:
                    return 0;
                case bool flag:
                    return flag ? 1 : 0;
                case string text:
                    return int.TryParse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var number) ? number : 0;
                default:
                    try
                    {
                        return Convert.ToInt32(value, CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        return 0;
                    }
            }
        }

        /// <summary>
        /// The column's value as a flag: true for true, a nonzero number, or the text "true",
        /// "Y" or "1"; false otherwise, also when the column is missing or null.
        /// </summary>
        public static bool GetBoolValue(this IDataRecord record, string column)
        {
            var value = GetValue(record, column);
            switch (value)
            {
                case null:
                    return false;
                case bool flag:
                    return flag;
                case string text:
                    text = text.Trim();
                    return text.Equals("true", StringComparison.OrdinalIgnoreCase)
                        || text.Equals("Y", StringComparison.OrdinalIgnoreCase)
                        || (int.TryParse(text, out var number) && number != 0);
                default:
                    try
                    {
                        return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
            }
        }

        private static object GetValue(IDataRecord record, string column)
        {
            if (record is null || string.IsNullOrEmpty(column))
            {
                return null;
            }
            for (int i = 0; i < record.FieldCount; i++)
            {
                if (string.Equals(record.GetName(i), column, StringComparison.OrdinalIgnoreCase))
                {
                    var value = record.GetValue(i);
                    return value is DBNull ? null : value;
                }
            }
            return null;
        }
    }
}
