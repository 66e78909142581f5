namespace LorvaRel.Objects
{
    /// <summary>
    /// Values the server proposes for a new treatment of an athlete.
    /// </summary>
    public class GetTreatmentAutoFillModel
    {
    }
}
