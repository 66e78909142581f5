/*
 * Android handler for a custom time picker. It chains its mapper onto the stock TimePickerHandler
 * mapper, so the base mappings still apply. Whenever the Time property or the "CustomTimePicker"
 * key is mapped, it overwrites the platform EditText's text with the time as US-English 12-hour
 * text, then sets black text on a transparent background.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Microsoft.Maui.Handlers;
using RalriVio.Controls;
using Resource = Microsoft.Maui.Resource;

namespace RalriVio.Platforms.Android.Helpers;

public class CustomTimePickerHandler : TimePickerHandler
{
    /// <summary>
    /// Built on TimePickerHandler.Mapper, so base entries still run; the Time entry here replaces
    /// the base Time mapping with English formatting.
    /// </summary>
    public static IPropertyMapper<CustomTimePicker, CustomTimePickerHandler> Mapper = 
        new PropertyMapper<CustomTimePicker, CustomTimePickerHandler>(TimePickerHandler.Mapper)
        {
            [nameof(CustomTimePicker.Time)] = MapTime,
            ["CustomTimePicker"] = MapInitialTime,
        };

    public CustomTimePickerHandler() : base(Mapper)
    {
    }

    public static void MapInitialTime(CustomTimePickerHandler handler, CustomTimePicker timePicker)
    {
        var androidTimePicker = handler.PlatformView;
        if (androidTimePicker != null)
        {
            FormatTimeInEnglish(androidTimePicker, timePicker.Time);
        }
    }

    public static void MapTime(CustomTimePickerHandler handler, CustomTimePicker timePicker)
    {
        var editText = handler.PlatformView;
        if (editText != null)
        {
            FormatTimeInEnglish(editText, timePicker.Time);
        }
    }

    private static void FormatTimeInEnglish(EditText editText, TimeSpan time)
    {
        string timeInEnglish;
        // Adding the TimeSpan to today's midnight gives a DateTime that can be formatted. For
        // example, 14:05 becomes "02:05 PM" whatever the device culture is.
        var timeToConvert = DateTime.Today.Add(time);

        // Format the time to hh:mm AM/PM
        timeInEnglish = timeToConvert.ToString("hh:mm tt", new System.Globalization.CultureInfo("en-US"));
        editText.Text = timeInEnglish;

        // Set the text color to black and the background to transparent
        editText.SetTextColor(global::Android.Graphics.Color.Black);
        editText.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
    }
}
