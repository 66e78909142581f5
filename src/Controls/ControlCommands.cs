using System.Windows.Input;

namespace RalriVio.Controls
{
    internal static class ControlCommands
    {
        /// <summary>
        /// Runs a bound command if there is one and it can run with this parameter.
        /// </summary>
        public static void Run(ICommand command, object parameter)
        {
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
