using NewRelic.MAUI.Plugin;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.Services;
using RalriVio.Views.Coach;

namespace RalriVio.PageModels.Coach
{
    public partial class NewInjuryOverviewPageModel : BasePageModel
    {
        /// <summary>
        /// Returns the fetched injury, or the passed one unchanged when the call returns null or
        /// throws. The district comes from _injuryInfo, not from the argument.
        /// </summary>
        private async Task<InjuryInfo> GetInjuryInfoDetails(InjuryInfo injury)
        {
            #region ForEdit
            var res = injury;
            try
            {
                ShowLoading();
                var response1 = await AthleteApiCallCoach.Get().GetInjuryInformationWithDistrict(CommonHelper.ConvertToString(injury.InjuryID), CommonHelper.ConvertToString(_injuryInfo.districtId));
                // Hidden before parsing, and the catch hides it too, so a failed call or parse
                // does not leave the loader shown.
                HideLoading();
                if (response1 != null)
                {
                    res = JsonConvert.DeserializeObject<InjuryInfo>(CommonHelper.ConvertToString(response1));
                }
            }
            catch (Exception ex) { HideLoading(); App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_INFO_DETAILS); }

            return res;
            #endregion
        }

        public string InjuryDate { get; set; }
        public string InjuryTime { get; set; }

