namespace RalriVio
{
    /// <summary>
    /// Keys of the items of the user detail answer (User/GetUserDetailInfo), each item a key and
    /// its value as text. The keys count from 1.
    /// </summary>
    public enum UserDetailAPI
    {
        GUID = 1,
        UsingMonthNameDateFormat = 2,
        AthleticDirectorID = 3,
        UserType = 4,
        DistrictID = 5,
        SchoolsAndSports = 6,
        HEALTH_PARTNER = 7,
        MODE_TYPE = 8,
        DISTRICT_MODE_TYPE = 9,
        SHOW_FINE_ARTS_SWITCH = 10
    }
}
