using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Coach;

namespace RalriVio.PageModels.Emr.Treatment
{
    /// <summary>
    /// The pro version's add/modify treatment page model. It works as AddTreatmentPageModel does;
    /// the package its callers address to it (from EMRNewInjuryOverviewPageModel or
    /// StudentInjuriesTabPageModel, laid out as for AddTreatmentPageModel) is handed on to that
    /// constructor.
    /// </summary>
    public class EMRAddTreatmentPageModel : AddTreatmentPageModel
    {
        public EMRAddTreatmentPageModel(bool isPublicTreatment = false) : base(Readdress(isPublicTreatment))
        {
        }

        Command _emrAddTreatmentSave;
        /// <summary>
        /// Saves as AddTreatmentPageModel does. A save that closed the page tells the page that
        /// opened it through App.CrossCom ("TreatmentAddEdit", BoolVal true), which reloads its
        /// treatments; a channel opened for another page is left alone.
        /// </summary>
        public Command EMRAddTreatmentSave => _emrAddTreatmentSave ??= new Command(async () =>
        {
            int depth = Navigation.NavigationStack.Count;
            await SaveTreatment();
            if (Navigation.NavigationStack.Count < depth)
            {
                try
                {
                    App.CrossCom?.TriggerEvent(nameof(EMRAddTreatmentPageModel), "TreatmentAddEdit", new List<object> { new MessageModel { BoolVal = true } });
                }
                catch (Exception)
                {
                }
            }
        });

        /// <summary>
        /// Readdresses a package sent to this page model to AddTreatmentPageModel, under the sender
        /// name that it reads (the EMR overview sends as the injury overview does).
        /// </summary>
        private static bool Readdress(bool isPublicTreatment)
        {
            var delivery = App.PkgDelivery;
            if (delivery != null)
            {
                object package = null;
                try
                {
                    package = delivery.RetrievePackage(nameof(EMRAddTreatmentPageModel));
                }
                catch (Exception)
                {
                    // Addressed to AddTreatmentPageModel already (or claimed): left as it is.
                }
                if (package != null)
                {
                    var sender = delivery.GetSender();
                    if (CommonHelper.AreStringsEqual(sender, nameof(Emr.Injury.EMRNewInjuryOverviewPageModel)))
                    {
                        sender = nameof(NewInjuryOverviewPageModel);
                    }
                    App.PkgDelivery = new PackageDelivery(sender, nameof(AddTreatmentPageModel), package);
                }
            }
            return isPublicTreatment;
        }
    }
}
