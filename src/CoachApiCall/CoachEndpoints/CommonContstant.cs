namespace RalriVio.CoachApiCall.CoachEndpoints
{
    /// <summary>
    /// Relative routes of the equipment logs shared by the athletics (USER_) and fine arts (FA_)
    /// sides; the criteria go in the posted body.
    /// </summary>
    public class CommonContstant
    {
        public static string USER_WEBSITE_GET_SPORT_EQUIPMENT_LOGBY_EQUIPMENT_COUNT = "User/GetSportEquipmentLogByEquipmentCount";
        public static string FA_WEBSITE_GET_SPORT_EQUIPMENT_LOGBY_EQUIPMENT_COUNT = "User/GetFASportEquipmentLogByEquipmentCount";
        public static string FA_WEBSITE_GET_SPORT_EQUIPMENT_LOG = "User/GetFASportEquipmentLog";
    }
}
