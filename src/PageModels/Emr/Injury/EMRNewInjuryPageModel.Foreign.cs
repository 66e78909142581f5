// Kept out of the build: these members save and load external references (physician and facility
// referrals, circles, the emergency plan) through `bl`, `app`, `st`, `LorvaRelConstants`,
// `EMRDropDownHelper` and a local database reader, none of which exist in this project; they
// belong to another program. Nothing outside this block calls them.
namespace RalriVio.PageModels.Emr.Injury;
public partial class EMRNewInjuryPageModel
{
	/// <summary>
	/// Writes the selections back in two parts: a referral save for each selected circle, then one
	/// injury reference save. The physician and facility ID lists are built once and sent with
	/// every circle. It returns true whenever it finishes; an exception from any call reaches the
	/// caller instead.
	/// </summary>
	public async Task<bool> SaveExternalReferencesAsync(Guid ChatID, Guid districtId)
	{
		var PPR = PhysicianReferrals.Where(x => x.IsSelected).Select(x => x.ID).ToList();
		var FCR = FacilityReferrals.Where(x => x.IsSelected).Select(x => x.ID).ToList();

		// Injury back ground color Change 
		InjuryImageBackgroundColor = Colors.White;

		if (Profile != null && app != null && app.SignalRClient != null)
		{
			// Add new externalreferencetype
			var selectedCircleIds = ExternalReferenceCircles.Where(x => x.IsSelected).Select(x => x.ID).ToList();
			// Each selected circle gets its own SaveReferralAsync call, so three selected circles
			// mean three calls carrying the same PPR and FCR lists.
			foreach (int circleID in selectedCircleIds)
			{
				int? circleItem = null;
				var isExist = await bl.IsCircleSyncronized(app.HealthCareUserID.ToBackendInstanceId(), circleID, LorvaRelConstants.emrList);
				if (!isExist)
				{
					var createdSyncId = await bl.CreateAndSyncExternalReferenceCircleAsync(app.HealthCareUserID.ToBackendInstanceId(), circleID, LorvaRelConstants.emrList);
					if (createdSyncId != null)
					{
						circleItem = createdSyncId;
					}
				}

				// circleItem holds the ID from CreateAndSyncExternalReferenceCircleAsync only when
				// IsCircleSyncronized was false and that call returned a value; otherwise the
				// circle's own ID is sent. Circle 7, not synchronized, with 40 returned sends 40;
				// circle 7 already synchronized sends 7.
				await bl.SaveReferralAsync(app.PlayerId.ToBackendInstanceId(), app.HealthCareUserID.ToBackendInstanceId(), circleItem != null ? circleItem : (int?)circleID, InjuryId, PPR, FCR);
			}
		}

		//save emergency plan

		var array1 = ExternalReferenceInjuryRefInfo.Where(x => x.ID != 32 && x.IsSelected).Select(x => x.ID).ToList();
		var emerg = ExternalReferenceInjuryRefInfo.Where(x => x.ID == 32 && x.IsSelected).Select(x => x.ID).ToList();

		// array1 holds the selected entries other than ID 32, and 22 is appended when 32 is not
		// selected: selected {5, 32} gives {5}, selected {5} gives {5, 22}.
		if (emerg.Count() == 0)
		{
			array1.Add(22);
		}

		// These two lists split every entry by IsSelected, so each ID lands in exactly one of
		// them.
		var selectedEmergencyPlanitions = ExternalReferenceInjuryRefInfo.Where(x => x.IsSelected).Select(x => x.ID).ToList();
		var deselectedEmergencyPlanitions = ExternalReferenceInjuryRefInfo.Where(x => x.IsSelected == false).Select(x => x.ID).ToList();

		// The check and create for ID 22 run before the save whether or not 22 was added to
		// array1.
		var exist = await bl.IsInjuryRefSyncronized(app.HealthCareUserID.ToBackendInstanceId(), 22);
		if (!exist)
		{
			await bl.CreateAndSyncInjuryRefAsync(app.HealthCareUserID.ToBackendInstanceId(), 22);
		}

		await bl.SaveInjuryRefXReferenceAsync(app.PlayerId.ToBackendInstanceId(), app.HealthCareUserID.ToBackendInstanceId(), selectedEmergencyPlanitions, deselectedEmergencyPlanitions, InjuryId, array1, ChatID, districtId);
		return true;
	}

	/// <summary>
	/// Formats the reader's UpdateDate as the date format, a space and the 12-hour pattern when the
	/// player's format is USER_HOUR_12, else the 24-hour one; TimeFormat goes to both instances,
	/// the text only to model.
	/// </summary>
	public async Task SetInjuryDetailName(EMRNewInjuryPageModel model)
	{
		var reader = Reader;
		var dateFormat = this.DateFormat;
		TimeFormat = await st.GetPlayerTimeFormat();
		model.TimeFormat = TimeFormat;
		model.LastUpdatedText = TimeFormat == EMRConstants.USER_HOUR_12
			? DateTime.Parse(reader.GetStringValue("UpdateDate")).ToString(dateFormat + " " + EMRConstants.USER_DATETIME12)
			: DateTime.Parse(reader.GetStringValue("UpdateDate")).ToString(dateFormat + " " + EMRConstants.USER_DATETIME24);
	}

