using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Pages.Shared;

namespace RalriVio.PageModels.Shared
{
    /// <summary>
    /// The first page without a session (EntryPage). A school employee goes on to the school
    /// login; anyone else picks parent, student or fan on ParentView, which shares this model, and
    /// goes on to the login of that kind of account.
    /// </summary>
    public class EntryPageModel : BasePageModel
    {
        /// <summary>
        /// The welcome background; ParentView shows entryTopBlue instead.
        /// </summary>
        public string entryTopWhite = Images.ENTRY_WHITE_TOP;
        public string entryTopBlue = Images.ENTRY_BLUE_TOP;

        public EntryPageModel() : base(false)
        {
            BGImage = entryTopWhite;
            ShowWelcomeView = true;
            ShowParentView = false;
        }

        private string _bgImage;
        public string BGImage
        {
            get => _bgImage;
            set => SetProperty(ref _bgImage, value);
        }

        private bool _showWelcomeView;
        public bool ShowWelcomeView
        {
            get => _showWelcomeView;
            set => SetProperty(ref _showWelcomeView, value);
        }

        private bool _showParentView;
        public bool ShowParentView
        {
            get => _showParentView;
            set => SetProperty(ref _showParentView, value);
        }

        // Only one of the three choices on ParentView is ticked at a time.
        private bool _parent;
        public bool Parent
        {
            get => _parent;
            set => SetProperty(ref _parent, value);
        }

        private bool _student;
        public bool Student
        {
            get => _student;
            set => SetProperty(ref _student, value);
        }

        private bool _fan;
        public bool Fan
        {
            get => _fan;
            set => SetProperty(ref _fan, value);
        }

        private Command _coachFrameTapped;
        /// <summary>
        /// "0": I work at a school, so the school login opens. "1": I don't, so ParentView opens
        /// to pick the kind of account.
        /// </summary>
        public Command CoachFrameTapped => _coachFrameTapped ??= new Command<string>(async (choice) =>
        {
            if (choice == "0")
            {
                await OpenLogin(LorvaRelUserType.Coach);
            }
            else
            {
                ShowWelcomeView = false;
                ShowParentView = true;
                BGImage = entryTopBlue;
                await Navigation.PushAsync(new ParentView { BindingContext = this });
            }
        });

        private Command _parentFrameTapped;
        /// <summary>
        /// "0" parent, "1" student, "2" fan.
        /// </summary>
        public Command ParentFrameTapped => _parentFrameTapped ??= new Command<string>((choice) =>
        {
            Parent = choice == "0";
            Student = choice == "1";
            Fan = choice == "2";
        });

        private Command _continueToParent;
        /// <summary>
        /// Opens the login of the ticked kind of account; with none ticked the user is asked to
        /// pick one.
        /// </summary>
        public Command ContinueToParent => _continueToParent ??= new Command(async () =>
        {
            if (Parent)
            {
                await OpenLogin(LorvaRelUserType.Parent);
            }
            else if (Student)
            {
                await OpenLogin(LorvaRelUserType.Student);
            }
            else if (Fan)
            {
                await OpenLogin(LorvaRelUserType.Fan);
            }
            else
            {
                await AlertAsync(AppResources.PleaseSelectOneOfTheFollowing);
            }
        });

        private Command _backCmd;
        /// <summary>
        /// From ParentView back to the welcome view.
        /// </summary>
        public Command BackCmd => _backCmd ??= new Command(async () =>
        {
            ShowWelcomeView = true;
            ShowParentView = false;
            BGImage = entryTopWhite;
            await Pop();
        });

        private async Task OpenLogin(LorvaRelUserType accountType)
        {
            var loginPage = App.ViewFactory.CreatePage(App.CurrentAppMode, ".Shared.LoginPageModel", ".Shared.LoginPage", false, new object[] { accountType });
            if (loginPage != null)
            {
                await Navigation.PushAsync(loginPage);
            }
        }
    }
}
