namespace RalriVio.Enums
{
    /// <summary>
    /// Implicit values run from Profile 0 to Treaments 6, and inserting a tab renumbers later ones.
    /// </summary>
    public enum StudentTabViewType
    {
       Profile,
       Forms,
        Health,
        Files,
        Messages,
        Injuries,
        Treaments,
        // Opened from the athlete search and from a chat's athlete: both show the profile tab
        // first, with the athlete detail they pass.
        StuSearch = Profile,
        Athlete = Profile
    }
}
