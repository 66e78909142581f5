/*
 * Fills an injury edit page model from the injury row that the model's reader currently points at.
 * Flag columns become highlight colors, text columns are copied as they are, and dates and times
 * are parsed. EMRHelper turns coded columns into display text. The method then looks up the
 * related injury and awaits a series of reference-detail loads, which all write into the same
 * model. The reader must already be on the wanted row, because nothing here moves it.
 */
using LorvaRel.Objects;
using RalriVio.Models;
using RalriVio.PageModels.Emr.Injury;

namespace RalriVio.Helpers.EMR.ClassModelHelpers;

/// <summary>
/// Stateless static helper; the only shared data is the three readonly colors below, which every
/// call reuses.
/// </summary>
public static class InjuryClassModelHelper
{
	/// <summary>
	/// White marks a flag that is off, light blue marks an on diagram or image flag, and the darker
	/// blue marks an on history, questionnaire or progress-note flag.
	/// </summary>
	private static readonly Color colorWhite = Colors.White;
	private static readonly Color colorLightBlue = Color.FromArgb("#00AACC");
	private static readonly Color colorBlue = Color.FromArgb("#009DC5");
	
	#region EMRNewInjuryPageModel

	/// <summary>
	/// Each field is read from the reader's current row, so the model has to carry a positioned
	/// reader before this is awaited.
	/// </summary>
	public static async Task LoadInjuryDataInEditModeAsync(EMRNewInjuryPageModel model)
	{
		var reader = model.Reader;
		var dateFormat = model.DateFormat;
		
		//background colors
		model.PupilRightBackgroundColor = reader.GetInt32Value("PupilRight") == 1 ? colorLightBlue : colorWhite;
		// Only a column value of exactly 1 highlights a button; 0 or any other number leaves it
		// white.
		model.PupilLeftBackgroundColor = reader.GetInt32Value("PupilLeft") == 1 ? colorLightBlue : colorWhite;
		model.PainDiagramBackgroundColor = reader.GetInt32Value("PainDiagram") == 1 ? colorLightBlue : colorWhite;
		model.WoundDiagramBackgroundColor = reader.GetInt32Value("WoundDiagram") == 1 ? colorLightBlue : colorWhite;
		model.InjuryImageBackgroundColor = reader.GetInt32Value("InjuryImage") == 1 ? colorLightBlue : colorWhite;
		model.BurnDiagramBackgroundColor = reader.GetInt32Value("BurnDiagram") == 1 ? colorLightBlue : colorWhite;
		model.ShowHistoryBackgroundColor = reader.GetInt32Value("ShowHistory") == 1 ? colorBlue : colorWhite;
		model.ShowQuestionnaireBackgroundColor = reader.GetInt32Value("ShowQuestionnaire") == 1 ? colorBlue : colorWhite;
		// The communication button's color comes from the ShowProgressNote column.
		model.CommunicationBackgroundColor = reader.GetInt32Value("ShowProgressNote") == 1 ? colorBlue : colorWhite;
		
		//full injury
		model.InjuryDateText = reader.GetStringValue("InjuryDate");
		model.InjuryTimeText = reader.GetStringValue("InjuryTime");
		model.ReportDateText = reader.GetStringValue("ReportDate");
		model.ReportTimeText = reader.GetStringValue("ReportTime");
		model.ServiceDateText = reader.GetStringValue("ServiceDate");
		model.ServiceTimeText = reader.GetStringValue("ServiceTime");
		model.LastUpdatedText = reader.GetStringValue("InjuryDate");
		// GameDate and Opponent are joined with a single space, so a row with both empty yields "
		// ". The same string fills both game fields.
		model.GameText = $"{reader.GetStringValue("GameDate")} {reader.GetStringValue("Opponent")}";
		model.SelectedGameText = $"{reader.GetStringValue("GameDate")} {reader.GetStringValue("Opponent")}";
		// A Printed value of 0 shows "N"; any other value shows "Y".
		model.HasBeenPrintedText = reader.GetInt32Value("Printed") == 0 ? "N" : "Y";
		
		//returns and admin notes
		model.DisabledRTPText = reader.GetStringValue("RTPDate").IsNullOrEmpty() ? "N" : reader.GetStringValue("RTPDate");
		model.AdminNotesText = reader.GetStringValue("AdminNote");
		
		// reload injury diagram images
		model.ShouldReloadInjuryDiagramImages = true;
		
		// get type/status of injury
		var injuryTypeText = EMRHelper.GetInjuryType(reader);
		var injuryStatusText = EMRHelper.GetInjuryStatus(reader);
		// Combined as "type / status". The type text is kept in a local because the
		// previous-injury text below reuses it.
		model.TypeAndStatusOfInjuryText = $"{injuryTypeText} / {injuryStatusText}";
		
		model.IsNoAutomaticMedicalAlertsChecked = reader.GetBoolValue("NoAutomaticMedicalAlerts");
		
		//context selection fields
		model.ReportingText = EMRHelper.GetReporting(reader);
		// Each context field is decoded by EMRHelper from the same current row rather than read as
		// a raw column.
		model.SymptomOnsetText = EMRHelper.GetSymptomOnset(reader);
		model.PracticeConditionText = EMRHelper.GetPracticeCondition(reader);
		model.EnvironmentalConditionText = EMRHelper.GetEnvironmentalCondition(reader);
		model.MotorVehicleAccidentText = EMRHelper.GetMotorVehicleAccident(reader);
		model.VehicleOccupantText = EMRHelper.GetVehicleOccupant(reader);
		model.HelmetText = EMRHelper.GetHelmet(reader);
		model.HeadwearText = EMRHelper.GetHeadwear(reader);
		model.AirbagInflationText = EMRHelper.GetAirbagInflation(reader);
		model.VehicleBarrierText = EMRHelper.GetVehicleBarrier(reader);
		model.ContactText = EMRHelper.GetContact(reader);
		model.StructuralInjuryText = EMRHelper.GetStructuralInjury(reader);
		model.NonStructuralInjuryText = EMRHelper.GetNonStructuralInjury(reader);
		model.MechanismText = EMRHelper.GetMechanism(reader);
		model.ConcussionMechanismText = EMRHelper.GetConcussionMechanism(reader);
	
		//sizes
		model.RightPupilSizeText = reader.GetStringValue("PupilRightSize");
		// Pupil sizes are copied as raw strings with no parsing.
		model.LeftPupilSizeText = reader.GetStringValue("PupilLeftSize");
		
		//time loss
		model.TimeLossText = EMRHelper.GetTimeLoss(reader);
		
		//InjuryTime && ReportTime
		model.SelectedInjuryTime = EMRHelper.GetTimeSpanFromColumn(reader, "InjuryTime", EMRConstants.datetimeformat) ?? TimeSpan.Parse(EMRConstants.injurydefaulttime);
		// If InjuryTime cannot be turned into a TimeSpan, it falls back to the parsed
		// EMRConstants.injurydefaulttime. ReportTime has no fallback, so SelectedTimeLessionStarts
		// can stay null.
		model.SelectedTimeLessionStarts = EMRHelper.GetTimeSpanFromColumn(reader, "ReportTime", EMRConstants.datetimeformat);
		
		
		//InjuryDate, ReportDate, ServiceDate
		model.SelectedInjuryDate = Convert.ToDateTime(reader.GetStringValue("InjuryDate"));
		// Convert.ToDateTime parses with the current culture. A null string gives
		// DateTime.MinValue, while an empty or malformed string throws FormatException and stops
		// the load before the later fields are set.
		model.SelectedReportDate = Convert.ToDateTime(reader.GetStringValue("ReportDate"));
		model.SelectedServiceDate = Convert.ToDateTime(reader.GetStringValue("ServiceDate")); 
		
		
		// Check the CheckBox
		model.IsSpecialCaseChecked = reader.GetBoolValue("SpecialCase");
		// Checkbox states are read straight from boolean columns.
		model.IsCollapseOnFieldChecked = reader.GetBoolValue("CollapseOnField");
		model.SubjectToFreezingChecked = reader.GetBoolValue("SubjectToFreezing");
		model.ExtremeTemperatureSensitivityChecked = reader.GetBoolValue("ExtremeTemperatureSensitivity");
		model.PriorCatastrophicalInjuryChecked = reader.GetBoolValue("PriorCatastrophicalInjury");
		model.IsReinjuryChecked = reader.GetBoolValue("Reinjured");

		//sideline concusstion
		model.IsClearedByPhysicianChecked = reader.GetBoolValue("ClearedByPhysician");

		// Get the InjuryRef IDs
		model.InjuryId = reader.GetInt32Value("InjuryID");
		model.PlayerRefId = reader.GetInt32Value("PlayerRefID");
		model.RelatedId = reader.GetInt32Value("RelatedInjuryId");
		// RelationshipType is reset to null on every load, so no value carries over from an
		// earlier injury.
		model.RelationshipType = null;

		//get Practice/Game info
		string relationInj = await EMRHelper.GetRelationInjAsync(model.RelatedId);
		// For example, an injury date of 2/1, a type text of Game and a relation result of R give
		// "2/1 Game Injury R". The relation part comes from the lookup on RelatedId.
		model.PreviousInjuryText = $"{reader.GetStringValue("InjuryDate")} {injuryTypeText} Injury {relationInj}";
    
        // Load correlated injury refs
        await InjuryDetailLoader.LoadSelectedInjuryRefDetailsAsync(model, "Related Injury Ref");
        // The loads run one after another, because each is awaited before the next starts. The
        // category names are passed exactly as the loader expects them, spelling included.
        await InjuryDetailLoader.LoadSelectedInjuryRefDetailsAsync(model, "Cognitive Impairment");
        await InjuryDetailLoader.LoadSelectedInjuryRefDetailsAsync(model, "Referrals");
        await InjuryDetailLoader.LoadSelectedInjuryRefDetailsAsync(model, "emergency_plan");
        await InjuryDetailLoader.LoadSelectedInjuryRefDetailsAsync(model, "Contusion");
        await InjuryDetailLoader.LoadSelectedInjuryRefDetailsAsync(model, "Location_Setting");
        await InjuryDetailLoader.LoadSelectedInjuryRefDetailsAsync(model, "Cause_of_Death");
        await InjuryDetailLoader.LoadSelectedInjuryRefDetailsAsync(model, "Preservice_Type");
        await InjuryDetailLoader.LoadSelectedInjuryRefDetailsAsync(model, "criteria");
        await InjuryDetailLoader.LoadSelectedInjuryRefDetailsAsync(model, "Referred By");
        await InjuryDetailLoader.LoadSelectedInjuryRefDetailsAsync(model, "Cool");
        await InjuryDetailLoader.LoadSelectedInjuryRefDetailsAsync(model, "Mental Status");
        await InjuryDetailLoader.LoadSelectedInjuryRefDetailsAsync(model, "Explanation Injury"); 
        await InjuryDetailLoader.LoadSelectedInjuryRefDetailsAsync(model, "Referuero");
        // This is the final load, so a caller awaiting this method gets control back only after
        // every reference detail has been written into the model.
        await InjuryDetailLoader.LoadSelectedInjuryRefDetailsAsync(model, "MNCR_Form");
    }
    
    #endregion
}
