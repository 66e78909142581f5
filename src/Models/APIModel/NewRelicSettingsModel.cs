/*
 * Carries a single flag saying whether New Relic monitoring is enabled.
 */
using Newtonsoft.Json;
using RalriVio.Enums;

namespace RalriVio.Models.APIModel
{
    public class NewRelicSettingsModel
    {
        public bool IsNewRelicEnabled { get; set; }
    }
}
