/*
 * Makes the coach app's district-level API requests through one shared instance. One method posts
 * a JSON body to fetch the current school year for the app mode. The other builds a query-string
 * URL from CoachAttribute pieces and parses the reply as untyped JSON.
 */
using Newtonsoft.Json;
using Plugin.Firebase.CloudMessaging;
using RalriVio.CoachApiCall.CoachEndpoints;
using RalriVio.Helpers;
using RalriVio.Models;
using System;
using System.Threading.Tasks;

namespace RalriVio.CoachApiCall
{
    public class MainApiCallCoach
    {
        private static MainApiCallCoach mainApiCallCoach = null;
        public static MainApiCallCoach Get()
        {
            // The instance is created on the first call, and every later call returns that same
            // object.
            if (mainApiCallCoach == null)
            {
                mainApiCallCoach = new MainApiCallCoach();
            }
            return mainApiCallCoach;
        }
        public async Task<Object> GetCurrentSchoolYearByModeType()
        {
            return await DataService.PostAsync<SchoolYearGetModel>(MainEndPointCoach.MAIN_GET_CURRENT_SCHOOL_YEAR_BY_MODE_TYPE, (dynamic)new
            {
                // ModeType is sent as the enum's integer value, and CurrentDate as the local date
                // with a four-digit year and two-digit month and day.
                ModeType = CommonHelper.ConvertEnumToInt(App.CoachAppMode),
                CurrentDate = DateTime.Now.ToString("yyyy-MM-dd")
            });
        }

        public async Task<Object> GetDistrictSeasons()
        {
            String url = MainEndPointCoach.MAIN_GET_DISTRICT_SEASONS + CoachAttribute.QUESTION_MARK
                + CoachAttribute.DISTRICT_ID + CommonHelper.ConvertToString(App.DistrictID);

            // The non-generic DeserializeObject returns Newtonsoft JSON objects rather than a
            // typed model, so callers must inspect the result themselves.
            return JsonConvert.DeserializeObject(CommonHelper.ConvertToString(await DataService.getDataFromService
                (url)));
        }
    }
}
