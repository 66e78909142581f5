/*
 * Page model that lists an athlete's earlier injuries and opens the injury editor for the one
 * tapped. The constructor copies the list and the athlete's name, SID and DOB into bindable
 * properties and sizes the list view, but only for the FromChatScreen and FromNewMessage flows;
 * any other flow leaves them unset. ViewInjuryCmd checks connectivity and edit permission, fetches
 * full details through GetInjuryInfo, then builds a pro or basic injury page according to
 * App.Settings, loads reference data if it is missing, and pushes the page. The flow stored at
 * construction must be one of those two values, or the command throws and the exception is caught
 * and logged.
 */
using RalriVio.CoachApiCall;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Emr.Injury;
using RalriVio.PageModels.Shared;
using LorvaRel.Objects;
using Command = Microsoft.Maui.Controls.Command;

namespace RalriVio.PageModels.Coach;

public class PreExistingInjuryListPageModel : BasePageModel
{
    /// <summary>
    /// Upper limit, in layout units, for the list view's height; longer lists scroll inside it.
    /// </summary>
    const int Height = 400;
    const int RowHeight = 60;
    /// <summary>
    /// Added once on top of the rows so the last row is not clipped.
    /// </summary>
    const int ExtraHeight = 30;
    NewInjuryViewModelFlow _currentFlow;
    public PreExistingInjuryListPageModel(ObservableCollection<InjuryInfoMobile> injuryHistory, AthleteMobile student, NewInjuryViewModelFlow flow) : base(false)
    {
        _currentFlow = flow;
        // The chat-screen flow hides the header, while the new-message flow shows a "New Message"
        // title and the header instead.
        if (flow == NewInjuryViewModelFlow.FromChatScreen)
        {
            IsNotRootPage = true;
            PreExistingInjuryList = injuryHistory;
            // Height grows with the row count until it reaches the cap: 3 injuries give 60*3+30 =
            // 210, and 7 would give 450, which becomes 400.
            LVHeight = Math.Min(Height, RowHeight * PreExistingInjuryList.Count + ExtraHeight);
            StudentMobile = student;
            if (student != null)
            {
                StudentName = student.Name;
                SID = student.SID;
                DOB = student.DoBToString;
            }

            ShowHeader = false;
        }
        else if (flow == NewInjuryViewModelFlow.FromNewMessage)
        {
            IsNotRootPage = true;
            ShowLogo = false;
            ShowTitle = true;
            PageTitle = LanguageResource.AppResources.NewMessage;
            PreExistingInjuryList = injuryHistory;
            LVHeight = Math.Min(Height, RowHeight * PreExistingInjuryList.Count + ExtraHeight);
            StudentMobile = student;
            if (student != null)
            {
                StudentName = student.Name;
                SID = student.SID;
                DOB = student.DoBToString;
            }

            ShowHeader = true;
        }
    }

