using System.Windows.Input;

namespace RalriVio.Controls
{
    /// <summary>
    /// An Entry whose text changes, completion and loss of focus can be bound to page-model
    /// commands.
    /// </summary>
    public class CustomEntry : Entry
    {
        /// <summary>
        /// Runs on every text change, with the TextChangedEventArgs as its parameter.
        /// </summary>
        public static readonly BindableProperty TextChangedCommandProperty =
            BindableProperty.Create(nameof(TextChangedCommand), typeof(ICommand), typeof(CustomEntry), null);

        /// <summary>
        /// Runs when the user completes the entry (the keyboard's return key), without a parameter.
        /// </summary>
        public static readonly BindableProperty EditCompletedCommandProperty =
            BindableProperty.Create(nameof(EditCompletedCommand), typeof(ICommand), typeof(CustomEntry), null);

        /// <summary>
        /// Runs when the entry loses focus, without a parameter.
        /// </summary>
        public static readonly BindableProperty UnfocusCommandProperty =
            BindableProperty.Create(nameof(UnfocusCommand), typeof(ICommand), typeof(CustomEntry), null);

        /// <summary>
        /// Border width as text: "0" draws no border (Android renderer).
        /// </summary>
        public static readonly BindableProperty CustomBorderProperty =
            BindableProperty.Create(nameof(CustomBorder), typeof(string), typeof(CustomEntry), null);

        public static readonly BindableProperty HasShadowProperty =
            BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(CustomEntry), false);

        /// <summary>
        /// Shows a Done button above the keyboard.
        /// </summary>
        public static readonly BindableProperty HasDoneBtnProperty =
            BindableProperty.Create(nameof(HasDoneBtn), typeof(bool), typeof(CustomEntry), false);

        /// <summary>
        /// Draws the entry as a search box.
        /// </summary>
        public static readonly BindableProperty SearchBarStyleProperty =
            BindableProperty.Create(nameof(SearchBarStyle), typeof(bool), typeof(CustomEntry), false);

        public CustomEntry()
        {
            TextChanged += OnTextChangedRunCommand;
            Completed += OnCompletedRunCommand;
            Unfocused += OnUnfocusedRunCommand;
        }

        public ICommand TextChangedCommand
        {
            get => (ICommand)GetValue(TextChangedCommandProperty);
            set => SetValue(TextChangedCommandProperty, value);
        }

        public ICommand EditCompletedCommand
        {
            get => (ICommand)GetValue(EditCompletedCommandProperty);
            set => SetValue(EditCompletedCommandProperty, value);
        }

        public ICommand UnfocusCommand
        {
            get => (ICommand)GetValue(UnfocusCommandProperty);
            set => SetValue(UnfocusCommandProperty, value);
        }

        public string CustomBorder
        {
            get => (string)GetValue(CustomBorderProperty);
            set => SetValue(CustomBorderProperty, value);
        }

        public bool HasShadow
        {
            get => (bool)GetValue(HasShadowProperty);
            set => SetValue(HasShadowProperty, value);
        }

        public bool HasDoneBtn
        {
            get => (bool)GetValue(HasDoneBtnProperty);
            set => SetValue(HasDoneBtnProperty, value);
        }

        public bool SearchBarStyle
        {
            get => (bool)GetValue(SearchBarStyleProperty);
            set => SetValue(SearchBarStyleProperty, value);
        }

        void OnTextChangedRunCommand(object sender, TextChangedEventArgs e)
        {
            ControlCommands.Run(TextChangedCommand, e);
        }

        void OnCompletedRunCommand(object sender, EventArgs e)
        {
            ControlCommands.Run(EditCompletedCommand, null);
        }

        void OnUnfocusedRunCommand(object sender, FocusEventArgs e)
        {
            ControlCommands.Run(UnfocusCommand, null);
        }
    }
}
