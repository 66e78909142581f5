/*
 * Injury reference header kinds with explicit consecutive values 33 through 43, so reordering
 * members leaves their numbers unchanged.
 */
namespace RalriVio.Enums
{
    public enum InjuryRefHeaderPro
    {
        BodySidePro=33,
        InjuryNaturePro=34,
        InjuryTypePro=35,
        SiteOfInjuryPro=36,
        ObservationsPro=37,
        PalpationsPro=38,
        SubSiteOfInjuryPro=39,
        InitialTreatmentPro=40,
        ModalitiesPro=41,
        TherapeuticExercisePro=42,
        TypeOfSurfacePro=43,

    }
}