    /// <summary>
    /// StudentName, SID, DOB and LVHeight raise no change notification, so they are only meant to
    /// be set here in the constructor, before binding.
    /// </summary>
    public string StudentName { get; set; }
    public string SID { get; set; }
    public string DOB { get; set; }
    AthleteMobile _studentMobile;
    public AthleteMobile StudentMobile
    {
        get => _studentMobile;
        set { _studentMobile = value; onPropChange(nameof(StudentMobile)); }
    }
    bool _showHeader;
    public bool ShowHeader
    {
        get => _showHeader;
        set { _showHeader = value; onPropChange(nameof(ShowHeader)); }
    }
    public ObservableCollection<InjuryInfoMobile> PreExistingInjuryList { get; set; }
    public double LVHeight { get; set; }
    Command _viewInjuryCmd;
    public Command ViewInjuryCmd
    {
        get
        {
            // Created on first access and reused afterwards; the command parameter is the tapped
            // InjuryInfoMobile.
            return _viewInjuryCmd ??= new Command(async e =>
            {
                try
                {
                    // No Connection
                    if (!await IsInternetAvailableAsync()) return;
                    var injury = e as InjuryInfoMobile;
                    // Injuries the user may not edit only show a warning, worded for the pro or
                    // basic version, and nothing is fetched or opened.
                    if (!injury.IsAllowedToEdit)
                    {
                        if (App.Settings.GetProVersion())
                        {
                            await AlertAsync(LanguageResource.AppResources.ProVersionInjuryWarning);
                        }
                        else
                        {
                            await AlertAsync(LanguageResource.AppResources.BasicVersionInjuryWarning);
                        }
                        return;
                    }
                    // Gets the server's copy of the injury; if that fetch fails or returns
                    // nothing, the tapped item is used as it is.
                    var res = await GetInjuryInfo(injury);
                    if (App.Settings.GetProVersion())
                    {
                        Microsoft.Maui.Controls.Page page = null;
                        if (_currentFlow == NewInjuryViewModelFlow.FromChatScreen)
                        {
                            // The page model's constructor receives the athlete, the flow and the
                            // fetched injury, in that order.
                            page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Emr.Injury.EMRNewInjuryPageModel", ".Emr.Injury.EMRNewInjuryPage", true, new object[] { StudentMobile, _currentFlow, res });
                        }
                        else if (_currentFlow == NewInjuryViewModelFlow.FromNewMessage)
                        {
                            page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Emr.Injury.EMRNewInjuryPageModel", ".Emr.Injury.EMRNewInjuryPage", true, new object[] { StudentMobile, _currentFlow, res });
                        }
                        else
                        {
                            throw new Exception("Only NewInjuryViewModelFlow.FromChatScreen or NewInjuryViewModelFlow.FromNewMessage is allowed");
                        }
                        (page.BindingContext as EMRNewInjuryPageModel).ScrollTo = (index, type) => { ScrollToPosition(page, index, type); };
                        // Reference details are cached on App and loaded only when empty, before
                        // the page is shown, so the editor has them ready.
                        if (App.InjuryRefDetailsPro == null || App.InjuryRefDetailsPro?.Count() == 0)
                            await App.GetInjuryRefDetailsPro();
                        await Push(page);
                    }
                    else
                    {
                        Microsoft.Maui.Controls.Page page=null;
                        if (_currentFlow == NewInjuryViewModelFlow.FromChatScreen)
                        {
                            page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.NewInjuryPageModel", ".Coach.NewInjuryPage", true, new object[] { StudentMobile, _currentFlow, res });
                        }
                        else if (_currentFlow == NewInjuryViewModelFlow.FromNewMessage)
                        {
                            page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.NewInjuryPageModel", ".Coach.NewInjuryPage", true, new object[] { StudentMobile, _currentFlow, res });
                        }
                        else
                        {
                            throw new Exception("Only NewInjuryViewModelFlow.FromChatScreen or NewInjuryViewModelFlow.FromNewMessage is allowed");
                        }
                        (page.BindingContext as NewInjuryPageModel).ScrollTo = (index, type) => { ScrollToPosition(page, index, type); };
                        if (App.InjuryRefDetails == null || App.InjuryRefDetails?.Count() == 0)
                            await App.GetInjuryRefDetails();
                        await Push(page);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged under this page model's view-injury key instead of
                    // being shown to the user.
                    App.GlobalLog(ex, NewRelicConstant.PRACTICE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.VIEW_INJURY_CMD);
                }
            });
        }
    }

    /// <summary>
    /// Returns the injury deserialized from the API response; if the API call fails or its data is
    /// null, it returns the injury that was passed in, and it returns a new empty InjuryInfo when
    /// offline.
    /// </summary>
    async Task<InjuryInfo> GetInjuryInfo(InjuryInfo injury)
    {
        // No Connection
        if (!await IsInternetAvailableAsync()) return new InjuryInfo();
        InjuryInfo res = injury;
        try
        {
            ShowLoading();
            var data = await
                AthleteApiCallCoach.Get().GetInjuryInformation(CommonHelper.ConvertToString(injury.InjuryID));
            // HideLoading is called on the success path and again in the catch block, so the
            // loading indicator is cleared on both paths.
            HideLoading();
            if (data != null)
                res = JsonConvert.DeserializeObject<InjuryInfo>(CommonHelper.ConvertToString(data));
        }
        catch (Exception ex)
        {
            HideLoading();
            App.GlobalLog(ex, NewRelicConstant.PRACTICE_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_INFO);
        }
        return res;
    }
}
