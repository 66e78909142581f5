using System.Collections;
using System.Windows.Input;

namespace RalriVio.Controls
{
    /// <summary>
    /// A ListView whose row taps can be bound to a page-model command, and that the chat pages
    /// can scroll to a row by its index.
    /// </summary>
    public class CustomListView : ListView
    {
        /// <summary>
        /// Runs when a row is tapped, with the tapped item as its parameter.
        /// </summary>
        public static readonly BindableProperty ItemTappedCommandProperty =
            BindableProperty.Create(nameof(ItemTappedCommand), typeof(ICommand), typeof(CustomListView), null);

        public CustomListView()
        {
            ItemTapped += OnItemTappedRunCommand;
            NativeScrollToLast = ScrollToRow;
        }

        public ICommand ItemTappedCommand
        {
            get => (ICommand)GetValue(ItemTappedCommandProperty);
            set => SetValue(ItemTappedCommandProperty, value);
        }

        /// <summary>
        /// Scrolls so that the row at the given index (of ItemsSource) is shown at the bottom.
        /// </summary>
        public Action<int> NativeScrollToLast { get; set; }

        void OnItemTappedRunCommand(object sender, ItemTappedEventArgs e)
        {
            ControlCommands.Run(ItemTappedCommand, e.Item);
        }

        void ScrollToRow(int rowIndex)
        {
            // An index outside the list (an empty list gives -1) leaves the list where it is.
            object item = ItemAt(ItemsSource, rowIndex);
            if (item != null)
            {
                ScrollTo(item, ScrollToPosition.End, false);
            }
        }

        static object ItemAt(IEnumerable items, int index)
        {
            if (items == null || index < 0)
            {
                return null;
            }
            if (items is IList list)
            {
                return index < list.Count ? list[index] : null;
            }
            int i = 0;
            foreach (object item in items)
            {
                if (i == index)
                {
                    return item;
                }
                i++;
            }
            return null;
        }
    }
}
