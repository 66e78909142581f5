/*
 * Adds to InjuryFile a file icon that depends on the app mode, and a settable background color
 * string.
 */
using LorvaRel.Objects;
using static RalriVio.CoachApiCall.UserApiCallCoach;

namespace RalriVio.Models
{
    public class InjuryFileMobile: LorvaRel.Objects.InjuryFile
    {
        public string FileImage
        {
            get
            {
                // Any CoachAppMode other than the enum default shows the red file icon; the
                // default mode shows the plain one.
                if (App.CoachAppMode != default(LorvaRel.Objects.Enums.ModeType))
                    return "injury_file_red.png";
                else
                    return "injury_file.png";
            }
        }

        public string BackgroundColor { get; set; }
    }
}
