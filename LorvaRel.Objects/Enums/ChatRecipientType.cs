namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// Kind of a chat participant, with the server's numbers: trainer 1, health provider 2,
    /// coach 3, athletic director 4, anyone else 5. Names that the screens spell in several ways
    /// share a value; Athletic is the sport side of a chat, the coaches, as Sport is.
    /// </summary>
    public enum ChatRecipientType
    {
        TRAINER = 1,
        PROVIDER = 2,
        Provider = PROVIDER,
        HealthProvider = PROVIDER,
        Coach = 3,
        SportEmployee = Coach,
        Sport = Coach,
        Athletic = Coach,
        Athlete = 5,
        IndrAthlete = Athlete,
        Player = Athlete,
        TrainingGroup = 6
    }
}
