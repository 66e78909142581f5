using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Views;
using LorvaRel.Objects;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;
using static LorvaRel.Objects.Enums;

namespace RalriVio.PageModels.Coach
{
    public partial class NewInjuryPageModel : BasePageModel
    {
        /// <summary>
        /// Builds the selectable injury-type list from the app-wide reference details with the
        /// InjuryTypes header. Each entry is wrapped so it can carry its own selection state.
        /// </summary>
        private void GetInjuryTypes()
        {
            try
            {
                var temp = new List<InjuryRefDetailSelected>();
                // ToList snapshots the filtered items before wrapping, so the loop works on a
                // fixed set.
                foreach (var x in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.InjuryTypes).ToList())
                {
                    temp.Add(new(x));
                }
                // The whole collection is replaced rather than cleared, so bindings receive one
                // change notification for InjuryTypes. If the reference data has no matching rows,
                // the list is empty, not null.
                InjuryTypes = new ObservableCollection<InjuryRefDetailSelected>(temp);
            }
            catch (Exception ex)
            {
                // Failures are logged under this page model's GetInjuryTypes key, and the previous
                // list is kept.
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_INJURY_TYPES}");
            }
        }
        /// <summary>
        /// Arrow rotations across this page are set to 0 or 180 to show a collapsed or expanded
        /// dropdown.
        /// </summary>
        public double ModalityArrowRotation
        {
            get { return _modalityArrowRotation; }
            set { _modalityArrowRotation = value; onPropChange(nameof(ModalityArrowRotation)); }
        }
        /// <summary>
        /// The list height is a GridLength so a closed dropdown can be set to zero and an open one
        /// to a size.
        /// </summary>
        public GridLength ModalityLVHeight
        {
            get { return _modalityLVHeight; }
            set { _modalityLVHeight = value; onPropChange(nameof(ModalityLVHeight)); }
        }
        public ObservableCollection<InjuryRefDetailSelected> Modalities
        {
            get { return _modalities; }
            set { _modalities = value; onPropChange(nameof(Modalities)); }
        }
        public string SelectedModalities
        {
            get { return _selectedModalities; }
            set { _selectedModalities = value; onPropChange(nameof(SelectedModalities)); }
        }
        public Color SelectedModalitiesTextColor
        {
            get { return _selectedModalitiesTextColor; }
            set { _selectedModalitiesTextColor = value; onPropChange(nameof(SelectedModalitiesTextColor)); }
        }
        public double SelectedModalitiesRowHeight
        {
            get { return _selectedModalitiesRowHeight; }
            set { _selectedModalitiesRowHeight = value; onPropChange(nameof(SelectedModalitiesRowHeight)); }
        }
        /// <summary>
        /// This flag is named for the hidden state, so true means the selected-value row is not
        /// shown.
        /// </summary>
        public bool SelectedModalitiesIsNotVisible
        {
            get { return _selectedModalitiesIsNotVisible; }
            set { _selectedModalitiesIsNotVisible = value; onPropChange(nameof(SelectedModalitiesIsNotVisible)); }
        }
        /// <summary>
        /// This uses the same pattern as GetInjuryTypes, filtered on the Modalities header. A
        /// failure leaves Modalities unchanged.
        /// </summary>
        private void GetModalities()
        {
            try
            {
                var temp = new List<InjuryRefDetailSelected>();
                foreach (var x in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.Modalities).ToList())
                {
                    temp.Add(new(x));
                }
                Modalities = new ObservableCollection<InjuryRefDetailSelected>(temp);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_MODALITIES}");
            }
        }
        public double TherapeuticExerciseArrowRotation
        {
            get { return _therapeuticExerciseArrowRotation; }
            set { _therapeuticExerciseArrowRotation = value; onPropChange(nameof(TherapeuticExerciseArrowRotation)); }
        }
        public GridLength TherapeuticExerciseLVHeight
        {
            get { return _therapeuticExerciseLVHeight; }
            set { _therapeuticExerciseLVHeight = value; onPropChange(nameof(TherapeuticExerciseLVHeight)); }
        }
        public ObservableCollection<InjuryRefDetailSelected> TherapeuticExercises
        {
            get { return _therapeuticExercises; }
            set { _therapeuticExercises = value; onPropChange(nameof(TherapeuticExercises)); }
        }
        public string SelectedTherapeuticExercise
        {
            get { return _selectedTherapeuticExercise; }
            set { _selectedTherapeuticExercise = value; onPropChange(nameof(SelectedTherapeuticExercise)); }
        }
        public Color SelectedTherapeuticExerciseTextColor
        {
            get { return _selectedTherapeuticExerciseTextColor; }
            set { _selectedTherapeuticExerciseTextColor = value; onPropChange(nameof(SelectedTherapeuticExerciseTextColor)); }
        }
        public double SelectedTherapeuticExerciseRowHeight
        {
            get { return _selectedTherapeuticExerciseRowHeight; }
            set { _selectedTherapeuticExerciseRowHeight = value; onPropChange(nameof(SelectedTherapeuticExerciseRowHeight)); }
        }
        public bool SelectedTherapeuticExerciseIsNotVisible
        {
            get { return _selectedTherapeuticExerciseIsNotVisible; }
            set { _selectedTherapeuticExerciseIsNotVisible = value; onPropChange(nameof(SelectedTherapeuticExerciseIsNotVisible)); }
        }
        /// <summary>
        /// This uses the same pattern, filtered on the TherapeuticExercises header. A failure
        /// leaves the existing list in place.
        /// </summary>
        private void GetTherapeuticExercises()
        {
            try
            {
                var temp = new List<InjuryRefDetailSelected>();
                foreach (var x in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.TherapeuticExercises).ToList())
                {
                    temp.Add(new(x));
                }
                TherapeuticExercises = new ObservableCollection<InjuryRefDetailSelected>(temp);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_THERAPEUTIC_EXERCISES}");
            }
        }
        public GridLength AdditionalInjuryFieldsRowHeight
        {
            get { return _additionalInjuryFieldsRowHeight; }
            set { _additionalInjuryFieldsRowHeight = value; onPropChange(nameof(AdditionalInjuryFieldsRowHeight)); }
        }
        public bool OptionalInjuryFieldsSelected
        {
            get { return _optionalInjuryFieldsSelected; }
            set
            {
                // The field is stored and announced first, and the dependent visibility and row
                // height follow. This way the layout callback at the end sees all three changes
                // together.
                _optionalInjuryFieldsSelected = value; onPropChange(nameof(OptionalInjuryFieldsSelected));
                IsOptionalInjuryFieldsVisible = value == true ? true : false;
                // When optional fields are off, the row height is zero so the row collapses. When
                // they are on, it sizes to its content.
                AdditionalInjuryFieldsRowHeight = value == true ? GridLength.Auto : 0.0;
                // The page recomputes its overall height after the optional row opens or closes.
                // Without this, the surrounding layout keeps the old size.
                AddOrRemoveHeight?.Invoke();
            }
        }
        public ObservableCollection<InjuryRefDetailSelected> BodySides
        {
            get { return _bodysides; }
            set { _bodysides = value; onPropChange(nameof(BodySides)); }
        }
        public double BodySidesArrowRotation
        {
            get { return _bodySidesArrowRotation; }
            set { _bodySidesArrowRotation = value; onPropChange(nameof(BodySidesArrowRotation)); }
        }
        public GridLength BodySidesLVHeight
        {
            get { return _bodySidesLVHeight; }
            set { _bodySidesLVHeight = value; onPropChange(nameof(BodySidesLVHeight)); }
        }
        public string SelectedBodySides
        {
            get { return _selectedBodySides; }
            set { _selectedBodySides = value; onPropChange(nameof(SelectedBodySides)); }
        }
        public Color SelectedBodySidesTextColor
        {
            get { return _selectedBodySidesTextColor; }
            set { _selectedBodySidesTextColor = value; onPropChange(nameof(SelectedBodySidesTextColor)); }
        }
        public double SelectedBodySidesRowHeight
        {
            get { return _selectedBodySidesRowHeight; }
            set { _selectedBodySidesRowHeight = value; onPropChange(nameof(SelectedBodySidesRowHeight)); }
        }
        public bool SelectedBodySidesIsNotVisible
        {
            get { return _selectedBodySidesIsNotVisible; }
            set { _selectedBodySidesIsNotVisible = value; onPropChange(nameof(SelectedBodySidesIsNotVisible)); }
        }
        /// <summary>
        /// This uses the same pattern, filtered on the BodySides header. Each matching reference
        /// detail becomes one selectable entry.
        /// </summary>
        private void GetBodySides()
        {
            try
            {
                var temp = new List<InjuryRefDetailSelected>();
                foreach (var x in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.BodySides).ToList())
                {
                    temp.Add(new(x));
                }
                BodySides = new ObservableCollection<InjuryRefDetailSelected>(temp);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_BODY_SIDES}");
            }
        }
        public ObservableCollection<InjuryRefDetailSelected> Observations
        {
            get { return _observations; }
            set { _observations = value; onPropChange(nameof(Observations)); }
        }
        public double ObservationsArrowRotation
        {
            get { return _observationsArrowRotation; }
            set { _observationsArrowRotation = value; onPropChange(nameof(ObservationsArrowRotation)); }
        }
        public GridLength ObservationsLVHeight
        {
            get { return _observationsLVHeight; }
            set { _observationsLVHeight = value; onPropChange(nameof(ObservationsLVHeight)); }
        }
        public string SelectedObservations
        {
            get { return _selectedObservations; }
            set { _selectedObservations = value; onPropChange(nameof(SelectedObservations)); }
        }
        public Color SelectedObservationsTextColor
        {
            get { return _selectedObservationsTextColor; }
            set { _selectedObservationsTextColor = value; onPropChange(nameof(SelectedObservationsTextColor)); }
        }
        public double SelectedObservationsRowHeight
        {
            get { return _selectedObservationsRowHeight; }
            set { _selectedObservationsRowHeight = value; onPropChange(nameof(SelectedObservationsRowHeight)); }
        }
        public bool SelectedObservationsIsNotVisible
        {
            get { return _selectedObservationsIsNotVisible; }
            set { _selectedObservationsIsNotVisible = value; onPropChange(nameof(SelectedObservationsIsNotVisible)); }
        }

        /// <summary>
        /// This uses the same pattern, filtered on the Observations header. Errors are logged under
        /// the observation key.
        /// </summary>
        private void GetObservations()
        {
            try
            {
                var temp = new List<InjuryRefDetailSelected>();
                foreach (var x in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.Observations).ToList())
                {
                    temp.Add(new(x));
                }
                Observations = new ObservableCollection<InjuryRefDetailSelected>(temp);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_OBSERVATION}");
            }
        }
        #region Guardian Note Code
        /// <summary>
        /// The outer guardian-note arrow is separate from the inner-note arrow below, and each one
        /// rotates independently.
        /// </summary>
        public double NoteToGuardianArrowRotation
        {
            get { return _noteToGuardianArrowRotation; }
            set { _noteToGuardianArrowRotation = value; onPropChange(nameof(NoteToGuardianArrowRotation)); }
        }
        public double GuardianInnerNoteArrowRotation
        {
            get { return _guardianInnerNoteArrowRotation; }
            set { _guardianInnerNoteArrowRotation = value; onPropChange(nameof(GuardianInnerNoteArrowRotation)); }
        }
        public bool ShowNoteToGuardians
        {
            get { return _showNoteToGuardians; }
            set { _showNoteToGuardians = value; onPropChange(nameof(ShowNoteToGuardians)); }
        }
        public bool ShowInnerNote
        {
            get { return _showInnerNote; }
            set { _showInnerNote = value; onPropChange(nameof(ShowInnerNote)); }
        }
        public bool ShowGuardianNote
        {
            get { return _showGuardianNote; }
            set { _showGuardianNote = value; onPropChange(nameof(ShowGuardianNote)); }
        }
        public bool NotifyToGuardian
        {
            get { return _notifyToGuardian; }
            set { _notifyToGuardian = value; onPropChange(nameof(NotifyToGuardian)); }
        }
        public bool ShowGuardianSection
        {
            get { return _showGuardianSection; }
            set { _showGuardianSection = value; onPropChange(nameof(ShowGuardianSection)); }
        }
        /// <summary>
        /// Yes and No are kept as two flags for the radio buttons. The notify handler always sets
        /// exactly one of them.
        /// </summary>
        public bool IsYesChecked
        {
            get { return _isYesChecked; }
            set { _isYesChecked = value; onPropChange(nameof(IsYesChecked)); }
        }
        public bool IsNoChecked
        {
            get { return _isNoChecked; }
            set { _isNoChecked = value; onPropChange(nameof(IsNoChecked)); }
        }
        /// <summary>
        /// One-way and two-way are likewise kept as a pair. The communication handler always sets
        /// exactly one of them.
        /// </summary>
        public bool IsOneWayMessagesChecked
        {
            get { return _isOneWayMessagesChecked; }
            set { _isOneWayMessagesChecked = value; onPropChange(nameof(IsOneWayMessagesChecked)); }
        }
        public bool IsTwoWayMessagesChecked
        {
            get { return _isTwoWayMessagesChecked; }
            set { _isTwoWayMessagesChecked = value; onPropChange(nameof(IsTwoWayMessagesChecked)); }
        }
        public NoteToGuardianDetailsModel NoteToGuardianDetailsModel
        {
            // This is created lazily so readers such as the two-way check never see null. After it
            // is first read, it keeps the same instance until the setter replaces it.
            get { return _noteToGuardianDetailsModel ?? (_noteToGuardianDetailsModel = new()); }
            set
            {
                _noteToGuardianDetailsModel = value;
                onPropChange(nameof(NoteToGuardianDetailsModel));
            }
        }
        public string AtheleteStatusImage
        {
            get { return _atheleteStatusImage; }
            set { _atheleteStatusImage = value; onPropChange(nameof(AtheleteStatusImage)); }
        }

        private void ExecuteNotifyToGuardianCommand(string arg)
        {
            try
            {
                // Any argument other than "Yes" counts as "No", including null or other casing
                // that AreStringsEqual treats as unequal. This keeps the two radio states mutually
                // exclusive.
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
                // NotifyToGuardian must be set before ShowTwoWay is computed on the next line,
                // because that line reads it.
                NotifyToGuardian = IsYesChecked;
                // The two-way option is shown only when the guardian-note details allow two-way
                // messages and the guardian is being notified. Choosing "No" hides it even if
                // two-way is enabled in the details.
                ShowTwoWay = NoteToGuardianDetailsModel.IsTwoWayMessageEnable && NotifyToGuardian;
                // Layout heights depend on which guardian sections are visible, so the host is
                // asked to recompute them after the visibility flags change. If no handler is
                // attached, nothing happens.
                AddOrRemoveHeight?.Invoke();
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.EXECUTE_NOTIFY_TO_GUARDIAN_COMMAND}");
            }
        }
        private Command<string> _notifyToGuardianCommand;
        /// <summary>
        /// Each command is created on first access and then reused, so bindings always get the same
        /// instance.
        /// </summary>
        public Command<string> NotifyToGuardianCommand => _notifyToGuardianCommand ?? (_notifyToGuardianCommand = new Command<string>(ExecuteNotifyToGuardianCommand));

        private void ExecuteShowHideInnerNoteMsgCommand(ToggledEventArgs args)
        {
            // The arrow rotation toggles between 0 and 180 degrees in step with ShowInnerNote, so
            // the two stay in sync only while both are changed here. The toggle event's value is
            // ignored, and each call flips the current state.
            GuardianInnerNoteArrowRotation = GuardianInnerNoteArrowRotation == 0 ? 180 : 0;
            ShowInnerNote = !ShowInnerNote;
        }
        private Command<ToggledEventArgs> _showHideInnerNoteMsgCommand;
        public Command<ToggledEventArgs> ShowHideInnerNoteMsgCommand => _showHideInnerNoteMsgCommand ?? (_showHideInnerNoteMsgCommand = new Command<ToggledEventArgs>(ExecuteShowHideInnerNoteMsgCommand));
        private void ExecutePdfAttachedCommand(ToggledEventArgs args)
        {
            // Unlike the inner-note toggle, this takes the switch's reported value, so repeated
            // events with the same value leave the flag unchanged.
            IsPdfAttached = args.Value;
        }

        private Command<ToggledEventArgs> _pdfAttachedCommand;
        public Command<ToggledEventArgs> PdfAttachedCommand => _pdfAttachedCommand ?? (_pdfAttachedCommand = new Command<ToggledEventArgs>(ExecutePdfAttachedCommand));

        private void ExecuteHasTwoCommunicationCommand(string args)
        {
            // Any argument other than "OneWayMessage" selects two-way, so the pair of flags always
            // has exactly one set.
            if (CommonHelper.AreStringsEqual(args, "OneWayMessage"))
            {
                IsOneWayMessagesChecked = true;
                IsTwoWayMessagesChecked = false;
            }
            else
            {
                IsOneWayMessagesChecked = false;
                IsTwoWayMessagesChecked = true;
            }
            // EnableTwoWayCommunication mirrors the two-way radio, so it is true only after a
            // non-"OneWayMessage" argument.
            EnableTwoWayCommunication = IsTwoWayMessagesChecked;
        }
        private Command<string> _hasTwoCommunicationCommand;
        public Command<string> HasTwoCommunicationCommand => _hasTwoCommunicationCommand ?? (_hasTwoCommunicationCommand = new Command<string>(ExecuteHasTwoCommunicationCommand));
        private void ExecuteGuardianTextChangedCommand(TextChangedEventArgs args)
        {
            // Only texts shorter than 500 characters are copied into NoteToGuardianDesc. At 500
            // characters or more, the alert is shown and the stored note keeps its last accepted
            // value, so the limit is 499 stored characters. For example, typing the 500th
            // character raises the alert and NoteToGuardianDesc stays at the 499-character text. A
            // null NewTextValue would throw here, because this check has no null guard.
            if (args.NewTextValue.Length >= 500)
            {
                // The limit value is appended after the localized message, so the resource text is
                // expected to end where the number belongs.
                SimpleAlert($"{AppResources.TheCharacterLimitForAMessageIsX} {500}");
                return;
            }
            else
            {
                NoteToGuardianDesc = args.NewTextValue;
            }
        }
        private Command<TextChangedEventArgs> _guardianTextChangedCommand;
        public Command<TextChangedEventArgs> GuardianTextChangedCommand => _guardianTextChangedCommand ?? (_guardianTextChangedCommand = new Command<TextChangedEventArgs>(ExecuteGuardianTextChangedCommand));

        private void CheckGuardianTextLength(string newText)
        {
            // This only shows the same 500-character alert that the text-changed handler uses. It
            // changes no state, and an empty or null string never triggers it.
            if (String.IsNullOrEmpty(newText) == false && newText.Length >= 500)
            {
                SimpleAlert($"{AppResources.TheCharacterLimitForAMessageIsX} {500}");
                return;
            }
        }
        #endregion
        private void ExecuteThreadCloseCheckedChangeCommand(ToggledEventArgs args)
        {
            // The switch value is copied directly into IsMessageThreadOrInjuryClosed, so the flag
            // always follows the last toggle event.
            IsMessageThreadOrInjuryClosed = args.Value;
        }
        private Command<ToggledEventArgs> _threadCloseCheckedChangeCommand;
        public Command<ToggledEventArgs> ThreadCloseCheckedChangeCommand => _threadCloseCheckedChangeCommand ?? (_threadCloseCheckedChangeCommand = new Command<ToggledEventArgs>(ExecuteThreadCloseCheckedChangeCommand));
        /// <summary>
        /// Palpation findings follow the same property set as the other dropdowns: items, arrow,
        /// list height, selected text, color, row height and the hidden flag.
        /// </summary>
        public ObservableCollection<InjuryRefDetailSelected> Palpations
        {
            get { return _palpations; }
            set { _palpations = value; onPropChange(nameof(Palpations)); }
        }
        public double PalpationArrowRotation
        {
            get { return _palpationArrowRotation; }
            set { _palpationArrowRotation = value; onPropChange(nameof(PalpationArrowRotation)); }
        }
        public GridLength PalpationLVHeight
        {
            get { return _palpationLVHeight; }
            set { _palpationLVHeight = value; onPropChange(nameof(PalpationLVHeight)); }
        }
        public string SelectedPalpation
        {
            get { return _selectedPalpation; }
            set { _selectedPalpation = value; onPropChange(nameof(SelectedPalpation)); }
        }
        public Color SelectedPalpationTextColor
        {
            get { return _selectedPalpationTextColor; }
            set { _selectedPalpationTextColor = value; onPropChange(nameof(SelectedPalpationTextColor)); }
        }
        public double SelectedPalpationRowHeight
        {
            get { return _selectedPalpationRowHeight; }
            set { _selectedPalpationRowHeight = value; onPropChange(nameof(SelectedPalpationRowHeight)); }
        }
        public bool SelectedPalpationIsNotVisible
        {
            get { return _selectedPalpationIsNotVisible; }
            set { _selectedPalpationIsNotVisible = value; onPropChange(nameof(SelectedPalpationIsNotVisible)); }
        }
        /// <summary>
        /// This uses the same pattern, filtered on the Palpation header. A failure keeps the
        /// previous Palpations collection.
        /// </summary>
        private void GetPalpations()
        {
            try
            {
                var temp = new List<InjuryRefDetailSelected>();
                foreach (var x in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.Palpation).ToList())
                {
                    temp.Add(new(x));
                }
                Palpations = new ObservableCollection<InjuryRefDetailSelected>(temp);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_PALPATIONS}");
            }
        }
        public ObservableCollection<InjuryRefDetailSelected> InitialTreatments
        {
            get { return _initialTreatments; }
            set { _initialTreatments = value; onPropChange(nameof(InitialTreatments)); }
        }
        public double InitialTreatmentsArrowRotation
        {
            get { return _initialTreatmentsArrowRotation; }
            set { _initialTreatmentsArrowRotation = value; onPropChange(nameof(InitialTreatmentsArrowRotation)); }
        }
        public GridLength InitialTreatmentsLVHeight
        {
            get { return _initialTreatmentsLVHeight; }
            set { _initialTreatmentsLVHeight = value; onPropChange(nameof(InitialTreatmentsLVHeight)); }
        }
        public string SelectedInitialTreatments
        {
            get { return _selectedInitialTreatments; }
            set { _selectedInitialTreatments = value; onPropChange(nameof(SelectedInitialTreatments)); }
        }
        public Color SelectedInitialTreatmentsTextColor
        {
            get { return _selectedInitialTreatmentsTextColor; }
            set { _selectedInitialTreatmentsTextColor = value; onPropChange(nameof(SelectedInitialTreatmentsTextColor)); }
        }
        public double SelectedInitialTreatmentsRowHeight
        {
            get { return _selectedInitialTreatmentsRowHeight; }
            set { _selectedInitialTreatmentsRowHeight = value; onPropChange(nameof(SelectedInitialTreatmentsRowHeight)); }
        }
        public bool SelectedInitialTreatmentsIsNotVisible
        {
            get { return _selectedInitialTreatmentsIsNotVisible; }
            set { _selectedInitialTreatmentsIsNotVisible = value; onPropChange(nameof(SelectedInitialTreatmentsIsNotVisible)); }
        }
        /// <summary>
        /// This uses the same pattern, filtered on the InitialTreatment header. A failure keeps the
        /// previous InitialTreatments collection.
        /// </summary>
        private void GetInitialTreatments()
        {
            try
            {
                var temp = new List<InjuryRefDetailSelected>();
                foreach (var x in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.InitialTreatment).ToList())
                {
                    temp.Add(new(x));
                }
                InitialTreatments = new ObservableCollection<InjuryRefDetailSelected>(temp);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_INITIAL_TREATMENTS}");
            }
        }
        /// <summary>
        /// Referral targets use IDValuePairForCB rather than InjuryRefDetailSelected, because they
        /// come from a different reference source.
        /// </summary>
        public ObservableCollection<IDValuePairForCB> ReferredTo
        {
            get { return _referredTo; }
            set { _referredTo = value; onPropChange(nameof(ReferredTo)); }
        }
        public double ReferredToArrowRotation
        {
            get { return _referredToArrowRotation; }
            set { _referredToArrowRotation = value; onPropChange(nameof(ReferredToArrowRotation)); }
        }
        public GridLength ReferredToLVHeight
        {
            get { return _referredToLVHeight; }
            set { _referredToLVHeight = value; onPropChange(nameof(ReferredToLVHeight)); }
        }
        public string SelectedReferredTo
        {
            get { return _selectedReferredTo; }
            set { _selectedReferredTo = value; onPropChange(nameof(SelectedReferredTo)); }
        }
        public Color SelectedReferredToTextColor
        {
            get { return _selectedReferredToTextColor; }
            set { _selectedReferredToTextColor = value; onPropChange(nameof(SelectedReferredToTextColor)); }
        }
        public double SelectedReferredToRowHeight
        {
            get { return _selectedReferredToRowHeight; }
            set { _selectedReferredToRowHeight = value; onPropChange(nameof(SelectedReferredToRowHeight)); }
        }
        public bool SelectedReferredToIsNotVisible
        {
            get { return _selectedReferredToIsNotVisible; }
            set { _selectedReferredToIsNotVisible = value; onPropChange(nameof(SelectedReferredToIsNotVisible)); }
        }
        /// <summary>
        /// Referral targets come from App.RefRecords with the ReferredTo type, not from the injury
        /// reference details. Each is wrapped as an ID/value pair for selection.
        /// </summary>
        private async Task GetReferredTo()
        {
            try
            {
                var temp = new List<IDValuePairForCB>();
                foreach (var x in App.RefRecords.Where(x => x.RefRecordType == RefRecordTypes.ReferredTo).ToList())
                {
                    temp.Add(new(x));
                }
                // Replacing the collection gives the picker a single notification. No matching
                // records produce an empty list.
                ReferredTo = new ObservableCollection<IDValuePairForCB>(temp);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_REFERRED_TO}");
            }
        }
        public ObservableCollection<IDValuePairForCB> ReferredLocation
        {
            get { return _referredLocation; }
            set { _referredLocation = value; onPropChange(nameof(ReferredLocation)); }
        }
        public double ReferredLocationArrowRotation
        {
            get { return _referredLocationArrowRotation; }
            set { _referredLocationArrowRotation = value; onPropChange(nameof(ReferredLocationArrowRotation)); }
        }
        public GridLength ReferredLocationLVHeight
        {
            get { return _referredLocationLVHeight; }
            set { _referredLocationLVHeight = value; onPropChange(nameof(ReferredLocationLVHeight)); }
        }
        public string SelectedReferredLocation
        {
            get { return _selectedReferredLocation; }
            set { _selectedReferredLocation = value; onPropChange(nameof(SelectedReferredLocation)); }
        }
        public Color SelectedReferredLocationTextColor
        {
            get { return _selectedReferredLocationTextColor; }
            set { _selectedReferredLocationTextColor = value; onPropChange(nameof(SelectedReferredLocationTextColor)); }
        }
        public double SelectedReferredLocationRowHeight
        {
            get { return _selectedReferredLocationRowHeight; }
            set { _selectedReferredLocationRowHeight = value; onPropChange(nameof(SelectedReferredLocationRowHeight)); }
        }
        public bool SelectedReferredLocationIsNotVisible
        {
            get { return _selectedReferredLocationIsNotVisible; }
            set { _selectedReferredLocationIsNotVisible = value; onPropChange(nameof(SelectedReferredLocationIsNotVisible)); }
        }
        /// <summary>
        /// Locations come from App.RefRecords with the ReferredLocation type, built the same way as
        /// the referral targets.
        /// </summary>
        private async Task GetReferredLocations()
        {
            try
            {
                var temp = new List<IDValuePairForCB>();
                foreach (var x in App.RefRecords.Where(x => x.RefRecordType == RefRecordTypes.ReferredLocation).ToList())
                {
                    temp.Add(new(x));
                }
                ReferredLocation = new ObservableCollection<IDValuePairForCB>(temp);
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, $"{NewRelicConstant.NEW_INJURY_PAGEMODEL}{NewRelicConstant.DOT}{NewRelicConstant.GET_REFERRED_LOCATIONS}");
            }
        }
        public new bool RequireSurgery
        {
            get { return _requireSurgery; }
            // This hides an inherited member of the same name. It also announces
            // RequireSurgeryText, because that text is derived from this flag and would otherwise
            // show a stale value.
            set { _requireSurgery = value; onPropChange(nameof(RequireSurgery)); onPropChange(nameof(RequireSurgeryText)); }
        }
    }
}
