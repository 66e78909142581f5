/*
 * Backs a modal screen where the user picks one special test from the app-wide injury reference
 * details and types a result for it. The constructor builds the pick list with a "--/--"
 * placeholder first, followed by every detail whose header is SpecialTest, and preselects that
 * placeholder. Each property setter raises a change notification so bound controls refresh.
 * FinishCommand checks that a real test was chosen and a result entered, hands both to
 * FollowUpAction, then closes the modal, while CancelCommand closes it without calling back.
 */
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using RalriVio.Helpers;
using RalriVio.LanguageResource;
using RalriVio.PageModels.Shared;
using System.Collections.ObjectModel;

namespace RalriVio.PageModels.Coach
{
    public class AddSpecialTestPageModel : BasePageModel
    {
        private ObservableCollection<InjuryRefDetail> _specialTestList;
        private InjuryRefDetail _selectedTest;
        private string _entryValue;
        private bool _saveButtonEnable;

        Command _finishCommand;
        Command _cancelCommand;

        public AddSpecialTestPageModel() : base(true)
        {
            var defValue = new ObservableCollection<InjuryRefDetail>();
            // The placeholder carries only PrimaryValue, and FinishCommand recognises it by
            // comparing against this same text.
            defValue.Add(new InjuryRefDetail() { PrimaryValue = "--/--" });
            foreach (var detail in App.InjuryRefDetails.Where(x => x.InjuryRefHeader == InjuryRefHeader.SpecialTest))
            {
                defValue.Add(detail);
            }

            SpecialTestList = defValue;
            // Because the placeholder is always added first, First() has an item even when no
            // special tests exist.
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

        public string EntryValue
        {
            get => _entryValue;
            set
            {
                _entryValue = value;
                onPropChange(nameof(EntryValue));
            }
        }

        public bool SaveButtonEnable
        {
            get => _saveButtonEnable;
            set
            {
                _saveButtonEnable = value;
                onPropChange(nameof(SaveButtonEnable));
            }
        }

        /// <summary>
        /// Set by the caller before finishing; if left null, finishing still closes the modal but
        /// the choice is passed nowhere.
        /// </summary>
        public Action<InjuryRefDetail, string> FollowUpAction { get; set; }

        public Command FinishCommand => _finishCommand ?? (_finishCommand = new Command(async () =>
        {
            try
            {

                // Selection is checked before the result, so with neither filled in only the
                // selection alert shows, and the modal stays open.
                if (CommonHelper.AreStringsEqual(SelectedTest.PrimaryValue, "--/--"))
                {
                    SimpleAlert(AppResources.PleaseSelectASpecialTestAndEnterResult);
                    return;
                }

                // Only null or empty text is rejected; a whitespace-only result passes.
                if (string.IsNullOrEmpty(EntryValue))
                {
                    SimpleAlert(AppResources.PleaseEnterValidResult);
                    return;
                }

                // The callback runs before the pop, so if it throws, the catch logs the error and
                // the modal stays open.
                FollowUpAction?.Invoke(SelectedTest, EntryValue);

                await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.ADD_SPECIAL_TEST_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.FINISH_COMMAND);
            }
        }));

        public Command CancelCommand => _cancelCommand ?? (_cancelCommand = new Command(async () => 
        {
            await Navigation.PopModalAsync(); 
        }));
    }
}
