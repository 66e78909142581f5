/*
 * Static helpers that merge a date and a time of day into an offset-aware value, and an enum
 * extension that reads a value's Description attribute.
 */
using Microsoft.AppCenter.Crashes;
using RalriVio.LanguageResource;
using RalriVio.Models;
using Microsoft.Maui.ApplicationModel;
using System;
using LorvaRel.Objects.Enums;
using System.ComponentModel;
using RalriVio.PageModels.Shared;

namespace RalriVio.Helpers
{
    public static class StaticHelpers
    {

        public static DateTimeOffset DateAndTimeCombine(DateTime d, TimeSpan t)
        {
            // Only whole hours, minutes and seconds of t are kept, so days and milliseconds are
            // dropped. The offset comes from the current moment, not from date d.
            return new DateTimeOffset(d.Year, d.Month, d.Day,
                      t.Hours, t.Minutes, t.Seconds, DateTimeOffset.Now.Offset);
        }

        public static string GetDescription(this Enum value, bool skipNoDescription = false)
        {
            DescriptionAttribute attribute = (DescriptionAttribute)Attribute
                .GetCustomAttribute(value.GetType().GetField(value.ConvertToString()), typeof(DescriptionAttribute));

            // With skipNoDescription, a value lacking the attribute yields null instead of falling
            // back to its name.
            if (skipNoDescription)
                return attribute?.Description;

            return attribute == null ? value.ConvertToString() : attribute.Description;
        }
    }
}
