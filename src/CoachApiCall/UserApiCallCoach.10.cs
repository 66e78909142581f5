namespace RalriVio.CoachApiCall
{
    public partial class UserApiCallCoach
    {
    }
}
