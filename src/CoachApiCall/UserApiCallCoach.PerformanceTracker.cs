/*
 * Fetches a team's performance-tracker data from the remote data service and posts entered or
 * edited results back. Each getter builds a URL from an endpoint constant plus the filter values,
 * awaits DataService.getDataFromService and deserializes the response with Newtonsoft.Json,
 * returning null when no response comes back. ModifyPerformanceTrackerItem walks the displayed
 * rows and finds each row's athlete in the raw dictionary keyed by athlete ID. It builds one
 * anonymous entry object per row, serializes them all as a single JSON array and posts it.
 * dayMatch lets it compare an entry date with stored tracker dates by calendar day only.
 */
using RalriVio.CoachApiCall.CoachEndpoints;
using LorvaRel.Objects;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using RalriVio.Models;
using RalriVio.Helpers;
using Plugin.Firebase.Auth;
using System;

namespace RalriVio.CoachApiCall
{
    public partial class UserApiCallCoach
    {
        //Get PerformanceTrackedItems 
        public async Task<List<IDValuePair>> GetPerformanceTrackedItems(string TeamId, string SelectedIndex)
        {
            // Segments are joined with the SLASH constant, so TeamId "12" and SelectedIndex "3"
            // give the endpoint followed by 12, a slash and 3; neither value is escaped.
            string url = UserEndPointCoach.USER_GET_PERFORMANCE_TRACKER + TeamId + CoachAttribute.SLASH + SelectedIndex;
            // ConfigureAwait(true) resumes on the captured context, so code after the await runs
            // on the caller's context.
            var res = await DataService.getDataFromService(url).ConfigureAwait(true);
            if (res != null)
            {
                // A response that is not valid JSON for this type makes DeserializeObject throw
                // rather than return null.
                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<IDValuePair>>(CommonHelper.ConvertToString(res));
            }
            // Null rather than an empty list marks a missing response, so callers must check for
            // it.
            return null;
        }



        //Get  AthletePerformanceTrackedList
        public async Task<List<PerformanceTrackerListItemMobile>> GetAthletePerformanceTrackedList(int TeamId, int Year, int TrackedItemId, string AthleticSelected)
        {
            // The integers are formatted with ToString() and AthleticSelected is appended
            // unchanged as the last path segment.
            string url = UserEndPointCoach.USER_GET_ATHLETE_PERFORMANCE_TRACKER + TeamId.ToString() + CoachAttribute.SLASH + Year.ToString() + CoachAttribute.SLASH + TrackedItemId.ToString() + CoachAttribute.SLASH + AthleticSelected;
            var res = await DataService.getDataFromService(url).ConfigureAwait(true);

            if (res != null)
            {

                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<PerformanceTrackerListItemMobile>>(CommonHelper.ConvertToString(res));
            }
            return null;
        }

        //Get  Athlete_PerformanceTrackerListByDate
        public async Task<List<PerformanceTrackerListItemMobile>> GetAthlete_PerformanceTrackerListByDate(int TeamId, int Year, int TrackedItemId, string AthleticSelected, string startDate, string endDate)
        {
            // The same filters are sent as a query string: QUESTION_MARK, then each name constant
            // followed by its value, separated by AMPERSAND. startDate and endDate are passed
            // through without reformatting or escaping.
            string url = UserEndPointCoach.USER_GET_ATHLETE_PERFORMANCE_TRACKER_BY_DATE + CoachAttribute.QUESTION_MARK + CoachAttribute.TEAM_ID + TeamId.ToString() + CoachAttribute.AMPERSAND + CoachAttribute.YEAR + Year.ToString() + CoachAttribute.AMPERSAND + CoachAttribute.ITEM_ID + TrackedItemId.ToString() + CoachAttribute.AMPERSAND + CoachAttribute.IS_ATHLETE + AthleticSelected + CoachAttribute.AMPERSAND + CoachAttribute.START_DATE + startDate + CoachAttribute.AMPERSAND + CoachAttribute.END_DATE + endDate;
            var res = await DataService.getDataFromService(url).ConfigureAwait(true);

            if (res != null)
            {

                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<PerformanceTrackerListItemMobile>>(CommonHelper.ConvertToString(res));
            }
            return null;
        }

