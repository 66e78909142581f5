/*
 * Wraps the coach schedule web endpoints: each method builds a request from ScheduleEndPointCoach
 * paths, CoachAttribute query pieces and, where needed, a JSON body, then hands it to DataService.
 * Some methods turn the reply into typed models by converting it to a string with
 * CommonHelper.ConvertToString and deserializing it with Json.NET, giving null when the service
 * returns null. The rest return the service result untouched, so the caller decides how to read
 * it. Most methods read App.CurrentUser for a user guid, id or name, so they expect a current user
 * to be set before they are called. The class keeps no state of its own, and callers reach it
 * through the shared instance from Get.
 */
using LorvaRel.Objects;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Helpers;

namespace RalriVio.CoachApiCall
{
    /// <summary>
    /// Every method works only from its arguments, DataService and App.CurrentUser, so one shared
    /// instance is enough.
    /// </summary>
    public class ScheduleApiCallCoach
    {
        /// <summary>
        /// Created on the first call to Get and reused for the rest of the process.
        /// </summary>
        private static ScheduleApiCallCoach scheduleApiCallCoach;
        /// <summary>
        /// Creates the instance lazily on first use; every later call returns that same object.
        /// </summary>
        public static ScheduleApiCallCoach Get()
        {
            if (scheduleApiCallCoach == null)
            {
                scheduleApiCallCoach = new ScheduleApiCallCoach();
            }
            return scheduleApiCallCoach;
        }

        /// <summary>
        /// Sends the search criteria as a JSON body and returns the matching schedules, or null
        /// when the service returns nothing.
        /// </summary>
        public async Task<List<Models.ScheduleMobileApi>> SearchScheduleTask(ScheduleSearchInfo currentSSInfo)
        {
            var endPoint = string.Empty;
            // The per-user endpoint is the default and is replaced below only for an all-schools
            // search.
            endPoint = ScheduleEndPointCoach.SCHEDULE_GET_SCHEDULES;
            
            // For an all-schools search the caller's UserGuid is left as it is; otherwise it is
            // overwritten with the current user's guid. In both cases the passed object itself is
            // changed, so the caller sees the new value after the call.
            if (currentSSInfo.AllSchoolSearch)
            {
                endPoint = ScheduleEndPointCoach.SCHEDULE_GET_SCHEDULES_ALL_SCHOOLS;
            }
            else
            {
                currentSSInfo.UserGuid = App.CurrentUser.UserGuid;
            }
           
            var dataToPost = Newtonsoft.Json.JsonConvert.SerializeObject(currentSSInfo);
            // ConfigureAwait(true) resumes on the captured context, so a caller on the UI thread
            // can use the result directly.
            object result = await DataService.postDataToService(endPoint, dataToPost).ConfigureAwait(true);

            if (result != null)
            {
                // The reply is turned into a string first because DataService hands it back typed
                // as object.
                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<Models.ScheduleMobileApi>>(CommonHelper.ConvertToString(result));
            }
            return null;
        }

        /// <summary>
        /// Unlike SearchScheduleTask, this always stamps the current user's guid on the criteria.
        /// It returns an ObservableCollection so a bound list can use the result as it is.
        /// </summary>
        public async Task<ObservableCollection<Models.PracticeMobile>> GetPracticeSchedules(ScheduleSearchInfo currentSSInfo)
        {
            currentSSInfo.UserGuid = App.CurrentUser.UserGuid;

            var dataToPost = Newtonsoft.Json.JsonConvert.SerializeObject(currentSSInfo);
            object result = await DataService.postDataToService(ScheduleEndPointCoach.SCHEDULE_GET_PRACTICE_SCHEDULES, dataToPost).ConfigureAwait(true);

            if (result != null)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<Models.PracticeMobile>>(CommonHelper.ConvertToString(result));
            }
            return null;
        }
                        

        /// <summary>
        /// The team id goes in the query string. For example, team 42 gives the privacy endpoint,
        /// then CoachAttribute.QUESTION_MARK, then CoachAttribute.TEAM_ID, then "42".
        /// </summary>
        public async Task<TeamPrivacySettings> GetTeamPrivacySettings(int teamid)
        {
            object result = await DataService.getDataFromService(ScheduleEndPointCoach.SCHEDULE_GET_TEAM_PRIVACY_SETTINGS + CoachAttribute.QUESTION_MARK + CoachAttribute.TEAM_ID + teamid.ToString()).ConfigureAwait(true);

            if (result != null)
            {                
                return Newtonsoft.Json.JsonConvert.DeserializeObject<TeamPrivacySettings>(CommonHelper.ConvertToString(result));
            }
            return null;
        }

