/*
 * Backs a page where a coach or provider chooses the chat members to ring in a video call. The
 * constructor splits the supplied chat users into provider and sport collections and pre-selects
 * the current user, who cannot be deselected. Each tap toggles a user and recomputes whether the
 * start button is enabled and how opaque it is. Starting serializes the selected IDs into a VoIP
 * request and, if the response is usable, launches the call with a participant count.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Microsoft.Maui.Controls;

using LorvaRel.Objects.Enums;

using RalriVio.Models;
using RalriVio.Helpers;
using RalriVio.PageModels.Shared;
using RalriVio.CoachApiCall.CoachEndpoints;

using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Controls.PlatformConfiguration;

namespace RalriVio.PageModels.Coach
{
    public class SelectUsersForVideoCallPageModel : BasePageModel
    {
       
        string _roomId;
        [Obsolete("Ignore this. We determine this after user hit starts call")]
        int _totalCount;
        Guid _districtIdOfChat;
        private string _orgName;
        private string _schoolName;
        Models.AthleteMobile _student;

        /// <summary>
        /// Precondition: every chat user must have a RecipientId, because .Value throws when it is
        /// null. PageTitle counts all users, including any whose type is neither Provider nor Sport
        /// and which are therefore added to neither list.
        /// </summary>
        public SelectUsersForVideoCallPageModel(Models.AthleteMobile athlete, List<ChatUser> chatUsesrs, string roomId, int totalCount, Guid districtIdOfChat) : base(false)
        {
            
            IsNotRootPage = true;
            ShowLogo = false;
            ShowTitle = true;
            PageTitle = chatUsesrs.Count.ConvertToString() + " " + LanguageResource.AppResources.People;

           
            // A null athlete hides the student overview and leaves StudentName, SID, DOB and
            // SchoolName unset.
            if (athlete == null)
            {
                ShowStudentOverview= false;

            }
            else
            {
                ShowStudentOverview = true;
                _student = athlete;
                StudentName = athlete.Name;
                SID = athlete.SID;
                DOB= athlete.DoBToString;
                SchoolName=_student.School;
    
             }

             

            _roomId = roomId;
            _totalCount = totalCount;
            _districtIdOfChat = districtIdOfChat;
            SportUsers = new ObservableCollection<ChatUser>();
            ProviderUsers = new ObservableCollection<ChatUser>();
            foreach (var c in chatUsesrs)
            {
                // The current user starts selected. Every other user starts unselected, so the
                // caller must add at least one more person before the call can start.
                c.IsSelected = c.RecipientId.Value == App.CurrentUser.UserGuid;

                c.IsCbEnabled = true;
                // Users in either list get their checkbox disabled only for the current user's own
                // entry.
                if (c.RecipientType == ChatRecipientType.Provider)
                {
                    c.IsCbEnabled = c.RecipientId.Value != App.CurrentUser.UserGuid;
                     ProviderUsers.Add(c);
                }
                else if (c.RecipientType == ChatRecipientType.Sport)
                {
                    c.IsCbEnabled = c.RecipientId.Value != App.CurrentUser.UserGuid;
                    SportUsers.Add(c);
                    
                }
                
            }
            // Start is enabled when more than one user is selected. For example, the pre-selected
            // self plus one other gives 2 > 1, which enables it.
            StartCallEnabled = ProviderUsers.Where(c => c.IsSelected).Count()+ SportUsers.Where(c => c.IsSelected).Count() > 1;
            
            // The organisation name comes from the first provider user only, and stays unset when
            // there are no providers.
            if (ProviderUsers.Count > 0)
            {
                OrgName = ProviderUsers[0].OrgName;
            }
        }

        /// <summary>
        /// Org name means groups name in provider case
        /// </summary>
        public string OrgName
        {
            get => _orgName;
            set
            {
                _orgName = value;
                onPropChange("OrgName");
            }
        }

        public string SchoolName
        {
            get => _schoolName;
            set
            {
                _schoolName = value;
                onPropChange("SchoolName");
            }
        }

        public bool ShowStudentOverview { get; set; }

        public string StudentName { get; set; }
        public string SID { get; set; }
        public string DOB {get;set;}
        ObservableCollection<ChatUser> _providerUsers;
        public ObservableCollection<ChatUser> ProviderUsers
        {
            get
            {
                return _providerUsers;
            }
            set
            {
                _providerUsers = value;
                onPropChange("ProviderUsers");
            }
        }


        ObservableCollection<ChatUser> _sportUsers;
        public ObservableCollection<ChatUser> SportUsers
        {
            get
            {
                return _sportUsers;
            }
            set
            {
                _sportUsers = value;
                onPropChange("SportUsers");
            }
        }


        Command _tapCmd;
        public Command TapCmd
        {
            get
            {
                // The command is created once and cached. A parameter that is not a ChatUser is
                // ignored.
                return _tapCmd ?? (_tapCmd = new Command((e) =>
                {
                    var user = e as ChatUser;
                    if (user != null)
                    {
                        if (user.RecipientId.Value == App.CurrentUser.UserGuid)
                        {
                            //Self profile selcted. So cant change this
                            return;
                        }
                        user.IsSelected = !user.IsSelected;
                        // The same more-than-one rule as in the constructor, re-evaluated after
                        // every toggle.
                        StartCallEnabled = ProviderUsers.Where(c => c.IsSelected).Count() + SportUsers.Where(c => c.IsSelected).Count() > 1;

                    }

                }));
            }
        }




        Command _startCallCommand;
        public Command StartCallCommand
        {
            get
            {
                return _startCallCommand ?? (_startCallCommand = new Command(async () =>
                {
                     
                     
                    // Collects the RecipientIds of the selected users in each list.
                    var HealthUserIds = ProviderUsers.Where(c => c.IsSelected).Select(x => x.RecipientId.Value).ToList();
                    var SportUserIds = SportUsers.Where(c => c.IsSelected).Select(x => x.RecipientId.Value).ToList();
                    // The current user's own ID is dropped from the sport list in coach mode and
                    // from the provider list otherwise. The entry in the other list, if any, stays
                    // in.
                    if (App.CurrentAppMode == Enums.AppMode.Coach)
                    {
                        //Means coach app
                        //Here I need to remove sports users as its coach app
                        SportUserIds = SportUserIds.Where(x => x != App.CurrentUser.UserGuid).ToList();
                    }
                    else
                    {
                        HealthUserIds = HealthUserIds.Where(x => x != App.CurrentUser.UserGuid).ToList();
                    }

                    // ChatGuid parses _roomId, so roomId must be a valid GUID string. This runs
                    // before the try block.
                    var data = new
                    {
                        HealthProviderIds = HealthUserIds,
                        SportUserIds = SportUserIds,
                        
                        CallerName = App.CurrentUser.UserName,
                        ChatGuid = new Guid(_roomId),
                        DistrictIdOfChat= _districtIdOfChat
                    };
                    var jsonData = "";
                    jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(data);

                    try
                    {
                        ShowLoading();
                        var roomIdString = "";
                        var r = await NotificationApiCallCoach.Get().SendVideoCallVoIPForIncomingCall(jsonData);
                        HideLoading();
                        roomIdString = CommonHelper.ConvertToString(r);
                        // The call launches only when the response converts to a non-empty string
                        // that does not contain "error". Any other response shows the setup error
                        // alert.
                        if (!string.IsNullOrEmpty(roomIdString) && !roomIdString.Contains("error"))
                        {
                            // One is added for the caller. For example, with self and two
                            // providers selected in coach mode, HealthUserIds holds 3 IDs if self
                            // is a sport user, giving a count of 4.
                            int totalCallCount = SportUserIds.Count() + HealthUserIds.Count() + 1;
                            await App.LaunchVideoCall(_roomId, totalCallCount, roomIdString, _districtIdOfChat.ConvertToString());
                        }
                        else
                        {
                            SimpleAlert(LanguageResource.AppResources.ErrorWhileSettingUpVideoCall);
                        }
                    }
                    catch (Exception ex)
                    {
                        // The loading indicator is hidden here too, so a thrown request does not
                        // leave it visible.
                        HideLoading();
                        Microsoft.AppCenter.Crashes.Crashes.TrackError(ex);
                        SimpleAlert(LanguageResource.AppResources.ErrorWhileSettingUpVideoCall);
                    }
                    

                }));
            }
        }



        Command _cancelCommand;
        public Command CancelCommand
        {
            get
            {
                // Closes this page without sending anything.
                return _cancelCommand ?? (_cancelCommand = new Command(async () =>
                {
                    await Pop();
                }));
            }
        }


        /// <summary>
        /// The setter also raises a change notification for StartCallBtnOpacity, which is computed
        /// and has no setter of its own. Without that notification, bound opacity would not update.
        /// </summary>
        bool _startCallEnabled;
        public bool StartCallEnabled
        {
            get { return _startCallEnabled; }
            set
            {
                _startCallEnabled = value;
                onPropChange("StartCallEnabled");
                onPropChange("StartCallBtnOpacity");
            }
        }


       
        public double StartCallBtnOpacity
        {
            get
            {
               
                // Disabled gives 0.5 and enabled gives 1.
                if (!StartCallEnabled)
                {
                    return 0.5;
                     
                }
                return 1;
            }
        }

        /// <summary>
        /// Lets outside code re-apply the more-than-one-selected rule, for example after changing
        /// IsSelected directly instead of through TapCmd.
        /// </summary>
        public void RefreshStartCallEnabled()
        {
            StartCallEnabled = ProviderUsers.Where(c => c.IsSelected).Count() + SportUsers.Where(c => c.IsSelected).Count() > 1;
                    
        }
    }
}
