using System;

namespace RalriVio.Helpers
{
    /// <summary>
    /// The CommonHelper conversions in the extension form the callers use (value.ConvertToString()
    /// and so on); each gives what the CommonHelper method of the same name gives.
    /// </summary>
    public static class ConvertExtensions
    {
        /// <summary>
        /// Null gives an empty string.
        /// </summary>
        public static string ConvertToString(this object objVal)
        {
            return CommonHelper.ConvertToString(objVal);
        }

        public static string ConvertToTrimString(this object objVal)
        {
            return CommonHelper.ConvertToTrimString(objVal);
        }

        /// <summary>
        /// Null is false; text must be "True" or "False" in any case, as in CommonHelper.
        /// </summary>
        public static bool ConvertToBool(this object objVal)
        {
            return CommonHelper.ConvertToBool(objVal);
        }

        /// <summary>
        /// Text that is not a whole number gives 0. An enum value gives its number, not its name.
        /// </summary>
        public static int ConvertToInteger(this object objVal)
        {
            if (objVal is Enum)
            {
                return Convert.ToInt32(objVal);
            }
            return CommonHelper.ConvertToInteger(objVal);
        }

        /// <summary>
        /// Null or text that is not a GUID gives Guid.Empty.
        /// </summary>
        public static Guid ConvertToGuid(this object value)
        {
            return CommonHelper.ConvertToGuid(CommonHelper.ConvertToString(value));
        }

        /// <summary>
        /// Equal ignoring case; null, empty and whitespace-only count as equal to each other.
        /// </summary>
        public static bool AreStringsEqual(this string str1, string str2)
        {
            return CommonHelper.AreStringsEqual(str1, str2);
        }

        public static string ConvertStringToLower(this string data)
        {
            return CommonHelper.ConvertStringToLower(data);
        }

        /// <summary>
        /// A value not declared in the enum gives 0.
        /// </summary>
        public static int ConvertEnumToInt<T>(this T enumValue) where T : Enum
        {
            return CommonHelper.ConvertEnumToInt(enumValue);
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
