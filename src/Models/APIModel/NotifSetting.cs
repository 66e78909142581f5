/*
 * Holds one student's team notification preferences: parent and student identifiers, team and
 * school descriptions, and two switches for game updates and score summary updates, all serialized
 * under their C# names.
 */
using Newtonsoft.Json;
using Plugin.Media.Abstractions;

namespace RalriVio.Models.APIModel
{
    public class NotifSetting
    {
        public Guid ParentID { get; set; }

        public int StudentMainItemID { get; set; }

        public int TeamID { get; set; }

        public string TeamName { get; set; }

        public string SchoolAddress { get; set; }

        public string StudentName { get; set; }

        public string SchoolName { get; set; }

        public bool SendGameUpdate { get; set; }

        public bool SendGameScoreSummaryUpdate { get; set; }
    }
}
