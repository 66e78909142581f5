namespace RalriVio.Controls
{
    /// <summary>
    /// A view holding the template that each of its child items is drawn with
    /// (AddParticipantPage sets it after InitializeComponent).
    /// </summary>
    public class ChildContentCollection : ContentView
    {
        public static readonly BindableProperty ChildItemTemplateProperty =
            BindableProperty.Create(nameof(ChildItemTemplate), typeof(DataTemplate), typeof(ChildContentCollection), null);

        public DataTemplate ChildItemTemplate
        {
            get => (DataTemplate)GetValue(ChildItemTemplateProperty);
            set => SetValue(ChildItemTemplateProperty, value);
        }
    }
}
