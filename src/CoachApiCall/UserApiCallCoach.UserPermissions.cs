/*
 * Wraps the coach app's user-related service calls. Each method builds a URL from
 * UserEndPointCoach and CoachAttribute constants, serializes any request body to JSON, and hands
 * it to DataService. Most methods return the raw dynamic result to the caller. Several methods
 * read App.CurrentUser or App.CoachAppMode, so those must be set before these calls are made.
 */
using System;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Helpers;
using RalriVio.Models;
using static Mopups.Services.MopupService;

namespace RalriVio.CoachApiCall
{
    public partial class UserApiCallCoach
    {

        public async Task<dynamic> CheckUserFineArtsActive(string CurentUserId)
        {
            // The user id goes into the URL as a path segment after the slash, and the service
            // result is returned unchanged.
            return await DataService.getDataFromServiceWithoutSerelizeObject(UserEndPointCoach.USER_CHECK_USER_FINE_ARTS_ACTIVE + CoachAttribute.SLASH + CurentUserId);
        }


        public async Task<ObservableCollection<StudentAttendanceInfo>> GetStudentsForCoachTracker(AttendanceRequestInfo info, int AttendanceLevelRepeatEntryId)
        {
            string apiURL = UserEndPointCoach.USER_GET_STUDENTS_FOR_ATTENDANCE_TRACKER;

            AttendanceTrackerRequest request = new AttendanceTrackerRequest()
            {
                UserGUID = App.CurrentUser.UserGuid,
                SchoolYear = SchoolYear.GetSchoolYear(),
                SchoolIDs = CommonHelper.ConvertToString(info.SchoolId),
                SportIDs = CommonHelper.ConvertToString(info.Sport.ID),
                LevelIDs = info.LevelId != -1 && info.LevelId != null ? CommonHelper.ConvertToString(info.LevelId) : string.Empty,
                TeamIDs = info.Team == null ? string.Empty : CommonHelper.ConvertToString(info.Team.ID),
                DateRange = $"[{info.AttendanceDate.ToString("MM/dd/yyyy")}]",
                AttendanceLevelRepeatEntry = AttendanceLevelRepeatEntryId,
                AttendanceLevelType = (short?)info.AttendanceLevelType,
                ModeType = (uint)App.CoachAppMode == (uint)ModeType.Regualar ? 0:1
            };


            string requestContent = JsonConvert.SerializeObject(request);

            // ConfigureAwait(true) makes the method resume on the captured context after the post
            // completes.
            var resultObject = await DataService.postDataToService(apiURL, requestContent).ConfigureAwait(true);

            // A null service result is returned as null rather than an empty collection, so
            // callers must check for null.
            if (resultObject != null)
            {
                // The result is converted to a string first, because JsonConvert.DeserializeObject
                // takes JSON text.
                return JsonConvert.DeserializeObject<ObservableCollection<StudentAttendanceInfo>>(CommonHelper.ConvertToString(resultObject));

            }
            else
            {
                return null;
            }
        }


        public async Task<dynamic> UpdateDeviceNotificationToken(dynamic content)
        {
            string apiURL = UserEndPointCoach.USER_UPDATE_DEVICE_NOTIFICATION_TOKEN;

            string requestContent = JsonConvert.SerializeObject(content);

            return await DataService.postDataToService(apiURL, requestContent);
        }

        public async Task<dynamic> Provider(Guid User)
        {
            // The Guid is appended directly after the endpoint with no separator, so the constant
            // must already end in whatever delimiter the URL needs.
            return await DataService.getDataFromService($"{UserEndPointCoach.USER_PROVIDER}{User}");
        }

        public async Task<dynamic> Info(Guid User)
        {
            return await DataService.getDataFromService($"{UserEndPointCoach.USER_INFO}{User}");
        }

        public async Task<dynamic> GetUserByName(string EmployeeName)
        {
            // Unlike the tracker request, ModeType here is sent as App.CoachAppMode itself, not
            // mapped to 0 or 1.
            dynamic content = new
            {
                UserGUID = CommonHelper.ConvertToString(App.CurrentUser.UserGuid),
                SearchUserName = EmployeeName,
                ModeType = App.CoachAppMode
            };

            return await DataService.postDataToService(UserEndPointCoach.USER_GET_USER_BY_NAME,
                JsonConvert.SerializeObject(content)).ConfigureAwait(true);
        }

        public async Task<AthleticAlternateFormPermission> GetUserAthleticFormsPermission()
        {
            return await DataService.GetAsync<AthleticAlternateFormPermission>($"{UserEndPointCoach.USER_GET_USER_ATHLETIC_FORMS_PERMISSION}{CoachAttribute.SLASH}{App.CurrentUser.UserId}");
        }

        public async Task<bool> GetFAEquipmentImage(FAEquipmentType FAEquipmentType, string ImageName, string fullPath)
        {
            // The query string carries the equipment type as its integer enum value and the image
            // name. The downloaded file is saved at fullPath, and the bool result is returned.
            return await DataService.getFileFromService($"{UserEndPointCoach.USER_GET_FINE_ARTS_EQUIPMENT_IMAGE}{CoachAttribute.QUESTION_MARK}" +
                $"{CoachAttribute.INVENTORY_TYPE}{(int)FAEquipmentType}{CoachAttribute.AMPERSAND}{CoachAttribute.IMAGE_NAME}{ImageName}", fullPath);

        }

        public async Task<dynamic> CanUserViewConfidentialForms(string UserId, string CoachAppMode)
        {
            // Both values are put into the query string as given, with the mode passed as a
            // string.
            return await DataService.getDataFromService($"{UserEndPointCoach.USER_CAN_USER_VIEW_CONFIDENTIAL_FORMS}{CoachAttribute.QUESTION_MARK}" +
                $"{CoachAttribute.USER_ID}{UserId}{CoachAttribute.AMPERSAND}{CoachAttribute.MODE}{CoachAppMode}");
        }
        public async Task<dynamic> UpdateUserExtraEquipmentAtSchoolSportPositions(string schoolIDs, string sportIDs, string posIDs, ExtraEquipmentListItemInfo item)
        {
            var userinfo = App.CurrentUser;
            // The ID strings are passed through unchanged, alongside the current user's GUID and
            // the equipment item.
            var update = new { UserGUID = userinfo.UserGuid, SchoolIDs = schoolIDs, SportIDs = sportIDs, PositionIDs = posIDs, EquipmentItem = item };

            var content = JsonConvert.SerializeObject(update);

            return await DataService.postDataToService(UserEndPointCoach.USER_UPDATE_EXTRAEQUIPMENT_AT_SCHOOLSPORTPOS, content);
        }
    }
}
