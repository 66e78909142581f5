/*
 * Fetches lists of schools from the server and turns the JSON reply into SchoolMini collections.
 * Each method returns null when the reply is null or empty. Get() creates one shared instance on
 * first use.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using RalriVio.Models;
using Newtonsoft.Json;
using RalriVio.PublicApiCall.PublicEndpoint;
using RalriVio.Models.APIModel;
using RalriVio.Helpers;

namespace RalriVio.PublicApiCall
{
    //Used to call API and get back models from method calls
    public class SchoolApiCallPublic
    {
        //Sets isntance of API call
        static SchoolApiCallPublic schoolApiCallPublic;

        //Get Instance of SchoolApiCall in public call
        public static SchoolApiCallPublic Get()
        {
            if (schoolApiCallPublic == null)
                schoolApiCallPublic = new SchoolApiCallPublic();

            return schoolApiCallPublic;
        }

        //Gets a list of schools given an account, always called with default date format
        public async Task<ObservableCollection<SchoolMini>> GetSchoolsByAccountID()
        {
            // The date format flag is always true. For example, the query becomes
            // "?AccountID=+<guid>&IsDefaultDateFormat=" followed by the converted true.
            string resultJson = await RalriVio.Helpers.RestService.Get(SchoolEndpointPublic.SCHOOL_GET_SCHOOLS_BY_ACCOUNT_ID + PublicAttribute.QUESTION_MARK + PublicAttribute.ACCOUNT_ID + PublicAttribute.PLUS + App.CurrentUser.UserGuid.ToString() + PublicAttribute.AMPERSAND + PublicAttribute.IS_DEFAULT_DATE_FORMAT + CommonHelper.ConvertToString(true));

            if (!String.IsNullOrEmpty(resultJson))
                return JsonConvert.DeserializeObject<ObservableCollection<SchoolMini>>(resultJson);

            return null;
        }
        public async Task<List<SchoolMini>> GetSchoolsByName(string name, string districtId )
        {
            // The name is appended as given, as in "?SchoolName=abc".
            string endpoint = SchoolEndpointPublic.SCHOOL_GET_SCHOOLS_BY_NAME + PublicAttribute.QUESTION_MARK + PublicAttribute.SCHOOL_NAME + name;
            // A null or empty districtId leaves out the district filter. A value of "7" gives
            // "?SchoolName=abc&DistrictId=7".
            if (!string.IsNullOrEmpty(districtId))
            {
                endpoint += PublicAttribute.AMPERSAND + PublicAttribute.DISTRICT_ID + districtId;

            }
            string resultJson = await RalriVio.Helpers.RestService.Get(endpoint);

            // A null or empty reply returns null rather than an empty list.
            if (!String.IsNullOrEmpty(resultJson))
                return JsonConvert.DeserializeObject<List<SchoolMini>>(resultJson);

            return null;
        }
    }
}
