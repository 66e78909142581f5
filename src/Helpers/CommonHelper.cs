using Microsoft.Maui.Graphics;
using PdfSharpCore;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using System;
using System.IO;
using System.Linq.Expressions;
using System.Text;

namespace RalriVio.Helpers;

public class CommonHelper
{
    /// <summary>
    /// Divisor used to centre the drawn page on the A4 page.
    /// </summary>
    private static readonly float HalfFactor = 2f;

    /// <summary>
    /// Convert to trim string
    /// </summary>
    /// <param name="objVal"></param>
    /// <returns></returns>
    public static string ConvertToTrimString(object objVal)
    {
        if (objVal is null)
        {
            return string.Empty;
        }

        return ConvertToString(objVal).Trim();
    }

    /// <summary>
    /// Convert to Boolean
    /// </summary>
    /// <param name="objVal"></param>
    /// <returns></returns>
    public static bool ConvertToBool(object objVal)
    {
        if (objVal is null)
        {
            return false;
        }
        // Strings must be "True" or "False" in any case, or this throws FormatException. For
        // numbers, any nonzero value is true.
        return Convert.ToBoolean(objVal);
    }

    /// <summary>
    /// Convert dynamic to string
    /// </summary>
    /// <param name="dynValue"></param>
    /// <returns></returns>
    public static string ConvertDynamicToString(dynamic dynValue)
    {
        if (dynValue is null)
        {
            return string.Empty;
        }
        return Convert.ToString(dynValue);
    }

    /// <summary>
    /// Converts an Enum value and returns 0 if not defined
    /// </summary>
    public static int ConvertEnumToInt<T>(T enumValue) where T : Enum
    {
        // Values not declared in T return 0, including flag combinations.
        if (!Enum.IsDefined(typeof(T), enumValue))
        {
            return 0; // Return default value if not defined
        }
        // Unboxing to int only works when the enum's underlying type is int. Other underlying
        // types throw InvalidCastException.
        return (int)(object)enumValue;
    }

    /// <summary>
    /// Convert to string
    /// </summary>
    /// <param name="objVal"></param>
    /// <returns></returns>
    public static string ConvertToString(object objVal)
    {
        if (objVal is null)
            return string.Empty;

        return objVal.ToString();
    }

    /// <summary>
    /// Convert to lower string
    /// </summary>
    /// <param name="objVal"></param>
    /// <returns></returns>
    public static string ConvertToLowerTrimString(object objVal)
    {
        return ConvertToTrimString(objVal).ToLower();
    }

    /// <summary>
    /// Converts object to string or returns N/A
    /// </summary>
    /// <param name="objVal">The object value to convert.</param>
    /// <returns>The string representation or "N/A" if the value is null or empty.</returns>
    public static string ConvertToStringOrNA(object objVal)
    {
        var stringValue = ConvertToString(objVal);
        // Whitespace-only text also becomes "N/A".
        return string.IsNullOrWhiteSpace(stringValue) ? "N/A" : stringValue;
    }

    /// <summary>
    /// Converts a string value to a GUID.
    /// </summary>
    /// <param name="value">The string value to convert.</param>
    /// <returns>The corresponding GUID.</returns>
    public static Guid ConvertToGuid(string value)
    {
        var resultGuid = Guid.Empty;
        // Null or malformed text gives Guid.Empty.
        if (!Guid.TryParse(value, out resultGuid))
        {
            resultGuid = Guid.Empty;
        }

        return resultGuid;
    }

