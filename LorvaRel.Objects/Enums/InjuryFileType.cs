namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// Kind of file attached to an injury; sent in the upload address as its integer value.
    /// </summary>
    public enum InjuryFileType
    {
        MedicalDocument = 1
    }
}
