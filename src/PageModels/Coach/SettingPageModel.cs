/*
 * Backs a coach settings screen. It offers a fixed list of two languages and pre-selects the one
 * matching the stored app locale. ArrowClickedCmd drives the height, arrow rotation and visibility
 * of the collapsible language list. Other commands open the forgot-password flow, return to the
 * coach home page and show who handles account deletion. Each command is built on first read and
 * reused after that, and the list-tap command runs ArrowClickedCmd before showing its alert.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using RalriVio.Helpers;
using i18n = RalriVio.LanguageResource.AppResources;
namespace RalriVio.PageModels.Coach;

/// <summary>
/// Every bindable setter stores the value and then calls onPropChange, so the view refreshes on
/// each assignment, even when the value has not changed.
/// </summary>
public class SettingPageModel : Shared.BasePageModel
{


    private string _selectedlanguageIcon;
    private ObservableCollection<LanguageModel> _languages;
    private double _languageLVHeight;
    private double _languageArrowRotation;
    private bool _languageLVIsNotVisible;
    /// <summary>
    /// Height per language row; ArrowClickedCmd multiplies it by the language count, so two
    /// languages give 60.
    /// </summary>
    const int RowHeight = 30;

    Command _lVTapCommand;
    Command _arrowClickedCmd;
    Command _resetPwdCmd;
    Command _backButtonClicked;
    Command _deleteAccountCmd;

    /// <summary>
    /// Placeholder shown until the constructor finds a language matching the stored locale.
    /// </summary>
    private string _selectedlanguage = Constants.CLICK_TO_SELECT;
    public SettingPageModel() : base(true)
    {
        IsNotRootPage = true;
        ShowLogo = true;
        ShowTitle = false;
        // Keeps the version text from index 8 onward; a null AppVersion leaves Version null.
        Version = App.AppVersion?.Substring(8);
        LanguageLVHeight = 0;
        Languages = new ObservableCollection<LanguageModel>()
        {
                new LanguageModel { LanguageIcon="flag_usa.png",  Language=i18n.English, IsSelected=false, Locale="en-US"  },
                new LanguageModel { LanguageIcon="flag_spain.png", Language=i18n.Spanish, IsSelected=false, Locale="es-ES"}
        };

        // If the stored locale matches neither en-US nor es-ES, no entry is marked and
        // SelectedLanguage keeps its placeholder.
        var currentLocale = App.Settings.GetAppLocale();
        var currentSelection = Languages.FirstOrDefault(o => o.Locale.AreStringsEqual(currentLocale));
        if (currentSelection != null)
        {
            // Every entry starts unselected, so this flip marks the match as selected.
            currentSelection.IsSelected = (!currentSelection.IsSelected);
            SelectedLanguage = currentSelection.Language;
            SelectedLanguageIcon = currentSelection.LanguageIcon;
        }
    }
    public string SelectedLanguage
    {
        get => _selectedlanguage;
        set
        {
            _selectedlanguage = value;
            onPropChange();
        }
    }
    public string SelectedLanguageIcon
    {
        get => _selectedlanguageIcon;
        set
        {
            _selectedlanguageIcon = value;
            onPropChange();
        }
    }
    public ObservableCollection<LanguageModel> Languages
    {
        get => _languages;
        set
        {
            _languages = value;
            onPropChange();
        }
    }
    public double LanguageLVHeight
    {
        get => _languageLVHeight;
        set
        {
            _languageLVHeight = value;
            onPropChange();
        }
    }
    public double LanguageArrowRotation
    {
        get => _languageArrowRotation;
        set
        {
            _languageArrowRotation = value;
            onPropChange();
        }
    }
    public bool LanguageLVIsNotVisible
    {
        get => _languageLVIsNotVisible;
        set
        {
            _languageLVIsNotVisible = value;
            onPropChange();
        }
    }
    /// <summary>
    /// Raises no change notification, so later assignments will not refresh the view.
    /// </summary>
    public string Version { get; set; }

    public Command LVTapCommand
    {
        // Acts only when the tapped item is a LanguageModel: it toggles the list through
        // ArrowClickedCmd and shows an alert, without changing the selected language or locale.
        get => _lVTapCommand ?? (_lVTapCommand = new Command(async (e) =>
        {
            if (e is LanguageModel model)
            {
                ArrowClickedCmd.Execute(null);
                await SimpleAlert(i18n.ChangeLanguageFromSettings);
            }
        }));
    }

    public void SetAppLanguage(string language)
    {
        var myculture = new System.Globalization.CultureInfo(language);
    }

    public Command ArrowClickedCmd
    {
        get => _arrowClickedCmd ?? (_arrowClickedCmd = new Command(async (e) =>
        {
            int rowHeight = RowHeight;
            // Flips the arrow between 0 and 180 degrees, and the branch below then replaces the
            // computed height. With two languages, turning to 180 gives 60, which ends at height 0
            // with the list flagged not visible. Turning back to 0 gives 0, which ends at one
            // RowHeight with the list visible.
            LanguageArrowRotation = LanguageArrowRotation == 0 ? 180 : 0;
            LanguageLVHeight = LanguageArrowRotation == 180 ? Languages.Count * rowHeight : 0;
            if (LanguageLVHeight > 0)
            {
                LanguageLVHeight = 0;
                LanguageLVIsNotVisible = true;
            }
            else
            {
                LanguageLVHeight = RowHeight;
                LanguageLVIsNotVisible = false;
            }
        }));
    }

    public Command ResetPwdCmd
    {
        get => _resetPwdCmd ?? (_resetPwdCmd = new Command(async () =>
        {
            try
            {
                bool connected = await IsInternetAvailableAsync();
                if (!connected) { return; }

                // The page and its model are resolved by name for the current app mode and receive
                // the current user's type and true.
                var resetPWDPage = App.ViewFactory.CreatePage(
                    App.CurrentAppMode,
                    ".Shared.ForgotPasswordPageModel" ,// parameter For Non static getPageModel call
                    ".Shared.ForgotPasswordPage", //parameter For Non static getPage call
                    false,
                    new object[] { App.CurrentUser.UserType,true },
                    null,null,false,false
                    );

                Push(resetPWDPage);
            }
            catch (Exception e)
            {
                // Failures are logged under a tag made from the page model and command names and
                // are not shown to the user.
                App.GlobalLog(e, NewRelicConstant.SETTING_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.RESET_PWD_CMD);
            }
        }));
    }

    public Command BackButtonClicked
    {
        get => _backButtonClicked ?? (_backButtonClicked = new Command(() =>
        {
            App.SwitchCoachMainPage(Enums.CoachPageType.Home, new object[] { false });
        }));
    }

    public Command DeleteAccountCmd
    {
        get => _deleteAccountCmd ?? (_deleteAccountCmd = new Command(async () =>
        {
            try
            {
                bool connected = await IsInternetAvailableAsync();
                if (!connected) { return; }

                // The loading indicator covers only the server call; a null reply shows no alert.
                ShowLoading();
                var model = await CoachApiCall.UserApiCallCoach.Get().GetEmployeeDeletionMessage();
                HideLoading();
                if (model != null)
                {
                    await SimpleAlert(i18n.ThisAccountIsManagedBy + " " + model.DistrictName + ".\n" +
                        i18n.PleaseForwardYourRequestTo + " " + model.AdEmail + ".");
                }
            }
            catch (Exception e)
            {
                App.GlobalLog(e, NewRelicConstant.SETTING_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.DELETE_ACCOUNT_CMD);
            }
        }));
    }
}

public partial class LanguageModel : ObservableObject
{
    public string LanguageIcon { get; set; }
    public string Locale { get; set; }
    public string Language { get; set; }

    /// <summary>
    /// The toolkit's source generator turns this field into an IsSelected property that raises
    /// change notification, which is why the class is partial; the other three properties raise
    /// none.
    /// </summary>
    [ObservableProperty]
    private bool _isSelected;
}
