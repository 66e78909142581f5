// Stands in for MAUI's Android alert dialogs (Page.DisplayAlert, DisplayActionSheet,
// DisplayPromptAsync): they go to the text front like the other stand-ins' dialogs. MAUI's alert
// manager interface and the window's setter of it are internal in 10.0.100, so the window gets this
// one through reflection and a DispatchProxy.
using System.Reflection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace StandIn.Host
{
    public class Alerts : DispatchProxy
    {
        /// <summary>Gives the window an alert manager that shows through the front.</summary>
        public static void Install(Window window)
        {
            var property = typeof(Window).GetProperty("AlertManager", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            var proxy = DispatchProxy.Create(property.PropertyType, typeof(Alerts));
            property.SetValue(window, proxy);
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            switch (targetMethod.Name)
            {
                case "RequestAlert":
                    Alert((AlertArguments)args[1]);
                    break;
                case "RequestActionSheet":
                    ActionSheet((ActionSheetArguments)args[1]);
                    break;
                case "RequestPrompt":
                    Prompt((PromptArguments)args[1]);
                    break;
            }
            return null;
        }

        static async void Alert(AlertArguments arguments)
        {
            var buttons = new[] { arguments.Accept, arguments.Cancel }.Where(b => b != null).ToArray();
            var answer = await Front.Show(new Shown { Kind = "alert", Title = arguments.Title, Message = arguments.Message, Buttons = buttons });
            arguments.SetResult(arguments.Accept != null && string.Equals(answer, arguments.Accept, StringComparison.OrdinalIgnoreCase));
        }

        static async void ActionSheet(ActionSheetArguments arguments)
        {
            var buttons = new[] { arguments.Destruction }.Concat(arguments.Buttons ?? Array.Empty<string>()).Append(arguments.Cancel).Where(b => b != null).ToArray();
            var answer = await Front.Show(new Shown { Kind = "actionsheet", Title = arguments.Title, Buttons = buttons });
            arguments.SetResult(answer ?? arguments.Cancel);
        }

        static async void Prompt(PromptArguments arguments)
        {
            var buttons = new[] { arguments.Accept, arguments.Cancel }.Where(b => b != null).ToArray();
            var answer = await Front.Show(new Shown { Kind = "prompt", Title = arguments.Title, Message = arguments.Message, Buttons = buttons, Text = arguments.InitialValue });
            if (answer == null || string.Equals(answer, arguments.Cancel, StringComparison.OrdinalIgnoreCase))
            {
                arguments.SetResult(null);
            }
            else
            {
                // Answering with the accept button keeps the text the prompt started with.
                arguments.SetResult(string.Equals(answer, arguments.Accept, StringComparison.OrdinalIgnoreCase) ? arguments.InitialValue ?? "" : answer);
            }
        }
    }
}