        /// <summary>
        /// Each flag maps to one TeamPrivacySettings field; the travel-details flag is stored in
        /// isBusPublic. The raw service reply is returned for the caller to interpret.
        /// </summary>
        public async Task<object> SaveTeamPrivacySettings(int teamId,
                                                          bool TravelDetailsPublic,
                                                          bool SummaryPublic,
                                                          bool GameResultsPublic,
                                                          bool SchedulePublic,
                                                          bool PracticePublic)
        {
            var url = ScheduleEndPointCoach.SCHEDULE_UPDATE_PRIVACY_SETTINGS;
            var dataToPost = Newtonsoft.Json.JsonConvert.SerializeObject(new TeamPrivacySettings
            {
                TeamID = teamId,
                isBusPublic = TravelDetailsPublic,
                isSummaryPublic = SummaryPublic,
                isResultsPublic = GameResultsPublic,
                isSchedulePublic = SchedulePublic,
                isPracticePublic = PracticePublic
            });

            return await DataService.postDataToService(url, dataToPost);
        }

        /// <summary>
        /// Sends the school, sport and game ids together with the current user's guid. The reply is
        /// read as a dictionary whose string keys each map to a list of venues.
        /// </summary>
        public async Task<Dictionary<string, List<Venue>>> GetSchedulePickerOptions(int selectedSchoolID,
                                                                                     int selectedSportID,
                                                                                     int GameId)
        {
            var url = ScheduleEndPointCoach.SCHEDULE_GET_ALL_VENUES;
            var dataToPost = Newtonsoft.Json.JsonConvert.SerializeObject(new VenueSearchInfo
            {
                SchoolID = selectedSchoolID,
                SportID = selectedSportID,
                GameID = GameId,
                UserGuid = App.CurrentUser.UserGuid
            });

            var result = await DataService.postDataToService(url, dataToPost).ConfigureAwait(true);

            if (result != null)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, List<Venue>>>(CommonHelper.ConvertToString(result));
            }

