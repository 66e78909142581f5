/*
 * Drives the login screen for one account type, fixed at construction: it builds the title texts,
 * shows or hides the external sign-in buttons, checks the fields and the network, then signs the
 * user in. Coach and health-provider accounts go through AuthApiCallCoach, which stores the
 * returned token and identity in App.Settings and opens the coach or health main page. Other types
 * use AuthApiCallPublic or an external provider (Google, Facebook, Apple) through RestService,
 * then open the parent main page. Before a normal login a global login message is fetched, and an
 * active message is shown in place of logging in. LocalUser holds the entered credentials, which
 * the validation and login steps both read.
 */
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Authentication;
using Newtonsoft.Json;
using RalriVio.CoachApiCall;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Interfaces;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Pages.Coach;
using RalriVio.PageModels.Parent;
using RalriVio.Pages.Parent;
using RalriVio.PageModels.Coach;
using RalriVio.PublicApiCall;
using Plugin.Firebase.Auth;
using Microsoft.Maui.Controls;
using RalriVio.Platforms.Android.Services;

namespace RalriVio.PageModels.Shared;

/// <summary>
/// Commands are created lazily on first access and then reused. The account type passed in decides
/// every branch between the coach and the public backends.
/// </summary>
public class LoginPageModel : BasePageModel, IDisposable
{
    #region Property
    /// <summary>
    /// Chooses the backend in the login methods and is passed on as navigation data to sign-up,
    /// one-time login and forgot-password. The external calls receive it cast to int.
    /// </summary>
    private LorvaRelUserType _accountType;
    private bool _showExternalBtns;
    public bool IsRememberMe = true;




    /// <summary>
    /// LocalUser is created here, before any command can run, so ValidateFields and the login paths
    /// can read its UserName and Password.
    /// </summary>
    public LoginPageModel(LorvaRelUserType loginType) : base(false)
    {
        App.isPageAppeared = true;
        _accountType = loginType;
        // External buttons are hidden only for Coach and HealthProvider. For example, Parent gives
        // true and Coach gives false.
        ShowExternalBtns = _accountType != LorvaRelUserType.Coach && _accountType != LorvaRelUserType.HealthProvider;
        LoginEnabled = true;
        LocalUser = new LorvaRelUserMini();
        AppVersion = App.AppVersion;
        // The year comes from the device clock when the page model is built.
        CopyRight = "© 2007-" + DateTime.Now.Year + AppResources.LorvaRelAllRightsReserved;

        // HealthProvider has no case below, so for it both words stay empty and the titles carry
        // only the surrounding resources.
        string userType = string.Empty;
        string anotherUserType = string.Empty;
        switch (_accountType)
        {
            case LorvaRelUserType.Coach:
                // Coach is the only type whose subtitle word differs from its title word (School
                // against SchoolEmployee). Fan, Parent and Student use the same word twice.
                userType = AppResources.School;
                anotherUserType = AppResources.SchoolEmployee;
                break;
            case LorvaRelUserType.Fan:
                userType = AppResources.Fan;
                anotherUserType = AppResources.Fan;
                break;
            case LorvaRelUserType.Parent:
                userType = AppResources.Parent;
                anotherUserType = AppResources.Parent;
                break;
            case LorvaRelUserType.Student:
                userType = AppResources.Student;
                anotherUserType = AppResources.Student;
                break;
        }

        // For Parent the title is LoginToYour, a space, Parent, a space, Account. The subtitle is
        // NotA, a space, Parent, with QuestionMark appended and no space before it.
        TitleText = $"{AppResources.LoginToYour} {userType} {AppResources.Account}";
        SubTitleText = $"{AppResources.NotA} {anotherUserType}{AppResources.QuestionMark}";

        // The stack height follows the buttons shown: 275 on iOS, where the Apple button is added,
        // 220 on other platforms, and 0 when no external buttons show, so the stack collapses.
        if (ShowExternalBtns)
        {
            if (App.isIOS)
            {
                IsAppleSignInVisible = true;
                ExternalBtnStackHeight = 275;
            }
            else
            {
                IsAppleSignInVisible = false;
                ExternalBtnStackHeight = 220;
            }
        }
        else
        {
            IsAppleSignInVisible = false;
            ExternalBtnStackHeight = 0;
        }

        if (App.isIOS && !App.IsSimulator)
        {
            var username = App.Settings.GetCurrentUserName();
            var password = App.Settings.GetCurrentPassword();
            if (!string.IsNullOrEmpty(username) && !String.IsNullOrWhiteSpace(password))
            {
            }
        }

        _googleAuthService = new GoogleAuthService();
    }

