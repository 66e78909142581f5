/*
 * Fetches FA equipment data over the coach endpoints. Each method builds a query string by joining
 * endpoint and key constants with argument values, then awaits DataService.getDataFromService with
 * an empty second argument and deserializes the reply with Newtonsoft.Json. A null reply comes
 * back to the caller as null rather than an exception, so every caller must check for null. Three
 * of the four methods read App.CurrentUser, which must be set before they are called.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;

using Microsoft.Maui.Controls;

using Acr.UserDialogs;
using Newtonsoft.Json;

using RalriVio.Helpers;
using RalriVio.Models.APIModel;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Models;

namespace RalriVio.CoachApiCall
{
    public partial class UserApiCallCoach
    {
        public async Task<EquipmentCountInfo> GetFAEquipmentCount()
        {
                // The user id is read from App.CurrentUser, so a null CurrentUser throws
                // NullReferenceException here instead of returning null.
                var response = await DataService.getDataFromService(UserEndPointCoach.USER_GET_FA_EQUIPMENT_COUNT + CoachAttribute.QUESTION_MARK + CoachAttribute.USER_ID + App.CurrentUser.UserId.ToString() , string.Empty);
                if (response != null)
                {
                    // The reply is turned into a string first, and its JSON must match the shape
                    // of EquipmentCountInfo.
                    return JsonConvert.DeserializeObject<EquipmentCountInfo>(CommonHelper.ConvertToString(response));
                }
                else
                {
                    return null;
                }
        }

        public async Task<ObservableCollection<FAEquipmentCell>> GetFAEquipment(int FAEquipmentType, int SelectedSchoolId, int SelectedSportActivityId)
        {
                // Values go into the query in a fixed order (user, inventory type, school,
                // activity), joined by AMPERSAND. For user 7, type 2, school 3 and activity 5, the
                // query carries 7, 2, 3 and 5 after their keys.
                var response = await DataService.getDataFromService(UserEndPointCoach.USER_GET_FA_EQUIPMENT + CoachAttribute.QUESTION_MARK + CoachAttribute.USER_ID + App.CurrentUser.UserId.ToString() + CoachAttribute.AMPERSAND + CoachAttribute.INVENTORY_TYPE + FAEquipmentType.ToString() + CoachAttribute.AMPERSAND + CoachAttribute.SCHOOL_ID + SelectedSchoolId.ToString() + CoachAttribute.AMPERSAND + CoachAttribute.ACTIVITY_ID + SelectedSportActivityId.ToString(), string.Empty);
                if (response != null)
                {
                    return JsonConvert.DeserializeObject<ObservableCollection<FAEquipmentCell>>(CommonHelper.ConvertToString(response));
                }
                else
                {
                    return null;
                }
        }

        public async Task<ObservableCollection<FAEquipmentItemCell>> GetFAEquipmentItems(int _equipmentId, int _fAEquipmentType)
        {
                // No current user is needed here, because the item list is keyed only by equipment
                // id and inventory type.
                var response = await DataService.getDataFromService(UserEndPointCoach.USER_GET_FA_EQUIPMENT_ITEMS + CoachAttribute.QUESTION_MARK + CoachAttribute.EQUIPMENT_ID + _equipmentId.ToString() + CoachAttribute.AMPERSAND + CoachAttribute.INVENTORY_TYPE + _fAEquipmentType.ToString(), string.Empty);
                if (response != null)
                {
                    return JsonConvert.DeserializeObject<ObservableCollection<FAEquipmentItemCell>>(CommonHelper.ConvertToString(response));
                }
                else
                {
                    return null;
                }
        }

        public async Task<ObservableCollection<SchoolStudentSearchResultList>> GetSchoolsOrStudentsForCheckingInOutEquipment( string isLoaned, string EnteredText, int schoolId, int sportId)
        {
                // isLoaned and EnteredText are strings appended exactly as passed, while the
                // school and sport ids are converted with ToString.
                var response = await DataService.getDataFromService(UserEndPointCoach.USER_GET_SCHOOLS_OR_STUDENTS_FOR_CHECKING_IN_OUT_EQUIPMENT + CoachAttribute.QUESTION_MARK + CoachAttribute.IS_LOANED + isLoaned + CoachAttribute.AMPERSAND + CoachAttribute.NAME_SEARCH + EnteredText + CoachAttribute.AMPERSAND + CoachAttribute.SCHOOL_ID + schoolId.ToString() + CoachAttribute.AMPERSAND + CoachAttribute.SPORT_ID + sportId.ToString(), string.Empty);
                if (response != null)
                {
                    return JsonConvert.DeserializeObject<ObservableCollection<SchoolStudentSearchResultList>>(CommonHelper.ConvertToString(response));
                }
                else
                {
                    // Null means there was no reply, which is distinct from an empty collection
                    // that a reply could deserialize to.
                    return null;
                }
        }

    }
}
