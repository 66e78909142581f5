namespace RalriVio.Models
{
    public enum ChatUserType
    {
        /// <summary>
        /// HealthProvider is 3 here but 4 in LorvaRelUserType, so one enum must never be cast to
        /// the other.
        /// </summary>
        LorvaRelUser = 1,
        ExternalUser =2,
        HealthProvider=3
    }
}
