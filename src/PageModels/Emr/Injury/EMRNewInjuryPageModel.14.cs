using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Emr.Injury;

public partial class EMRNewInjuryPageModel : BasePageModel
{
    /// <summary>
    /// Parameterless callback type with no return value.
    /// </summary>
    public delegate void EventAction();
}
