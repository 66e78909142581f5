using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using LorvaRel.Objects;
using Newtonsoft.Json;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PublicApiCall.PublicEndpoint;

namespace RalriVio.PublicApiCall
{
    //Used to call API and get back models from method calls
    public class EventApiCallPublic
    {
        //Sets isntance of API call
        static EventApiCallPublic eventApiCallPublic;

        //Get Instance of EventApiCall in public call
        public static EventApiCallPublic Get()
        {
            if (eventApiCallPublic == null)
                eventApiCallPublic = new EventApiCallPublic();

            return eventApiCallPublic;
        }

        /// <summary>
        /// The signed-in user's favorite team schedules; null when nothing came back.
        /// </summary>
        public async Task<ObservableCollection<FavoriteScheduleCell>> GetFavoriteSchedules()
        {
            string resultJson = await RestService.Get(EventEndpointPublic.EVENT_GET_FAVORITE_SCHEDULE + PublicAttribute.QUESTION_MARK + PublicAttribute.PARENT_ID + App.CurrentUser.UserGuid.ToString());

            if (!String.IsNullOrEmpty(resultJson))
                return JsonConvert.DeserializeObject<ObservableCollection<FavoriteScheduleCell>>(resultJson);

            return null;
        }

        /// <summary>
        /// Adds the team to the user's favorites; gives the answer as text (null on failure).
        /// </summary>
        public async Task<string> SaveFavoriteSchedule(Guid parentId, int teamId)
        {
            var body = JsonConvert.SerializeObject(new { ParentID = parentId, TeamID = teamId });
            return await RestService.Post(EventEndpointPublic.EVENT_SAVE_FAVORITE_SCHEDULE, body);
        }

        /// <summary>
        /// Removes a favorite; gives the answer as text (null on failure).
        /// </summary>
        public async Task<string> DeleteFavoriteSchedule(int favoriteScheduleId)
        {
            var body = JsonConvert.SerializeObject(new { FavoriteScheduleID = favoriteScheduleId });
            return await RestService.Post(EventEndpointPublic.EVENT_DELETE_FAVORITE_SCHEDULE + PublicAttribute.QUESTION_MARK + PublicAttribute.FAVORITE_SCHEDULE_ID + favoriteScheduleId, body);
        }

        /// <summary>
        /// Turns the game alerts of a favorite on ("True") or off ("False").
        /// </summary>
        public async Task<string> UpdateFavoriteSchedulePreference(int favoriteScheduleId, string sendGameAlert)
        {
            string endpoint = EventEndpointPublic.EVENT_UPDATE_FAVORITE_SCHEDULE_PREFERENCE + PublicAttribute.QUESTION_MARK + PublicAttribute.FAVORITE_SCHEDULE_ID + favoriteScheduleId
                + PublicAttribute.AMPERSAND + PublicAttribute.SEND_GAME_ALERT + sendGameAlert;
            var body = JsonConvert.SerializeObject(new { FavoriteScheduleID = favoriteScheduleId, SendGameAlert = sendGameAlert });
            return await RestService.Post(endpoint, body);
        }

        /// <summary>
        /// The public schedule of a team; null when nothing came back.
        /// </summary>
        public async Task<ScheduleModel[]> GetPublicScheduleByTeamID(string teamId)
        {
            string resultJson = await RestService.Get(EventEndpointPublic.EVENT_GET_PUBLIC_SCHEDULE_BY_TEAM_ID + PublicAttribute.QUESTION_MARK + PublicAttribute.TEAM_ID + teamId);

            if (!String.IsNullOrEmpty(resultJson))
                return JsonConvert.DeserializeObject<ScheduleModel[]>(resultJson);

            return null;
        }

        /// <summary>
        /// The next five events of the user's teams, as the JSON text that came back (null on
        /// failure); the caller reads it.
        /// </summary>
        public async Task<string> GetNext5EventsByAccountID(Guid accountId)
        {
            return await RestService.Get(EventEndpointPublic.EVENT_GET_NEXT_5_EVENTS_BY_ACCOUNT_ID + PublicAttribute.QUESTION_MARK + PublicAttribute.ACCOUNT_ID + accountId.ToString());
        }

        /// <summary>
        /// The cross-references (officials, buses, ...) of a game; an empty list when nothing came
        /// back.
        /// </summary>
        public async Task<List<GameXrefMobile>> GetGameXrefs(string gameId)
        {
            string resultJson = await RestService.Get(EventEndpointPublic.EVENT_GET_GAME_XREFS + PublicAttribute.QUESTION_MARK + PublicAttribute.GAME_ID + gameId);

            if (!String.IsNullOrEmpty(resultJson))
                return JsonConvert.DeserializeObject<List<GameXrefMobile>>(resultJson) ?? new List<GameXrefMobile>();

            return new List<GameXrefMobile>();
        }

        /// <summary>
        /// The same cross-references for the alert detail page, as the shared model.
        /// </summary>
        public async Task<List<GamesXref>> GetGameXrefsAlerts(string gameId)
        {
            string resultJson = await RestService.Get(EventEndpointPublic.EVENT_GET_GAME_XREFS + PublicAttribute.QUESTION_MARK + PublicAttribute.GAME_ID + gameId);

            if (!String.IsNullOrEmpty(resultJson))
                return JsonConvert.DeserializeObject<List<GamesXref>>(resultJson) ?? new List<GamesXref>();

            return new List<GamesXref>();
        }

        /// <summary>
        /// Downloads a game's attachment to localPath; true when the file was written.
        /// </summary>
        public async Task<bool> GetGameAttachment(int? gameAttachmentId, string localPath)
        {
            return await RestService.DownloadFile(EventEndpointPublic.EVENT_GET_GAME_ATTACHMENT + PublicAttribute.QUESTION_MARK + PublicAttribute.GAME_ATTACHMENT_ID + gameAttachmentId, localPath);
        }

        /// <summary>
        /// The game an alert is about, as it was when the alert (historyId) was sent; null when
        /// nothing came back. A private schedule comes back with ID 0.
        /// </summary>
        public async Task<AlertGameDetail> GetAlertGameDetailByID(string gameGuid, int? historyId)
        {
            string resultJson = await RestService.Get(EventEndpointPublic.EVENT_GET_ALERT_GAME_DETAIL_BY_ID + PublicAttribute.QUESTION_MARK + PublicAttribute.GAME_GUID + gameGuid
                + PublicAttribute.AMPERSAND + PublicAttribute.HISTORY_ID + CommonHelper.ConvertToString(historyId));

            if (!String.IsNullOrEmpty(resultJson))
                return JsonConvert.DeserializeObject<AlertGameDetail>(resultJson);

            return null;
        }

        /// <summary>
        /// The practice an alert is about; null when nothing came back.
        /// </summary>
        public async Task<AlertPracticeDetail> GetAlertPracticeDetailByID(string practiceGuid, int? historyId)
        {
            string resultJson = await RestService.Get(EventEndpointPublic.EVENT_GET_ALERT_PRACTICE_DETAIL_BY_ID + PublicAttribute.QUESTION_MARK + PublicAttribute.PRACTICE_GUID + practiceGuid
                + PublicAttribute.AMPERSAND + PublicAttribute.HISTORY_ID + CommonHelper.ConvertToString(historyId));

            if (!String.IsNullOrEmpty(resultJson))
                return JsonConvert.DeserializeObject<AlertPracticeDetail>(resultJson);

            return null;
        }
    }
}