        /// <summary>
        /// Returns the raw post response as object, and posts the list even when no row qualifies.
        /// </summary>
        public async Task<object> ModifyPerformanceTrackerItem(PublicPerformanceTrackerSearchInfo pptSearchInfo, ObservableCollection<PerformanceTrackerItemDisplayRow> PerformanceTrackerListItemSource, Dictionary<int, PerformanceTrackerListItemMobile> PerfTrackerRawList, DateTime EntryDate)
        {
            string url = UserEndPointCoach.USER_GET_MODIFY_PERFORMANCE_TRACKER_ITEM;

            var enteredList = new List<object>();

            // Add-new mode turns every row with a non-empty result into an entry for EntryDate.
            if (pptSearchInfo.AddNewSelected)
            {
              
                foreach (var item in PerformanceTrackerListItemSource)
                {
                    if (!string.IsNullOrEmpty(item.RecordResult))
                    {
                        // The indexer throws KeyNotFoundException if a row's AthleteID is not a
                        // key in PerfTrackerRawList.
                        var ptlm_item = PerfTrackerRawList[item.AthleteID];
                        object addTrackerEntry = new
                        {
                            AthleteID = ptlm_item.ID,
                            TeamID = pptSearchInfo.TeamID,
                            TrackedItemID = pptSearchInfo.TrackedItemID,
                            RecordDate = EntryDate.ToString("yyyy-MM-dd"),
                            RecordResult = item.RecordResult,
                            UpdateExisting = false
                        };
                        // UpdateExisting ends up true only if some stored entry falls on
                        // EntryDate's calendar day. The loop breaks on the first match, so later
                        // entries cannot reset it, and each non-match rebuilds it with false. With
                        // an empty TrackerEntryList the object from the step above is kept.
                        foreach (var tracker in ptlm_item.TrackerEntryList)
                        {
                            bool result = false;
                            try
                            {
                                // A stored date that cannot be converted counts as a non-match
                                // instead of aborting the whole post.
                                result = dayMatch(EntryDate.Date, Convert.ToDateTime(tracker.Date));
                            }
                            catch (Exception e)
                            {
                                result = false;
                            }
                            if (result)
                            {
                                addTrackerEntry = new
                                {
                                    AthleteID = ptlm_item.ID,
                                    TeamID = pptSearchInfo.TeamID,
                                    TrackedItemID = pptSearchInfo.TrackedItemID,
                                    RecordDate = EntryDate.ToString("yyyy-MM-dd"),
                                    RecordResult = item.RecordResult,
                                    UpdateExisting = true
                                };
                                break;
                            }
                            else
                            {
                                addTrackerEntry = new
                                {
                                    AthleteID = ptlm_item.ID,
                                    TeamID = pptSearchInfo.TeamID,
                                    TrackedItemID = pptSearchInfo.TrackedItemID,
                                    RecordDate = EntryDate.ToString("yyyy-MM-dd"),
                                    RecordResult = item.RecordResult,
                                    UpdateExisting = false
                                };
                            }
                        }
                        enteredList.Add(addTrackerEntry);
                    }
                }
            }
            else
            {
                // Edit mode sends only rows whose RecordResult differs from RecordResultOriginal.
                foreach (var item in PerformanceTrackerListItemSource)
                {
                    if (item.RecordResult != item.RecordResultOriginal)
                    {
                        var ptlm_item = PerfTrackerRawList[item.AthleteID];

                        // This flag records whether RecordDate parses, and the conversion is
                        // repeated when the entry is built.
                        bool result = true;
                        try
                        {
                            Convert.ToDateTime(item.RecordDate);
                        }
                        catch (Exception e)
                        {
                            result = false;
                        }

                        // Edit entries always send UpdateExisting false, and an unparseable
                        // RecordDate falls back to today's local date.
                        var editTrackerEntry = new
                        {
                            AthleteID = ptlm_item.ID,
                            TeamID = pptSearchInfo.TeamID,
                            TrackedItemID = pptSearchInfo.TrackedItemID,
                            RecordDate = result ? Convert.ToDateTime(item.RecordDate).ToString("yyyy-MM-dd") : DateTime.Now.ToString("yyyy-MM-dd"),
                            RecordResult = item.RecordResult,
                            UpdateExisting = false
                        };

                        enteredList.Add(editTrackerEntry);
                    }
                }
            }

            // RecordDate is already a yyyy-MM-dd string, so the posted dates carry no time part.
            var jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(enteredList);

            var res = await DataService.postDataToService(url, jsonData).ConfigureAwait(true);
            return res;
        }

        /// <summary>
        /// Compares year, month and day only, ignoring the time of day, so two values on the same
        /// day at different hours match.
        /// </summary>
        private bool dayMatch(DateTime a, DateTime b)
        {
            var result = false;

            if (a.Year == b.Year && a.Month == b.Month && a.Day == b.Day)
            {
                result = true;
            }

            return result;
        }
    }
}
