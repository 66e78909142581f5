/*
 * This popup model collects an itinerary entry (a description, a start time and an optional
 * address) and, on save, adds it to the model of the page beneath the popup. The save command
 * checks input first: a description is always required, and the four address fields are required
 * only while the address section is shown. It then reads the top page of the navigation stack and
 * matches its type name against two known pages. It adds the entry to that page model's
 * collections, re-sorts them by start time, grows the list height and closes the modal. The
 * address toggle flips visibility and the button caption together.
 */
using Microsoft.Maui.Controls;
using LorvaRel.Objects;
using RalriVio.LanguageResource;
using RalriVio.Models;
using RalriVio.Helpers;
using RalriVio.PageModels.Shared;
using System;
using System.Linq;

namespace RalriVio.PageModels.Coach
{
    public class AddItineraryPopUpPageModel : BasePageModel
    {
        #region Private Variables
        private string _address, _city, _state, _zip;
        private string _addressButtonText;
        private TimeSpan _xrefStartTime;
        private string _newXrefDescription;
        private bool _showAddress;
        #endregion

        /// <summary>
        /// Fields start empty so the IsNullOrEmpty checks in the save command treat untouched
        /// inputs as missing. The address section starts hidden, so the caption derived from
        /// ShowAddress starts as the add-address text.
        /// </summary>
        public AddItineraryPopUpPageModel() : base(true)
        {
            Address = string.Empty;
            City = string.Empty;
            State = string.Empty;
            Zip = string.Empty;
            XrefStartTime = new TimeSpan();
            ShowAddress = false;
            NewXrefDescription = string.Empty;
            AddressButtonText = ShowAddress ? AppResources.CancelAddress : AppResources.AddAddress;
        }

        #region Properties

        public string Address
        {
            get { return _address; }
            set
            {
                _address = value;
                onPropChange("Address");
            }
        }

        public string City
        {
            get { return _city; }
            set
            {
                _city = value;
                onPropChange("City");
            }
        }

        public string State
        {
            get { return _state; }
            set
            {
                _state = value;
                onPropChange("State");
            }
        }

        public string Zip
        {
            get { return _zip; }
            set
            {
                _zip = value;
                onPropChange("Zip");
            }
        }

        public string AddressButtonText
        {
            get { return _addressButtonText; }
            set
            {
                _addressButtonText = value;
                onPropChange("AddressButtonText");
            }
        }

        public TimeSpan XrefStartTime
        {
            get { return _xrefStartTime; }
            set
            {
                _xrefStartTime = value;
                onPropChange("XrefStartTime");
            }
        }

        public string NewXrefDescription
        {
            get { return _newXrefDescription; }
            set
            {
                _newXrefDescription = value;
                onPropChange("NewXrefDescription");
            }
        }

        public bool ShowAddress
        {
            get { return _showAddress; }
            set
            {
                _showAddress = value;
                onPropChange("ShowAddress");
            }
        }

        #endregion

        #region Commands