    /// <summary>
    /// Compares two strings, considering null or empty values as equal.
    /// </summary>
    /// <param name="str1">The first string to compare.</param>
    /// <param name="str2">The second string to compare.</param>
    /// <returns>True if both strings are equal or both are null/empty, otherwise false.</returns>
    public static bool AreStringsEqual(string str1, string str2)
    {
        // Null, empty and whitespace-only strings all count as equal. Other strings are compared
        // case-insensitively but not trimmed, so " a" and "a" differ.
        if (string.IsNullOrWhiteSpace(str1) && string.IsNullOrWhiteSpace(str2))
            return true;

        if (string.IsNullOrWhiteSpace(str1) || string.IsNullOrWhiteSpace(str2))
            return false;

        return string.Equals(str1, str2, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Method to convert string to upper
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static string ConvertStringToUpper(string data)
    {
        return string.IsNullOrEmpty(data) ? string.Empty : data.ToUpper();
    }

    /// <summary>
    /// Method to convert string to lower
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static string ConvertStringToLower(string data)
    {
        return string.IsNullOrEmpty(data) ? string.Empty : data.ToLower();
    }

    /// <summary>
    /// Converts an object to an integer, returning 0 if conversion fails
    /// </summary>
    /// <param name="objVal">Object to convert</param>
    /// <returns>Converted integer or 0 if conversion fails</returns>
    public static int ConvertToInteger(object objVal)
    {
        var value = ConvertToString(objVal);
        var result = 0;
        // Non-integer text such as "12.5" gives 0, the same as a real zero.
        if (!int.TryParse(value, out result))
        {
            result = 0;
        }
        return result;
    }

    public static double ConvertToDouble(object objVal)
    {
        var value = ConvertToString(objVal);
        var result = 0D;
        // Parsing follows the current culture, so the decimal separator depends on the device.
        if (!double.TryParse(value, out result))
        {
            result = 0;
        }
        return result;
    }

    /// <summary>
    /// Desc: Try to get the Int value from the dataSource
    /// </summary>
    /// <param name="data"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static bool TryGetInt(object data, out int value)
    {
        // On failure value is set to 0 and false is returned.
        var isConverted = int.TryParse(CommonHelper.ConvertToString(data), out value);
        return isConverted;
    }

    /// <summary>
    /// Desc: Method to get formatted phone number (111) 111-1234
    /// </summary>
    /// <param name="phoneNumber"></param>
    /// <returns></returns>
    public static string GetFormattedPhoneNumber(object phoneNumber)
    {
        var phoneNo = ConvertToTrimString(phoneNumber);
        var expression = "({0}) {1}-{2}";
        // Only exactly ten characters are formatted, and they are not checked to be digits. For
        // example, "5551234567" becomes "(555) 123-4567". Any other length is returned trimmed.
        if (phoneNo.Length == 10)
        {
            var part1 = phoneNo.Substring(0, 3);
            var part2 = phoneNo.Substring(3, 3);
            var part3 = phoneNo.Substring(6, 4);
            return string.Format(expression, part1, part2, part3);
        }
        else
        {
            return phoneNo;
        }
    }

    /// <summary>
    /// Converts an object to a nullable DateTime
    /// </summary>
    /// <param name="objVal">Object to convert</param>
    /// <returns>Converted DateTime or null if conversion fails</returns>
    public static DateTime? ConvertToDateTime(object objVal)
    {
        var value = ConvertToString(objVal);
        DateTime result;
        // Empty or unparsable input returns null. Parsing follows the current culture.
        if (!DateTime.TryParse(value, out result))
        {
            return null;
        }
        return result;
    }

    /// <summary>
    /// Description : Method to remove double quotes from given string
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static string ConvertToStringAndRemoveQuotes(object input)
    {
        return CommonHelper.ConvertToString(input).Replace("\"", string.Empty);
    }

    /// <summary>
    /// Description : Method to convert dynamic to boolean
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static bool ConvertDynamicStringToBoolExtended(string obj)
    {
        var convertedValue = CommonHelper.ConvertToString(obj).Replace("\"", string.Empty);
        // Quotes are stripped first, so "\"True\"" gives true. Anything other than "true" in any
        // case gives false.
        return CommonHelper.AreStringsEqual(convertedValue, "true");
    }

    /// <summary>
    /// Description : Method to convert dynamic to boolean
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static bool ConvertDynamicToBool(dynamic obj)
    {
        if (obj == null)
        {
            return false;
        }
        // Follows the same Convert.ToBoolean rules, so text other than "true" or "false" throws.
        return Convert.ToBoolean(obj);
    }

    /// <summary>
    /// Desc: method is to remove the last , from string
    /// </summary>
    public static string RemoveLastIndexFromString(string input)
    {
        if (!string.IsNullOrEmpty(input))
        {
            // Drops the final character whatever it is, not only a comma.
            var output = input.Substring(0, input.Length - 1);
            return output;
        }
        return string.Empty;
    }

    /// <summary>
    /// Check given guid is equal to empty guid or not
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    public static bool IsGuidEmpty(Guid guid)
    {
        return guid == Guid.Empty;
    }

    /// <summary>
    /// Method to remove the , and Space from the end
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static string RemoveCommaAndSpaceFromEnd(StringBuilder input)
    {
        // Trims every trailing comma and space, so "a, b, " becomes "a, b". An empty builder gives
        // "N/A", but one holding only ", " gives an empty string.
        return (input.Length > 0) ? CommonHelper.ConvertToString(input).TrimEnd(',', ' ') : "N/A";
    }

    /// <summary>
    /// Get Substring On length
    /// </summary>
    /// <param name="input"></param>
    /// <param name="startIndex"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public static string GetSubString(string input, int startIndex, int length)
    {
        // When the input is no longer than length, the whole input is returned and startIndex is
        // ignored.
        return input.Length > length ? input.Substring(startIndex, length) : input;
    }

    /// <summary>
    /// Get Count as Int
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static int ConvertUInt64ToInt(UInt64 value)
    {
        try
        {
            // Values above Int32.MaxValue give 0, so 0 cannot tell overflow apart from a real
            // zero.
            return (value > Int32.MaxValue) ? 0 : (int)value;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            App.GlobalLog(ex, NewRelicConstant.COMMON_HELPER + NewRelicConstant.DOT + NewRelicConstant.CONVERT_U_INT64_TO_INT);
            return 0;
        }

    }

    /// <summary>
    /// Resize pdf to a4 size
    /// </summary>
    /// <param name="inputPath"></param>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static string ResizeToA4(string inputPath, string fileName)
    {
        // A missing input throws instead of returning a path.
        if (!File.Exists(inputPath))
            throw new FileNotFoundException("Input PDF not found", inputPath);

        // Create a new file name for the A4-sized PDF
        string safeFileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName).Replace('\\', '_').Replace('/', '_');
        // Slashes are replaced so the output name stays inside AppDataDirectory. Two inputs with
        // the same file name map to the same output path.
        var outputPath = Path.Combine(Microsoft.Maui.Storage.FileSystem.AppDataDirectory, $"A4_{safeFileNameWithoutExtension}.pdf");

        // This document is only used for the page count. The pages are drawn from the form opened
        // on the same file below.
        using (PdfDocument inputDoc = PdfReader.Open(inputPath, PdfDocumentOpenMode.Import))
        using (PdfDocument outputDoc = new PdfDocument())
        {
            using (XPdfForm pdfForm = XPdfForm.FromFile(inputPath))
            {
                int pageCount = inputDoc.PageCount;

                for (int i = 0; i < pageCount; i++)
                {
                    // XPdfForm page numbers start at 1, but the loop index starts at 0.
                    pdfForm.PageNumber = i + 1;

                    PdfPage newPage = outputDoc.AddPage();
                    newPage.Size = PageSize.A4;

                    using (XGraphics gfx = XGraphics.FromPdfPage(newPage))
                    {
                        double imgWidth = pdfForm.PixelWidth;
                        double imgHeight = pdfForm.PixelHeight;

                        double pageWidth = newPage.Width;    // in points
                        double pageHeight = newPage.Height;

                        // Fit scale, so the whole source page lands on A4 with its aspect ratio
                        // kept. For example, a 612 by 792 form on a 595 by 842 page gives
                        // min(0.972, 1.063) = 0.972, so it is drawn at 595 by 770.
                        double scale = Math.Min(pageWidth / imgWidth, pageHeight / imgHeight);

                        double drawWidth = imgWidth * scale;
                        double drawHeight = imgHeight * scale;

                        // The leftover space is split evenly on both sides, so the page is
                        // centred. In the example above, offsetX is 0 and offsetY is (842 - 770) /
                        // 2 = 36.
                        double offsetX = (pageWidth - drawWidth) / HalfFactor;
                        double offsetY = (pageHeight - drawHeight) / HalfFactor;

                        gfx.DrawImage(pdfForm, offsetX, offsetY, drawWidth, drawHeight);
                    }
                }
            }

            outputDoc.Save(outputPath);
        }
        return outputPath;
    }
}