    public string CopyRight { get; set; }

    private string _appVersion;
    public string AppVersion
    {
        get => _appVersion;
        set => SetProperty(ref _appVersion, value);
    }

    private string _errorMessage;
    /// <summary>
    /// Why the last login failed; empty after a good one.
    /// </summary>
    public string ErrorMessage
    {
        get => _errorMessage;
        set => SetProperty(ref _errorMessage, value);
    }

    public bool ShowExternalBtns
    {
        get => _showExternalBtns;
        set { _showExternalBtns = value; onPropChange(); }
    }

    private string _titleText;

    public string TitleText
    {
        get => _titleText;
        set
        {
            _titleText = value;
            onPropChange();
        }
    }

    private string _subTitleText;

    public string SubTitleText
    {
        get => _subTitleText;
        set { _subTitleText = value; onPropChange(); }
    }

    Command _backCmd;
    /// <summary>
    /// Pop leaves the login page and returns to the previous page.
    /// </summary>
    public Command BackCmd
    {
        get
        {
            return _backCmd ??= new Command(() =>
            {
                Pop();
            });
        }
    }

    double _externalBtnStackHeight;

    /// <summary>
    /// Bound height of the external-button stack. It is set only in the constructor.
    /// </summary>
    public double ExternalBtnStackHeight
    {
        get => _externalBtnStackHeight;
        set
        {
            _externalBtnStackHeight = value;
            onPropChange();
        }
    }


    ITouchID touchid;

    private IGoogleAuthService _googleAuthService;

    #endregion

    #region IOS

    bool TouchIDAvailable;

    /// <summary>
    /// Resolves ITouchID through DependencyService. Biometric login runs only on iOS, and only when
    /// the device reports Touch ID available. Because of &amp;&amp;, IsTouchIDAvailable is not
    /// called on other platforms.
    /// </summary>
    private void TouchIDAuh()
    {
        touchid = DependencyService.Get<ITouchID>();

        if (App.isIOS && touchid.IsTouchIDAvailable())
        {
            TouchIDAvailable = true;
        }
        else
        {
            TouchIDAvailable = false;
        }

        if (!TouchIDAvailable)
        {

            return;
        }

        // The handler is attached before Authenticate is called, so the result event has a
        // listener when it fires. On success, login runs with the stored credentials. On failure,
        // only an alert is shown.
        touchid.getTouchIDCallBackInstance().OnTouchIDFinished += (result) =>
        {
            if (result)
            {
                // These are the values the coach success path of ExecuteLoginCommand saves. The
                // parent path saves the password but not the user name.
                var username = App.Settings.GetCurrentUserName();
                var password = App.Settings.GetCurrentPassword();

                LocalUser.UserName = username;
                LocalUser.Password = password;

                ExecuteLoginCommand();
            }
            else
            {
                UserDialogs.Instance.Alert(AppResources.AuthenticationFailed);
            }
        };

        touchid.Authenticate();
    }


    #endregion
    #region Normal Login
    public LorvaRelUserMini _LocalUser;

    /// <summary>
    /// Bound to the entry fields for user name and password. After a coach login succeeds, this
    /// same object becomes App.CurrentUser.
    /// </summary>
    public LorvaRelUserMini LocalUser
    {
        get { return _LocalUser; }
        set { _LocalUser = value; onPropChange(); }
    }

