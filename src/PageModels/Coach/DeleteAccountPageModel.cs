/*
 * Builds the account-deletion screen and sends the deletion request for the signed-in user. On
 * construction the page model posts a preview request with IsDeleteRequest false and shows the
 * returned public-account count in a one-row table. The delete command asks for confirmation and
 * posts the same request with IsDeleteRequest true. On success it unregisters push tokens, clears
 * the session and returns the app to the coach entry page. Both requests depend on
 * SetOrignTypeAndAddress filling the shared OriginType, Address and IsSchool fields from the user
 * type before the payload is built.
 */
using Newtonsoft.Json;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using System;
using System.Threading.Tasks;
using System.Web;


namespace RalriVio.PageModels.Coach
{
    public class DeleteAccountPageModel : BasePageModel
    {
        #region General
        /// <summary>
        /// Set by SetOrignTypeAndAddress: true for Coach and HealthProvider, false for Parent,
        /// Student and Fan. It is passed to the data service together with Address.
        /// </summary>
        public bool IsSchool;
        private bool _redCircleVisible;
        public bool RedCircleVisible
        {
            get
            {
                return _redCircleVisible;
            }
            set
            {
                _redCircleVisible = value;
                onPropChange(nameof(RedCircleVisible));
            }
        }
        /// <summary>
        /// Together with Address and IsSchool, this is overwritten before each request. A user type
        /// outside the switch keeps whatever values were there before, which is the empty default
        /// on a fresh page.
        /// </summary>
        public string OriginType = string.Empty;
        public string Address = string.Empty;
        /// <summary>
        /// The school endpoint serves Coach and HealthProvider users. Every other handled user type
        /// posts to PublicAddress.
        /// </summary>
        public readonly string SchoolAddress = "User/DsrDataRetrievalAndDeletion";
        public readonly string PublicAddress = "Account/DsrDataRetrievalAndDeletionPublic";
        public readonly string CoachUser = "U_App.User.Coach";
        public readonly string HealthProviderUser = "U_App.User.HealthProvider";
        public readonly string StudentUser = "U_App.User.Student";
        public readonly string ParentUser = "U_App.User.Parent";
        public readonly string FanUser = "U_App.User.Fan";

        #endregion

        #region Binding
        /// <summary>
        /// Each bound property below stores its value and then raises onPropChange with its own
        /// name, so the view re-reads it.
        /// </summary>
        private bool _isNotRootPage;
        public bool IsNotRootPage
        {
            get
            {
                return _isNotRootPage;
            }
            set
            {
                _isNotRootPage = value;
                onPropChange(nameof(IsNotRootPage));
            }
        }
        private string _pageTitle;

        public string PageTitle
        {
            get
            {
                return _pageTitle;
            }
            set
            {
                _pageTitle = value;
                onPropChange(nameof(PageTitle));
            }
        }

        private bool _showTitle;

        public bool ShowTitle
        {
            get
            {
                return _showTitle;
            }
            set
            {
                _showTitle = value;
                onPropChange(nameof(ShowTitle));
            }
        }

        private bool _showLogo;

        public bool ShowLogo
        {
            get
            {
                return _showLogo;
            }
            set
            {
                _showLogo = value;
                onPropChange(nameof(ShowLogo));
            }
        }

        private System.Collections.ObjectModel.ObservableCollection<Table> _tableData;

        public System.Collections.ObjectModel.ObservableCollection<Table> TableData
        {
            get
            {
                return _tableData;
            }
            set
            {
                _tableData = value;
                onPropChange(nameof(TableData));
            }
        }
        #endregion

