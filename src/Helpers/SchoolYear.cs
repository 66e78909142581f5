/*
 * Works out which school year a date belongs to. The year rolls over at a cutoff month that
 * depends on the app's coach mode: 6 for Athletic and 5 otherwise.
 */
using Microsoft.AppCenter.Crashes;
using LorvaRel.Objects.Enums;
using System;

namespace RalriVio.Helpers
{
    public static class SchoolYear
    {
        public static readonly int Athletic = 6;
        public static readonly int FineArt = 5;
        public static readonly int Remove_Year = 1;

        public static int GetSchoolYear()
        {
            if (App.CoachAppMode == ModeType.Athletic)
            {
                // Up to and including the cutoff month, the date belongs to the year that began
                // last calendar year. In Athletic mode, month 6 of year Y gives Y-1 and month 7
                // gives Y.
                if (DateTime.Now.Month <= Athletic)
                    return DateTime.Now.Year - Remove_Year;
                else
                    return DateTime.Now.Year;
            }
            else // Fine-Arts
            {
                if (DateTime.Now.Month <= FineArt)
                    return DateTime.Now.Year - Remove_Year;
                else
                    return DateTime.Now.Year;
            }
        }

        public static int GetInjuryStartYear(int month, int year)
        {
            if (App.CoachAppMode == ModeType.Athletic)
            {
                // Here the cutoff month counts as the new year. In Athletic mode, month 6 returns
                // year, whereas GetSchoolYear in month 6 returns the previous year.
                if (month >= Athletic)
                    return year;
                else
                    return year - Remove_Year;
            }
            else // Fine-Arts
            {
                if (month >= FineArt)
                    return year;
                else
                    return year - Remove_Year;
            }
        }
    }
}
