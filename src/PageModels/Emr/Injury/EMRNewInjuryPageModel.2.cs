#region group all imports

#nullable disable
using Android.Util;
using AndroidX.AppCompat.App;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;
using LorvaRel.Objects;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using RalriVio.Services;
using RalriVio.Views.Emr.Injury;
using static Android.Accounts.Account;
using static Android.Util.EventLogTags;
#endregion

#region never changes
namespace RalriVio.PageModels.Emr.Injury
{//EMRNewInjuryPageModel
    public partial class EMRNewInjuryPageModel : BasePageModel
    {
        public bool HaveParentalConsent
        {
            get
            {
                return _haveParentalConsent;
            }//get
            set
            {
                // The notice is raised on every set, even when the value is unchanged.
                _haveParentalConsent = value;
                // The string passed to onPropChange must match the property name exactly; renaming
                // the property without updating it silently breaks the binding.
                this.onPropChange("HaveParentalConsent");
            }//set
        }//HaveParentalConsent

        public bool IsConcussionVisible
        {
            get
            {
                return _isConcussionVisible;
            }//get
            set
            {
                _isConcussionVisible = value;
                this.onPropChange("IsConcussionVisible");
            }//set
        }//IsConcussionVisible

        public bool IsOptionalInjuryFieldsVisible
        {
            get
            {
                return _isOptionalInjuryFieldsVisible;
            }//get
            set
            {
                _isOptionalInjuryFieldsVisible = value;
                this.onPropChange("IsOptionalInjuryFieldsVisible");
            }//set
        }//IsOptionalInjuryFieldsVisible

        public bool IsOptionalTreatmentFieldsVisible
        {
            get
            {
                return _isOptionalTreatmentFieldsVisible;
            }//get
            set
            {
                _isOptionalTreatmentFieldsVisible = value;
                this.onPropChange("IsOptionalTreatmentFieldsVisible");
            }//set
        }//IsOptionalTreatmentFieldsVisible


        /// <summary>
        /// StudentName, SID and DOB raise no change notice, so they must be set before the view
        /// reads them to show up.
        /// </summary>
        public string StudentName { get; set; }
        public string SID { get; set; }
        public string DOB { get; set; }

        /// <summary>
        /// Initializes data required for creating a new injury report before they auto-load.
        /// </summary>
        public async Task InitGetMethods()
        {
            // No call here is awaited, so this method runs to completion synchronously and the
            // loading indicator is hidden as soon as each Get call returns.
            ShowLoading();

            GetSurfaceType();
            GetInjuryNature();
            GetWhereInjuryOccurred();
            GetAnatomicalSites();
            GetInjuryTypes();
            GetModalities();
            GetTherapeuticExercises();

            HideLoading();
        }//InitGetMethods

        /// <summary>
        /// Initializes data required for creating a new injury report before they auto-load without anatomy.
        /// </summary>
        public async Task InitGetMethodswithoutAnatomicalSites()
        {
            // Same loaders as InitGetMethods except GetAnatomicalSites; keep the two lists in step
            // when a lookup is added or removed.
            ShowLoading();

            GetSurfaceType();
            GetInjuryNature();
            GetWhereInjuryOccurred();
            GetInjuryTypes();
            GetModalities();
            GetTherapeuticExercises();

            HideLoading();
        }//InitGetMethodswithoutAnatomicalSites


        /// <summary>
        /// Plain auto-property with no change notice, unlike the bound flags around it.
        /// </summary>
        public int _pageId { get; set; }

		public string SportActivityText
		{
			get
			{
				return _sportActivityText;
			}//get
			set
			{
				_sportActivityText = value;
				this.onPropChange("SportActivityText");
			}//set
		}//SportActivityText

		/// <summary>
		/// Margin of the marker beside the sport or activity label, exposed so the view can move it
		/// when the label text changes.
		/// </summary>
		public Thickness SportActivityStarMargin
		{
			get
			{
				return _sportActivityStarMargin;
			}//get
			set
			{
				_sportActivityStarMargin = value;
				this.onPropChange("SportActivityStarMargin");
			}//set
		}//SportActivityStarMargin

		public string SportActivityPickerText
		{
			get
			{
				return _sportActivityPickerText;
			}//get
			set
			{
				_sportActivityPickerText = value;
				this.onPropChange("SportActivityPickerText");
			}//set
		}//SportActivityPickerText

		public bool IsMessageThreadOrInjuryClosed
		{
			get
			{
				return _isMessageThreadOrInjuryClosed;
			}//get
			set
			{
				_isMessageThreadOrInjuryClosed = value;
				this.onPropChange("IsMessageThreadOrInjuryClosed");
			}//set
		}//IsMessageThreadOrInjuryClosed

		public bool HasGuardianMessages
		{
			get
			{
				return _hasGuardianMessages;
			}//get
			set
			{
				_hasGuardianMessages = value;
				this.onPropChange("HasGuardianMessages");
			}//set
		}//HasGuardianMessages

		public bool IsMessageThreadClosed
		{
			get
			{
				return _isMessageThreadClosed;
			}//get
			set
			{
				_isMessageThreadClosed = value;
				this.onPropChange("IsMessageThreadClosed");
			}//set
		}//IsMessageThreadClosed

		/// <summary>
		/// Separate from IsMessageThreadClosed, so the closed indicator can be shown or hidden
		/// independently of the thread's actual state.
		/// </summary>
		public bool ShowThreadClosed
		{
			get
			{
				return _showThreadClosed;
			}//get
			set
			{
				_showThreadClosed = value;
				this.onPropChange("ShowThreadClosed");
			}//set
		}//ShowThreadClosed

		public bool ShowTwoWay
		{
			get
			{
				return _showTwoWay;
			}//get
			set
			{
				_showTwoWay = value;
				this.onPropChange("ShowTwoWay");
			}//set
		}//ShowTwoWay

		public bool EnableGuardian
		{
			get
			{
				return _enableGuardian;
			}//get
			set
			{
				_enableGuardian = value;
				this.onPropChange("EnableGuardian");
			}//set
		}//EnableGuardian

		public string NoteToGuardianDesc
		{
			get
			{
				return _noteToGuardianDesc;
			}//get
			set
			{
				_noteToGuardianDesc = value;
				// The length check runs with the new value before the change notice, so anything
				// it updates is already set when bindings react.
				CheckGuardianTextLength(_noteToGuardianDesc);
				this.onPropChange("NoteToGuardianDesc");
			}//set
		}//NoteToGuardianDesc

		public bool IsPdfAttached
		{
			get
			{
				return _isPdfAttached;
			}//get
			set
			{
				_isPdfAttached = value;
				this.onPropChange("IsPdfAttached");
			}//set
		}//IsPdfAttached

		public bool EnableTwoWayCommunication
		{
			get
			{
				return _enableTwoWayCommunication;
			}//get
			set
			{
				_enableTwoWayCommunication = value;
				this.onPropChange("EnableTwoWayCommunication");
			}//set
		}//EnableTwoWayCommunication
	}//EMRNewInjuryPageModel
}//RalriVio.PageModels.Emr.Injury
#endregion
