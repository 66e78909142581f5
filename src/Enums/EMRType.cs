namespace RalriVio.Enums
{
    /// <summary>
    /// The kind of EMR record a treatment or injury is saved as; the EMR models default to 2.
    /// </summary>
    public enum EMRType
    {
        UploadEMR = 2
    }
}
