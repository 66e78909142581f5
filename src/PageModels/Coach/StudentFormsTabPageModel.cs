/*
 * Backs a coach-side tab that shows an athlete's forms in two sections and lets the coach change
 * each form's active flag and date range. GetAthleteForms loads every form from the API and routes
 * each by its Ineligible flag into the required or alternate list. It then sizes both lists,
 * attaches the district's form schedule range to the required forms, and decides whether editing
 * is offered. EditFormCommand first snapshots both lists and unlocks items the mode permissions
 * allow. Its second press posts every row with a changed-or-not flag and reloads; CancelCommand
 * instead restores from that snapshot by position, so the snapshot must exist first.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Models.APIModel;
using RalriVio.PageModels.Shared;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.Json;
using static RalriVio.Helpers.Constants;

namespace RalriVio.PageModels.Coach
{
    public class StudentFormsTabPageModel : BasePageModel
    {
        #region Observable Collections
        /// <summary>
        /// Observable collection of required forms for the athlete, decides their eligibility
        /// </summary>
        private ObservableCollection<AthleteFormXrefMobile> _requiredFormsList;

        /// <summary>
        /// ObservableCollection of alternate forms for the athlete, no eligibility implication
        /// </summary>
        private ObservableCollection<AthleteFormXrefMobile> _nonRequiredFormsList;
        #endregion
        #region Variables

        #region Global Lists
        /// <summary>
        /// Contains instance of collections as in session, just before the user selects Edit Form.
        /// In case the user changes the dates and cancels the operation afterwards, it is easier to
        /// assigned these global lists to the current lists. This avoids the hassles of parsing local
        /// copy of their respective lists.
        /// </summary>
        private ObservableCollection<AthleteFormXrefMobile> _globalRequiredFormsList { get; set; }
        /// <summary>
        /// Snapshot of the alternate list. It is filled on entering edit mode and matched to
        /// NonRequiredFormsList by position only, not by form ID.
        /// </summary>
        private ObservableCollection<AthleteFormXrefMobile> _globalNonRequiredFormsList { get; set; }
        #endregion

        #region Heights
        /// <summary>
        /// Calculate the height of the lists
        /// </summary>
        public double _requiredFormsListHeight;
        /// <summary>
        /// Height for the alternate list, set to 50 per form each time forms load (for example, 4
        /// forms give 200).
        /// </summary>
        private double _nonRequiredFormsListHeight;
        #endregion

        #region Button
        /// <summary>
        /// Button text field. Values \"Edit Form\" and \" Done\"
        /// </summary>
        private string _editFormText;
        #endregion

        #region Booleans
        /// <summary>
        /// Boolean to hide the Required Forms section (no forms found)
        /// </summary>
        private bool _requiredFormsVisible;

        /// <summary>
        /// Boolean to hide the Alternate Forms section (no forms found)
        /// </summary>
        private bool _alternateFormsVisible;

        /// <summary>
        /// Boolean to show the edit forms button. The button is disabled if the user doesn't have permissions to edit
        /// </summary>
        private bool _isEditFormVisible;
        #endregion
        #region Arrow Rotations
        /// <summary>
        /// Orientation on the expand/collapse of the lists
        /// </summary>
        public double _requiredFormsArrowRotation = 90;
        /// <summary>
        /// Both arrows start at 90. SectionShowHideCommand switches a section's arrow between 90
        /// and 0 each time that section is toggled.
        /// </summary>
        public double _alternateFormsArrowRotation = 90;
        #endregion
        #region Commands

        /// <summary>
        /// Sets the sections of both required and non required forms to expand or collapse
        /// </summary>
        private Command _sectionShowHideCommand;

        /// <summary>
        /// Changes the 'Edit Forms' to 'Done' button. Saves the updates forms and updates the forms list
        /// </summary>
        private Command _editFormCommand;

        /// <summary>
        /// Discard all changes made by the user and set back to original. Reverts the edit mode back to off.
        /// </summary>
        private Command _cancelCommand;

        /// <summary>
        /// Toggles the active/inactive state of the tapped form
        /// </summary>
        private Command _lVTapCommand;
        #endregion


        #endregion
        #region Constructor
        /// <summary>
        /// The load is started without being awaited, so construction returns at once. The two
        /// lists stay null until a load gets a non-null API result, and EditFormText is set before
        /// that load finishes.
        /// </summary>
        public StudentFormsTabPageModel() : base(true)
        {
            GetAthleteForms();
            EditFormText = AppResources.EditForms;
        }
        #endregion

        #region Properties

        /// <summary>
        /// The setter raises the change notification when a whole new collection is assigned, which
        /// GetAthleteForms does on each load. Editing an item in place does not go through this
        /// setter.
        /// </summary>
        public ObservableCollection<AthleteFormXrefMobile> RequiredFormsList
        {
            get => _requiredFormsList;
            set
            {
                _requiredFormsList = value;
                onPropChange(nameof(RequiredFormsList));
            }
        }

        public ObservableCollection<AthleteFormXrefMobile> NonRequiredFormsList
        {
            get => _nonRequiredFormsList;
            set
            {
                _nonRequiredFormsList = value;
                onPropChange(nameof(NonRequiredFormsList));
            }
        }

        public double RequiredFormsListHeight
        {
            get => _requiredFormsListHeight;
            set
            {
                _requiredFormsListHeight = value;
                onPropChange(nameof(RequiredFormsListHeight));
            }
        }

        public double NonRequiredFormsListHeight
        {
            get => _nonRequiredFormsListHeight;
            set
            {
                _nonRequiredFormsListHeight = value;
                onPropChange(nameof(NonRequiredFormsListHeight));
            }
        }
      
        public string EditFormText
        {
            get { return _editFormText; }
            set
            {
                _editFormText = value;
                onPropChange(nameof(EditFormText));
            }
        }

        public double RequiredFormsArrowRotation
        {
            get => _requiredFormsArrowRotation;
            set
            {
                _requiredFormsArrowRotation = value;
                onPropChange(nameof(RequiredFormsArrowRotation));
            }
        }
        public double AlternateFormsArrowRotation
        {
            get => _alternateFormsArrowRotation;
            set
            {
                _alternateFormsArrowRotation = value;
                onPropChange(nameof(AlternateFormsArrowRotation));
            }
        }
        public bool RequiredFormsVisible
        {
            get => _requiredFormsVisible;
            set
            {
                _requiredFormsVisible = value;
                onPropChange(nameof(RequiredFormsVisible));
            }
        }

        public bool AlternateFormsVisible
        {
            get => _alternateFormsVisible;
            set
            {
                _alternateFormsVisible = value;
                onPropChange(nameof(AlternateFormsVisible));
            }
        }

        public bool IsEditFormVisible
        {
            get => _isEditFormVisible;
            set
            {
                _isEditFormVisible = value;
                onPropChange(nameof(IsEditFormVisible));
            }
        }

        #region Commands

        /// <summary>
        /// The command parameter picks the section. Only the exact strings "REQUIRED FORMS" and
        /// "ALTERNATE FORMS" match, and any other value or a null does nothing.
        /// </summary>
        public Command SectionShowHideCommand => _sectionShowHideCommand ??= new Command((s) =>
        {
            try
            {
                switch (s as string)
                {
                    case "REQUIRED FORMS":
                        // The arrow and the visibility flip together. From the initial 90 and a
                        // visible section, one tap gives 0 and hidden, and a second tap gives 90
                        // and visible again.
                        RequiredFormsArrowRotation = RequiredFormsArrowRotation == 0 ? 90 : 0;
                        RequiredFormsVisible = !RequiredFormsVisible;
                        break;
                    case "ALTERNATE FORMS":
                        AlternateFormsArrowRotation = AlternateFormsArrowRotation == 0 ? 90 : 0;
                        AlternateFormsVisible = !AlternateFormsVisible;
                        break;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.STUDENT_FORMS_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SECTION_SHOW_HIDE_COMMAND);
            }
        });

        /// <summary>
        /// The command has two modes, chosen by the current button text. Text equal to EditForms
        /// enters edit mode; any other text is treated as Done, which saves and leaves edit mode.
        /// </summary>
        public Command EditFormCommand => _editFormCommand ??= new Command(async (s) =>
        {
            try
            {
                // The comparison ignores case, so this check decides the mode even if the resource
                // text differs only in letter case.
                if (EditFormText.Equals(AppResources.EditForms, StringComparison.OrdinalIgnoreCase))
                {
                    EditFormText = AppResources.DoneTitleCase;
                    // The snapshot copies only Active and the two picker dates into new objects,
                    // so later edits to the live items do not change it. It keeps the list order,
                    // which CancelCommand and the Done branch rely on when they index it by
                    // position.
                    _globalRequiredFormsList = new ObservableCollection<AthleteFormXrefMobile>(RequiredFormsList.Select(item => new AthleteFormXrefMobile
                    {
                        Active = item.Active,
                        FromDateTimeForDatePicker = item.FromDateTimeForDatePicker,
                        ToDateTimeForDatePicker = item.ToDateTimeForDatePicker,

                    }));
                    _globalNonRequiredFormsList = new ObservableCollection<AthleteFormXrefMobile>(NonRequiredFormsList.Select(item => new AthleteFormXrefMobile
                    {
                        Active = item.Active,
                        FromDateTimeForDatePicker = item.FromDateTimeForDatePicker,
                        ToDateTimeForDatePicker = item.ToDateTimeForDatePicker,

                    }));

                    // Required forms are unlocked by the plain Athletics or FineArts form
                    // permission that matches the app mode. If the permission object is null, or
                    // neither mode matches, items stay locked while the button still reads Done.
                    RequiredFormsList.ToList().ForEach(x =>
                    {
                        if (AthleticAlternateFormPermission != null)
                        {
                            if (App.CoachAppMode == ModeType.Athletics && AthleticAlternateFormPermission.IsAthleticsFormsEnabled)
                            {
                                x.IsEditable = true;
                                x.IsCheckboxVisible = true;
                                x.isShowPopup = true;
                            }
                            else if (App.CoachAppMode == ModeType.FineArts && AthleticAlternateFormPermission.IsFineArtsFormsEnabled)
                            {
                                x.IsEditable = true;
                                x.IsCheckboxVisible = true;
                                x.isShowPopup = true;
                            }
                        }
                    });
                    // Alternate forms use the separate Alternate permissions, so a coach can be
                    // allowed to edit one section and not the other.
                    NonRequiredFormsList.ToList().ForEach(x =>
                    {
                        if (AthleticAlternateFormPermission != null)
                        {
                            if (App.CoachAppMode == ModeType.Athletics && AthleticAlternateFormPermission.IsAlternateAthleticsFormsEnabled)
                            {
                                x.IsEditable = true;
                                x.IsCheckboxVisible = true;
                                x.isShowPopup = true;
                            }
                            else if (App.CoachAppMode == ModeType.FineArts && AthleticAlternateFormPermission.IsAlternateFineArtsFormsEnabled)
                            {
                                x.IsEditable = true;
                                x.IsCheckboxVisible = true;
                                x.isShowPopup = true;
                            }
                        }
                    });
                }
                else
                {
                    // Every form from both lists goes into one payload, changed or not. Required
                    // forms come first and alternate forms follow, each list in its on-screen
                    // order.
                    var listResult = new List<object>();
                    EditFormText = AppResources.EditForms;
                    int index = Constants.START_INDEX;
                    // Edit flags are cleared as each row is read, so the rows are locked again
                    // even if the save later fails. isShowPopup is not reset here.
                    foreach (var item in RequiredFormsList)
                    {
                        item.IsEditable = false;
                        item.IsCheckboxVisible = false;

                        var studentID = CommonHelper.ConvertToString(App.CurrentUser.UserId);
                        var schoolID = App.SelectedAthlete.ID;
                        var formId = CommonHelper.ConvertToString(item.ID);
                        var isActive = item.Active;
                        // A date is sent only when the form has that bound. Otherwise it goes as
                        // null even if the picker holds a value, and "MM/dd/yyyy" is formatted with
                        // the invariant culture, so the separator is always a slash.
                        var fromDate = item.HasDateStart ? item.FromDateTimeForDatePicker?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) : null;
                        var toDate = item.HasDateEnd ? item.ToDateTimeForDatePicker?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) : null;
                        var seasonId = item.SeasonId;
                        var faId = item.FAID;
                        // isFormEdit marks rows that differ from the snapshot at the same
                        // position. For example, a row that was active and was tapped to inactive
                        // gives true, and so does a row whose picker date changed, even if that
                        // date is not sent.
                        var isFormEdit = item.Active != _globalRequiredFormsList[index].Active ||
                            item.FromDateTimeForDatePicker != _globalRequiredFormsList[index].FromDateTimeForDatePicker || 
                            item.ToDateTimeForDatePicker != _globalRequiredFormsList[index].ToDateTimeForDatePicker;
                        
                        var requiredFormData = new
                        {
                            studentID,
                            schoolID,
                            formId,
                            isActive,
                            fromDate,
                            toDate,
                            seasonId,
                            faId,
                            isFormEdit
                        };
                        listResult.Add(requiredFormData);
                        // The index moves in step with the foreach, so the snapshot must have at
                        // least as many entries as the live list.
                        index += 1;
                    }

                    index = Constants.START_INDEX;
                    // The alternate list reuses the same payload shape. Its index restarts so that
                    // it walks _globalNonRequiredFormsList from its own first entry.
                    foreach (var item in NonRequiredFormsList)
                    {
                        item.IsEditable = false;
                        item.IsCheckboxVisible = false;
                        var studentID = CommonHelper.ConvertToString(App.CurrentUser.UserId);
                        var schoolID = App.SelectedAthlete.ID;
                        var formId = CommonHelper.ConvertToString(item.ID);
                        var isActive = item.Active;
                        var fromDate = item.HasDateStart ? item.FromDateTimeForDatePicker?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) : null;
                        var toDate = item.HasDateEnd ? item.ToDateTimeForDatePicker?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) : null;
                        var seasonId = item.SeasonId;
                        var faId = item.FAID;
                        // Same change test as the required rows, but measured against the
                        // alternate snapshot.
                        var isFormEdit = item.Active != _globalNonRequiredFormsList[index].Active ||
                            item.FromDateTimeForDatePicker != _globalNonRequiredFormsList[index].FromDateTimeForDatePicker ||
                            item.ToDateTimeForDatePicker != _globalNonRequiredFormsList[index].ToDateTimeForDatePicker;
                        var nonRequiredFormData = new
                        {
                            studentID,
                            schoolID,
                            formId,
                            isActive,
                            fromDate,
                            toDate,
                            seasonId,
                            faId,
                            isFormEdit
                        };
                        listResult.Add(nonRequiredFormData);
                        index += 1;
                    }

                    // The list of anonymous objects is serialized with System.Text.Json using the
                    // property names exactly as declared, such as studentID and isFormEdit. The
                    // result is sent as a single string.
                    ShowLoading();
                    var serializedData = System.Text.Json.JsonSerializer.Serialize(listResult);
                    var serializedResult = await AthleteApiCallCoach.Get().OnlineFormSave(serializedData);
                    // A reload happens only when the save returns something. On a null result the
                    // edited values stay on screen in locked rows, and the loading indicator is
                    // still hidden.
                    if (serializedResult != null)
                    {
                        await GetAthleteForms();
                    }
                    HideLoading();

                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.STUDENT_FORMS_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EDIT_FORM_COMMAND);
                HideLoading();
            }

        });

        /// <summary>
        /// Cancel restores Active and both dates on every item from the snapshot at the same index
        /// and locks the rows again. It depends on EditFormCommand having made that snapshot for
        /// the current lists; without one, the lookup throws and the exception is logged.
        /// </summary>
        public Command CancelCommand => _cancelCommand ??= new Command((s) =>
        {
            try
            {
                EditFormText = AppResources.EditForms;
                var index = 0;
                foreach (var item in RequiredFormsList)
                {
                    item.IsEditable = false;
                    item.IsCheckboxVisible = false;
                    // Values are copied back into the existing items rather than swapping in the
                    // snapshot objects. This is needed because the snapshot holds only these three
                    // fields and would lose ID, name and the other data.
                    item.Active = _globalRequiredFormsList[index].Active;
                    item.FromDateTimeForDatePicker = _globalRequiredFormsList[index].FromDateTimeForDatePicker;
                    item.ToDateTimeForDatePicker = _globalRequiredFormsList[index].ToDateTimeForDatePicker;
                    index++;
                }
                index = 0;
                foreach (var item in NonRequiredFormsList)
                {
                    item.IsEditable = false;
                    item.IsCheckboxVisible = false;
                    item.Active = _globalNonRequiredFormsList[index].Active;
                    item.FromDateTimeForDatePicker = _globalNonRequiredFormsList[index].FromDateTimeForDatePicker;
                    item.ToDateTimeForDatePicker = _globalNonRequiredFormsList[index].ToDateTimeForDatePicker;
                    index++;
                }
            }
            catch (Exception ex)
            {
                // The log uses the same EDIT_FORM_COMMAND tag as EditFormCommand, so failures from
                // both commands are recorded under one name.
                App.GlobalLog(ex, NewRelicConstant.STUDENT_FORMS_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.EDIT_FORM_COMMAND);
            }
        });

        /// <summary>
        /// Tapping a row flips its Active flag. That flag is what the Done branch later compares
        /// with the snapshot to set isFormEdit.
        /// </summary>
        public Command LVTapCommand => _lVTapCommand ??= new Command((s) =>
        {
            try
            {
                // Any parameter that is not a form item is ignored.
                if (s is AthleteFormXrefMobile)
                {
                    (s as AthleteFormXrefMobile).Active = !(s as AthleteFormXrefMobile).Active;
                }
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.STUDENT_FORMS_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.LV_TAP_COMMAND);
            }
        });
        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Loads the forms and rebuilds the whole tab state: sections, lists, heights, schedule
        /// data and edit-button visibility. It runs from the constructor and again after each save
        /// that returns a result.
        /// </summary>
        private async Task GetAthleteForms()
        {
            // With no connection it returns before showing loading, so nothing changes and the
            // previous lists, if any, stay on screen.
            if (!await IsInternetAvailableAsync()) return;
            ShowLoading();
            // ShowActivity is set false only in the catch block. On success it is left as set
            // here.
            ShowActivity = true;
            try
            {
                var result = await AthleteApiCallCoach.Get().GetAthleteFormMobile(); 
                if (result != null)
                {
                    List<AthleteFormXrefMobile> deserialized = JsonConvert.DeserializeObject<List<AthleteFormXrefMobile>>(
                        CommonHelper.ConvertToString(result));
                    // Form names are shown in upper case. This runs on the deserialized list
                    // before it is split into the two sections.
                    deserialized.ForEach(x => x.FormName = x.FormName.ToUpper());

                    ObservableCollection<AthleteFormXrefMobile> requiredForms = new ObservableCollection<AthleteFormXrefMobile>();
                    ObservableCollection<AthleteFormXrefMobile> nonRequiredForms = new ObservableCollection<AthleteFormXrefMobile>();

                    foreach (AthleteFormXrefMobile form in deserialized)
                    {
                        // The Ineligible flag alone decides the section: true goes to required
                        // forms and false goes to alternate forms.
                        if (form.Ineligible)
                        {
                            requiredForms.Add(form);
                        }
                        else
                        {
                            nonRequiredForms.Add(form);
                        }
                    }
                    // Each section is shown only when it has at least one form, and this
                    // overwrites any collapse the user set with SectionShowHideCommand. The arrows
                    // are not reset, so they can end up out of step with the visibility.
                    RequiredFormsVisible = requiredForms.Any();
                    AlternateFormsVisible = nonRequiredForms.Any();

                    RequiredFormsList = requiredForms;
                    NonRequiredFormsList = nonRequiredForms;

                    // Each row counts as 50 units of height. For example, 3 required forms give
                    // 150, and an empty list gives 0.
                    RequiredFormsListHeight = RequiredFormsList.Count * 50;
                    NonRequiredFormsListHeight = NonRequiredFormsList.Count * 50;

                    FormScheduleDateRangeModel formScheduleDateRange = new FormScheduleDateRangeModel();
                    // When the response is null, the default FormScheduleDateRangeModel built
                    // above is used, and its values go through the same conversion below.
                    var response = await AthleteApiCallCoach.Get().GetFormScheduleDateRange(App.DistrictID);
                    if (response != null)
                    {
                        formScheduleDateRange = JsonConvert.DeserializeObject<FormScheduleDateRangeModel>(
                            CommonHelper.ConvertToString(response));
                    }


                    // Only required forms receive the schedule range, the school year and
                    // isShowPopup. Alternate forms keep whatever values came from the API.
                    foreach (var form in RequiredFormsList)
                    {
                        form.isShowPopup = true;
                        form.StartDate = CommonHelper.ConvertToDateTime(formScheduleDateRange.StartDate);
                        form.EndDate = CommonHelper.ConvertToDateTime(formScheduleDateRange.EndDate);
                        form.SchoolYear = formScheduleDateRange.SchoolYear;
                    }
                }

                // This check runs even when the form request returned null. IsEditFormVisible
                // follows ShowAddFile, so the Edit button only appears when ShowAddFileOption
                // allows it.
                await ShowAddFileOption();
                IsEditFormVisible = ShowAddFile;

                HideLoading();
            }
            catch (Exception ex)
            {
                // On failure the activity flag is cleared and the error is logged. The lists keep
                // their previous values.
                ShowActivity = false;

                App.GlobalLog(ex, NewRelicConstant.STUDENT_FORMS_TAB_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_ATHLETE_FORMS);
                HideLoading();
            }

        }
        #endregion
    }
}
