using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json;

namespace RalriVio.PageModels.Emr.Injury
{
    public partial class EMRNewInjuryOverviewPageModel : BasePageModel
    {
        /// <summary>
        /// Loads one injury, rebuilds its readable labels and row flags, then sizes the details
        /// panel. Any exception ends in the catch below and is not rethrown.
        /// </summary>
        public async Task GetInjuryInfo(Guid? districtId = null)
        {
            try
            {
                ShowLoading();
                int RowHeight = 70, ExtraHeight = 120;
                // The label builders below read App.InjuryRefDetailsPro. The reference table is
                // fetched only when it is empty, so later loads reuse the cached list even for
                // another district.
                if (App.InjuryRefDetailsPro.Count() == 0)
                {
                    await App.GetInjuryRefDetailsPro(districtId);
                }

                // With no district, the string form of Guid.Empty is sent.
                var response = await AthleteApiCallCoach.Get().GetInjuryInformationWithInjuryIdOrDistrictId(CommonHelper.ConvertToString(_injuryInfo.InjuryID), CommonHelper.ConvertToString(districtId ?? Guid.Empty));

                if (response != null)
                {
                    var InjuryResponse = JsonConvert.DeserializeObject<InjuryInfo>(CommonHelper.ConvertToString(response));
                    // ModeType is not taken from the server. It is copied from the current object
                    // before the next line replaces that object.
                    InjuryResponse.ModeType = _injuryInfo.ModeType;
                    _injuryInfo = InjuryResponse;

                    App.SelectedInjuryInfo = _injuryInfo;
                    // A null IsConcussion shows as "No".
                    Concussion = App.SelectedInjuryInfo.IsConcussion == true ? "Yes" : "No";
                    await GetInjuryFileList();
                    // These builders must finish before the Show* flags below, because each flag
                    // tests the string its builder sets.
                    GetBodySites();
                    GetAnatomicalSites();
                    GetInjuryTypes();
                    GetObseration();
                    GetPalpations();
                    await GetMedicalNotes();

                    // Coach notes are fetched only in Coach mode.
                    if (App.CurrentAppMode == AppMode.Coach)
                    {
                        await GetCoachNotes();
                    }

                    await GetChatHistory(true);
                    // The athlete search runs only when no athlete is already selected.
                    if (App.SelectedAthlete == null)
                    {
                        await SearchAthleteTask();
                    }

                    await GetAllTreatments();

                    // This is a double, so the height below is computed as a double.
                    var totalRows = 0.0;
                    ShowBodySites = !string.IsNullOrEmpty(BodySites);
                    if (ShowBodySites)
                    {
                        totalRows++;
                    }

                    ShowAnatomicalSites = !string.IsNullOrEmpty(AnatomicalSites);
                    if (ShowAnatomicalSites)
                    {
                        totalRows++;
                    }

                    ShowAnatomicalSubSites = !string.IsNullOrEmpty(AnatomicalSubSites);
                    if (ShowAnatomicalSubSites)
                    {
                        totalRows++;
                    }

                    ShowInjuryTypes = !string.IsNullOrEmpty(InjuryTypes);
                    if (ShowInjuryTypes)
                    {
                        totalRows++;
                    }

                    ShowObseration = !string.IsNullOrEmpty(Obseration);
                    if (ShowObseration)
                    {
                        totalRows++;
                    }

                    ShowPalpations = !string.IsNullOrEmpty(Palpations);
                    if (ShowPalpations)
                    {
                        totalRows++;
                    }

                    // Each visible row adds 70 to a base of 120. Three rows give 3 * 70 + 120 =
                    // 330, and no rows give 120.
                    Injuryheigt = (totalRows * RowHeight) + ExtraHeight;
                    InjuryDetailsHeight = Injuryheigt;

                    ShowRatePopup();
                    ShowAddFileOption();
                    HideLoading();
                }
            }
            catch (Exception e)
            {
                // Hides the loading state on failure as well, including failures thrown by the
                // builders and loaders above.
                HideLoading();
                App.GlobalLog(e, NewRelicConstant.EMR_NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_INFO);
            }
        }

        public string AnatomicalSites
        {
            get
            {
                return _anatomicalSites;
            }
            set
            {
                _anatomicalSites = value;
                onPropChange(nameof(AnatomicalSites));
            }
        }

        public string AnatomicalSubSites
        {
            get
            {
                return _anatomicalSubSites;
            }
            set
            {
                _anatomicalSubSites = value;
                onPropChange(nameof(AnatomicalSubSites));
            }
        }


        public bool ShowAnatomicalSites
        {
            get
            {
                return _showAnatomicalSites;
            }
            set
            {
                _showAnatomicalSites = value;
                onPropChange(nameof(ShowAnatomicalSites));
            }
        }


        public bool ShowAnatomicalSubSites
        {
            get
            {
                return _showAnatomicalSubSites;
            }
            set
            {
                _showAnatomicalSubSites = value;
                onPropChange(nameof(ShowAnatomicalSubSites));
            }
        }

        /// <summary>
        /// Site labels come from the cached table, in table order. An injury reference that matches
        /// no table entry adds nothing, and a repeated id in the injury yields one label.
        /// </summary>
        private void GetAnatomicalSites()
        {
            var t1RefDetail = App.InjuryRefDetailsPro
          .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SiteOfInjuryPro))
          .Select(o => new InjuryRefDetailSelectedPro(o))
          .ToList();

