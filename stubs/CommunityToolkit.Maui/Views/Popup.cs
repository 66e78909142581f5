// Stand-in for CommunityToolkit.Maui's Popup (CommunityToolkit.Maui.Views): a view shown over the
// current page. ShowPopup/ShowPopupAsync (PopupExtensions) hand it to the host's text front
// (StandIn.Front) as a shown item of kind "popup" whose Content is this popup; Close(result) takes
// it away and gives the result to the awaiting ShowPopupAsync. A popup that the user dismisses
// through the front closes with a null result.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using StandIn;

namespace CommunityToolkit.Maui.Views
{
    public class Popup : ContentView
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(Popup), Colors.White);

        Shown shown;
        TaskCompletionSource<object> closed;
        bool parentSetHere;

        /// <summary>The popup's background colour.</summary>
        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        /// <summary>Whether a tap outside the popup (the front's dismiss) may close it.</summary>
        public bool CanBeDismissedByTappingOutsideOfPopup { get; set; } = true;

        /// <summary>
        /// Shows this popup over the page and completes with the result given to Close, or null
        /// when it is dismissed.
        /// </summary>
        internal Task<object> Open(Page page)
        {
            var result = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            closed = result;
            // Like a popup shown over a page, it takes the page's binding context and resources
            // unless it has a parent of its own.
            if ((Parent == null || parentSetHere) && page != null)
            {
                Parent = page;
                parentSetHere = true;
            }
            var item = new Shown { Kind = "popup", Content = this };
            shown = item;
            Front.Show(item).ContinueWith(_ => result.TrySetResult(null));
            return result.Task;
        }

        /// <summary>Closes the popup; the awaiting ShowPopupAsync gets the result.</summary>
        public void Close(object result = null)
        {
            var item = shown;
            closed?.TrySetResult(result);
            Front.Close(item);
        }
    }
}
