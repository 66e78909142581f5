/*
 * Backs a modal page where the user picks a special test and types its result. The constructor
 * fills SpecialTestList with a "--/--" placeholder followed by every InjuryRefDetail in
 * App.InjuryRefDetailsPro whose header is ASpecialTest, and selects the placeholder. FinishCommand
 * checks both inputs, passes the test and the text to EMRFollowUpAction, and closes the modal.
 * CancelCommand closes it without calling back.
 */
using System;
using System.Collections.ObjectModel;
using LorvaRel.Objects.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Emr.Injury
{
    public class EMRAddSpecialTestPageModel : BasePageModel
    {
        private ObservableCollection<InjuryRefDetail> _specialTestList;
        private InjuryRefDetail _selectedTest;

        private string _entryValue;

        private bool _saveButtonEnable;
        public EMRAddSpecialTestPageModel() : base(true)
        {
            ObservableCollection<InjuryRefDetail> obsCollresults = new ObservableCollection<InjuryRefDetail>();
            // The placeholder has only a PrimaryValue and stays first, so FinishCommand can
            // recognise it by that text.
            obsCollresults.Add(new InjuryRefDetail { PrimaryValue = "--/--" });
            foreach (InjuryRefDetail item in App.InjuryRefDetailsPro.Where(x => x.InjuryRefHeader == InjuryRefHeader.ASpecialTest))
            {
                obsCollresults.Add(item);
            }

            SpecialTestList = obsCollresults;

            // Opening on the placeholder means Finish is refused until a real test is picked.
            SelectedTest = SpecialTestList.First();
            EntryValue = string.Empty;
        }

        public ObservableCollection<InjuryRefDetail> SpecialTestList
        {
            get => _specialTestList;
            set
            {
                _specialTestList = value;
                onPropChange(nameof(SpecialTestList));
            }
        }
        public InjuryRefDetail SelectedTest
        {
            get => _selectedTest;
            set
            {
                _selectedTest = value;
                onPropChange(nameof(SelectedTest));
            }
        }

        /// <summary>
        /// Gets or sets the entry value.
        /// </summary>
        /// <value>The entry value.</value>
        public string EntryValue
        {
            get { return _entryValue; }

            set
            {
                _entryValue = value;
                onPropChange(nameof(EntryValue));
            }
        }

        public bool SaveButtonEnable
        {
            get { return _saveButtonEnable; }

            set
            {
                _saveButtonEnable = value;
                onPropChange(nameof(SaveButtonEnable));
            }
        }

        /// <summary>
        /// Set by the caller before the page is shown. It receives the chosen test and the raw
        /// result text only after both checks pass.
        /// </summary>
        public Action<InjuryRefDetail, string> EMRFollowUpAction { get; set; }

        Command _finishCommand;
        public Command FinishCommand =>
                _finishCommand ??
                (_finishCommand = new Command(
                      async () =>
                      {

                          // The selected row is found by its text, not by reference, so a real
                          // test whose PrimaryValue equals "--/--" would also be refused.
                          if (CommonHelper.AreStringsEqual(SelectedTest.PrimaryValue, "--/--"))
                          {
                              SimpleAlert(AppResources.PleaseSelectASpecialTestAndEnterResult);
                              return;
                          }

                          // Only null or "" is refused. A result of "  " passes and is sent as it
                          // is.
                          if (string.IsNullOrEmpty(EntryValue))
                          {
                              SimpleAlert(AppResources.PleaseEnterValidResult);
                              return;
                          }

                          EMRFollowUpAction?.Invoke(SelectedTest, EntryValue);

                          // Uses PopModalAsync, so the page has to be pushed modally.
                          await Navigation.PopModalAsync();

                      }));

        Command _cancelCommand;
        public Command CancelCommand =>
                _cancelCommand ??
                (_cancelCommand = new Command(
                      async () =>
                      {

                          // Closes without calling EMRFollowUpAction, so the caller gets nothing
                          // back.
                          await Navigation.PopModalAsync();

                      }));
    }
}