            if (_injuryInfo.InjuryReferences.Any(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SiteOfInjuryPro)))
            {
                var anaSites = _injuryInfo.InjuryReferences
                    .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SiteOfInjuryPro))
                    .ToList();
                var match = t1RefDetail.Where(t => anaSites.Any(x => x.InjuryRefDetailId == t.InjuryRefDetailId)).Select(t => t.PrimaryValue).ToList();

                // When nothing matches, the result is empty, which hides the site row.
                AnatomicalSites = match.Count > 0 ? string.Join(", ", match) : string.Empty;
            }
            else
            {
                AnatomicalSites = string.Empty;
            }

            if (_injuryInfo.InjuryReferences.Any(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SubSiteOfInjuryPro)))
            {
                var anaSubSites = _injuryInfo.InjuryReferences
                    .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SubSiteOfInjuryPro))
                    .ToList();
                // Sub-sites take RefValue from the injury references themselves rather than from
                // the table, so they keep the injury's order and any duplicates.
                AnatomicalSubSites = string.Join(", ", anaSubSites.Select(x => x.RefValue));
            }
            else
            {
                AnatomicalSubSites = string.Empty;
            }
        }

        public string BodySites
        {
            get
            {
                return _bodySites;
            }
            set
            {
                _bodySites = value;
                onPropChange(nameof(BodySites));
            }
        }
        public bool ShowBodySites
        {
            get
            {
                return _showBodySites;
            }
            set
            {
                _showBodySites = value;
                onPropChange(nameof(ShowBodySites));
            }
        }

        /// <summary>
        /// Body-side labels follow the cached table order. BodySites is assigned only when the
        /// injury has at least one body-side reference.
        /// </summary>
        private void GetBodySites()
        {
            List<InjuryRefDetailSelectedPro> bodySides = new List<InjuryRefDetailSelectedPro>();
            foreach (var ite in App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.BodySidePro)))
            {
                bodySides.Add(new InjuryRefDetailSelectedPro(ite));
            }
            var bodyText = string.Empty;
            var countInj = _injuryInfo.InjuryReferences.Count(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.BodySidePro));
            if (countInj > 0)
            {
                var injur = _injuryInfo.InjuryReferences.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.BodySidePro)).ToList();
                foreach (var sub in bodySides)
                {
                    if (injur.FirstOrDefault(x => x.InjuryRefDetailId == sub.InjuryRefDetailId) is not null)
                        bodyText = bodyText + sub.PrimaryValue + ", ";
                }
                // Removes the trailing ", " added after the last label. For example, "Left, "
                // (length 6) becomes Substring(0, 4), which is "Left".
                bodyText = bodyText.Substring(0, bodyText.Length - 2);
                BodySites = bodyText;
            }
        }

        public string InjuryTypes
        {
            get
            {
                return _injuryTypes;
            }
            set
            {
                _injuryTypes = value;
                onPropChange(nameof(InjuryTypes));
            }
        }
        public bool ShowInjuryTypes
        {
            get
            {
                return _showInjuryTypes;
            }
            set
            {
                _showInjuryTypes = value;
                onPropChange(nameof(ShowInjuryTypes));
            }
        }

        /// <summary>
        /// The HashSet makes each membership test constant time. Labels follow the table order, and
        /// an id repeated in the injury still gives one label.
        /// </summary>
        private void GetInjuryTypes()
        {
            var t4RefDetail = App.InjuryRefDetailsPro
            .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InjuryTypePro))
            .Select(o => new InjuryRefDetailSelectedPro(o))
            .ToList();

            if (_injuryInfo.InjuryReferences.Any(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InjuryTypePro)))
            {
                var injuryTypeIds = _injuryInfo.InjuryReferences
                    .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InjuryTypePro))
                    .Select(x => x.InjuryRefDetailId)
                    .ToHashSet();

                var match = t4RefDetail.Where(t => injuryTypeIds.Contains(t.InjuryRefDetailId)).Select(t => t.PrimaryValue).ToList();
                // With no matches, Join returns an empty string, so ShowInjuryTypes becomes false.
                InjuryTypes = string.Join(", ", match);
            }
            else
            {
                InjuryTypes = string.Empty;
            }
        }

        public string Obseration
        {
            get
            {
                return _obseration;
            }
            set
            {
                _obseration = value;
                onPropChange(nameof(Obseration));
            }
        }

        public bool ShowObseration
        {
            get
            {
                return _showObseration;
            }
            set
            {
                _showObseration = value;
                onPropChange(nameof(ShowObseration));
            }
        }

        /// <summary>
        /// This uses the same table-order, hash-set match as GetInjuryTypes, applied to the
        /// observations header.
        /// </summary>
        private void GetObseration()
        {
            var t5RefDetail = App.InjuryRefDetailsPro
            .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.ObservationsPro))
            .Select(o => new InjuryRefDetailSelectedPro(o)).ToList();

            if (_injuryInfo.InjuryReferences.Any(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.ObservationsPro)))
            {
                var observationRefIds = _injuryInfo.InjuryReferences
                    .Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.ObservationsPro))
                    .Select(x => x.InjuryRefDetailId)
                    .ToHashSet();

                var match = t5RefDetail.Where(t => observationRefIds.Contains(t.InjuryRefDetailId)).Select(t => t.PrimaryValue).ToList();
                Obseration = string.Join(", ", match);
            }
            else
            {
                Obseration = string.Empty;
            }
        }

        public string Palpations
        {
            get
            {
                return _palpations;
            }
            set
            {
                _palpations = value;
                onPropChange(nameof(Palpations));
            }
        }

        public bool ShowPalpations
        {
            get
            {
                return _showPalpations;
            }
            set
            {
                _showPalpations = value;
                onPropChange(nameof(ShowPalpations));
            }
        }
    }
}
