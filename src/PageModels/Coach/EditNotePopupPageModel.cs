/*
 * Backs a popup for writing a new medical or coach note or editing an existing one. The
 * constructor builds the list of note types, adding the coach type only in coach mode, and loads a
 * given note's text. The selected type sets a flag that later picks the save path. SaveNoteCmd
 * checks the selection and the trimmed text, finds the injury overview view model behind the top
 * page of the navigation stack, and asks it to save and reload the notes before closing the modal.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using LorvaRel.Objects;
using RalriVio.Pages.Coach;
using RalriVio.Models;
using RalriVio.Helpers;
using Newtonsoft.Json.Serialization;
using RalriVio.PageModels.Emr.Injury;
using RalriVio.Pages.Emr.Injury;

namespace RalriVio.PageModels.Coach;

public class EditNotePopupPageModel : INotifyPropertyChanged
{
    #region event handlers
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises PropertyChanged for the named property; the setters of SelectedNoteType and
    /// NoteContent call it so bound controls refresh.
    /// </summary>
    public void onPropChange(string s)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(s));
    }

    /// <summary>
    /// Wraps the shared dialog service's loading indicator; SaveNoteCmd shows it just before each
    /// save call and hides it right after.
    /// </summary>
    public void ShowLoading()
        => Acr.UserDialogs.UserDialogs.Instance.ShowLoading();

    public void HideLoading()
        => Acr.UserDialogs.UserDialogs.Instance.HideLoading();

    #endregion

    #region life cycle methods 
    /// <summary>
    /// A null note opens the popup for a new note. Otherwise a MedNote fills mNote, and any other
    /// object is cast to CoachNote and fills cNote, while the note's type also sets the selected
    /// note type.
    /// </summary>
    public EditNotePopupPageModel(object note = null)
    {
        // ID 0 marks the medical note type, and the SelectedNoteType setter relies on it to set
        // isMedNote.
        NoteTypes = new ObservableCollection<IDValuePair>()
        {
            new IDValuePair(){ ID = 0, Value = LanguageResource.AppResources.MedicalNote }
        };

        //Is Coach Mode?
        if (App.CurrentAppMode == Enums.AppMode.Coach)
            NoteTypes.Add(new IDValuePair() { ID = 1, Value = LanguageResource.AppResources.CoachNote });


        //Is New ?
        if (note == null)
        {
            NoteContent = string.Empty;
            // The type can only be chosen for a new note; when editing, the picker is disabled and
            // the type stays fixed.
            PickerEnabled = true;
            IsNew = true;
            //if there is only one note type then we select it by default
            if (NoteTypes.Count == 1)
                SelectedNoteType = NoteTypes.FirstOrDefault();
        }
        else
        {
            IsNew = false;
            PickerEnabled = false;

            //Set Note Type
            SelectedNoteType = note is MedNote ? NoteTypes.FirstOrDefault() : NoteTypes.LastOrDefault();

            //initialize the models here
            if (note is MedNote)
            {
                // The loaded note object is kept so that saving updates this same object rather
                // than a new one.
                mNote = note as MedNote;
                NoteContent = mNote.MessageText;
            }
            else
            {
                cNote = note as CoachNote;
                NoteContent = cNote.Note;
            }
        }
    }
    #endregion

    #region private properties
    IDValuePair _selectedNoteType;

    string _noteContent;

    /// <summary>
    /// Set once in the constructor; SaveNoteCmd creates a fresh note object only when it is true.
    /// </summary>
    bool IsNew { get; set; }

    /// <summary>
    /// True when the selected type has ID 0 and false otherwise; SaveNoteCmd uses it to choose
    /// between the medical and coach save paths.
    /// </summary>
    bool isMedNote { get; set; }

    MedNote mNote { get; set; }

    CoachNote cNote { get; set; }
    #endregion

    #region public properties
    public ObservableCollection<IDValuePair> NoteTypes { get; set; }
    //Should be used in Binding
    public IDValuePair SelectedNoteType
    {
        get { return _selectedNoteType; }
        set
        {
            _selectedNoteType = value;
            // A null value clears the selection but leaves isMedNote at its previous value.
            onPropChange(nameof(this.SelectedNoteType));

            //Set isMedNote
            if (_selectedNoteType != null)
                isMedNote = _selectedNoteType.ID == 0;
        }
    }

    /// <summary>
    /// Returns white while the picker is editable and grey once it is locked; it depends only on
    /// PickerEnabled.
    /// </summary>
    public string PickerBgColor
    {
        get
        {
            if(PickerEnabled)
                return "#ffffff";
            return "#858585";
        }
    }

    public bool PickerEnabled { get; set; }

    //Should be used in Binding
    public string NoteContent
    {
        get { return _noteContent; }
        set
        {
            _noteContent = value;
            onPropChange(nameof(this.NoteContent));
        }
    }
    #endregion

    #region commands
    Command _saveNoteCmd;
    async Task SimpleAlert(string t) => Acr.UserDialogs.UserDialogs.Instance.AlertAsync(t);
    public Command SaveNoteCmd
    {
        get { return _saveNoteCmd ??= new Command(async () =>
        {
            try
            {
                //Check Error Here and return if necessary
                if (SelectedNoteType == null)
                {
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(LanguageResource.AppResources.PleaseSelectNoteType);
                    return;
                }

                // The cleaned text goes back through the setter, so the bound editor shows it too,
                // and the emptiness check runs on that result.
                NoteContent = CommonHelper.ConvertToTrimString(NoteContent);
                if (string.IsNullOrEmpty(NoteContent))
                {
                    await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(LanguageResource.AppResources.NoteCannotBeEmpty);
                    return;
                }

                //INIT
                bool result;

                //Varoables
                var lastPage = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();
                // Saving happens only when the top page is NewStudentOverviewPage showing one of
                // the two injury overview views; otherwise the command ends without saving,
                // alerting or closing.
                if (lastPage is NewStudentOverviewPage)
                {
                    var ppp = lastPage as NewStudentOverviewPage;
                    var viewModel = ppp.BindingContext as NewStudentOverviewPageModel;


                    if (CommonHelper.AreStringsEqual(viewModel.SelectedView.GetType().Name, nameof(NewInjuryOverviewPage)) ||
                        CommonHelper.AreStringsEqual(viewModel.SelectedView.GetType().Name, nameof(EMRNewInjuryOverviewPage)))
                    {
                        //Vars

                        dynamic vm = null; 

                        // The pro version setting decides which injury view model type is cast.
                        // Because vm is dynamic, the same save and reload calls are resolved at
                        // runtime on either type.
                        if (App.Settings.GetProVersion())
                            vm = (viewModel.SelectedView.BindingContext as EMRNewInjuryOverviewPageModel);
                        else
                            vm = (viewModel.SelectedView.BindingContext as NewInjuryOverviewPageModel);


                        //it's MedNote Editing
                        if (isMedNote)
                        {
                            // A new note gets a fresh MedNote here, while an edit reuses the
                            // object set in the constructor.
                            if (IsNew)
                                mNote = new MedNote() { MessageText = NoteContent };

                            mNote.MessageText = NoteContent;

                            ShowLoading();
                            // On success the owning view model reloads its medical notes before
                            // the popup closes, so its list shows the change; on failure the popup
                            // stays open after an error alert.
                            result = await vm.SaveNewMedicalNotes(mNote);
                            HideLoading();
                            if (result)
                            {
                                await vm.GetMedicalNotes();
                                await Application.Current.MainPage.Navigation.PopModalAsync();
                                return;
                            }
                            else
                            {
                                await this.SimpleAlert(LanguageResource.AppResources.ErrorWhileSavingMedicalNote);
                            }
                        }
                        else
                        {
                            if (IsNew)
                                cNote = new CoachNote();

                            cNote.Note = NoteContent;
                            ShowLoading();
                            // Same flow as the medical path: save, then reload the coach notes and
                            // close on success, or alert and stay open on failure.
                            result = await vm.SaveCoachesNotes(cNote);
                            HideLoading();
                            if (result)
                            {
                                await vm.GetCoachNotes();
                                await Application.Current.MainPage.Navigation.PopModalAsync();
                                return;
                            }
                            else
                            {
                                await this.SimpleAlert(LanguageResource.AppResources.ErrorWhileSavingCoachNote);
                            }
                        }
                    }
                }
            
            }
            catch (Exception ex)
            {
                // Exceptions from any step, including the dynamic save calls, are logged under a
                // name built from the page model and command constants, and no alert is shown.
                App.GlobalLog(ex, NewRelicConstant.EDIT_NOTE_POPUP_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_NOTE_CMD);
            }
        }); }
    }

    Command _backCmd;
    public Command BackCmd
    {
        get
        {
            return _backCmd ??= new Command(async () =>
            {
                // Closes the popup without saving, so any edits to NoteContent are dropped.
                await Application.Current.MainPage.Navigation.PopModalAsync();
            });
        }
    }
    #endregion
}
