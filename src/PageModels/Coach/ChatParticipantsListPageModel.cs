/*
 * Builds the view state for a coach's list of chat participants, sorting the supplied users into
 * provider and athletic groups and, when an athlete is given, exposing that athlete's details for
 * an overview section. The constructor does all setup in one pass, and the two commands later turn
 * a tapped user's id into a pushed details page. Each command checks connectivity, creates the
 * details page through the view factory, awaits that page model's health or provider loader, then
 * navigates to the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Maui.Controls;
using LorvaRel.Objects.Enums;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Models;

namespace RalriVio.PageModels.Coach
{
    public class ChatParticipantsListPageModel : PageModels.Shared.BasePageModel
    {
        #region Private Member
        private string _orgName;
        private string _schoolName;
        /// <summary>
        /// Set only when the constructor receives a non-null athlete; otherwise it stays null.
        /// </summary>
        private AthleteMobile _student;
        private ObservableCollection<ChatUser> _providerUsers;
        private ObservableCollection<ChatUser> _sportUsers;
        #endregion

        #region Constructor

        /// <summary>
        /// chatUsesrs must not be null, since its Count builds the title before any check; three
        /// users give "3 " followed by the localized People text.
        /// </summary>
        public ChatParticipantsListPageModel(AthleteMobile athlete, List<ChatUser> chatUsesrs) : base(false)
        {
            this.IsNotRootPage = true;
            this.ShowLogo = false;
            this.ShowTitle = true;
            this.PageTitle = chatUsesrs.Count.ToString() + " " + LanguageResource.AppResources.People;
            // With no athlete, StudentName, SID, DOB and SchoolName keep their null defaults and
            // the overview is hidden.
            if (athlete == null)
            {
                ShowStudentOverview = false;
            }
            else
            {
                ShowStudentOverview = true;
                _student = athlete;
                StudentName = athlete.Name;
                SID = athlete.SID;
                DOB = athlete.DoBToString;
                SchoolName = _student.School;
            }
            SportUsers = new ObservableCollection<ChatUser>();
            ProviderUsers = new ObservableCollection<ChatUser>();

            // A user whose type is neither Provider nor Athletic is counted in the title but
            // appears in neither list; with 2 providers, 1 athletic and 1 other, the title shows 4
            // while the lists hold 2 and 1.
            foreach (var item in chatUsesrs)
            {
                if (item.RecipientType == ChatRecipientType.Provider)
                {
                    ProviderUsers.Add(item);
                }
                if (item.RecipientType == ChatRecipientType.Athletic)
                {
                    SportUsers.Add(item);
                }
            }

            // OrgName comes from the first provider only and stays null when there are no
            // providers.
            if (ProviderUsers.Count > 0)
            {
                OrgName = ProviderUsers[0].OrgName;
            }

        }

        #endregion

        #region Public Member

        public string OrgName
        {
            get { return _orgName; }
            set
            {
                _orgName = value;
                onPropChange("OrgName");
            }
        }

        public string SchoolName
        {
            get { return _schoolName; }
            set
            {
                _schoolName = value;
                onPropChange("SchoolName");
            }
        }

        /// <summary>
        /// Unlike the properties above, these do not call onPropChange, so later assignments are
        /// not announced; they are set only in the constructor.
        /// </summary>
        public bool ShowStudentOverview { get; set; }

        public string StudentName { get; set; }
        public string SID { get; set; }
        public string DOB { get; set; }

        public ObservableCollection<ChatUser> ProviderUsers
        {
            get { return _providerUsers; }
            set
            {
                _providerUsers = value;
                onPropChange("ProviderUsers");
            }
        }

        public ObservableCollection<ChatUser> SportUsers
        {
            get { return _sportUsers; }
            set
            {
                _sportUsers = value;
                onPropChange("SportUsers");
            }
        }

        private Command _healthUserCmd;
        public Command HealthUserCmd
        {
            get
            {
                // Created on first access and reused afterwards, so every binding shares one
                // Command instance.
                return _healthUserCmd ?? (_healthUserCmd = new Command(async (e) =>
                {
                    try
                    {
                        // When offline the command returns without navigating or logging.
                        if (!await IsInternetAvailableAsync())
                        {
                            return;
                        }
                        // The command parameter must be text that parses as a Guid; anything else
                        // throws and ends in the catch below.
                        Guid userId = Guid.Parse(CommonHelper.ConvertToString(e));
                        new UserDetailsPageModel(userId);
                        // The userId is passed to the factory, and the cast assumes the page's
                        // BindingContext is a UserDetailsPageModel; otherwise the following await
                        // throws a null reference that is logged.
                        var userDetailsPage = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.UserDetailsPageModel", ".Coach.UserDetailsPage", true, new object[] { userId }, null, null, false, false);
                      // Health details are awaited before the push, so the page is shown only
                      // after loading finishes or fails.
                      await  (userDetailsPage.BindingContext as UserDetailsPageModel).GetHealthDetials();
                        await Navigation.PushAsync(userDetailsPage);
                    }
                    catch (Exception ex)
                    {
                        App.GlobalLog(ex, NewRelicConstant.CHAT_PARTICIPANTS_LIST_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.HEALTH_USER_CMD);
                    }
                }));
            }
        }

        private Command _providerUserCmd;
        public Command ProviderUserCmd
        {
            get
            {
                return _providerUserCmd ?? (_providerUserCmd = new Command(async (e) =>
                {
                    try
                    {
                        if (!await IsInternetAvailableAsync())
                        {
                            return;
                        }
                        Guid userId = Guid.Parse(CommonHelper.ConvertToString(e));
                        new UserDetailsPageModel(userId);
                        var userDetailsPage = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.UserDetailsPageModel", ".Coach.UserDetailsPage", true, new object[] { userId }, null, null, false, false);
                        // Same flow as HealthUserCmd, but loads provider details instead of health
                        // details.
                        await (userDetailsPage.BindingContext as UserDetailsPageModel).GetProvidersDetials();
                        await Navigation.PushAsync(userDetailsPage);
                    }
                    catch (Exception ex)
                    {
                        // The log tag names this command, so failures from the two commands can be
                        // told apart.
                        App.GlobalLog(ex, NewRelicConstant.CHAT_PARTICIPANTS_LIST_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.PROVIDER_USER_CMD);
                    }
                }));
            }
        }
        #endregion

    }
}