    /// <summary>
    /// Plain auto-property. ExecuteLoginCommand clears it at its start and sets it again in the
    /// coach branches and the catch block. Its assignments raise no change notification.
    /// </summary>
    public bool LoginEnabled { get; set; }

    Command _LoginCommand;
    public Command LoginCommand
    {
        get
        {
            return _LoginCommand ??= new Command(() =>
            {
                ExecuteIsServiceAvailable();
            });
        }
    }

    /// <summary>
    /// Checks in this order: network, then fields, then the global login message, and only then the
    /// login. The message comes from the coach backend for Coach and HealthProvider and from the
    /// public backend otherwise. When the message is active, the dialog is shown in place of the
    /// login. When it is inactive, ExecuteLoginCommand runs, which checks the fields and network
    /// again.
    /// </summary>
    private async Task ExecuteIsServiceAvailable()
    {
        if (!await IsInternetAvailableAsync())
        {
            return;
        }
        else
        {
            if (ValidateFields())
            {
                LoginGlobalMessage loginMessage = null;
                //if login screen is for school(lorvarel mobile coach) or for a health user
                if (_accountType == LorvaRelUserType.Coach || _accountType == LorvaRelUserType.HealthProvider)
                {
                    loginMessage = await AuthApiCallCoach.Get().GetSchoolLoginGlobalMessage();
                }
                else
                {
                    loginMessage = await AuthApiCallPublic.Get().GetParentLoginGlobalMessage();
                }

                if (loginMessage != null)
                {
                    if (loginMessage.Active)
                    {
                        // The dialog shows the whole message text. The link opened is the URL that
                        // Constants.ExtractUrlFromString pulls out of that same text.
                        ShowDialogWithUrl(Constants.ExtractUrlFromString(loginMessage.Value), loginMessage.Value);
                    }
                    else
                    {
                        await ExecuteLoginCommand();
                    }
                }
            }
        }

    }

    /// <summary>
    /// DisplayAlert returns true when "Open Link" is chosen. Only then does Launcher hand the URI
    /// to the system to open.
    /// </summary>
    private async void ShowDialogWithUrl(string url, string data)
    {
        var answer = await Application.Current.MainPage.DisplayAlert(string.Empty, data, "Open Link", "No");
        if (answer)
        {
            await Launcher.OpenAsync(new Uri(url));
        }
    }