        private Command _saveItineraryCmd;
        public Command SaveItineraryCmd => _saveItineraryCmd ?? (_saveItineraryCmd = new Command(async () =>
        {
            try
            {
                // This instance is only a placeholder: both branches below replace it before it is
                // used.
                GameXrefMobile gameXref = new GameXrefMobile();

                if (string.IsNullOrEmpty(NewXrefDescription))
                {
                    SimpleAlert(AppResources.PleaseFillADescription);
                    return;
                }

                if (ShowAddress)
                {
                    // Names of the missing fields are joined with trailing separators. For
                    // example, if City and Zip are empty, this builds "City, Zip, " from the
                    // resource texts, and the trim below removes the last ", ".
                    var emptyFields = string.Empty;

                    if (string.IsNullOrEmpty(Address))
                    {
                        emptyFields += AppResources.Address + ", ";
                    }
                    if (string.IsNullOrEmpty(City))
                    {
                        emptyFields += AppResources.City + ", ";
                    }
                    if (string.IsNullOrEmpty(State))
                    {
                        emptyFields += AppResources.State + ", ";
                    }
                    if (string.IsNullOrEmpty(Zip))
                    {
                        emptyFields += AppResources.Zip + ", ";
                    }

                    emptyFields = emptyFields.TrimEnd(' ', ',');

                    if (!string.IsNullOrEmpty(emptyFields))
                    {
                        SimpleAlert(AppResources.TheFollowingFieldsAreRequired + emptyFields);
                        return;
                    }
                }

                // The choice depends on whether Address has text, not on ShowAddress, and hiding
                // the section does not clear the fields. So an address typed before the section
                // was hidden is still copied, together with City, State and Zip as they stand.
                if (string.IsNullOrEmpty(Address))
                {
                    gameXref = new GameXrefMobile()
                    {
                        Description = NewXrefDescription,
                        StartTime = XrefStartTime,
                    };
                }
                else
                {
                    gameXref = new GameXrefMobile()
                    {
                        Description = NewXrefDescription,
                        StartTime = XrefStartTime,
                        Address = Address,
                        State =  State,
                        City = City,
                        Zip = Zip
                    };
                }

                // The page to update is taken as the last page of this model's navigation stack.
                var parentPage = Navigation.NavigationStack.LastOrDefault() as Page;

                // With no such page, nothing is added and the popup stays open.
                if (parentPage != null)
                {
                    // Pages are matched by their runtime class name as a string. Any other name
                    // adds nothing, but the modal still closes below.
                    var parentPageType = parentPage.GetType().Name;

                    switch (parentPageType)
                    {
                        case "EditEventPage":

                            // The cast uses as, so a binding context of another type would make
                            // the next line throw, and the catch below would log it.
                            var editEventPageModel = parentPage.BindingContext as EditEventPageModel;
                            editEventPageModel.GameXrefs.Add(gameXref);
                            // The entry is added and then the whole collection is replaced by a
                            // new one sorted by StartTime. The explicit change notice lets
                            // bindings pick up the new instance. NewGameXrefs gets the same
                            // object, separately from the display list.
                            editEventPageModel.GameXrefs = new System.Collections.ObjectModel.ObservableCollection<GameXrefMobile>(editEventPageModel.GameXrefs.OrderBy(x => x.StartTime));
                            editEventPageModel.onPropChange("GameXrefs");
                            NewXrefDescription = string.Empty;
                            XrefStartTime = new TimeSpan();
                            editEventPageModel.NewGameXrefs.Add(gameXref);

                            // The list height grows by 50 for each item saved beyond two, added
                            // to the current height on every save; e.g. 4 items adds 100 in all.
                            if (editEventPageModel.GameXrefs.Count > 2)
                            {
                                editEventPageModel.ListHeight += 50;

                            }

                            break;

                        case "ViewEventDetailsPage":

                            // This branch mirrors the edit-page branch above for the details page,
                            // with its own collection type.
                            var viewEventPageModel = parentPage.BindingContext as ViewEventDetailsPageModel;
                            viewEventPageModel.GameXrefs.Add(gameXref);
                            viewEventPageModel.GameXrefs = new System.Collections.ObjectModel.ObservableCollection<GamesXref>(viewEventPageModel.GameXrefs.OrderBy(x => x.StartTime));
                            viewEventPageModel.onPropChange("GameXrefs");
                            NewXrefDescription = string.Empty;
                            XrefStartTime = new TimeSpan();
                            viewEventPageModel.NewGameXrefs.Add(gameXref);

                            if (viewEventPageModel.GameXrefs.Count > 2)
                            {
                                viewEventPageModel.ListHeight += 50;

                            }

                            break;
                    }

                    // The modal is closed through the application's main page, not through the
                    // navigation used above to find the parent.
                    await Application.Current.MainPage.Navigation.PopModalAsync();
                }

            }
            catch (Exception ex)
            {
                // Any failure is logged under a tag made of the class and command constants. The
                // popup stays open and shows no alert.
                App.GlobalLog(ex, NewRelicConstant.ADD_ITINERARY_POPUP_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.SAVE_ITINERARY_COMMAND);
            }
        }));

        private Command _addressCmd;
        public Command AddressCmd => _addressCmd ?? (_addressCmd = new Command(() =>
        {
            // The caption is recomputed right after the flip so the button always matches the
            // visibility of the section.
            ShowAddress = !ShowAddress;
            AddressButtonText = ShowAddress ? AppResources.CancelAddress : AppResources.AddAddress;
        }));

        private Command _backCmd;
        public Command BackCmd => _backCmd ?? (_backCmd = new Command(() =>
        {
            // The close is not awaited, and the entry is discarded without touching the parent
            // page model.
            Application.Current.MainPage.Navigation.PopModalAsync();
        }));
        #endregion


    }
}
