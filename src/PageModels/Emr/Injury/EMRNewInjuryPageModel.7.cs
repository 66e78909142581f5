using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using MvvmHelpers;
using RalriVio.Enums;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RalriVio.PageModels.Emr.Injury
{
    public partial class EMRNewInjuryPageModel : BasePageModel
    {
        /// <summary>
        /// The rotation of the expand arrow for the anatomical site list.
        /// </summary>
        public double AnatomicalSitesArrowRotation
        {
            get => _anatomicalSitesArrowRotation;
            set
            {
                _anatomicalSitesArrowRotation = value;
                onPropChange(nameof(AnatomicalSitesArrowRotation));
            }
        }
        /// <summary>
        /// The height of the anatomical site list row, which can be changed to expand or collapse
        /// it.
        /// </summary>
        public GridLength AnatomicalSiteLVHeight
        {
            get => _anatomicalSiteLVHeight;
            set
            {
                _anatomicalSiteLVHeight = value;
                onPropChange(nameof(AnatomicalSiteLVHeight));
            }
        }
        /// <summary>
        /// The summary text of the chosen sites shown in the collapsed row.
        /// </summary>
        public string SelectedAnaSites
        {
            get => _selectedAnaSites;
            set
            {
                _selectedAnaSites = value;
                onPropChange(nameof(SelectedAnaSites));
            }
        }
        public string SelectedAnaSubSites
        {
            get => _selectedAnaSubSites;
            set
            {
                _selectedAnaSubSites = value;
                onPropChange(nameof(SelectedAnaSubSites));
            }
        }
        public Color SelectedAnaSitesTextColor
        {
            get => _selectedAnaSitesTextColor;
            set
            {
                _selectedAnaSitesTextColor = value;
                onPropChange(nameof(SelectedAnaSitesTextColor));
            }
        }
        /// <summary>
        /// The row height set aside for the chosen-sites summary.
        /// </summary>
        public double SelectedAnaSiteRowHeight
        {
            get => _selectedAnaSiteRowHeight;
            set
            {
                _selectedAnaSiteRowHeight = value;
                onPropChange(nameof(SelectedAnaSiteRowHeight));
            }
        }
        /// <summary>
        /// This flag is true when the summary should be hidden, the inverse of a visibility flag.
        /// </summary>
        public bool SelectedAnaSitesIsNotVisible
        {
            get => _selectedAnaSitesIsNotVisible;
            set
            {
                _selectedAnaSitesIsNotVisible = value;
                onPropChange(nameof(SelectedAnaSitesIsNotVisible));
            }
        }
        private void GetAnatomicalSites()
        {
            try
            {
                // Keeps only the reference rows whose header, converted to an integer, matches the
                // site-of-injury header, and wraps each one in a fresh selectable item.
                IEnumerable<InjuryRefDetailSelectedPro> anatomicalSites = App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SiteOfInjuryPro)
                                                                                         ).Select(o => new InjuryRefDetailSelectedPro(o));
                // The query is deferred, so each collection enumerates it separately and gets its
                // own wrapper instances. Selecting an item in AnatomicalSites therefore leaves
                // AllAnatomicalSites unchanged, and the full list stays available for rebuilding
                // the visible one.
                AnatomicalSites = new ObservableCollection<InjuryRefDetailSelectedPro>(anatomicalSites);
                AllAnatomicalSites = new ObservableCollection<InjuryRefDetailSelectedPro>(anatomicalSites);
            }
            catch (Exception ex)
            {
                // A failure is logged and swallowed, and the lists keep whatever they held before,
                // which may be null on first load.
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ANATOMICAL_SITES);
            }
        }
        private void GetAnatomicalSubSites()
        {
            try
            {
                // Same header filter as the sites, this time for sub-sites. Both collections again
                // receive separate wrapper instances.
                IEnumerable<InjuryRefDetailSelectedPro> anatomicalSubSites = App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.SubSiteOfInjuryPro)
                                  ).Select(o => new InjuryRefDetailSelectedPro(o));
                AnatomicalSubSites = new ObservableCollection<InjuryRefDetailSelectedPro>(anatomicalSubSites);
                // AllAnatomicalSubSites keeps the complete sub-site list while AnatomicalSubSites
                // can be narrowed.
                AllAnatomicalSubSites = new ObservableCollection<InjuryRefDetailSelectedPro>(anatomicalSubSites);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ANATOMICAL_SUB_SITES);
            }
        }
        /// <summary>
        /// Joins the display text of every selected item in _source, giving an
        /// InjuryRefDetailSelectedPro as "PrimaryValue IntValue" and an IDValuePairForCB as its
        /// Value. The result is capped to fit one row, and when nothing is selected the
        /// CLICK_TO_SELECT prompt comes back instead.
        /// </summary>
        private string buildSelectedCheckboxesFromSourceAsString(object _source)
        {
            var M = string.Empty;
            // Anything that is not a reference-type sequence, including null or a list of value
            // types, skips the join and ends up as the CLICK_TO_SELECT prompt.
            if (_source is IEnumerable<object> source)
            {
                // IsSelected is read through dynamic, so every element must expose a bool
                // IsSelected member; an element without one throws at runtime, and this method has
                // no catch of its own.
                M = string.Join(", ", source.Where(x => (bool)((dynamic)x).IsSelected).Select(x =>
                {
                    if (x is InjuryRefDetailSelectedPro injuryRef)
                        return $"{injuryRef.PrimaryValue} {injuryRef.IntValue}";
                    if (x is IDValuePairForCB value)
                        return $"{value.Value}";
                    // An item of any other type adds an empty entry, which still brings in its ",
                    // " separator.
                    return string.Empty;
                }));
            }
            // TrimEnd removes the trailing space left when an InjuryRefDetailSelectedPro has an
            // empty IntValue, for example "Knee " becomes "Knee".
            M = CommonHelper.ConvertToTrimString(M).TrimEnd();
            // Text over 55 characters keeps its first 52 and adds "...", giving exactly 55; a
            // 60-character summary becomes 52 characters plus "...".
            if (M.Length > 55)
                M = M.Substring(0, 52) + "...";
            // An empty result means nothing was selected, or every selected item produced empty
            // text.
            if (!string.IsNullOrEmpty(M))
                return M;
            return Constants.CLICK_TO_SELECT;
        }
        public ObservableCollection<InjuryRefDetailSelectedPro> InjuryTypes
        {
            get => _injuryTypes;
            set
            {
                _injuryTypes = value;
                onPropChange(nameof(InjuryTypes));
            }
        }
        public GridLength InjuryTypeLVHeight
        {
            get => _injuryTypeLVHeight;
            set
            {
                _injuryTypeLVHeight = value;
                onPropChange(nameof(InjuryTypeLVHeight));
            }
        }
        public double InjuryTypeArrowRotation
        {
            get => _injuryTypeArrowRotation;
            set
            {
                _injuryTypeArrowRotation = value;
                onPropChange(nameof(InjuryTypeArrowRotation));
            }
        }
        public string SelectedInjuryTypes
        {
            get => _selectedInjuryTypes;
            set
            {
                _selectedInjuryTypes = value;
                onPropChange(nameof(SelectedInjuryTypes));
            }
        }
        public Color SelectedInjuryTypesTextColor
        {
            get => _selectedInjuryTypesTextColor;
            set
            {
                _selectedInjuryTypesTextColor = value;
                onPropChange(nameof(SelectedInjuryTypesTextColor));
            }
        }
        public double SelectedInjuryTypesRowHeight
        {
            get => _selectedInjuryTypesRowHeight;
            set
            {
                _selectedInjuryTypesRowHeight = value;
                onPropChange(nameof(SelectedInjuryTypesRowHeight));
            }
        }
        public bool SelectedInjuryTypesIsNotVisible
        {
            get => _selectedInjuryTypesIsNotVisible;
            set
            {
                _selectedInjuryTypesIsNotVisible = value;
                onPropChange(nameof(SelectedInjuryTypesIsNotVisible));
            }
        }
        private void GetInjuryTypes()
        {
            try
            {
                // Only one collection is built here, with no retained "All" copy like the site
                // lists have.
                InjuryTypes = new ObservableCollection<InjuryRefDetailSelectedPro>(App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.InjuryTypePro)
                ).Select(o => new InjuryRefDetailSelectedPro(o)));
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_INJURY_TYPES);
            }
        }
        public double ModalityArrowRotation
        {
            get => _modalityArrowRotation;
            set
            {
                _modalityArrowRotation = value;
                onPropChange(nameof(ModalityArrowRotation));
            }
        }
        public GridLength ModalityLVHeight
        {
            get => _modalityLVHeight;
            set
            {
                _modalityLVHeight = value;
                onPropChange(nameof(ModalityLVHeight));
            }
        }
        public ObservableCollection<InjuryRefDetailSelectedPro> Modalities
        {
            get => _modalities;
            set
            {
                _modalities = value;
                onPropChange(nameof(Modalities));
            }
        }
        public string SelectedModalities
        {
            get => _selectedModalities;
            set
            {
                _selectedModalities = value;
                onPropChange(nameof(SelectedModalities));
            }
        }
        public Color SelectedModalitiesTextColor
        {
            get => _selectedModalitiesTextColor;
            set
            {
                _selectedModalitiesTextColor = value;
                onPropChange(nameof(SelectedModalitiesTextColor));
            }
        }
        public double SelectedModalitiesRowHeight
        {
            get => _selectedModalitiesRowHeight;
            set
            {
                _selectedModalitiesRowHeight = value;
                onPropChange(nameof(SelectedModalitiesRowHeight));
            }
        }
        public bool SelectedModalitiesIsNotVisible
        {
            get => _selectedModalitiesIsNotVisible;
            set
            {
                _selectedModalitiesIsNotVisible = value; 
                onPropChange(nameof(SelectedModalitiesIsNotVisible));
            }
        }
        private void GetModalities()
        {
            try
            {
                // The modality list is filtered from the shared reference data by the modalities
                // header.
                Modalities = new ObservableCollection<InjuryRefDetailSelectedPro>(App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.ModalitiesPro)
                ).Select(o => new InjuryRefDetailSelectedPro(o)));
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_MODALITIES);
            }
        }

        public double TherapeuticExerciseArrowRotation
        {
            get => _therapeuticExerciseArrowRotation;
            set
            {
                _therapeuticExerciseArrowRotation = value;
                onPropChange(nameof(TherapeuticExerciseArrowRotation));
            }
        }
        public GridLength TherapeuticExerciseLVHeight
        {
            get => _therapeuticExerciseLVHeight;
            set
            {
                _therapeuticExerciseLVHeight = value;
                onPropChange(nameof(TherapeuticExerciseLVHeight));
            }
        }
        public ObservableCollection<InjuryRefDetailSelectedPro> TherapeuticExercises
        {
            get => _therapeuticExercises;
            set
            {
                _therapeuticExercises = value;
                onPropChange(nameof(TherapeuticExercises));
            }
        }
        public string SelectedTherapeuticExercise
        {
            get => _selectedTherapeuticExercise;
            set
            {
                _selectedTherapeuticExercise = value;
                onPropChange(nameof(SelectedTherapeuticExercise));
            }
        }
        public Color SelectedTherapeuticExerciseTextColor
        {
            get => _selectedTherapeuticExerciseTextColor;
            set
            {
                _selectedTherapeuticExerciseTextColor = value;
                onPropChange(nameof(SelectedTherapeuticExerciseTextColor));
            }
        }
        public double SelectedTherapeuticExerciseRowHeight
        {
            get => _selectedTherapeuticExerciseRowHeight;
            set
            {
                _selectedTherapeuticExerciseRowHeight = value;
                onPropChange(nameof(SelectedTherapeuticExerciseRowHeight));
            }
        }
        public bool SelectedTherapeuticExerciseIsNotVisible
        {
            get => _selectedTherapeuticExerciseIsNotVisible;
            set
            {
                _selectedTherapeuticExerciseIsNotVisible = value;
                onPropChange(nameof(SelectedTherapeuticExerciseIsNotVisible));
            }
        }
        private void GetTherapeuticExercises()
        {
            try
            {
                // The therapeutic exercise list is filtered by its own header, with each row
                // wrapped so it can be selected.
                TherapeuticExercises = new ObservableCollection<InjuryRefDetailSelectedPro>(App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.TherapeuticExercisePro)
                ).Select(o => new InjuryRefDetailSelectedPro(o)));
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_THERAPEUTIC_EXERCISES);
            }
        }

        public GridLength AdditionalInjuryFieldsRowHeight { get => _additionalInjuryFieldsRowHeight; set { _additionalInjuryFieldsRowHeight = value; onPropChange(nameof(AdditionalInjuryFieldsRowHeight)); } }
        /// <summary>
        /// Switching the optional section on or off also changes its visibility and row height,
        /// then asks the view to recompute the layout.
        /// </summary>
        public bool OptionalInjuryFieldsSelected {
            get => _optionalInjuryFieldsSelected;
            set
            {
                _optionalInjuryFieldsSelected = value;
                onPropChange(nameof(OptionalInjuryFieldsSelected));
                IsOptionalInjuryFieldsVisible = value ? true : false;
                // Auto lets the row size to its content when shown, and 0 collapses it so the
                // hidden fields take no space.
                AdditionalInjuryFieldsRowHeight = value ? GridLength.Auto : 0;
                // AddOrRemoveHeight is optional. It runs only after both values above are set, so
                // the view measures the new row height.
                if (AddOrRemoveHeight != null) AddOrRemoveHeight();
            }
        }

        public ObservableCollection<InjuryRefDetailSelectedPro> BodySides
        {
            get => _bodysides;
            set
            {
                _bodysides = value;
                onPropChange(nameof(BodySides));
            }
        }
        public double BodySidesArrowRotation
        {
            get => _bodySidesArrowRotation;
            set
            {
                _bodySidesArrowRotation = value;
                onPropChange(nameof(BodySidesArrowRotation));
            }
        }
        public GridLength BodySidesLVHeight
        {
            get => _bodySidesLVHeight;
            set
            {
                _bodySidesLVHeight = value;
                onPropChange(nameof(BodySidesLVHeight));
            }
        }
        public string SelectedBodySides
        {
            get => _selectedBodySides;
            set
            {
                _selectedBodySides = value;
                onPropChange(nameof(SelectedBodySides));
            }
        }
        public Color SelectedBodySidesTextColor
        {
            get => _selectedBodySidesTextColor;
            set
            {
                _selectedBodySidesTextColor = value;
                onPropChange(nameof(SelectedBodySidesTextColor));
            }
        }
        public double SelectedBodySidesRowHeight
        {
            get => _selectedBodySidesRowHeight;
            set
            {
                _selectedBodySidesRowHeight = value;
                onPropChange(nameof(SelectedBodySidesRowHeight));
            }
        }
        public bool SelectedBodySidesIsNotVisible
        {
            get => _selectedBodySidesIsNotVisible;
            set
            {
                _selectedBodySidesIsNotVisible = value;
                onPropChange(nameof(SelectedBodySidesIsNotVisible));
            }
        }
        private void GetBodySides()
        {
            try
            {
                // The body side list is filtered by the body-side header.
                BodySides = new ObservableCollection<InjuryRefDetailSelectedPro>(App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.BodySidePro)
                ).Select(o => new InjuryRefDetailSelectedPro(o)));
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_BODY_SIDES);
            }
        }
        public ObservableCollection<InjuryRefDetailSelectedPro> Observations
        {
            get => _observations;
            set
            {
                _observations = value;
                onPropChange(nameof(Observations));
            }
        }
        public double ObservationsArrowRotation
        {
            get => _observationsArrowRotation;
            set
            {
                _observationsArrowRotation = value;
                onPropChange(nameof(ObservationsArrowRotation));
            }
        }
        public GridLength ObservationsLVHeight
        {
            get => _observationsLVHeight;
            set
            {
                _observationsLVHeight = value;
                onPropChange(nameof(ObservationsLVHeight));
            }
        }
        public string SelectedObservations
        {
            get => _selectedObservations;
            set
            {
                _selectedObservations = value;
                onPropChange(nameof(SelectedObservations));
            }
        }
        public Color SelectedObservationsTextColor
        {
            get => _selectedObservationsTextColor;
            set
            {
                _selectedObservationsTextColor = value;
                onPropChange(nameof(SelectedObservationsTextColor));
            }
        }
        public double SelectedObservationsRowHeight
        {
            get => _selectedObservationsRowHeight;
            set
            {
                _selectedObservationsRowHeight = value;
                onPropChange(nameof(SelectedObservationsRowHeight));
            }
        }
        public bool SelectedObservationsIsNotVisible
        {
            get => _selectedObservationsIsNotVisible;
            set
            {
                _selectedObservationsIsNotVisible = value;
                onPropChange(nameof(SelectedObservationsIsNotVisible));
            }
        }

        private void GetObservations()
        {
            try
            {
                // The observation list is filtered by the observations header.
                Observations = new ObservableCollection<InjuryRefDetailSelectedPro>(App.InjuryRefDetailsPro.Where(x => CommonHelper.ConvertToInteger(x.InjuryRefHeader) == CommonHelper.ConvertEnumToInt(InjuryRefHeaderPro.ObservationsPro)
                ).Select(o => new InjuryRefDetailSelectedPro(o)));
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.EMR_NEW_INJURY_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_OBSERVATION);
            }
        }
        public double NoteToGuardianArrowRotation
        {
            get => _noteToGuardianArrowRotation;
            set
            {
                _noteToGuardianArrowRotation = value;
                onPropChange(nameof(NoteToGuardianArrowRotation));
            }
        }
        public double GuardianInnerNoteArrowRotation
        {
            get => _guardianInnerNoteArrowRotation;
            set
            {
                _guardianInnerNoteArrowRotation = value;
                onPropChange(nameof(GuardianInnerNoteArrowRotation));
            }
        }

        public bool ShowNoteToGuardians
        {
            get => _showNoteToGuardians;
            set
            {
                _showNoteToGuardians = value;
                onPropChange(nameof(ShowNoteToGuardians));
            }
        }
        public bool ShowInnerNote
        {
            get => _showInnerNote;
            set
            {
                _showInnerNote = value;
                onPropChange(nameof(ShowInnerNote));
            }
        }
        public bool ShowGuardianNote
        {
            get => _showGuardianNote;
            set
            {
                _showGuardianNote = value;
                onPropChange(nameof(ShowGuardianNote));
            }
        }
        
        public bool NotifyToGuardian
        {
            get => _notifyToGuardian;
            set
            {
                _notifyToGuardian = value;
                onPropChange(nameof(NotifyToGuardian));
            }
        }
        public bool ShowGuardianSection
        {
            get => _showGuardianSection;
            set
            {
                _showGuardianSection = value;
                onPropChange(nameof(ShowGuardianSection));
            }
        }
        public bool IsYesChecked
        {
            get => _isYesChecked;
            set
            {
                _isYesChecked = value;
                onPropChange(nameof(IsYesChecked));
            }
        }
        public bool IsNoChecked
        {
            get => _isNoChecked;
            set
            {
                _isNoChecked = value;
                onPropChange(nameof(IsNoChecked));
            }
        }
        public bool IsOneWayMessagesChecked
        {
            get => _isOneWayMessagesChecked;
            set
            {
                _isOneWayMessagesChecked = value;
                onPropChange(nameof(IsOneWayMessagesChecked));
            }
        }
        public bool IsTwoWayMessagesChecked
        {
            get => _isTwoWayMessagesChecked;
            set
            {
                _isTwoWayMessagesChecked = value;
                onPropChange(nameof(IsTwoWayMessagesChecked));
            }
        }
        /// <summary>
        /// Created on first read, so bindings and the commands below never see a null model.
        /// </summary>
        public NoteToGuardianDetailsModel NoteToGuardianDetailsModel { get => _noteToGuardianDetailsModel ?? (_noteToGuardianDetailsModel = new NoteToGuardianDetailsModel()); set { _noteToGuardianDetailsModel = value; onPropChange(nameof(NoteToGuardianDetailsModel)); } }
        public string AtheleteStatusImage { get => _atheleteStatusImage; set { _atheleteStatusImage = value; onPropChange(nameof(AtheleteStatusImage)); } }
        public Command<string> NotifyToGuardianCommand => _notifyToGuardianCommand ?? (_notifyToGuardianCommand = new Command<string>(ExecuteNotifyToGuardianCommand));
        /// <summary>
        /// Any argument other than "Yes" under AreStringsEqual, including null, is treated as "No",
        /// so exactly one of the two options is always checked afterwards.
        /// </summary>
        void ExecuteNotifyToGuardianCommand(string arg)
        {
            if (CommonHelper.AreStringsEqual(arg, "Yes"))
            {
                IsYesChecked = true;
                IsNoChecked = false;
            }
            else
            {
                IsYesChecked = false;
                IsNoChecked = true;
            }
            // NotifyToGuardian follows the Yes option. Two-way messaging shows only when the model
            // enables it and guardians are being notified.
            NotifyToGuardian = IsYesChecked;
            ShowTwoWay = NoteToGuardianDetailsModel.IsTwoWayMessageEnable && NotifyToGuardian;
            // The layout is recomputed last, after the visibility flags have changed.
            if (AddOrRemoveHeight != null) AddOrRemoveHeight();
        }

        public Command<ToggledEventArgs> ShowHideInnerNoteMsgCommand => _showHideInnerNoteMsgCommand ?? (_showHideInnerNoteMsgCommand = new Command<ToggledEventArgs>(ExecuteShowHideInnerNoteMsgCommand));
        /// <summary>
        /// The toggle's value is ignored; each call flips the arrow between 0 and 180 degrees and
        /// flips the note's visibility, so the two must start out in step.
        /// </summary>
        void ExecuteShowHideInnerNoteMsgCommand(ToggledEventArgs args)
        {
            GuardianInnerNoteArrowRotation = GuardianInnerNoteArrowRotation == 0 ? 180 : 0;
            ShowInnerNote = !ShowInnerNote;
        }
        public Command<ToggledEventArgs> PdfAttachedCommand => _pdfAttachedCommand ?? (_pdfAttachedCommand = new Command<ToggledEventArgs>(ExecutePdfAttachedCommand));
        /// <summary>
        /// Unlike the inner note toggle, this one copies the switch's actual value.
        /// </summary>
        void ExecutePdfAttachedCommand(ToggledEventArgs args)
        {
            IsPdfAttached = args.Value;
        }
    }
}
