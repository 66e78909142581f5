/*
 * Sends the coach's attendance and lookup requests to the web service. Most methods build a
 * request from an AttendanceRequestInfo, adding the school year from SchoolYear.GetSchoolYear()
 * and a mode type taken from App.CoachAppMode. They serialize it to JSON, post it through
 * DataService, and either deserialize the reply or return it raw. GetStudentsForAttendanceTracker
 * turns each student's status letter into three selection flags. ModifyAttendance turns those
 * flags back into letters before posting the edited list. The state and district lookups use GET
 * calls instead of posts.
 */
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Helpers;
using RalriVio.Models;
using System.Collections.ObjectModel;

namespace RalriVio.CoachApiCall
{

    public partial class UserApiCallCoach
    {
        /// <summary>
        /// Returns null when the service returns null. Otherwise the reply is converted to a string
        /// and deserialized. ModeType is 0 when CoachAppMode is 0 and 1 for any other value.
        /// </summary>
        public async Task<AttendanceTrackerSettingsResponse> GetAttendanceTrackerSettings(AttendanceRequestInfo _info)
        {
            object AttendanceInformation = null;
            string URL = UserEndPointCoach.USER_GET_ATTENDANCE_TRACKER_SETTINGS;
            AttendanceTrackerSettingsRequest model = new AttendanceTrackerSettingsRequest
            {
                SchoolYear = SchoolYear.GetSchoolYear(),

                SchoolId = _info.SchoolId,
                SportId = _info.Sport.ID,
                ModeType = App.CoachAppMode == 0 ? 0u : 1u
            };
            string Mobiledata = JsonConvert.SerializeObject(model);

            AttendanceInformation = await DataService.postDataToService(URL, Mobiledata).ConfigureAwait(true);
            if (AttendanceInformation != null)
            {
                AttendanceTrackerSettingsResponse AttendanceInfo = JsonConvert.DeserializeObject<AttendanceTrackerSettingsResponse>
                                         (CommonHelper.ConvertToString(AttendanceInformation));
                return AttendanceInfo;
            }

            return null;
        }
        /// <summary>
        /// Returns the service reply unparsed, so the caller must deserialize it. Date.Date drops
        /// the time of day, so a value at 14:30 is sent as midnight of the same day.
        /// </summary>
        public async Task<object> GetAttendanceLevelRepeatMaxEntry(AttendanceRequestInfo _info, DateTime Date)
        {
            string URL = UserEndPointCoach.USER_GET_ATTENDANCE_LEVEL_REPEAT_MAX_ENTRY;
            AttendanceTrackerRequest model = new AttendanceTrackerRequest
            {
                SchoolYear = SchoolYear.GetSchoolYear(),

                SchoolIDs = CommonHelper.ConvertToString(_info.SchoolId),
                SportIDs = CommonHelper.ConvertToString(_info.Sport.ID),

                ModeType = App.CoachAppMode == 0 ? 0u : 1u,
                AttendanceDate = Date.Date
            };
            string Mobiledata = JsonConvert.SerializeObject(model);

            return await DataService.postDataToService(URL, Mobiledata).ConfigureAwait(true);
        }
        /// <summary>
        /// Uses the same request shape as the repeat max entry call, plus the chosen repeat entry
        /// id. The reply is returned raw for the caller to parse.
        /// </summary>
        public async Task<object> GetAttendanceLevelType(AttendanceRequestInfo _info, DateTime Date, int AttendanceLevelRepeatEntryId)
        {
            string URL = UserEndPointCoach.USER_GET_ATTENDANCE_LEVEL_TYPE;
            AttendanceTrackerRequest model = new AttendanceTrackerRequest
            {
                SchoolYear = SchoolYear.GetSchoolYear(),
                SchoolIDs = CommonHelper.ConvertToString(_info.SchoolId),
                SportIDs = CommonHelper.ConvertToString(_info.Sport.ID),
                ModeType = App.CoachAppMode == 0 ? 0u : 1u,
                AttendanceDate = Date.Date,
                AttendanceLevelRepeatEntry = AttendanceLevelRepeatEntryId,
            };
            string Mobiledata = JsonConvert.SerializeObject(model);

            return await DataService.postDataToService(URL, Mobiledata).ConfigureAwait(true);
        }
        /// <summary>
        /// Unlike the other calls, ModeType here comes from the ModeType enum cast to uint.
        /// AttendanceDate is taken from info as it is, without stripping the time. Returns null
        /// when the service returns null.
        /// </summary>
        public async Task<ObservableCollection<StudentAttendanceInfo>> GetStudentsForAttendanceTracker(AttendanceRequestInfo info, int AttendanceLevelRepeatEntryId)
        {
            ObservableCollection<StudentAttendanceInfo> studentsAttendanceList = new ObservableCollection<StudentAttendanceInfo>();

            string URL = UserEndPointCoach.USER_GET_STUDENTS_FOR_ATTENDANCE_TRACKER;
            AttendanceTrackerRequest model = new AttendanceTrackerRequest
            {
                SchoolYear = SchoolYear.GetSchoolYear(),

                SchoolIDs = CommonHelper.ConvertToString(info.SchoolId),
                SportIDs = CommonHelper.ConvertToString(info.Sport.ID),

                ModeType = App.CoachAppMode == 0 ? (uint)ModeType.Production : (uint)ModeType.Development,
                AttendanceDate = info.AttendanceDate,
                UserID = App.CurrentUser.UserId,
                SchoolUserID = info.SchoolUserID,
                AttendanceLevelRepeatEntry = AttendanceLevelRepeatEntryId,
                AttendanceLevelTypeID = info.AttendanceLevelTypeID,
            };
            string Mobiledata = JsonConvert.SerializeObject(model);
            var StudentList = await DataService.postDataToService(URL, Mobiledata).ConfigureAwait(true);

            if (StudentList != null)
            {
                List<StudentAttendanceInfoObject> studentInfo = JsonConvert.DeserializeObject<List<StudentAttendanceInfoObject>>
                                           (CommonHelper.ConvertToString(StudentList));
                foreach (var item in studentInfo)
                {
                    StudentAttendanceInfo athleteinfo = new StudentAttendanceInfo();
                    athleteinfo.StudentLinkId = item.StudentLinkId;
                    athleteinfo.StudentFirstName = item.StudentFirstName;
                    athleteinfo.StudentMiddleName = item.StudentMiddleName;
                    athleteinfo.StudentLastName = item.StudentLastName;
                    // FullName is ordered last, first, middle, for example "Smith Ann Lee". A null
                    // middle name concatenates as empty, which leaves a trailing space.
                    athleteinfo.FullName = item.StudentLastName + " " + item.StudentFirstName + " " + item.StudentMiddleName;
                    athleteinfo.Grade = item.Grade;
                    athleteinfo.Gender = item.Gender;
                    athleteinfo.AttendanceStatusForDate = item.AttendanceStatus;
                 
                    // At most one of the three flags is set for a given status. Any other letter,
                    // an empty string or null leaves all three false, so no option appears
                    // selected.
                    athleteinfo.PersentSelected = item.AttendanceStatus == "P" ? true: false;
                    athleteinfo.UnexcusedSelected = item.AttendanceStatus == "U" ? true : false;
                    athleteinfo.ExcusedSelected = item.AttendanceStatus == "E" ? true : false;

                    studentsAttendanceList.Add(athleteinfo);
                }

                return studentsAttendanceList;
            }

            return null;
        }
        public async Task<object> ModifyAttendance(ObservableCollection<StudentAttendanceInfo> AthleteList, AttendanceRequestInfo Info)
        {
            string URL = UserEndPointCoach.USER_MODIFY_ATTENDANCE;

            // The flags are checked in the order P, U, E, so if several are set the first one
            // wins. A student with none set is sent with an empty status.
            foreach (var item in AthleteList)
            {
                if (item.PersentSelected)
                {
                    item.AttendanceStatusForDate = "P";
                }
                else if (item.UnexcusedSelected)
                {
                    item.AttendanceStatusForDate = "U";
                }
                else if (item.ExcusedSelected)
                {
                    item.AttendanceStatusForDate = "E";
                }
                else
                {
                    item.AttendanceStatusForDate = string.Empty;
                }
            }
            // The collection is copied into a new list, so students added to or removed from
            // AthleteList after this point are not in the payload. The flag changes above also
            // alter the caller's items.
            Info.StudentList = new List<StudentMini>(AthleteList);
            // The caller's Info object is modified in place, including ModeType, UserID and the
            // normalized date.
            Info.ModeType = App.CoachAppMode == 0 ? 0u : 1u;
            Info.UserID = App.CurrentUser.UserId;
            // Formatting to yyyy-MM-dd and parsing back drops the time of day, so a value at 18:45
            // becomes midnight of the same day.
            Info.AttendanceDate = Convert.ToDateTime(Info.AttendanceDate.ToString("yyyy-MM-dd"));

            string Mobiledata = JsonConvert.SerializeObject(Info);

            return await DataService.postDataToService(URL, Mobiledata).ConfigureAwait(true);
        }

        public async Task<List<string>> GetStates_AllSchool()
        {
            // Sends a GET with an empty second argument. Returns null when the service returns
            // null, otherwise the list of state strings.
            var obj = await DataService.getDataFromService(UserEndPointCoach.USER_GET_STATES_ALL_SCHOOL,"").ConfigureAwait(true);
            if (obj != null)
            {
                List<string> lstStates = JsonConvert.DeserializeObject<List<string>>(CommonHelper.ConvertToString(obj));
                return lstStates;
            }
            return null;

        }

        public async Task<List<IDValuePair>> GetDistrictsOfState(string SelectedState)
        {
            // The selected state is appended directly to the end of the endpoint string. Returns
            // null when the service returns null, otherwise the id/value pairs for that state's
            // districts.
            var obj = await DataService.getDataFromService(UserEndPointCoach.USER_GET_DISTRICTS_OF_STATE + SelectedState,"").ConfigureAwait(true);
            if (obj != null)
            {
                List<IDValuePair> lstDistricts = JsonConvert.DeserializeObject<List<IDValuePair>>(CommonHelper.ConvertToString(obj));
                return lstDistricts;
            }
            return null;

        }
    }
}
