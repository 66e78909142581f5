/*
 * Fetches a coach's lookup lists (schools, sports, levels, teams) from the remote service through
 * one lazily created shared instance. Each call builds either a URL path or a hand-written
 * JSON-like body and passes it to DataService. Typed methods deserialize the response into
 * IDValuePair lists and return null when the service returns null. The parameters narrow step by
 * step: a school id feeds sports, school and sport feed levels, and all three feed teams.
 */
using MvvmHelpers;
using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Helpers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RalriVio.CoachApiCall
{
    public partial class UserApiCallCoach
    {
        static UserApiCallCoach userApiCallCoach;

        /// <summary>
        /// Creates the instance on the first call and returns that same instance afterwards.
        /// </summary>
        public static UserApiCallCoach Get()
        {
            if (userApiCallCoach == null)
                userApiCallCoach = new UserApiCallCoach();
            return userApiCallCoach;
        }

        public async Task<List<IDValuePair>> GetSChools()
        {
            // ConfigureAwait(true) resumes on the captured context, so callers can update UI
            // directly after awaiting.
            var responseData = await DataService.getDataFromService(UserEndPointCoach.USER_GET_SCHOOLS, "", null).ConfigureAwait(true);
            // A null response yields null rather than an empty list, so callers must null-check.
            if (responseData != null)
                return JsonConvert.DeserializeObject<List<IDValuePair>>(CommonHelper.ConvertToString(responseData));
            else
                return null;
        }

        public async Task<List<IDValuePair>> GetSports(int SchoolId)
        {
            // The path appends school id, numeric app mode and school year, slash-separated; for
            // example, school 12 in mode 1 gives USER_GET_SPORTS + "12/1/" + year.
            var responseData = await DataService.getDataFromService(UserEndPointCoach.USER_GET_SPORTS + SchoolId.ToString() + CoachAttribute.SLASH + ((int)App.CoachAppMode).ToString()
                + CoachAttribute.SLASH + SchoolYear.GetSchoolYear().ToString(), "", null).ConfigureAwait(true);
            if (responseData != null)
                return JsonConvert.DeserializeObject<List<IDValuePair>>(CommonHelper.ConvertToString(responseData));
            else
                return null;
        }

        /// <summary>
        /// Returns the raw response undeserialized and takes the app mode explicitly instead of
        /// reading App.CoachAppMode.
        /// </summary>
        public async Task<object> GetSports(string SchoolId, int CoachAppMode)
        {
            return await DataService.getDataFromService($"{UserEndPointCoach.USER_GET_SPORTS}{SchoolId}{CoachAttribute.SLASH}{CoachAppMode}{CoachAttribute.SLASH}{SchoolYear.GetSchoolYear()}", "", null).ConfigureAwait(true);
        }

        public async Task<List<IDValuePair>> GetLevels(int SchoolId, int SportId)
        {
            string ApiEndpoint = UserEndPointCoach.USER_GET_LEVELS;
            // Keys are unquoted and ids are sent as quoted strings; LevelID and TeamID are "0" and
            // the date range is fixed.
            string Body = "{ SchoolID: \"" + SchoolId.ToString() + "\", SportID: \"" + SportId.ToString() + "\", LevelID: \"0\", TeamID:\"0\", StartDate:\"1/1/2000 \", EndDate: \"1/1/2001\" }";
            var responseData = await DataService.postDataToService(ApiEndpoint, Body, null).ConfigureAwait(true);
            if (responseData != null)
                return JsonConvert.DeserializeObject<List<IDValuePair>>(CommonHelper.ConvertToString(responseData));
            else
                return null;
        }

        public async Task<List<IDValuePair>> GetTeams(int SchoolId, int SportId, int LevelId)
        {
            string ApiEndpoint = UserEndPointCoach.USER_GET_TEAMS;
            // Same body shape as GetLevels, but LevelID carries the given LevelId.
            string Body = "{ SchoolID: \"" + SchoolId.ToString() + "\", SportID: \"" + SportId.ToString() + "\", LevelID: \"" + LevelId.ToString() + "\", TeamID:\"0\", StartDate:\"1/1/2000 \", EndDate: \"1/1/2001\" }";
            var responseData = await DataService.postDataToService(ApiEndpoint, Body, null).ConfigureAwait(true);
            if (responseData != null)
                return JsonConvert.DeserializeObject<List<IDValuePair>>(CommonHelper.ConvertToString(responseData));
            else
                return null;
        }
    }
}
