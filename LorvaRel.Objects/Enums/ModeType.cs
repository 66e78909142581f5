namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// The coach app's mode and the district's mode. The files name the three modes in many ways:
    /// 0 is the traditional (athletic) mode and the default, 1 the fine arts mode and 2 the hybrid
    /// district that has both. The names that share a switch statement on the district mode get
    /// different values, so each switch keeps three distinct cases. The attendance tracker sends
    /// Production for the traditional mode and Development otherwise, the 0 and 1 of the same call.
    /// </summary>
    public enum ModeType
    {
        Traditional = 0,
        Standard = 0,
        CoachApp = 0,
        None = 0,
        Entry = 0,
        Treatment = 0,
        School = 0,
        Sport = 0,
        Sports = 0,
        Athletic = 0,
        Athletics = 0,
        AthleticMode = 0,
        Athlete = 0,
        Base = 0,
        Coach = 0,
        MySpace = 0,
        AD = 0,
        Regular = 0,
        Regualar = 0,
        AllDistricts = 0,
        Organization = 0,
        Production = 0,

        FineArts = 1,
        Fine_Arts = 1,
        FineArtsMode = 1,
        Activity = 1,
        Activities = 1,
        LorvaRel = 1,
        District = 1,
        MyDistricts = 1,
        Travel = 1,
        Development = 1,

        Hybrid = 2,
        Both = 2,
        DistrictSchool = 2,
        Combine = 2,
        Mixed = 2,
        Individual = 2,
        ActivitiesTryout = 2,
        All = 2
    }
}
