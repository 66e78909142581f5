/*
 * Adds SportLevelTeam to FavoriteSchedule in the form "Sport (Gender) - Level - Team".
 */
namespace RalriVio.Models
{
    public class FavoriteScheduleCell:LorvaRel.Objects.FavoriteSchedule
    {
        public string SportLevelTeam { 
            get
            {
                return Sport + " (" + Gender + ") - " + Level + " - " + Team;
            } 
        }
    }
}
