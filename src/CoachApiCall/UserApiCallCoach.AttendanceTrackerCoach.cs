/*
 * Wraps coach-side server calls for message recipients, the default year, attendance tracking and
 * settings, year pickers and equipment logs, each as a thin async method on the partial
 * UserApiCallCoach class. Each method builds an anonymous request object from its arguments, and
 * in places from the static App.CurrentUser and App.CoachAppMode. It then hands that object, with
 * an endpoint constant, to DataService. Most calls use the generic PostAsync with the expected
 * response model as the type argument, while the compose-messages call serializes its request
 * itself. None of these methods touches fields of the class, so each depends only on its arguments
 * and those App values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.Contracts;
using System.Threading.Tasks;
using NewRelic.MAUI.Plugin;
using Mopups.Services;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Models.APIModel;

namespace RalriVio.CoachApiCall;

public partial class UserApiCallCoach
{
    /// <summary>
    /// The current user's guid is read when the call runs, so App.CurrentUser must already be set
    /// or reading UserGuid throws. The three ID strings are forwarded exactly as given.
    /// </summary>
    public async Task<object> GetUserForComposeMessages(string schoolIDs, string sportIDs, string posIDs)
    {
        dynamic request = new
        {
            UserGuid = CommonHelper.ConvertToString(App.CurrentUser.UserGuid),
            SchoolIDs = schoolIDs,
            SportIDs = sportIDs,
            PosIDs = posIDs,
            AppModeType = App.CoachAppMode
        };

        // Unlike the PostAsync calls, the request is turned into a JSON string here and sent
        // through postDataToService. ConfigureAwait(true) resumes on the captured context, such as
        // the UI thread.
        return await DataService.postDataToService(
                UserEndPointCoach.USER_GET_USER_FOR_COMPOSE_MESSAGES,
                JsonConvert.SerializeObject(request))
            .ConfigureAwait(true);
    }

    public async Task<object> UpdateDefaultYearMASTERCoach(int? Year)
    {
        // The anonymous object takes its property name from the parameter, so the body carries a
        // single field named Year, which may be null because the parameter is nullable.
        var response =
            await DataService.PostAsync<GetDefaultYearModel>(
                UserEndPointCoach.USER_UPDATE_DEFAULT_YEAR,
                new
                {
                    Year
                });

        return response;
    }

    /// <summary>
    /// Sends the coach app mode together with the caller's metric type. Nothing after the await
    /// needs the calling context, hence ConfigureAwait(false).
    /// </summary>
    public async Task<object> GetAttedanceTrackerSettingsCoach(string metricType) =>
        await DataService.PostAsync<AttendanceTrackerSettingsResponse>(
            UserEndPointCoach.USER_WEBSITE_GET_ATTENDANCE_TRACKER_SETTINGS_WEBSITE,
            new { AppModeType = App.CoachAppMode, MetricType = metricType })
            .ConfigureAwait(false);

    /// <summary>
    /// The five-string tuple maps to request fields by position. For example, Item1 "12" becomes
    /// SchoolId "12", and an empty Item3 sends an empty PositionIds.
    /// </summary>
    public async Task<object> GetStudentListForTrackAttendenceCoach(
    Tuple<string, string, string, string, string> attendanceFilter)
    => await DataService.PostAsync<ObservableCollection<StudentAttendanceInfo>>(
            UserEndPointCoach.USER_WEBSITE_GET_STUDENT_INFORMATION_TO_TRACK_ATTENDANCE,
            new
            {
                SchoolId = attendanceFilter.Item1, // School id or ""
                AttendingSportIds = attendanceFilter.Item2, // List of attending sport ids or ""
                PositionIds = attendanceFilter.Item3, // List of position ids or ""
                MEntryDate = attendanceFilter.Item4, // Selected Attendance date
                Year = attendanceFilter.Item5 // Current Year
            }).ConfigureAwait(false);

    /// <summary>
    /// Uses the same tuple mapping and response type as the method above but posts to the plural
    /// TRACK_ATTENDANCES endpoint, so any change to the tuple order has to be made in both methods.
    /// </summary>
    public async Task<object> GetStudentListForTrackAttendencescCoach(
    Tuple<string, string, string, string, string> attendanceFilter)
    => await DataService.PostAsync<ObservableCollection<StudentAttendanceInfo>>(
            UserEndPointCoach.USER_WEBSITE_GET_STUDENT_INFORMATION_TO_TRACK_ATTENDANCES,
            new
            {
                SchoolId = attendanceFilter.Item1, // School id or ""
                AttendingSportIds = attendanceFilter.Item2, // List of attending sport ids or ""
                PositionIds = attendanceFilter.Item3, // List of position ids or ""
                MEntryDate = attendanceFilter.Item4, // Selected Attendance date
                Year = attendanceFilter.Item5 // Current Year
            }).ConfigureAwait(false);

    /// <summary>
    /// The unexcused flag is sent as the string "Y" or "N" rather than a bool, and it defaults to
    /// "N".
    /// </summary>
    public async Task<object> SaveAttendanceTrackerCoach(List<AttendanceTrackerItem> studentAttendedList,
        bool isUnexcusedChecked = false)
    {
        // This PostAsync call has no type argument, and the fixed description text goes with every
        // save.
        return await DataService.PostAsync(
                UserEndPointCoach.USER_WEBSITE_SAVE_ATTENDANCE_TRACKER_ENTRIES,
                new
                {
                    AttendanceEntryList = studentAttendedList,
                    Description = "Attendance Tracker entries",
                    IsUnexcusedChecked = isUnexcusedChecked?"Y":"N"
                })
            .ConfigureAwait(false);
    }

    /// <summary>
    /// API call to Get Years List for Track Attendance
    /// </summary>
    /// <returns></returns>
    public async Task<List<string>> GetAttendenceFilterYearsCoach()
        => await DataService
        .PostAsync<List<string>>(UserEndPointCoach.USER_WEBSITE_GET_YEAR_WEBSITE_LIST)
        .ConfigureAwait(false);

    /// <summary>
    /// API call to Get Years List for FA Track Attendance
    /// </summary>
    /// <returns></returns>
    public async Task<List<IDValuePair>> GetFAAttendenceFilterYearsCoach()
        => await DataService
        .PostAsync<List<IDValuePair>>(UserEndPointCoach.USER_WEBSITE_GET_YEAR_WEBSITE_LIST)
        .ConfigureAwait(false);

    /// <summary>
    /// This method and the year-list methods below it, through the sport equipment log, post no
    /// body to the same year-list endpoint as the two documented methods above and differ only in
    /// name.
    /// </summary>
    public async Task<List<IDValuePair>> GetContentManagementYearCoach()
        => await DataService
        .PostAsync<List<IDValuePair>>(UserEndPointCoach.USER_WEBSITE_GET_YEAR_WEBSITE_LIST)
        .ConfigureAwait(false);

    public async Task<List<IDValuePair>> GetFlexAttendanceSchedulerYearCoach()
        => await DataService
        .PostAsync<List<IDValuePair>>(UserEndPointCoach.USER_WEBSITE_GET_YEAR_WEBSITE_LIST)
        .ConfigureAwait(false);

    public async Task<List<IDValuePair>> GetFlexAttendanceScheduleStatusYearCoach()
        => await DataService
        .PostAsync<List<IDValuePair>>(UserEndPointCoach.USER_WEBSITE_GET_YEAR_WEBSITE_LIST)
        .ConfigureAwait(false);

    /// <summary>
    /// API call to Get DBXScheduler YearList List
    /// </summary>
    /// <returns></returns>
    public async Task<List<IDValuePair>> DBXScheduleryearListCoach()
        => await DataService
        .PostAsync<List<IDValuePair>>(UserEndPointCoach.USER_WEBSITE_GET_YEAR_WEBSITE_LIST)
        .ConfigureAwait(false);

    /// <summary>
    /// Same shared year-list endpoint and response type as above.
    /// </summary>
    public async Task<List<IDValuePair>> FAWeeklyScheduleMgmtlYearCoach()
        => await DataService
        .PostAsync<List<IDValuePair>>(UserEndPointCoach.USER_WEBSITE_GET_YEAR_WEBSITE_LIST)
        .ConfigureAwait(false);

    public async Task<List<IDValuePair>> GetScheduleTimeEntryYearCoach()
        => await DataService
        .PostAsync<List<IDValuePair>>(UserEndPointCoach.USER_WEBSITE_GET_YEAR_WEBSITE_LIST)
        .ConfigureAwait(false);

    /// <summary>
    /// Same shared year-list endpoint. The FA and non-FA equipment log screens get identical
    /// results.
    /// </summary>
    public async Task<List<IDValuePair>> FAEquipmentLogScreenYearsCoach()
       => await DataService
       .PostAsync<List<IDValuePair>>(UserEndPointCoach.USER_WEBSITE_GET_YEAR_WEBSITE_LIST)
       .ConfigureAwait(false);
    public async Task<List<IDValuePair>> GetEquipmentLogScreenYearsCoach()
        => await DataService
        .PostAsync<List<IDValuePair>>(UserEndPointCoach.USER_WEBSITE_GET_YEAR_WEBSITE_LIST)
        .ConfigureAwait(false);

    public async Task<List<IDValuePair>> GetSportEquipmentLogYearCoach()
           => await DataService
           .PostAsync<List<IDValuePair>>(UserEndPointCoach.USER_WEBSITE_GET_YEAR_WEBSITE_LIST)
           .ConfigureAwait(false);

    /// <summary>
    /// Unlike the shared year-list calls, this one uses the FA attendance year search endpoint.
    /// </summary>
    public async Task<List<IDValuePair>> GetFAAttendanceFilterYearCoach()
       => await DataService
       .PostAsync<List<IDValuePair>>(UserEndPointCoach.USER_WEBSITE_SEARCH_FA_ATTENDANCE_YEAR)
       .ConfigureAwait(false);

    /// <summary>
    /// Uses the attendance year search endpoint rather than the shared year list.
    /// </summary>
    public async Task<List<IDValuePair>> GetAttendenceAnalyticsYearCoach()
       => await DataService
       .PostAsync<List<IDValuePair>>(UserEndPointCoach.USER_WEBSITE_SEARCH_ATTENDANCE_YEAR)
       .ConfigureAwait(false);

    /// <summary>
    /// Item1 goes through JsonConvert.SerializeObject before sending, so a string such as bat goes
    /// out as the quoted JSON text "bat", and a null goes out as the text null. Item2 is the page
    /// number and Item3 the school id, converted with CommonHelper.ConvertToString. The endpoint
    /// comes from CommonContstant rather than UserEndPointCoach, and the await keeps the calling
    /// context.
    /// </summary>
    public async Task<EquipmentCountInfo> GetSportEquipmentLogForEquipmentCountCoaches(Tuple<string, int, string, string, string> searchParams)
    => await DataService.PostAsync<EquipmentCountInfo>(
            CommonContstant.USER_WEBSITE_GET_SPORT_EQUIPMENT_LOGBY_EQUIPMENT_COUNT,
        new
        {
            SearchParams = CommonHelper.ConvertToString(JsonConvert.SerializeObject(searchParams.Item1)),
            PageNumber = searchParams.Item2,
            SchoolId = CommonHelper.ConvertToString(searchParams.Item3),
            Year = searchParams.Item4,
            Description = searchParams.Item5
        });

    /// <summary>
    /// The tuple maps in order to GroupId, SportIds, PositionIds, EventCategoryId and Year. Here
    /// Item1 is a group id, not a school id as in the attendance student lists.
    /// </summary>
    public async Task<object> GetEventAttendanceTrackerSettingsResponseCoach(
    Tuple<string, string, string, string, string> eventAttendanceFilter)
    => await DataService.PostAsync<EventAttendanceTrackerSettingsResponse>(
        UserEndPointCoach.USER_WEBSITE_GET_EVENT_ATTENDANCE_FILTER,
        new
        {
            GroupId = eventAttendanceFilter.Item1,
            SportIds = eventAttendanceFilter.Item2,
            PositionIds = eventAttendanceFilter.Item3,
            EventCategoryId = eventAttendanceFilter.Item4,
            Year = eventAttendanceFilter.Item5
        }).ConfigureAwait(false);

    /// <summary>
    /// Takes the page number, school id and description in that order, and only the school id goes
    /// through ConvertToString. There is no ConfigureAwait, so the await resumes on the calling
    /// context.
    /// </summary>
    public async Task<ObservableCollection<FAEquipmentItemCell>> FAGetSportEquipmentLogForEquipmentCountCoach(
        Tuple<int, string,string> searchParams)
       => await DataService.PostAsync<ObservableCollection<FAEquipmentItemCell>>(
           CommonContstant.FA_WEBSITE_GET_SPORT_EQUIPMENT_LOGBY_EQUIPMENT_COUNT,
       new
       {
           PageNumber = searchParams.Item1,
           SchoolId = CommonHelper.ConvertToString(searchParams.Item2),
           Description = searchParams.Item3
       });

    /// <summary>
    /// Two-field variant of the call above without a description, posting to the FA equipment log
    /// endpoint and returning FAEquipmentCell rows.
    /// </summary>
    public async Task<ObservableCollection<FAEquipmentCell>> FAGetSportEquipmentLogCoach(
        Tuple<int, string> searchParams)
       => await DataService.PostAsync<ObservableCollection<FAEquipmentCell>>(
           CommonContstant.FA_WEBSITE_GET_SPORT_EQUIPMENT_LOG,
       new
       {
           PageNumber = searchParams.Item1,
           SchoolId = CommonHelper.ConvertToString(searchParams.Item2)
       });
}
