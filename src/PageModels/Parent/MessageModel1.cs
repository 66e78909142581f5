/*
 * Holds per-message state for a list item. IsEdit and HasSelected raise property-change
 * notifications through ObservableObject, so bound views update when edit mode or selection
 * toggles.
 */
using Microsoft.AppCenter.Crashes;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models.APIModel;
using RalriVio.PublicApiCall;
using System.ComponentModel.Design;
using Microsoft.Maui.Controls;
using RalriVio.PageModels.Shared;
using RalriVio.Enums;
using CommunityToolkit.Mvvm.ComponentModel;

namespace RalriVio.PageModels.Parent
{
    public class MessageModel1 : ObservableObject
    {
        private bool _isEdit;
        /// <summary>
        /// These three are plain auto-properties with no notification, so a view sees only the
        /// value present when it binds.
        /// </summary>
        public bool IsTwoWay { get; set; }
        public bool HasAttachment { get; set; }
        public bool IsAnnounced { get; set; }

        public bool IsEdit
        {
            get
            {
                return _isEdit;
            }

            set
            {
                _isEdit = value;
                OnPropertyChanged("IsEdit");
            }
        }


        private bool _hasSelected;
        public bool HasSelected
        {
            get
            {
                return _hasSelected;
            }

            set
            {
                _hasSelected = value;
                OnPropertyChanged("HasSelected");
            }
        }
    }
}
