namespace LorvaRel.Objects.Enums
{
    /// <summary>
    /// Header (list) that an injury reference detail belongs to. Names that the screens spell in
    /// several ways share one value. Values stay below 33, where the "Pro" headers of the app
    /// (RalriVio.Enums.InjuryRefHeaderPro, 33 to 43) start, since both are compared as integers;
    /// ChiefComplaintPro sits above them.
    /// </summary>
    public enum InjuryRefHeader
    {
        AnatomicalSite = 1,
        Anatomical_Site_of_Injury = AnatomicalSite,
        SiteOfInjury = AnatomicalSite,
        BodySide = 2,
        Body_Side = BodySide,
        BodySides = BodySide,
        Side = BodySide,
        InjuryType = 3,
        InjuryTypes = InjuryType,
        Type_of_Injury = InjuryType,
        InjuryNature = 4,
        Observations = 5,
        CC_Observation = Observations,
        Palpations = 6,
        Palpation = Palpations,
        Sites_Palpated = Palpations,
        InitialTreatment = 7,
        Initial_treatments = InitialTreatment,
        Modalities = 8,
        TherapeuticExercise = 9,
        TherapeuticExercises = TherapeuticExercise,
        SpecialTests = 10,
        SpecialTest = SpecialTests,
        Special_Tests = SpecialTests,
        ASpecialTest = SpecialTests,
        ChiefComplaint = 11,
        InjuryOccurred = 12,
        WHERE_INJURY_OCCURED = InjuryOccurred,
        SurfaceType = 13,
        FollowUpPlan = 14,
        BodySite = BodySide,
        Brain_Location = 16,
        Conc_Loc = Brain_Location,
        Loss_of_Consciousness = 17,
        Loss_Of_Con = Loss_of_Consciousness,
        Unconscious_Length = 18,
        Head_Contact_Count = 19,
        HeadContact = 20,
        Head_Contacts = HeadContact,
        Person_Contacted_Head = 21,
        TeamLevel_Prefix = 22,
        Alias = 23,
        ChiefComplaintPro = 44
    }
}
