using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using LorvaRel.Objects;
using Newtonsoft.Json;
using RalriVio.CoachApiCall;

namespace RalriVio.Helpers
{
    /// <summary>
    /// Texts of an injury row for the injury record screens. Each context field is read from the
    /// column of the same name; a missing or empty column gives an empty text.
    /// </summary>
    public static class EMRHelper
    {
        public static string GetInjuryType(IDataRecord reader) => reader.GetStringValue("InjuryType");
        public static string GetInjuryStatus(IDataRecord reader) => reader.GetStringValue("InjuryStatus");
        public static string GetReporting(IDataRecord reader) => reader.GetStringValue("Reporting");
        public static string GetSymptomOnset(IDataRecord reader) => reader.GetStringValue("SymptomOnset");
        public static string GetPracticeCondition(IDataRecord reader) => reader.GetStringValue("PracticeCondition");
        public static string GetEnvironmentalCondition(IDataRecord reader) => reader.GetStringValue("EnvironmentalCondition");
        public static string GetMotorVehicleAccident(IDataRecord reader) => reader.GetStringValue("MotorVehicleAccident");
        public static string GetVehicleOccupant(IDataRecord reader) => reader.GetStringValue("VehicleOccupant");
        public static string GetHelmet(IDataRecord reader) => reader.GetStringValue("Helmet");
        public static string GetHeadwear(IDataRecord reader) => reader.GetStringValue("Headwear");
        public static string GetAirbagInflation(IDataRecord reader) => reader.GetStringValue("AirbagInflation");
        public static string GetVehicleBarrier(IDataRecord reader) => reader.GetStringValue("VehicleBarrier");
        public static string GetContact(IDataRecord reader) => reader.GetStringValue("Contact");
        public static string GetStructuralInjury(IDataRecord reader) => reader.GetStringValue("StructuralInjury");
        public static string GetNonStructuralInjury(IDataRecord reader) => reader.GetStringValue("NonStructuralInjury");
        public static string GetMechanism(IDataRecord reader) => reader.GetStringValue("Mechanism");
        public static string GetConcussionMechanism(IDataRecord reader) => reader.GetStringValue("ConcussionMechanism");
        public static string GetTimeLoss(IDataRecord reader) => reader.GetStringValue("TimeLoss");

        /// <summary>
        /// The time of day in the column, written in the given format (or any time or date-time
        /// text that parses); null when the column is empty or does not parse.
        /// </summary>
        public static TimeSpan? GetTimeSpanFromColumn(IDataRecord reader, string column, string format)
        {
            var text = reader.GetStringValue(column).Trim();
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            if (!string.IsNullOrEmpty(format)
                && DateTime.TryParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var exact))
            {
                return exact.TimeOfDay;
            }
            if (TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out var span))
            {
                return span;
            }
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTime))
            {
                return dateTime.TimeOfDay;
            }
            return null;
        }

        /// <summary>
        /// Where the related injury happened (practice, game, ...): the district's text for the
        /// injury's InjuryOccurredId. Empty when there is no related injury (0) or it can't be read.
        /// </summary>
        public static async Task<string> GetRelationInjAsync(int relatedInjuryId)
        {
            if (relatedInjuryId <= 0)
            {
                return string.Empty;
            }
            try
            {
                var result = await AthleteApiCallCoach.Get().GetInjuryInformation(CommonHelper.ConvertToString(relatedInjuryId));
                if (result is null)
                {
                    return string.Empty;
                }
                var injury = JsonConvert.DeserializeObject<InjuryInfo>(CommonHelper.ConvertToString(result));
                if (injury is null)
                {
                    return string.Empty;
                }
                var occurred = App.InjuryRefDetails?.FirstOrDefault(x => x.InjuryRefDetailId == injury.InjuryOccurredId);
                return occurred is null ? string.Empty : CommonHelper.ConvertToString(occurred.PrimaryValue);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, nameof(EMRHelper) + NewRelicConstant.DOT + nameof(GetRelationInjAsync));
                return string.Empty;
            }
        }
    }
}
