// Kept out of the build: these two methods read App.RefRecords and RefRecordTypes, which exist
// nowhere in this project (they belong to another program). The page model fills the same lists
// from the server instead (GetReferredTo and GetReferredLocations in NewInjuryPageModel.cs).
namespace RalriVio.PageModels.Coach
{
    public partial class NewInjuryPageModel
    {
        /// <summary>
        /// Referral targets come from App.RefRecords with the ReferredTo type, not from the injury
        /// reference details. Each is wrapped as an ID/value pair for selection.
        /// </summary>
        private async Task GetReferredTo()
        {
            try
            {
                var temp = new List<IDValuePairForCB>();
                foreach (var x in App.RefRecords.Where(x => x.RefRecordType == RefRecordTypes.ReferredTo).ToList())
                {
                    temp.Add(new(x));
                }
                // Replacing the collection gives the picker a single notification. No matching
                // records produce an empty list.
                ReferredTo = new ObservableCollection<IDValuePairForCB>(temp);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_REFERRED_TO}");
            }
        }

        /// <summary>
        /// Locations come from App.RefRecords with the ReferredLocation type, built the same way as
        /// the referral targets.
        /// </summary>
        private async Task GetReferredLocations()
        {
            try
            {
                var temp = new List<IDValuePairForCB>();
                foreach (var x in App.RefRecords.Where(x => x.RefRecordType == RefRecordTypes.ReferredLocation).ToList())
                {
                    temp.Add(new(x));
                }
                ReferredLocation = new ObservableCollection<IDValuePairForCB>(temp);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_REFERRED_LOCATIONS}");
            }
        }
    }
}
