using System.Windows.Input;

namespace RalriVio.Controls
{
    /// <summary>
    /// An Editor whose text changes can be bound to a page-model command.
    /// </summary>
    public class CustomEditor : Editor
    {
        /// <summary>
        /// Runs on every text change, with the TextChangedEventArgs as its parameter.
        /// </summary>
        public static readonly BindableProperty TextChangedCommandProperty =
            BindableProperty.Create(nameof(TextChangedCommand), typeof(ICommand), typeof(CustomEditor), null);

        /// <summary>
        /// False draws the editor without its border or underline.
        /// </summary>
        public static readonly BindableProperty HasBorderProperty =
            BindableProperty.Create(nameof(HasBorder), typeof(bool), typeof(CustomEditor), true);

        public CustomEditor()
        {
            TextChanged += OnTextChangedRunCommand;
        }

        public ICommand TextChangedCommand
        {
            get => (ICommand)GetValue(TextChangedCommandProperty);
            set => SetValue(TextChangedCommandProperty, value);
        }

        public bool HasBorder
        {
            get => (bool)GetValue(HasBorderProperty);
            set => SetValue(HasBorderProperty, value);
        }

        void OnTextChangedRunCommand(object sender, TextChangedEventArgs e)
        {
            ControlCommands.Run(TextChangedCommand, e);
        }
    }
}