        /// <summary>
        /// Loads reference details and the injury, then its files, text sections, notes, chat,
        /// athlete and treatments, and sizes the details area. Exceptions are logged, not rethrown.
        /// </summary>
        public async Task GetInjuryInfo(Guid? districtId = null)
        {
            try
            {
                ShowLoading();
                bool isGetPro = App.Settings.GetProVersion();
                #region Get Injury ref details
                if (isGetPro)
                {
                    // Reference details are fetched only when the cached list is empty. The pro
                    // and standard lists are cached separately.
                    if (!App.InjuryRefDetailsPro.Any())
                        await App.GetInjuryRefDetailsPro(districtId);
                }
                else
                {
                    if (!App.InjuryRefDetails.Any())
                        await App.GetInjuryRefDetails(districtId);
                }
                #endregion
                var response = await AthleteApiCallCoach.Get().GetInjuryInformationWithInjuryIdOrDistrictId(CommonHelper.ConvertToString(_injuryInfo.InjuryID), CommonHelper.ConvertToString(districtId ?? new Guid()));
                if (response != null)
                {
                    InjuryInfo responseInjuryInfo = JsonConvert.DeserializeObject<InjuryInfo>(CommonHelper.ConvertToString(response));
                    // ModeType is carried over from the current object so it survives the
                    // replacement.
                    responseInjuryInfo.ModeType = _injuryInfo.ModeType;
                    // Must be replaced before the builders below, which all read _injuryInfo.
                    _injuryInfo = responseInjuryInfo;
                    App.SelectedInjuryInfo = _injuryInfo;
                    // Reads App.SelectedInjuryInfo, so it must follow the assignment above.
                    Concussion = App.SelectedInjuryInfo.IsConcussion ? "Yes" : "No";
                    await GetInjuryFileList();
                    GetBodySites();
                    GetAnatomicalSites();
                    GetInjuryTypes();
                    GetObseration();
                    GetPalpations();
                    await GetMedicalNotes();
                    // Coach notes are fetched only in coach mode.
                    if (App.CurrentAppMode == AppMode.Coach)
                        await GetCoachNotes();
                    await GetChatHistory(true);
                    // The athlete is searched only when none is selected yet.
                    if (App.SelectedAthlete == null)
                        await SearchAthleteTask();
                    await GetAllTreatments();
                    // The text builders above must run first, since the visibility checks below
                    // read the strings they set.
                    double tabHeight = TempRemoveHeight;
                    #region BodySites
                    if (string.IsNullOrEmpty(BodySites))
                    {
                        ShowBodySites = false;
                    }
                    else
                    {
                        ShowBodySites = true;
                        tabHeight = tabHeight + SingleIteration;
                    }
                    #endregion
                    #region AnatomicalSites
                    if (string.IsNullOrEmpty(AnatomicalSites))
                    {
                        ShowAnatomicalSites = false;
                    }
                    else
                    {
                        ShowAnatomicalSites = true;
                        tabHeight = tabHeight + SingleIteration;
                    }
                    #endregion
                    #region InjuryTypes
                    if (string.IsNullOrEmpty(InjuryTypes))
                    {
                        ShowInjuryTypes = false;
                    }
                    else
                    {
                        ShowInjuryTypes = true;
                        tabHeight = tabHeight + SingleIteration;
                    }
                    #endregion
                    #region Observation
                    if (string.IsNullOrEmpty(Obseration))
                    {
                        ShowObseration = false;
                    }
                    else
                    {
                        ShowObseration = true;
                        tabHeight = tabHeight + SingleIteration;
                    }
                    #endregion
                    #region Palpation
                    if (string.IsNullOrEmpty(Palpations))
                    {
                        ShowPalpations = false;
                    }
                    else
                    {
                        ShowPalpations = true;
                        tabHeight = tabHeight + SingleIteration;
                    }
                    #endregion

                    // Each shown section adds SingleIteration to the base TempRemoveHeight before
                    // scaling by row height. With a base of 1, SingleIteration 1, row height 40
                    // and two sections shown, this gives 3 × 40 plus AdjustInjuryRowRowHeight.
                    Injuryheigt = tabHeight * InjurySingleRowHeight + AdjustInjuryRowRowHeight;
                    InjuryDetailsHeight = Injuryheigt;
                    HideLoading();
                }
            }
            catch (Exception ex) { App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_INFO); HideLoading(); }
        }

        #region AnatomicalSites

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

        /// <summary>
        /// Builds AnatomicalSites from the injury's selected anatomical-site references, named by
        /// their PrimaryValue in App.InjuryRefDetails.
        /// </summary>
        private void GetAnatomicalSites()
        {
            try
            {
                var anatomicalSites = new List<InjuryRefDetailSelected>();
                foreach (var item in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.AnatomicalSite))
                {
                    anatomicalSites.Add(new InjuryRefDetailSelected(item));
                }
                string sites = String.Empty;
                // When the injury has no anatomical-site references, AnatomicalSites is left as it
                // was, not cleared.
                if (_injuryInfo.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.AnatomicalSite) > 0)
                {
                    var selectedAnatomicalSites = _injuryInfo.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.AnatomicalSite).ToList();
                    // Walking the reference list, not the selection, puts names in reference-list
                    // order. A reference selected twice still appears once.
                    foreach (var item in anatomicalSites)
                    {
                        var selected = selectedAnatomicalSites.FirstOrDefault(x => x.InjuryRefDetailId == item.InjuryRefDetailId);
                        if (selected != null)
                        {
                            sites = sites + item.PrimaryValue + ", ";
                        }
                    }
                    // Drops the trailing separator: with StartIndex 0 and TrimEndLength 2, "Knee,
                    // Ankle, " becomes "Knee, Ankle". If no selected reference matches a reference
                    // detail, sites is still empty here, so a positive TrimEndLength makes
                    // Substring throw. The catch then logs it and AnatomicalSites keeps its old
                    // value.
                    sites = sites.Substring(StartIndex, sites.Length - TrimEndLength);
                    AnatomicalSites = sites;
                }
            }
            catch (Exception ex) { App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ANATOMICAL_SITES); }
        }
        #endregion

        #region BodySites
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
        /// Same rules as GetAnatomicalSites for body-site references: reference-list order, no
        /// clearing when none are selected, failures only logged.
        /// </summary>
        private void GetBodySites()
        {
            try
            {
                var bodySites = new List<InjuryRefDetailSelected>();
                foreach (var item in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.BodySite))
                {
                    bodySites.Add(new InjuryRefDetailSelected(item));
                }
                string sites = String.Empty;
                if (_injuryInfo.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.BodySite) > 0)
                {
                    var selectedAnatomicalSites = _injuryInfo.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.BodySite).ToList();
                    foreach (var item in bodySites)
                    {
                        var selected = selectedAnatomicalSites.FirstOrDefault(x => x.InjuryRefDetailId == item.InjuryRefDetailId);
                        if (selected != null)
                        {
                            sites = sites + item.PrimaryValue + ", ";
                        }
                    }
                    // Same trailing-separator trim as in GetAnatomicalSites, with the same throw
                    // when nothing matches.
                    sites = sites.Substring(StartIndex, sites.Length - TrimEndLength);
                    BodySites = sites;
                }
            }
            catch (Exception ex) { App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_BODY_SITES); }
        }
        #endregion

        #region InjuryTypes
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
        /// Same rules as GetAnatomicalSites for injury-type references.
        /// </summary>
        private void GetInjuryTypes()
        {
            try
            {
                var injuryTypes = new List<InjuryRefDetailSelected>();
                foreach (var item in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.InjuryType))
                {
                    injuryTypes.Add(new InjuryRefDetailSelected(item));
                }
                string types = String.Empty;
                if (_injuryInfo.InjuryReferences.Count(x => x.InjuryRefHeader == InjuryRefHeader.InjuryType) > 0)
                {
                    var selectedInjuryTypes = _injuryInfo.InjuryReferences.Where(x => x.InjuryRefHeader == InjuryRefHeader.InjuryType).ToList();
                    foreach (var item in injuryTypes)
                    {
                        var selected = selectedInjuryTypes.FirstOrDefault(x => x.InjuryRefDetailId == item.InjuryRefDetailId);
                        if (selected != null)
                        {
                            types = types + item.PrimaryValue + ", ";
                        }
                    }
                    // Same trailing-separator trim, with the same throw when nothing matches.
                    types = types.Substring(StartIndex, types.Length - TrimEndLength);
                    InjuryTypes = types;
                }
            }
            catch (Exception ex) { App.GlobalLog(ex, NewRelicConstant.NEW_INJURY_OVERVIEW_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_TYPES); }
        }
        #endregion

        #region Observation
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
        #endregion
    }
}