	#region Load Referral Data


    public async Task GetInjuryExternalReferenceAsync(EMRNewInjuryPageModel model) 
    {
        // One set of stored IDs marks physician referrals, facility referrals and circles alike,
        // so an ID selects an entry in every list where it appears.
        var referralIds = new HashSet<int>(await bl.GetReferralIdFromInjuryId(InjuryId));
		var excludeIds = new List<int>() { 83, 85, 53, 35, 31, 32 };
        var referrals = await bl.GetPhysicianReferralPlayerAsync(app.PlayerId);
        var facilityReferrals = await bl.GetFacilityReferralAsync(app.PlayerId);
        // Both referral lists are rebuilt in ID order, so selections made on screen are replaced
        // by the stored ones.
        PhysicianReferrals = referrals.OrderBy(pr => pr.PhysicianReferralId).Select(pr => new IDValuePairForCB()
        {
            ID = pr.PhysicianReferralId,
            ValueText = $@"{pr.FirstName} {pr.LastName}, {pr.PhysicianSpecialtyDescr}"
        }).ToList();
        foreach (var physicianReferral in PhysicianReferrals.Where(x => referralIds.Contains(x.ID)))
        {
            physicianReferral.IsSelected = true;
        }

        FacilityReferrals = facilityReferrals.OrderBy(fr => fr.FacilityReferralId).Select(fr => new IDValuePairForCB()
        {
            ID = fr.FacilityReferralId,
            ValueText = fr.Name
        }).ToList();
        foreach (var facilityReferral in FacilityReferrals.Where(x => referralIds.Contains(x.ID)))
        {
            facilityReferral.IsSelected = true;
        }
           
        // Entries whose InjuryRefId is in excludeIds are dropped; a null InjuryRefId counts as 0
        // and stays.
        ExternalReferenceInjuryRefInfo = EMRDropDownHelper.TopInjuryRefInfos.Where(x => !excludeIds.Contains(x.InjuryRefId ?? 0)).Select(x => new InjuryRefDetailSelectedPro()
        {
	        ID = x.InjuryRefId ?? 0,
	        Description = x.FullDescr,
	        Subtype = x.SubtypeDescr
        }).ToList();
        
        // Circles come from model's player, but every list is set on this instance.
        var cirlces = await bl.GetLorvaRelCircles(model.Profile.PlayerId.ToBackendInstanceId());
		var toList = cirlces.ToList();

		var circles = toList.Select(lorvaRelCircle => new InjuryRefDetailSelectedPro()
		{
			ID = lorvaRelCircle.Id,
			Description = lorvaRelCircle.CircleName,
			IsSelected = referralIds.Contains(lorvaRelCircle.Id)
		}).ToList();
		// The emergency plan shows only when the setting is on and at least one circle was loaded.
		ExternalReferenceCircles = new ObservableCollection<InjuryRefDetailSelectedPro>(circles);

		//Get injury emergency plan config
		IsFirstResponseEmergencyPlanVisible = await st.GetHasEmergencyPlan() && ExternalReferenceCircles.Any();
    }

    
    /// <summary>
    /// Unselected circles are unlinked first, then the selections saved and reloaded, so the screen
    /// shows what was stored. The loader is hidden on every exit; exceptions still reach the
    /// caller.
    /// </summary>
    public async Task SaveExternalReferenceCircleAsync(Guid ChatID, Guid districtId)
    {
        try
        {
            // Show loader
            IsLoaderVisible = true;
            var deletedCircleArray = ExternalReferenceCircles.Where(x => x.IsSelected == false).Select(x => x.ID).ToList();
            await bl.UnassociateReferralFromCircleAsync(app.HealthCareUserID.ToBackendInstanceId(), InjuryId, deletedCircleArray);
            
            await SaveExternalReferencesAsync(ChatID, districtId);
            await GetInjuryExternalReferenceAsync(this);
        }
        finally
        {
            IsLoaderVisible = false;
        }
    }

	
	/// <summary>
	/// Polls every two seconds while any queued sync request is a Transaction, then locks, saves
	/// this instance and reloads model. Exceptions are dropped; the finally block resets the
	/// counter and time and releases both locks on every exit.
	/// </summary>
	public async Task RefreshReferralData(EMRNewInjuryPageModel model, Guid ChatID, Guid districtId)
	{
		await bl.ReleaseWakeLockAsync();
		
		try
		{
			// Check if there's an active transaction and wait for it to complete first
			while (app.originalSyncQueue.Values.Contains(LorvaRel.Shared.DBSyncRequestType.Transaction))
			{
				await Task.Delay(2000);
			}
			
			await bl.LockWakeLockAsync();
			await bl.LockDBAsync();
			
			await SaveExternalReferencesAsync(ChatID, districtId);
			await model.GetInjuryExternalReferenceAsync(model);
		}
		catch
		{
			// ignored
		}
		finally
		{
			app.DecrementAsyncTransactionCount();
			app.ResetDBSyncTransactionTime();
			
			await bl.ReleaseWakeLockAsync();
			await bl.UnlockDBAsync();
		}
	}

	#endregion
}
