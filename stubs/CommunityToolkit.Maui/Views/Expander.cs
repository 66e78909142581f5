// Stand-in for CommunityToolkit.Maui's Expander (CommunityToolkit.Maui.Views): a header that is
// always shown and a content that is shown only while IsExpanded; tapping the header toggles it.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views
{
    public class Expander : VerticalStackLayout
    {
        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false,
                propertyChanged: (b, o, n) => ((Expander)b).ShowContent());

        View header;
        View content;
        readonly TapGestureRecognizer headerTap;

        public Expander()
        {
            headerTap = new TapGestureRecognizer();
            headerTap.Tapped += (s, e) => IsExpanded = !IsExpanded;
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        /// <summary>The view shown above the content; a tap on it expands or collapses.</summary>
        public View Header
        {
            get => header;
            set
            {
                if (header != null)
                {
                    header.GestureRecognizers.Remove(headerTap);
                    Children.Remove(header);
                }
                header = value;
                if (header != null)
                {
                    header.GestureRecognizers.Add(headerTap);
                    Children.Insert(0, header);
                }
                OnPropertyChanged();
            }
        }

        /// <summary>The view shown below the header while expanded.</summary>
        public View Content
        {
            get => content;
            set
            {
                if (content != null)
                {
                    Children.Remove(content);
                }
                content = value;
                if (content != null)
                {
                    Children.Add(content);
                    ShowContent();
                }
                OnPropertyChanged();
            }
        }

        void ShowContent()
        {
            if (content != null)
            {
                content.IsVisible = IsExpanded;
            }
        }
    }
}
