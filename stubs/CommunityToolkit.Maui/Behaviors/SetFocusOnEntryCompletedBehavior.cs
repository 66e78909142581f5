// Stand-in for CommunityToolkit.Maui's SetFocusOnEntryCompletedBehavior (CommunityToolkit.Maui.Behaviors):
// the attached NextElement of an entry gets the focus when the entry's input is completed.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Behaviors
{
    public static class SetFocusOnEntryCompletedBehavior
    {
        public static readonly BindableProperty NextElementProperty =
            BindableProperty.CreateAttached("NextElement", typeof(VisualElement), typeof(SetFocusOnEntryCompletedBehavior), null, propertyChanged: OnNextElementChanged);

        public static VisualElement GetNextElement(BindableObject view) => (VisualElement)view.GetValue(NextElementProperty);

        public static void SetNextElement(BindableObject view, VisualElement value) => view.SetValue(NextElementProperty, value);

        static void OnNextElementChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is Entry entry)
            {
                entry.Completed -= OnCompleted;
                if (newValue != null)
                    entry.Completed += OnCompleted;
            }
        }

        static void OnCompleted(object sender, System.EventArgs e) => GetNextElement((BindableObject)sender)?.Focus();
    }
}
