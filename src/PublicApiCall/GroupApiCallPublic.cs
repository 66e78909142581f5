/*
 * Builds query-string URLs for group lookups and returns the JSON responses deserialized into
 * collections. Each lookup narrows the previous one: sports are filtered by school, levels by
 * school and sport, and teams by school, sport and level, so a caller passes ids chosen from
 * earlier results. All methods share one lazily created instance, and the deserializing ones
 * return null when the response is null or empty.
 */
using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio.Helpers;
using RalriVio.Models.APIModel;
using RalriVio.PublicApiCall.PublicEndpoint;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace RalriVio.PublicApiCall
{
    public class GroupApiCallPublic
    {
        private static GroupApiCallPublic groupApiCallPublic;
        public static GroupApiCallPublic Get()
        {
            if (groupApiCallPublic == null)
            {
                groupApiCallPublic = new GroupApiCallPublic();
            }
            return groupApiCallPublic;
        }
        public async Task<ObservableCollection<IDValuePair>> GetSports(int schoolId)
        {
            // For schoolId 12 the URL is GROUP_GET_SPORTS, then QUESTION_MARK, then SCHOOL_ID,
            // then "12", joined in that order; the constants supply the separator and the key
            // name.
            var response = await RestService.Get(GroupEndpointPublic.GROUP_GET_SPORTS + PublicAttribute.QUESTION_MARK + PublicAttribute.SCHOOL_ID + schoolId.ToString());
            if (!string.IsNullOrEmpty(response))
            {
                var commonResponse = JsonConvert.DeserializeObject<ObservableCollection<IDValuePair>>(response);
                return commonResponse;
            }
            return null;
        }
        public async Task<ObservableCollection<IDValuePair>> GetLevels(int schoolId, int sportId)
        {
            var response = await RestService.Get(GroupEndpointPublic.GROUP_GET_LEVELS + PublicAttribute.QUESTION_MARK + PublicAttribute.SCHOOL_ID + schoolId.ToString() + PublicAttribute.AMPERSAND + PublicAttribute.SPORT_ID + sportId.ToString());
            if (!string.IsNullOrEmpty(response))
            {
                var commonResponse = JsonConvert.DeserializeObject<ObservableCollection<IDValuePair>>(response);
                return commonResponse;
            }
            return null;
        }
        public async Task<ObservableCollection<IDValuePair>> GetTeams(int schoolId, int sportId, int levelId)
        {
            // AMPERSAND goes between each key-value segment, so the query order school, sport,
            // level is fixed by this concatenation.
            var response = await RestService.Get(GroupEndpointPublic.GROUP_GET_TEAMS + PublicAttribute.QUESTION_MARK + PublicAttribute.SCHOOL_ID + schoolId.ToString() + PublicAttribute.AMPERSAND + PublicAttribute.SPORT_ID + sportId.ToString() + PublicAttribute.AMPERSAND + PublicAttribute.LEVEL_ID + levelId.ToString());
            if (!string.IsNullOrEmpty(response))
            {
                var commonResponse = JsonConvert.DeserializeObject<ObservableCollection<IDValuePair>>(response);
                return commonResponse;
            }
            return null;
        }
        public async Task<List<TeamModel>> GetTeamById(string teamId)
        {
            // The team id is appended directly to the endpoint with no query key, and the result
            // is deserialized as a list even though only one id is given.
            var response = await RestService.Get(GroupEndpointPublic.GROUP_GET_TEAM_BY_ID + teamId);
            if (!string.IsNullOrEmpty(response))
            {
                var commonResponse = JsonConvert.DeserializeObject<List<TeamModel>>(response);
                return commonResponse;
            }
            return null;
        }
        public async Task<string> GetTeamsByStudentID(string studentId, string defaultDateFormat)
        {
            var endPoint = $"{GroupEndpointPublic.GROUP_GET_TEAMS_BY_STUDENT_ID}{studentId}{PublicAttribute.QUESTION_MARK}{PublicAttribute.IS_DEFAULT_DATE_FORMAT}{defaultDateFormat}";
            // Unlike the other lookups, the raw response string is returned without deserializing,
            // so a null or empty response reaches the caller unchanged.
            return await RestService.Get(endPoint);
        }
    }
}
