using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using Newtonsoft.Json;
using RalriVio.CoachApiCall;
using RalriVio.PageModels.Emr.Injury;

namespace RalriVio.Helpers
{
    /// <summary>
    /// Loads the reference details (district list entries) that an injury has selected under one
    /// header, for the injury being edited on the new-injury page.
    /// </summary>
    public static class InjuryDetailLoader
    {
        /// <summary>
        /// The header is named as the screens name it ("Related Injury Ref", "Referrals", ...);
        /// spaces and underscores and case don't count. A name that is no InjuryRefHeader, an
        /// injury that is not saved yet (InjuryId 0) or one that can't be read gives an empty list.
        /// The details come from App.InjuryRefDetails, in the injury's order.
        /// </summary>
        public static async Task<List<InjuryRefDetail>> LoadSelectedInjuryRefDetailsAsync(EMRNewInjuryPageModel model, string headerName)
        {
            var selected = new List<InjuryRefDetail>();
            if (model is null || model.InjuryId <= 0 || !TryGetHeader(headerName, out var header))
            {
                return selected;
            }
            try
            {
                var result = await AthleteApiCallCoach.Get().GetInjuryInformation(CommonHelper.ConvertToString(model.InjuryId));
                if (result is null)
                {
                    return selected;
                }
                var injury = JsonConvert.DeserializeObject<InjuryInfo>(CommonHelper.ConvertToString(result));
                if (injury?.InjuryReferences is null)
                {
                    return selected;
                }
                var details = App.InjuryRefDetails ?? Enumerable.Empty<InjuryRefDetail>();
                foreach (var reference in injury.InjuryReferences.Where(x => x.InjuryRefHeader == header))
                {
                    var detail = details.FirstOrDefault(x => x.InjuryRefDetailId == reference.InjuryRefDetailId);
                    if (detail != null)
                    {
                        selected.Add(detail);
                    }
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, nameof(InjuryDetailLoader) + NewRelicConstant.DOT + nameof(LoadSelectedInjuryRefDetailsAsync));
            }
            return selected;
        }

        private static bool TryGetHeader(string headerName, out InjuryRefHeader header)
        {
            header = default;
            if (string.IsNullOrWhiteSpace(headerName))
            {
                return false;
            }
            var key = new string(headerName.Where(c => c != ' ' && c != '_').ToArray());
            foreach (var name in Enum.GetNames(typeof(InjuryRefHeader)))
            {
                if (string.Equals(name.Replace("_", string.Empty), key, StringComparison.OrdinalIgnoreCase))
                {
                    header = Enum.Parse<InjuryRefHeader>(name);
                    return true;
                }
            }
            return false;
        }
    }
}
