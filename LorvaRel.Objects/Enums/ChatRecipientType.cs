namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// Kind of a chat participant. Names that the screens spell in several ways share a value.
    /// </summary>
    public enum ChatRecipientType
    {
        PROVIDER = 1,
        Provider = PROVIDER,
        HealthProvider = PROVIDER,
        TRAINER = 2,
        Athlete = 3,
        IndrAthlete = Athlete,
        Player = Athlete,
        Coach = 4,
        SportEmployee = Coach,
        Sport = Coach,
        Athletic = 5,
        TrainingGroup = 6
    }
}
