/*
 * Drives a pick-list page whose rows can be toggled on and off or given a count from 0 to 99.
 * ListJsonString holds the JSON for the rows, and setting IsReferredToOrLocation turns it into
 * either ReferredList (IDValuePairForCB rows) or DataList (InjuryRefDetailSelectedPro rows). The
 * tap, plus and minus commands change the row passed to them directly, so the choices live in the
 * list objects themselves. When the user continues, the lists are handed back through the
 * OnReferredItemSelect and OnItemSelect handlers, and the page is popped.
 */
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Emr.Injury
{
    public class CustomMultiOptionsPageModelPro : BasePageModel
    {
        /// <summary>
        /// Raised by CloseAndContinueCommand with DataList in both modes, so in referred mode it
        /// gets whatever DataList holds at that time.
        /// </summary>
        public EventHandler<ObservableCollection<InjuryRefDetailSelectedPro>> OnItemSelect;
        /// <summary>
        /// Raised only when IsReferredToOrLocation is true, with the ReferredList rows and their
        /// IsSelected and CustomTextValue state.
        /// </summary>
        public EventHandler<ObservableCollection<IDValuePairForCB>> OnReferredItemSelect;
        ObservableCollection<IDValuePairForCB> referredList;
        ObservableCollection<InjuryRefDetailSelectedPro> _dataList;

        string _title;
        bool _isReferredToOrLocation;

        public CustomMultiOptionsPageModelPro() : base(true)
        {
        }

        public ObservableCollection<IDValuePairForCB> ReferredList
        {
            get => referredList;
            set
            {
                referredList = value;
                onPropChange(nameof(ReferredList));
            }
        }

        public ObservableCollection<InjuryRefDetailSelectedPro> DataList
        {
            get => _dataList;
            set
            {
                _dataList = value;
                onPropChange(nameof(DataList));
            }
        }

        /// <summary>
        /// Title in view titlebar caption
        /// </summary>
        public string Title
        {
            get { return _title; }

            set
            {
                _title = value;
                onPropChange(nameof(Title));
            }
        }
        /// <summary>
        /// ListJsonString must be set before this, because the setter parses it at once into
        /// ReferredList (true) or DataList (false). Every assignment parses it again and replaces
        /// that collection, so any selections or counts made earlier are lost.
        /// </summary>
        public bool IsReferredToOrLocation
        {
            get => _isReferredToOrLocation;

            set
            {
                _isReferredToOrLocation = value;

                if (_isReferredToOrLocation)
                {
                    ReferredList = JsonConvert.DeserializeObject<ObservableCollection<IDValuePairForCB>>(ListJsonString);
                }
                else
                {
                    DataList = JsonConvert.DeserializeObject<ObservableCollection<InjuryRefDetailSelectedPro>>(ListJsonString);
                }

                onPropChange(nameof(IsReferredToOrLocation));
            }
        }

        /// <summary>
        /// Raises no change notification and is read only by the IsReferredToOrLocation setter.
        /// </summary>
        public string ListJsonString { get; set; }

        Command _lVTapCommand;
        /// <summary>
        /// A tap flips IsSelected but leaves CustomTextValue as it is, so a row with a count of 3
        /// can be shown as unselected. A parameter of any other type does nothing.
        /// </summary>
        public Command LVTapCommand =>
                _lVTapCommand ??
                (_lVTapCommand = new Command(
                      async (e) =>
                      {
                          if (e is InjuryRefDetailSelectedPro)
                          {
                              var item = e as InjuryRefDetailSelectedPro;
                              item.IsSelected = !item.IsSelected;
                          }
                          else if (e is IDValuePairForCB)
                          {
                              var item = e as IDValuePairForCB;
                              item.IsSelected = !item.IsSelected;
                          }
                      }));


        Command _plusCommand;
        /// <summary>
        /// The count is capped at 99: at 98 a tap gives 99, and at 99 further taps change nothing.
        /// Any count above 0 marks the row as selected.
        /// </summary>
        public Command PlusCommand => _plusCommand ??
                (_plusCommand = new Command(
                      async (e) =>
                      {
                          if (e is InjuryRefDetailSelectedPro)
                          {
                              var item = e as InjuryRefDetailSelectedPro;
                              if (item.CustomTextValue < 99)
                              {
                                  item.CustomTextValue++;

                                  // Only InjuryRefDetailSelectedPro keeps IntValue in step with
                                  // the counter. IDValuePairForCB rows update CustomTextValue
                                  // alone.
                                  item.IntValue = item.CustomTextValue;
                                  if (item.CustomTextValue > 0)
                                      item.IsSelected = true;
                              }
                          }
                          else if (e is IDValuePairForCB)
                          {
                              var item = e as IDValuePairForCB;
                              if (item.CustomTextValue < 99)
                              {
                                  item.CustomTextValue++;

                                  if (item.CustomTextValue > 0)
                                      item.IsSelected = true;
                              }
                          }
                      }));


        Command _minusCommand;
        /// <summary>
        /// The count never goes below 0. Leaving 0 untouched also leaves IsSelected as it is, so a
        /// row selected by tapping stays selected.
        /// </summary>
        public Command MinusCommand =>
                _minusCommand ??
                (_minusCommand = new Command(
                      async (e) =>
                      {
                          if (e is InjuryRefDetailSelectedPro)
                          {
                              var item = e as InjuryRefDetailSelectedPro;

                              if (item.CustomTextValue == 0)
                                  return;

                              item.CustomTextValue--;

                              item.IntValue = item.CustomTextValue;
                              // Going from 1 to 0 clears the selection, and going from 3 to 2
                              // keeps it set.
                              item.IsSelected = item.CustomTextValue != 0;
                          }
                          else if (e is IDValuePairForCB)
                          {
                              var item = e as IDValuePairForCB;
                              if (item.CustomTextValue == 0)
                                  return;

                              item.CustomTextValue--;
                              item.IsSelected = item.CustomTextValue != 0;
                          }
                      }));



        /// <summary>
        /// When clicked on continue
        /// </summary>
        Command _closeAndContinueCommand;
        /// <summary>
        /// Only the referred-mode branch is skipped depending on the mode. OnItemSelect always
        /// fires before the page is popped.
        /// </summary>
        public Command CloseAndContinueCommand =>
                _closeAndContinueCommand ??
                (_closeAndContinueCommand = new Command(
                      async (e) =>
                      {
                          // With no connection the page stays open and no handler is raised.
                          bool isInternetAvailable = await IsInternetAvailableAsync();
                          if (!isInternetAvailable)
                              return;

                          if (IsReferredToOrLocation)
                              OnReferredItemSelect?.Invoke(this, ReferredList);

                          OnItemSelect?.Invoke(this, DataList);

                          // Both handlers have already run when the page leaves the navigation
                          // stack, so the caller's lists are updated first.
                          await Navigation.PopAsync();


                      }));

    }
}
