using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Maui.Controls;
using RalriVio.Models;
using RalriVio.PageModels.Shared;

namespace RalriVio.ViewModels
{
    /// <summary>
    /// The page model of SelectUsersForVideoCallPage when it is opened with the people of a
    /// conversation: they are listed in the user list (SportUsers), a tap on a row whose checkbox
    /// is enabled ticks or unticks it, and the call can start once two or more are ticked.
    /// </summary>
    public class SelectUsersViewModel : BasePageModel
    {
        private readonly ObservableCollection<CheckBox> checkBoxList;

        public SelectUsersViewModel(List<GroupConversation> employeeList, ObservableCollection<CheckBox> checkBoxList) : base(false)
        {
            this.checkBoxList = checkBoxList;
            SportUsers = new ObservableCollection<GroupConversation>(employeeList);
            RefreshStartCallEnabled();
        }

        public ObservableCollection<GroupConversation> SportUsers { get; }

        Command _tapCmd;
        public Command TapCmd
        {
            get
            {
                return _tapCmd ?? (_tapCmd = new Command((e) =>
                {
                    if (e is GroupConversation user && user.IsCbEnabled)
                    {
                        user.IsSelected = !user.IsSelected;
                        int index = SportUsers.IndexOf(user);
                        if (index >= 0 && index < checkBoxList.Count)
                        {
                            checkBoxList[index].IsChecked = user.IsSelected;
                        }
                        RefreshStartCallEnabled();
                    }
                }));
            }
        }

        Command _cancelCommand;
        public Command CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new Command(async () =>
                {
                    await Pop();
                }));
            }
        }

        bool _startCallEnabled;
        public bool StartCallEnabled
        {
            get { return _startCallEnabled; }
            set
            {
                _startCallEnabled = value;
                onPropChange(nameof(StartCallEnabled));
                onPropChange(nameof(StartCallBtnOpacity));
            }
        }

        public double StartCallBtnOpacity => StartCallEnabled ? 1 : 0.5;

        public void RefreshStartCallEnabled()
        {
            StartCallEnabled = SportUsers.Count(c => c.IsSelected) > 1;
        }
    }
}