    /// <summary>
    /// Branches on account type: the coach backend validates Coach and HealthProvider, and the
    /// public backend logs in everyone else. Any exception is logged with a location key, sets
    /// ErrorMessage to LoginIssueError, hides the loader, sets LoginEnabled back and shows an
    /// alert.
    /// </summary>
    private async Task ExecuteLoginCommand()
    {
        LoginEnabled = false;
        try
        {
            if (ValidateFields())
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                ShowLoading();
                if (_accountType == LorvaRelUserType.Coach || _accountType == LorvaRelUserType.HealthProvider)
                {
                    // The coach path trims the user name and password before sending. The parent
                    // path below sends them as entered.
                    var loginResponse = await AuthApiCallCoach.Get().ValidateUser(CommonHelper.ConvertToTrimString(LocalUser.UserName), CommonHelper.ConvertToTrimString(LocalUser.Password));
                    if (loginResponse != null)
                    {
                        // The pro flag is stored from any non-null response before the Guid check,
                        // so a rejected login still updates it.
                        App.Settings.SetProVersion(loginResponse.IsSoftwareVersionPRO);

                        // An empty UserGuid marks rejected credentials. The response's Message,
                        // when present, then carries the reason.
                        if (loginResponse.UserGuid != Guid.Empty)
                        {
                            App.Settings.SetLoginType(LoginType.Traditional);
                            LocalUser.AccessToken = loginResponse.AccessToken;
                            LocalUser.UserGuid = loginResponse.UserGuid;
                            LocalUser.UserId = loginResponse.UserId;
                            LocalUser.UserTypeIdAthletics = loginResponse.UserTypeIdAthletics;
                            LocalUser.UserTypeIdFA = loginResponse.UserTypeIdFA;
                            // The organisation Guid is copied only when the app is not in coach
                            // mode, for example in health mode.
                            if (App.CurrentAppMode != AppMode.Coach)
                            {
                                LocalUser.ProviderOrgGuid = loginResponse.OrgGuid;
                            }
                            // CurrentUser now refers to the same LocalUser object, so the
                            // AllowHealthMessenger value set next is the one saved from LocalUser
                            // inside the main-thread block.
                            App.CurrentUser = LocalUser;

                            App.CurrentUser.AllowHealthMessenger = loginResponse.AllowHealthMessenger;

                            // Settings writes, detail loading and the main-page switch run on the
                            // main thread, and the call is awaited so the try block covers them.
                            await MainThread.InvokeOnMainThreadAsync(async () =>
                            {
                                App.Settings.SetUserTypeIdAthletics(LocalUser.UserTypeIdAthletics);
                                App.Settings.SetUserTypeIdFA(LocalUser.UserTypeIdFA);
                                App.Settings.SetAccessToken(LocalUser.AccessToken);
                                // Records when this access token was saved.
                                App.Settings.SetLastAccessTokenTimestamp(DateTime.Now);
                                App.Settings.SetCurrentUserName(LocalUser.UserName);

                                App.Settings.SetCurrentUserGuid(CommonHelper.ConvertToString(LocalUser.UserGuid));
                                App.Settings.SetCurrentPassword(LocalUser.Password);
                                App.Settings.SetCurrentUserId(LocalUser.UserId);

                                App.Settings.SetAllowHealthMessenger(LocalUser.AllowHealthMessenger);

                                // A health login keeps the app in health mode.
                                var appMode = App.CurrentAppMode == AppMode.Health ? AppMode.Health : AppMode.Coach;
                                // A current mode of Health stores HealthProvider as the user type.
                                // Any other mode, Coach or Parent, stores Coach.
                                App.Settings.SetCurrentUserType(appMode == AppMode.Health ? LorvaRelUserType.HealthProvider : LorvaRelUserType.Coach);
                                App.Settings.SetAppMode(appMode);
                                App.CurrentAppMode = appMode;
                                // Read back from settings after the mode has been written above.
                                App.CoachAppMode = App.Settings.GetCoachAppMode();

                                ErrorMessage = string.Empty;

                                // User details and attendance permissions are awaited before the
                                // loader hides and the main page switches, so both are loaded when
                                // the page opens.
                                await App.GetUserDetailInfo();

                                await App.GetAttendanceTrackerPermissions();
                                HideLoading();
                                if (appMode == AppMode.Health)
                                {
                                    // The health messages need the chat hub.
                                    await ConnectionHandler.Instance.ConnectAsync();
                                    App.SwitchHealthMainPage(CoachPageType.HealthMsg);
                                }
                                else
                                {
                                    App.SwitchCoachMainPage(CoachPageType.Home, new object[] { false });
                                }
                                // Device and VoIP tokens are updated after the main page has been
                                // switched.
                                App.UpdateDeviceAndVoIPToken();
                                LoginEnabled = true;
                            });
                        }
                        else
                        {
                            LoginEnabled = true;
                            // An empty server message falls back to "Invalid Login". The alert
                            // always shows the generic InvalidUsernameOrPassword text, while
                            // ErrorMessage keeps the specific reason.
                            if (string.IsNullOrEmpty(loginResponse.Message))
                            {
                                ErrorMessage = "Invalid Login";
                            }    
                            else
                            {
                                ErrorMessage = loginResponse.Message;
                            }   
                                
                            HideLoading();
                            MainThread.InvokeOnMainThreadAsync(() =>
                            {
                                AlertAsync(AppResources.InvalidUsernameOrPassword);
                            });
                        }
                    }
                    else
                    {
                        // A null response is reported in ErrorMessage as UserNotFound.
                        MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            AlertAsync(AppResources.InvalidUsernameOrPassword);
                        });
                        LoginEnabled = true;
                        HideLoading();
                        ErrorMessage = AppResources.UserNotFound;
                    }
                }
                else
                {
                    HideLoading();
                    // LogUserIn returns a string. The literal "success" means signed in, and
                    // anything else is read as a JSON error body.
                    var describeResponse = await AuthApiCallPublic.Get().LogUserIn(LocalUser.UserName, LocalUser.Password);
                    HideLoading();
                    if (CommonHelper.AreStringsEqual(describeResponse, "success"))
                    {
                        // For Get User Extra Fields
                        await App.GetUserExtraFields();

                        App.Settings.SetLoginType(LoginType.Traditional);
                        // A traditional parent login also enables the update-email button. Only
                        // the password is stored here; the user name is not.
                        App.Settings.SetShowUpdateEmailButton(true);

                        App.Settings.SetCurrentPassword(LocalUser.Password);
                        // Parent mode is saved and set before SwitchParentMainPage, and push
                        // notifications start after the page switch.
                        App.Settings.SetAppMode(AppMode.Parent);
                        App.CurrentAppMode = AppMode.Parent;
                        App.SwitchParentMainPage(ParentPageType.Home);
                        App.ParentInitPushNotif();
                    }
                    else
                    {
                        // For example, {"error_description":"x"} gives ErrorColon, a space, then
                        // x; without that key the generic retry text is used. A body that is not
                        // JSON makes DeserializeObject throw, and the catch below then reports
                        // LoginIssueError.
                        var jsonObject = JsonConvert.DeserializeObject<dynamic>(describeResponse);

                        string error = string.Empty;
                        if (jsonObject["error_description"] != null)
                            error = AppResources.ErrorColon + " " + jsonObject["error_description"];
                        else
                            error = AppResources.ErrorPleaseTryAgain;

                        MainThread.InvokeOnMainThreadAsync(() =>
                        {
                            AlertAsync(error);
                        });
                    }
                }
            }
            else
            {
                // ValidateFields has already queued the alert for the empty field.
                HideLoading();
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.LOGIN_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EXECUTE_LOGIN_COMMAND);
            ErrorMessage = AppResources.LoginIssueError;
            HideLoading();
            LoginEnabled = true;
            MainThread.InvokeOnMainThreadAsync(() =>
            {
                AlertAsync(AppResources.LoginIssueError);
            });
            
        }
    }
    #endregion

    #region Validate Fields
    /// <summary>
    /// Returns true only when both fields are non-empty. Whitespace counts as filled, because only
    /// null and empty are tested. Both empty gives one combined alert. For example, UserName "a"
    /// with Password "" keeps returnValue true, sets TrueUserName true and TruePassword false,
    /// shows only PleaseEnterPassword and returns false.
    /// </summary>
    private bool ValidateFields()
    {
        bool returnValue = false;
        bool TrueUserName = false;
        bool TruePassword = false;

        if (string.IsNullOrEmpty(LocalUser.UserName) && string.IsNullOrEmpty(LocalUser.Password))
        {
            returnValue = false;
            MainThread.InvokeOnMainThreadAsync(() =>
            {
                AlertAsync(AppResources.PleaseEnterEmailAndPassword);
            });
        }
        else
        {
            returnValue = true;
            if (string.IsNullOrEmpty(LocalUser.UserName))
            {
                TrueUserName = false;
                MainThread.InvokeOnMainThreadAsync(() =>
                {
                    AlertAsync(AppResources.PleaseEnterEmailAddress);
                });
            }
            else
            {
                TrueUserName = true;
            }

            if (string.IsNullOrEmpty(LocalUser.Password))
            {
                TruePassword = false;
                MainThread.InvokeOnMainThreadAsync(() =>
                {
                    AlertAsync(AppResources.PleaseEnterPassword);
                });
            }
            else
            {
                TruePassword = true;
            }
        }

        returnValue = returnValue && TrueUserName && TruePassword;
        return returnValue;
    }
    /// <summary>
    /// Runs the authorization-code flow. The browser returns a code and the matching state, the
    /// code is exchanged at Google's token endpoint using the form content from
    /// Constants.GooglePropertise, and the resulting access token goes to ExternalLoginGoogle for
    /// the backend sign-in. Any exception, including a cancelled browser sign-in, hides the loader,
    /// is logged and is shown as an alert.
    /// </summary>
    private async Task LoginGoogleAsync()
    {
        try
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            // A new state for each request: a code whose redirect does not bring it back is not
            // the answer to this request, and signs nobody in.
            var state = Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(16));
            // The callback URI's scheme must be the one the app registers, or the browser result
            // never returns to this call.
            var authResult = await WebAuthenticator.AuthenticateAsync(
              new WebAuthenticatorOptions()
              {
                  Url = new Uri(Constants.GoogleAuthUrl(state)),
                  CallbackUrl = new Uri("com.lorvarel.r1://")
              });
            // The indexer throws when no code is returned, which lands in the catch below.
            var code = authResult.Properties["code"];
            // A missing or different state ends the method silently: nothing is stored and no
            // alert is shown.
            if (!authResult.Properties.TryGetValue("state", out var returnedState) || returnedState != state)
                return;
            var httpClient = new HttpClient();
            var response = await httpClient.PostAsync("https://oauth2.googleapis.com/token",Constants.GooglePropertise(code));
            // A failed token exchange also returns silently. On success the login type is saved as
            // Google before the backend sign-in runs.
            if (response.IsSuccessStatusCode)
            {
                App.Settings.SetLoginType(LoginType.Google);

                var loginResponse = JsonConvert.DeserializeObject<GoogleLoginResponse>(await response.Content.ReadAsStringAsync());
                await ExternalLoginGoogle(loginResponse.AccessToken);

               

            }

        }
        catch(Exception ex)
        {
            HideLoading();
            App.GlobalLog(ex, NewRelicConstant.LOGIN_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.LOGIN_GOOGLE_ASYNC);
            Alert(ex.Message);
        }
     
    }
    #endregion

    Command _oneTimeLoginCmd;
    public Command OneTimeLoginCmd
    {
        get
        {
            // Pushes the one-time login page model by name, passing the account type.
            return _oneTimeLoginCmd ??= new Command(async () =>
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                Push(".Parent.OneTimeLoginPageModel", true, new object[] { _accountType });
            });
        }
    }

    #region Command
    Command _signUpCommand;
    public Command SignUpCommand
    {
        get
        {
            // Pushes the sign-up page model by name with the account type, after the network
            // check.
            return _signUpCommand ??= new Command(async () =>
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                Push(".Parent.SignUpPageModel", true, new object[] { _accountType });
            });
        }
    }
    #endregion
    #region PrivacyPolicy

    ICommand _userProfileCommand;
    public ICommand PrivacyPolicyCommand
    {
        get
        {
            // Opens the privacy policy in the system-preferred browser through an MvvmHelpers
            // AsyncCommand.
            return _userProfileCommand ??= new MvvmHelpers.Commands.AsyncCommand(ExecuteUserProfileCommand);
        }
    }
    private async Task ExecuteUserProfileCommand()
    {
        await Browser.OpenAsync("https://lorvarel.example/Home/PrivacyPolicy",
            BrowserLaunchMode.SystemPreferred);
    }
    #endregion
    #region Forgot Password
    Command _forgotPasswordCommand;
    public Command ForgotPasswordCommand
    {
        get
        {
            return _forgotPasswordCommand ??= new Command(async () =>
            {
                if (!await IsInternetAvailableAsync())
                {
                    return;
                }
                // The page is built by ViewFactory for the current app mode and receives the
                // account type and false as arguments.
                var newPage = App.ViewFactory.CreatePage(App.CurrentAppMode, ".Shared.ForgotPasswordPageModel", ".Shared.ForgotPasswordPage", false, new object[] { _accountType, false });
                Push(newPage);
            });
        }
    }
    #endregion
    #region Apple Sign In
    Command _AppleCommand;
    public Command ExecuteLoginApple
    {
        get
        {
            return _AppleCommand ??= new Command(() =>
            {
                ExecuteLoginAppleCommand();
            });
        }
    }

    private async Task ExecuteLoginAppleCommand()
    {
    }
    #endregion
    #region Facebook Sign In
    Command _facebookLoginCommand;
    public Command FacebookLoginCommand
    {
        get
        {
            // A failed or cancelled Facebook sign-in is only logged, and the user sees no alert.
            return _facebookLoginCommand ??= new Command(async () =>
            {
                try
                {
                    if (!await IsInternetAvailableAsync())
                    {
                        return;
                    }


                    // An ephemeral session keeps the browser from sharing or keeping cookies, so
                    // each Facebook sign-in starts without a stored session.
                    var result = await WebAuthenticator.AuthenticateAsync(
                        new WebAuthenticatorOptions
                        {
                            Url = Constants.GenerateFacebookAuthUrl(),
                            CallbackUrl = new Uri("fb000000000000000://authorize"),
                            PrefersEphemeralWebBrowserSession = true
                        });

                    // The token may be null, for example when no access token is returned, and is
                    // passed on as is.
                    var token = result?.AccessToken;

                    ExternalLoginFB(token);
                }
                catch (Exception ex)
                {
                    App.GlobalLog(ex, NewRelicConstant.LOGIN_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.FACEBOOK_LOGIN_COMMAND);
                }
            });
        }
    }

    /// <summary>
    /// Sends the provider name, the token and the account type as an int to the backend. A result
    /// other than "success" returns the user to the parent entry page and shows an error. Success
    /// saves Facebook as the login type and parent mode, loads the extra fields, then opens the
    /// parent home page and starts push notifications. Exceptions hide the loader and are logged
    /// with no alert.
    /// </summary>
    public async Task ExternalLoginFB(string token)
    {
        try
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            ShowLoading();
            var describeResponse = await RestService.ExternalLogUserIn("facebook", token, (int)_accountType);
            HideLoading();
            if (!CommonHelper.AreStringsEqual(describeResponse, "success"))
            {
                App.SwitchParentMainPage(ParentPageType.Entry);
                Alert(AppResources.ErrorWhileLoggingInViaFacebook);
            }
            else
            {
                App.Settings.SetLoginType(LoginType.Facebook);

                App.Settings.SetAppMode(AppMode.Parent);
                App.CurrentAppMode = AppMode.Parent;

                // For Get User Extra Fields
                await App.GetUserExtraFields();

                App.SwitchParentMainPage(ParentPageType.Home);
                App.ParentInitPushNotif();
            }
        }
        catch (Exception ex)
        {
            HideLoading();
            App.GlobalLog(ex, NewRelicConstant.LOGIN_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EXTERNAL_LOGIN_FB);
        }
    }

    #endregion
    #region Google Sign In
    Command _googleLoginCommand;
    public Command GoogleLoginCommand
    {
        get
        {
            return _googleLoginCommand ??= new Command(async () =>
            {
                await LoginGoogleAsync();
            });
        }
    }


    /// <summary>
    /// Same backend exchange as the Facebook path, but without its own try/catch. When called from
    /// LoginGoogleAsync, exceptions reach that method's catch. The caller has already saved the
    /// Google login type.
    /// </summary>
    public async Task ExternalLoginGoogle(string token)
    {
        if (!await IsInternetAvailableAsync())
        {
            return;
        }

        ShowLoading();
        var describeResponse = await RestService.ExternalLogUserIn("google", token, (int)_accountType);
        HideLoading();
        if (!CommonHelper.AreStringsEqual(describeResponse, "success"))
        {
            // On failure the user goes back to the parent entry page before the alert.
            App.SwitchParentMainPage(ParentPageType.Entry);
            SimpleAlert(AppResources.ErrorWhileLoggingInGoogle);
        }
        else
        {
            App.Settings.SetAppMode(AppMode.Parent);
            App.CurrentAppMode = AppMode.Parent;

            // For Get User Extra Fields
            await App.GetUserExtraFields();

            App.SwitchParentMainPage(ParentPageType.Home);
            App.ParentInitPushNotif();
        }
    }
    #endregion

    #region AppleSigninCode
    /// <summary>
    /// Plain property set once in the constructor: true only on iOS when external buttons show.
    /// </summary>
    public bool IsAppleSignInVisible { get; set; }

    string AppleEmail { get; set; }
    string AppleFirstName { get; set; }
    string AppleLastName { get; set; }
    string AppleId { get; set; }

    /// <summary>
    /// Opens the confirm page modally, with its own page model holding the four Apple values.
    /// </summary>
    public async Task ConfirmAppleSignInInfo(string email, string first, string last, string id)
    {
        Page page = new AppleConfirmInfoPage
        {
            BindingContext = new AppleConfirmInfoPageModel(email, first, last, id)
        };

        await this.Navigation.PushModalAsync(page);
    }
    /// <summary>
    /// Keeps the four values in the private Apple properties of this instance.
    /// </summary>
    public void SetAppleSignInCredentials(string email, string first, string last, string id)
    {
        AppleEmail = email;
        AppleFirstName = first;
        AppleLastName = last;
        AppleId = id;
    }

    /// <summary>
    /// The parameters share names with the private Apple properties and the _accountType field and
    /// hide them, so only the values passed in are sent. On "success", Apple is saved as the login
    /// type, parent mode is set, extra fields are loaded, and the parent home page and push
    /// notifications follow. Otherwise the body is read as JSON and its "message" shown. A body
    /// that is not JSON throws, and the catch then shows ErrorWhileTryingToLogIn.
    /// </summary>
    public async Task ExternalAppleSignIn(string AppleEmail, string AppleFirstName, string AppleLastName, string AppleId, int _accountType)
    {
        try
        {
            if (!await IsInternetAvailableAsync())
            {
                return;
            }

            ShowLoading();
            var describeResponse = await RestService.ExternalAppleSignIn(AppleEmail, AppleFirstName, AppleLastName, AppleId, _accountType);
            HideLoading();
            if (CommonHelper.AreStringsEqual(describeResponse, "success"))
            {
                App.Settings.SetLoginType(LoginType.Apple);

                App.Settings.SetAppMode(AppMode.Parent);
                App.CurrentAppMode = AppMode.Parent;

                // For Get User Extra Fields
                await App.GetUserExtraFields();

                App.SwitchParentMainPage(ParentPageType.Home);
                App.ParentInitPushNotif();
            }
            else
            {
                var jsonObject = JsonConvert.DeserializeObject<dynamic>(describeResponse);

                if (jsonObject["message"] != null)
                    App.SimpleAlert(AppResources.ErrorColon + " " + jsonObject["message"]);
                else
                    App.SimpleAlert(AppResources.ErrorPleaseTryAgain);
            }
        }
        catch (Exception ex)
        {
            HideLoading();
            App.GlobalLog(ex, NewRelicConstant.LOGIN_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EXTERNAL_APPLE_SIGN_IN);
            App.SimpleAlert(AppResources.ErrorWhileTryingToLogIn);
        }
    }
    #endregion

    #region Dispose Pattern
    /// <summary>
    /// Sets disposedValue on the first call. Later calls find it already set and do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            disposedValue = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        // Tells the runtime that no finalizer needs to run for this instance.
        GC.SuppressFinalize(this);
    }

    private bool disposedValue;
    #endregion
}
