using System;
using System.Collections.Generic;
using RalriVio.Helpers;
using System.Linq;
using RalriVio.Models.APIModel;
using RalriVio.LanguageResource;
using System.Web;

namespace RalriVio.PageModels.Coach
{
    public class ComposeMessageCommon
    {

        /// <summary>
        /// Gets the list of compose message users based on the selected tab and applies a search filter if provided.
        /// Adds a "Select All" item at the beginning of the list when no search text is given, with its selection state depending on others.
        /// </summary>
        /// <param name="tabSelectedIndex">Index of the selected tab (1: Parent, 2: Student, 3: Staff).</param>
        /// <param name="SearcResultList">Existing result list; it is cleared if it holds any items.</param>
        /// <param name="ParentCompleteSearchList">Full list of parent users used for filtering and selection.</param>
        /// <param name="StudentCompleteSearchList">Full list of student users used for filtering and selection.</param>
        /// <param name="StaffCompleteSearchList">Full list of staff users used for filtering and selection.</param>
        /// <param name="AthleteNameOrSID">Search text used to filter names; if null or empty, no filtering is applied.</param>
        /// <returns>Filtered list of ComposeMessageUserModel, or null if the selected list is empty or an exception occurs.</returns>
        public List<ComposeMessageUserModel> getListBasedOnTabClicked(int tabSelectedIndex, List<ComposeMessageUserModel> SearcResultList, List<ComposeMessageUserModel> ParentCompleteSearchList, List<ComposeMessageUserModel> StudentCompleteSearchList, List<ComposeMessageUserModel> StaffCompleteSearchList, string AthleteNameOrSID)
        {
            try
            {
                // The caller's list is only emptied. The result is always a new list, never this
                // one.
                if (SearcResultList != null && SearcResultList.Count != 0)
                {
                    SearcResultList.Clear();
                }

                // composeId -1 marks this entry as the Select All row, not a real recipient.
                var SelectAll = new ComposeMessageUserModel
                {
                    composeId = -1,
                    ShowName = AppResources.SelectAll,
                    Name = AppResources.SelectAll,
                    ParentName = AppResources.SelectAll
                };

                var TempList = new List<ComposeMessageUserModel>();

                // An empty list for the chosen tab falls through to null instead of returning a
                // list holding only Select All.
                if (tabSelectedIndex == 1 && ParentCompleteSearchList.Count > 0)
                {

                    // Select All starts ticked only when every parent not marked "NO_NOTIFICATION"
                    // is checked. All() is true on an empty sequence, so if every parent is
                    // "NO_NOTIFICATION", Select All starts ticked.
                    SelectAll.IsChecked = ParentCompleteSearchList.Clone().Where(o => !CommonHelper.AreStringsEqual(o.NotificationStatus, "NO_NOTIFICATION")).All(item => item.IsChecked);
                    return addDataToTheList(TempList, SelectAll, ParentCompleteSearchList, AthleteNameOrSID);
                }
                else if (tabSelectedIndex == 2 && StudentCompleteSearchList.Count > 0)
                {
                    SelectAll.IsChecked = StudentCompleteSearchList.Clone().Where(o => !CommonHelper.AreStringsEqual(o.NotificationStatus, "NO_NOTIFICATION")).All(item => item.IsChecked);
                    return addDataToTheList(TempList, SelectAll, StudentCompleteSearchList, AthleteNameOrSID);
                }
                else if (tabSelectedIndex == 3 && StaffCompleteSearchList.Count > 0)
                {
                    // Staff entries are all counted, whatever their NotificationStatus.
                    SelectAll.IsChecked = StaffCompleteSearchList.All(item => item.IsChecked);
                    return addDataToTheList(TempList, SelectAll, StaffCompleteSearchList, AthleteNameOrSID);
                }
                // A tab index other than 1, 2 or 3 also ends here.
                return null;
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as null, the same result as an empty tab.
                App.GlobalLog(ex, NewRelicConstant.COMPOSE_MESSAGE_COMMON + NewRelicConstant.DOT + NewRelicConstant.GET_LIST_BASED_ON_TAB_CLICKED);
                return null;
            }
        }

        /// <summary>
        /// Adds the "Select All" item when no search text is given, then the source items, and applies text search if provided.
        /// </summary>
        /// <param name="TempList">Destination list that will hold Select All plus filtered items.</param>
        /// <param name="TempComponseModel">The Select All marker item (with its checked state already set).</param>
        /// <param name="SearchList">Source list to copy from (parent/student/staff complete list).</param>
        /// <param name="AthleteNameOrSID">Search text; when provided, only entries whose Name contains this text (case-insensitive) are kept.</param>
        /// <returns>New filtered list preserving the original search order.</returns>
        public List<ComposeMessageUserModel> addDataToTheList(List<ComposeMessageUserModel> TempList, ComposeMessageUserModel TempComponseModel, List<ComposeMessageUserModel> SearchList, string AthleteNameOrSID)
        {

            // Select All is added only when there is no search text, so a filtered result never
            // contains it.
            if (string.IsNullOrEmpty(AthleteNameOrSID))
            {
                TempList.Add(TempComponseModel);
            }

            TempList.AddRange(SearchList); 

            if (!string.IsNullOrEmpty(AthleteNameOrSID))
            {
                // Matching ignores case, so "ann" keeps "Joanna".
                string lowercaseQuery = AthleteNameOrSID.ToLowerInvariant();

                return TempList
                    .Where(o => o.Name.ToLowerInvariant().Contains(lowercaseQuery))
                    .ToList();
            }

            // A copy is returned, not TempList.
            return new List<ComposeMessageUserModel>(TempList);
        }
    }
}