        #region Main Constructor
        /// <summary>
        /// Only synchronous failures in the property setters reach this catch. LoadTableData is
        /// started without being awaited and catches its own exceptions.
        /// </summary>
        public DeleteAccountPageModel() : base(true)
        {
            try
            {
                IsNotRootPage = true;
                ShowLogo = true;
                ShowTitle = true;
                HamBurgerIsVisible = false;
                RedCircleVisible = false;
                // The task is discarded, so the constructor returns while the preview request is
                // still in flight. TableData is filled in later from that request.
                _ = LoadTableData();
            }
            catch (Exception e)
            {
                App.GlobalLog(e, NewRelicConstant.DELETE_ACCOUNT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DELETE_ACCOUNT_PAGEMODEL_CONSTRUCTOR);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Shows the loader and stops early when there is no connection. It then posts a
        /// non-destructive request and fills TableData from the response's Total block. If Total is
        /// absent, the same response text is read as an error message and shown in an alert.
        /// </summary>
        private async Task LoadTableData()
        {
            try
            {
                ShowLoading();

                var isInternetAvailable = await IsInternetAvailableAsync();

                if (!isInternetAvailable)
                {
                    HideLoading();
                    return;
                }

                // This must run before the model is built, because OriginType and Address are read
                // just below.
                SetOrignTypeAndAddress();


                var deleteAccountModel = new DeleteAccountModel();

                deleteAccountModel.email = App.CurrentUser.UserName;
                deleteAccountModel.OriginType = OriginType;
                // False makes this a preview request; only DeleteAccountCmd sends true.
                deleteAccountModel.IsDeleteRequest = false;
                deleteAccountModel.UserId = CommonHelper.ConvertToString(App.CurrentUser.UserGuid);

                var user = App.CurrentUser.UserGuid.ToString();

                var jsonString = JsonConvert.SerializeObject(deleteAccountModel);

                var result = await DataService.DeleteAccountPostDataService(IsSchool, Address, jsonString);
                if (result != null)
                {
                    // The loader is hidden as soon as any non-null result arrives, before the
                    // response is parsed.
                    HideLoading();

                    var tableResponse = CommonHelper.ConvertToString(result);

                    DeleteTableResponse DeleteTypeObjects = JsonConvert.DeserializeObject<DeleteTableResponse>(tableResponse);

                    // A missing Total is treated as an error payload. The else branch parses the
                    // same text as an ErrorMessageModel.
                    if (DeleteTypeObjects.Total != null)
                    {
                        // Parent users get no table, so TableData keeps its previous value. For
                        // the other types a single row with Id 1 is built, which RowColor paints
                        // light gray.
                        if (App.CurrentUser.UserType != LorvaRelUserType.Parent)
                        {
                            TableData = new System.Collections.ObjectModel.ObservableCollection<Table>
                        {
                            {new Table { Id = 1, Name = AppResources.PublicAccounts, Count = DeleteTypeObjects.Total.PublicAccounts } },
                        };
                        }

                    }
                    else
                    {
                        string Message = CommonHelper.ConvertToString(result);
                        if (!string.IsNullOrEmpty(Message))
                        {
                            var messageModel = JsonConvert.DeserializeObject<ErrorMessageModel>(Message);
                            if (messageModel != null)
                            {
                                await SimpleAlert(messageModel.Message);
                            }
                        }
                    }

                }
                else
                {
                    HideLoading();
                }
            }
            catch (Exception e)
            {
                HideLoading();
                App.GlobalLog(e, NewRelicConstant.DELETE_ACCOUNT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.LOAD_TABLE_DATA);
            }
        }

        /// <summary>
        /// Maps the current user type onto the shared request fields. For example, a Student gets
        /// OriginType StudentUser, Address PublicAddress and IsSchool false.
        /// </summary>
        private void SetOrignTypeAndAddress()
        {
            switch (App.CurrentUser.UserType)
            {
                case LorvaRelUserType.Coach:
                    OriginType = CoachUser;
                    Address = SchoolAddress;
                    IsSchool = true;
                    break;
                case LorvaRelUserType.HealthProvider:
                    OriginType = HealthProviderUser;
                    Address = SchoolAddress;
                    IsSchool = true;
                    break;
                case LorvaRelUserType.Parent:
                    OriginType = ParentUser;
                    Address = PublicAddress;
                    IsSchool = false;
                    break;
                case LorvaRelUserType.Student:
                    OriginType = StudentUser;
                    Address = PublicAddress;
                    IsSchool = false;
                    break;
                case LorvaRelUserType.Fan:
                    OriginType = FanUser;
                    Address = PublicAddress;
                    IsSchool = false;
                    break;

            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Built lazily on first access, and the same Command instance is then reused on every
        /// later read.
        /// </summary>
        Command _deleteAccountCmd;

public Command DeleteAccountCmd
        {
            get
            {
                return _deleteAccountCmd ?? (_deleteAccountCmd = new Command(async () =>
                {

                    // Connectivity is checked once before asking the user and once again after
                    // confirmation. This second check catches a connection that drops while the
                    // dialog is open.
                    var isInternetAvailable = await IsInternetAvailableAsync();

                    if (!isInternetAvailable)
                    {
                        HideLoading();
                        return;
                    }

                    // Declining the dialog skips the whole block, so nothing is sent and the
                    // loader is never shown.
                    var confirmation = await Confirm(AppResources.AreYouSureYouWantToDeleteThisAccount, AppResources.DeleteAccount, AppResources.Yes, AppResources.Cancel);
                if (confirmation)
                {
                    ShowLoading();
                        try
                        {

                            ShowLoading();

                            var isInternetAvailable1 = await IsInternetAvailableAsync();

                            if (!isInternetAvailable1)
                            {
                                HideLoading();
                                return;
                            }

                            SetOrignTypeAndAddress();

                            var deleteAccountModel = new DeleteAccountModel();

                            deleteAccountModel.UserId = CommonHelper.ConvertToString(App.CurrentUser.UserGuid);
                            deleteAccountModel.email = App.CurrentUser.UserName;
                            deleteAccountModel.OriginType = OriginType;
                            // True turns this into the actual deletion, unlike the preview in
                            // LoadTableData.
                            deleteAccountModel.IsDeleteRequest = true;

                            var jsonString = JsonConvert.SerializeObject(deleteAccountModel);
                            var result = await DataService.DeleteAccountPostDataService(IsSchool, Address, jsonString);
                        if (result != null)
                        {
                            string isSuccess = CommonHelper.ConvertToString(result);

                            // A result whose text is neither "true" nor "false" is treated as a
                            // JSON error body, and its Message is shown. Otherwise the result is
                            // read as a bool that reports success.
                            if (!string.IsNullOrEmpty(isSuccess) && !CommonHelper.AreStringsEqual(isSuccess, "true") && !CommonHelper.AreStringsEqual(isSuccess, "false"))
                            {
                                var messageModel = JsonConvert.DeserializeObject<ErrorMessageModel>(isSuccess);
                                if (messageModel != null)
                                {
                                    await SimpleAlert(messageModel.Message);
                                }
                            }
                            else if ((bool)result)
                            {
                                // On iOS both the VoIP token and the device token are passed to
                                // UpdateToken. On Android only the device token is. These calls
                                // happen before CurrentUser is cleared below.
                                if (App.isIOS)
                                {
                                    var voipIOS = App.Settings.GetVoIPToken();
                                    var iOSToken = App.Settings.GetDeviceToken();
                                    await App.UpdateToken(voipIOS, voipIOS, true, updatingToken: true);
                                    await App.UpdateToken(iOSToken, iOSToken, false, updatingToken: true);
                                }
                                else
                                {
                                    var tokenAndroid = App.Settings.GetDeviceToken();
                                    await App.UpdateToken(tokenAndroid, tokenAndroid, false, updatingToken: true);
                                }
                                // Clearing the user and the access token ends the session locally.
                                // The mode settings are then persisted and mirrored in App so the
                                // next launch starts at coach entry.
                                App.CurrentUser = null;
                                App.Settings.SetAccessToken(string.Empty);
                                App.Settings.SetAppMode(AppMode.Coach);
                                App.Settings.SetCoachAppMode(LorvaRel.Objects.Enums.ModeType.Entry);
                                App.CurrentAppMode = AppMode.Coach;
                                App.CoachAppMode = LorvaRel.Objects.Enums.ModeType.Entry;

                                // Because CurrentAppMode was assigned Coach just above, the coach
                                // branch is the one taken here.
                                if (App.CurrentAppMode == AppMode.Coach)
                                {
                                    App.SwitchCoachMainPage(CoachPageType.Entry);
                                }
                                else if (App.CurrentAppMode == AppMode.Health)
                                {
                                    App.SwitchHealthMainPage(CoachPageType.HealthLogin);
                                }

                                    // The null-conditional calls skip the reset and disconnect
                                    // when no SignalR instance exists.
                                    App.SignalR?.ResetFlags();
                                    App.SignalR?.DisconnectFromMessageHub();

                                    HideLoading();

                            }
                            else if (!(bool)result)
                            {
                                await SimpleAlert(AppResources.AnErrorHasOccurred);
                            }
                        }
                        else {
                            await SimpleAlert(AppResources.AnErrorHasOccurred);
                        }
                    }
                    catch (Exception e)
                    {
                        HideLoading();
                        App.GlobalLog(e, NewRelicConstant.DELETE_ACCOUNT_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DELETE_ACCOUNT_CMD);
                    }
                    // Runs after the try/catch for every confirmed path except the early return at
                    // the second connectivity check, which hides the loader itself.
                    HideLoading();
                }
            }
                ));
            }
        }

        #endregion
    }

    #region MODELS
    /// <summary>
    /// One row of the deletion summary table. The two computed properties give alternating row
    /// colors and emphasis for the view.
    /// </summary>
    public class Table
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Count { get; set; }

        public Microsoft.Maui.Graphics.Color RowColor
        {
            get
            {
                // Even Ids are white and odd Ids are light gray; for example, Id 1 gives LightGray
                // and Id 2 gives White.
                return Id % 2 == 0 ? Colors.White : Colors.LightGray;
            }
        }

        public FontAttributes FontStyle
        {
            get
            {
                // Rows with a positive Count are bold, and a zero or negative count stays plain.
                return Count > 0 ? FontAttributes.Bold : FontAttributes.None;
            }
        }
    }
    /// <summary>
    /// Serialized with JsonConvert using the property names as written, so the payload key is
    /// lowercase "email" beside UserId, OriginType and IsDeleteRequest.
    /// </summary>
    public class DeleteAccountModel
    {
        public string email { get; set; }
        public string UserId { get; set; }
        public string OriginType { get; set; }

        public bool IsDeleteRequest { get; set; }
    }
    /// <summary>
    /// Shape of a successful preview response. A null Total is what routes LoadTableData to its
    /// error branch.
    /// </summary>
    public class DeleteTableResponse
    {
        public Total Total { get; set; }
    }

    /// <summary>
    /// Of these counters, only PublicAccounts is read by the page model above.
    /// </summary>
    public class Total
    {
        public int Accounts { get; set; }
        public int CalendarGamesSubscribedTo { get; set; }
        public int PracticeGamesSubscribedTo { get; set; }
        public int Athletes { get; set; }
        public int Notifications { get; set; }
        public int Forms { get; set; }
        public int PublicAccounts { get; set; }
    }
    /// <summary>
    /// Deserialized from any response that is not the expected payload, and its Message is shown to
    /// the user in an alert.
    /// </summary>
    public class ErrorMessageModel
    {
        public string Message { get; set; }
    }
    public class GetSchoolEmployeeDeleteModel
    {
        public bool IsRequestByAd { get; set; }
        /// <summary>
        /// These members are typed as object, so JsonConvert stores whatever JSON value arrives,
        /// including null, without converting it.
        /// </summary>
        public object DistrictName { get; set; }
        public object AdEmail { get; set; }
        public object ErrorMessage { get; set; }
    }
    #endregion
}
