/*
 * View model for a modal popup that confirms closing a chat and can also mark the injury closed on
 * a chosen date. Turning ShowCloseInjuryDate on or off moves the date row height, the frame height
 * and CloseInjury together. Confirm writes CloseDate to the NewChatHistoryPageModel bound to the
 * first page in the main navigation stack, calls ChangeChatStatus(false, CloseInjury) on it, and
 * closes the modal. Cancel only closes the modal.
 */
using System;
using System.Linq;
using RalriVio.LanguageResource;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using RalriVio.Pages.Coach;
using LorvaRel.Objects.Enums;
using RalriVio.Helpers;
using RalriVio.Models;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach
{
    public class CloseInjuryPopupPageModel : BasePageModel
    {
        private Command _btnConfirmCloseChat;
        private Command _btnCancelCloseChat;
        private DateTime _closeDate;
        private bool _closeInjury;
        private bool _showCloseInjuryDate;
        private string _subtitle;
        /// <summary>
        /// Both heights start at 0. The constructor then sets the frame to 195, its height with the
        /// date row hidden.
        /// </summary>
        private GridLength _popUpFrameHeight = 0;
        private GridLength _showCloseInjuryHeight = 0;

        public CloseInjuryPopupPageModel(string name) : base(false)
        {
            CloseDate = DateTime.Now;
            ShowCloseInjuryDate = false;
            PopUpFrameHeight = 195;
            CloseInjury = false;

            // The name follows a space but is joined to AppResources.OnAllDevices with no
            // separator.
            Subtitle = AppResources.ConfirmCloseChat + " " + name + AppResources.OnAllDevices;
        }

        public Command BtnConfirmCloseChat => _btnConfirmCloseChat ?? (_btnConfirmCloseChat = new Command(async () =>
        {
            try
            {
                // The first page in the stack must have a NewChatHistoryPageModel as its binding
                // context. Otherwise the cast yields null, the next line throws, the exception is
                // logged and the modal stays open.
                NewChatHistoryPageModel prevPageModel = Application.Current.MainPage.Navigation.NavigationStack.First().BindingContext as NewChatHistoryPageModel;
                // CloseDate is assigned before ChangeChatStatus is called.
                prevPageModel.CloseDate = CloseDate;
                prevPageModel.ChangeChatStatus(false, CloseInjury);
                await Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                App.GlobalLog(ex, NewRelicConstant.CLOSE_INJURY_POPUP_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.BTN_CONFIRM_CLOSE_CHAT);
            }
        }));

        /// <summary>
        /// Closes the popup without touching the chat page's state.
        /// </summary>
        public Command BtnCancelCloseChat => _btnCancelCloseChat ?? (_btnCancelCloseChat = new Command(async () =>
        {
            await Navigation.PopModalAsync();
        }));

        public DateTime CloseDate
        {
            get
            {
                return _closeDate;
            }
            set
            {
                _closeDate = value;
                onPropChange(nameof(CloseDate));
            }
        }

        public bool CloseInjury
        {
            get
            {
                return _closeInjury;
            }
            set
            {
                _closeInjury = value;
                onPropChange(nameof(CloseInjury));
            }
        }

        public GridLength PopUpFrameHeight
        {
            get
            {
                return _popUpFrameHeight;
            }
            set
            {
                _popUpFrameHeight = value;
                onPropChange(nameof(PopUpFrameHeight));
            }
        }

        public GridLength ShowCloseInjuryHeight
        {
            get
            {
                return _showCloseInjuryHeight;
            }
            set
            {
                _showCloseInjuryHeight = value;
                onPropChange(nameof(ShowCloseInjuryHeight));
            }
        }

        /// <summary>
        /// True shows the date row at Auto height, sets the frame to 235 and sets CloseInjury to
        /// true. False collapses the row to 0, sets the frame to 195 and clears CloseInjury.
        /// CloseInjury therefore follows this toggle unless it is set separately afterwards.
        /// </summary>
        public bool ShowCloseInjuryDate
        {
            get
            {
                return _showCloseInjuryDate;
            }
            set
            {
                _showCloseInjuryDate = value;
                onPropChange(nameof(ShowCloseInjuryHeight));
                if (value)
                {
                    ShowCloseInjuryHeight = GridLength.Auto;
                    PopUpFrameHeight = 235;
                    CloseInjury = true;
                }
                else
                {
                    ShowCloseInjuryHeight = 0;
                    PopUpFrameHeight = 195;
                    CloseInjury = false;
                }
            }
        }

        public string Subtitle
        {
            get
            {
                return _subtitle;
            }
            set
            {
                _subtitle = value;
                onPropChange(nameof(Subtitle));
            }
        }
    }
}
