namespace RalriVio.Models
{
    /// <summary>
    /// What a page hands back through App.CrossCom (for example "TreatmentAddEdit"): BoolVal is
    /// true when the page saved its change.
    /// </summary>
    public class MessageModel
    {
        public bool BoolVal { get; set; }
    }
}