            return null;
        }

        public async Task<List<IDValuePair>> GetGameTypes()
        {
            // The user guid is appended straight after the endpoint path, with no separator
            // constant between them.
            object result = await DataService.getDataFromService(ScheduleEndPointCoach.SCHEDULE_GET_ALL_GAMES_TYPE + CommonHelper.ConvertToString(App.CurrentUser.UserGuid)).ConfigureAwait(true);

            if (result != null)
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<IDValuePair>>(CommonHelper.ConvertToString(result));
            }
            return null;
        }

        /// <summary>
        /// Posts the field, the time range and the game id as one JSON object. The raw reply is
        /// returned, so the caller decides how to read the availability answer.
        /// </summary>
        public async Task<object> IsFacilityAvailable(int FieldId, DateTime StartDate, DateTime EndDate, int GameId)
        {
            var url = ScheduleEndPointCoach.SCHEDULE_IS_FACILITY_AVAILABLE;
            var dataToPost = Newtonsoft.Json.JsonConvert.SerializeObject(new FacilityAvailabilityCheck()
            {
                FieldID = FieldId,
                StartDate = StartDate,
                EndDate = EndDate,
                GameID = GameId
            });

            return await DataService.postDataToService(url, dataToPost).ConfigureAwait(true);
        }

        public async Task<object> DeleteCanceledGameById(int selectedScheduleId)
        {
            // This is the only method here that uses App.CurrentUser?.UserGuid. If there is no
            // current user, null reaches ConvertToString here instead of a NullReferenceException
            // being thrown.
            var result = await DataService.postDataToService(ScheduleEndPointCoach.SCHEDULE_DELETE_CANCELED_GAME_BY_ID + CoachAttribute.QUESTION_MARK+ CoachAttribute.GAME_ID  + selectedScheduleId.ToString()+ CoachAttribute.AMPERSAND+CoachAttribute.USER_GUID+CommonHelper.ConvertToString(App.CurrentUser?.UserGuid)).ConfigureAwait(true);
            return result;

        }

        public async Task<object> CancelScheduleByID(int selectedScheduleId)
        {
           // Uses a GET with path segments: the endpoint, then the user guid, then
           // CoachAttribute.SLASH, then the schedule id.
           var result = await  DataService.getDataFromService(ScheduleEndPointCoach.SCHEDULE_CANCEL_SCHEDULE_BY_ID + CommonHelper.ConvertToString(App.CurrentUser.UserGuid) + CoachAttribute.SLASH + selectedScheduleId.ToString()).ConfigureAwait(true);
            return result;
        }
        public async Task<object> DeleteGameById(int selectedScheduleId)
        {
            // Identifies the user by the numeric UserId, while DeleteCanceledGameById uses the
            // user guid.
            var result = await DataService.postDataToService(ScheduleEndPointCoach.SCHEDULE_DELETE_GAME_BY_ID+ CoachAttribute.QUESTION_MARK + CoachAttribute.GAME_ID +  selectedScheduleId.ToString()+ CoachAttribute.AMPERSAND+ CoachAttribute.USER_ID+  App.CurrentUser.UserId.ToString()).ConfigureAwait(true);
            return result;
        }
        public async Task<object> PostponeScheduleByID(int selectedScheduleId)
        {
            // The query carries the user name, a mode value fixed at 0, and the game id, joined
            // with CoachAttribute.AMPERSAND.
            var result = await DataService.postDataToService(ScheduleEndPointCoach.SCHEDULE_POSTPONE_SCHEDULE_BY_ID + CoachAttribute.QUESTION_MARK+ CoachAttribute.USER_NAME + App.CurrentUser.UserName + CoachAttribute.AMPERSAND+ CoachAttribute.MODE_TYPE + 0 + CoachAttribute.AMPERSAND+ CoachAttribute.GAME_ID  + selectedScheduleId.ToString()).ConfigureAwait(true);
            return result;
        }
        public async Task<object> UnpostponeScheduleByID(int selectedScheduleId)
        {
            // Carries the user name and the game id but no date; the overload below sends a date
            // instead of the user name.
            var result = await DataService.postDataToService(ScheduleEndPointCoach.SCHEDULE_RESCHEDULE_BY_ID + CoachAttribute.QUESTION_MARK + CoachAttribute.USER_NAME + App.CurrentUser.UserName + CoachAttribute.AMPERSAND + CoachAttribute.GAME_ID + selectedScheduleId.ToString()).ConfigureAwait(true);
            return result;
        }
        /// <summary>
        /// Sends only the game id and the new date, not the user name the other overload sends.
        /// The date is written with the invariant culture, so every device sends it month-first.
        /// </summary>
        public async Task<object> UnpostponeScheduleByID(int selectedScheduleId, DateTime StartDate)
        {
            // The "d" format gives only the date part, so any time of day in StartDate is dropped
            // from the request.
            var result = await DataService.postDataToService(ScheduleEndPointCoach.SCHEDULE_RESCHEDULE_BYID + CoachAttribute.QUESTION_MARK + CoachAttribute.GAME_ID + selectedScheduleId.ToString() + CoachAttribute.AMPERSAND + CoachAttribute.DATE + StartDate.ToString("d", System.Globalization.CultureInfo.InvariantCulture)).ConfigureAwait(true);
            return result;
        }

        /// <summary>
        /// Builds the download query from the schedule's GameAttachmentId and passes the local path
        /// to getFileFromService. It returns that call's bool as it is.
        /// </summary>
        public async Task<bool> GetGameAttachment(Models.ScheduleMobile _SelectedSchedule, string FileLocalLocation)
        {
            var result = await DataService.getFileFromService(ScheduleEndPointCoach.SCHEDULE_GET_GAME_ATTACHMENT + CoachAttribute.QUESTION_MARK + CoachAttribute.GAME_ATTACHMENT_ID+_SelectedSchedule.GameAttachmentId.ToString(), FileLocalLocation);
            return result;
        }
        public async Task<object> DeleteGameAttachment(Models.ScheduleMobile _SelectedSchedule)
        {
            // Uses the same query shape as GetGameAttachment but calls getDataFromService,
            // returning the raw reply.
            var result = await DataService.getDataFromService(ScheduleEndPointCoach.SCHEDULE_DELETE_GAME_ATTACHMENT + CoachAttribute.QUESTION_MARK + CoachAttribute.GAME_ATTACHMENT_ID + _SelectedSchedule.GameAttachmentId.ToString());
            return result;
        }        
        public async Task<object> GetTodaysEventsMobile(EventSearchInfo tesInfo)
        {
            // With UTC handling, Json.NET writes dates as UTC. For example, a local 09:00 on a
            // device at UTC+2 is sent as 07:00Z, so the service gets one time basis whatever the
            // device's zone.
            Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
            settings.DateTimeZoneHandling = Newtonsoft.Json.DateTimeZoneHandling.Utc;
            
            var endPoint = ScheduleEndPointCoach.SCHEDULE_GET_TODAY_EVENTS_MOBILE;
            var dataToPost = Newtonsoft.Json.JsonConvert.SerializeObject(tesInfo, settings);
            object result = await DataService.postDataToService(endPoint, dataToPost);
            return result;
        }
        /// <summary>
        /// Both ids arrive as strings and go into the query unchanged; CoachAttribute.SLASH comes
        /// before the query separator.
        /// </summary>
        public async Task<object> CancelPracticeById(string _selectedPratice, string UserId)
        {
           var result =  await DataService.postDataToService(ScheduleEndPointCoach.SCHEDULE_CANCEL_PRACTICE_BY_ID + CoachAttribute.SLASH  + CoachAttribute.QUESTION_MARK + CoachAttribute.USER_ID + UserId + CoachAttribute.AMPERSAND + CoachAttribute.PRACTICE_ID + _selectedPratice).ConfigureAwait(true);
           return result;
        }
        /// <summary>
        /// The whole PostPractice object is serialized as the body, so every property it exposes to
        /// Json.NET is sent.
        /// </summary>
        public async Task<object> UpdatePractice(LorvaRel.Objects.PostPractice pp)
        {
            var url = ScheduleEndPointCoach.SCHEDULE_UPDATE_PRACTICE;
            var dataToPost = Newtonsoft.Json.JsonConvert.SerializeObject(pp);
            return await DataService.postDataToService(url, dataToPost).ConfigureAwait(true);      
        }

        /// <summary>
        /// Same pattern as UpdatePractice, with a PostSchedule body sent to the schedule update
        /// endpoint.
        /// </summary>
        public async Task<object> UpdateSchedule(LorvaRel.Objects.PostSchedule ps)
        {
            var url = ScheduleEndPointCoach.SCHEDULE_UPDATE_SCHEDULE;
            var dataToPost = Newtonsoft.Json.JsonConvert.SerializeObject(ps);
            return await DataService.postDataToService(url, dataToPost).ConfigureAwait(true);            
        }

        /// <summary>
        /// Serializes the collection as a JSON array to the delete endpoint; the overload below
        /// does the same for GamesXref items.
        /// </summary>
        public async Task<bool> DeleteGameXref(ObservableCollection<Models.GameXrefMobile> RemoveGameXrefs)
        {          
            var url = ScheduleEndPointCoach.SCHEDULE_DELETE_GAME_XREF;
            var dataToPost = Newtonsoft.Json.JsonConvert.SerializeObject(RemoveGameXrefs);
            return await DataService.postDataToService(url, dataToPost).ConfigureAwait(true);
        }

        /// <summary>
        /// Posts to the same endpoint as the GameXrefMobile overload, so the service gets the same
        /// array shape built from a different item type.
        /// </summary>
        public async Task<bool> DeleteGameXref(ObservableCollection<GamesXref> RemoveGameXrefs)
        {
            var url = ScheduleEndPointCoach.SCHEDULE_DELETE_GAME_XREF;
            var dataToPost = Newtonsoft.Json.JsonConvert.SerializeObject(RemoveGameXrefs);
            return await DataService.postDataToService(url, dataToPost).ConfigureAwait(true);
        }

        /// <summary>
        /// Add and edit share one endpoint; the list is sent as a single JSON array.
        /// </summary>
        public async Task<object> AddEditGameXref(ObservableCollection<Models.GameXrefMobile> NewGameXrefs)
        {
            var url = ScheduleEndPointCoach.SCHEDULE_ADD_EDIT_GAME_XREF;
            var dataToPost = Newtonsoft.Json.JsonConvert.SerializeObject(NewGameXrefs);
            return await DataService.postDataToService(url, dataToPost).ConfigureAwait(true);
        }

        public async Task<object> AddEditGameXref(ObservableCollection<GamesXref> NewGameXrefs)
        {
            var url = ScheduleEndPointCoach.SCHEDULE_ADD_EDIT_GAME_XREF;
            var dataToPost = Newtonsoft.Json.JsonConvert.SerializeObject(NewGameXrefs);
            return await DataService.postDataToService(url, dataToPost).ConfigureAwait(true);
        }

        /// <summary>
        /// The game id is taken as a string and appended after CoachAttribute.GAME_ID without
        /// conversion.
        /// </summary>
        public async Task<object> GetGameXref(string SelectedSchedule)
        {
            var url = ScheduleEndPointCoach.SCHEDULE_GET_GAME_XREF + CoachAttribute.QUESTION_MARK + CoachAttribute.GAME_ID + SelectedSchedule;
            return await DataService.getDataFromService(url).ConfigureAwait(true);
        }      

        public async Task<object> GetSingleGameMobileByGuid(string UserGuid, string gameGUID)
        {
            // Path segments: the endpoint, SLASH, the given user guid, SLASH, then the game guid.
            // The user guid comes from the argument, not App.CurrentUser.
            return await DataService.getDataFromService(ScheduleEndPointCoach.SCHEDULE_GET_SINGLE_GAME_MOBILE_BY_GUID + CoachAttribute.SLASH + UserGuid + CoachAttribute.SLASH + gameGUID).ConfigureAwait(true);
        }

        public async Task<object> GetSinglePracticeMobileByGuid(string UserGuid, string PracticeGuid)
        {
            // Same path shape as GetSingleGameMobileByGuid, with the practice guid as the last
            // segment.
            return await DataService.getDataFromService(ScheduleEndPointCoach.SCHEDULE_GET_SINGLE_PRACTICE_MOBILE_BY_GUID + CoachAttribute.SLASH + UserGuid + CoachAttribute.SLASH + PracticeGuid).ConfigureAwait(true);
        }
        
   
    }
}
