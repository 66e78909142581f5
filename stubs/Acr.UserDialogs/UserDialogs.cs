// Stand-in for Acr.UserDialogs (not served here): alerts, confirms, action sheets, a loading box
// and toasts. Each is handed to the host's text front (StandIn.Front), which shows it and takes the
// user's answer; the awaiting code gets that answer.
using StandIn;

namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        const string DefaultOk = "OK";
        const string DefaultCancel = "Cancel";

        Shown loading;

        public static UserDialogs Instance { get; } = new UserDialogs();

        /// <summary>
        /// Ties the dialogs to the platform's activity or application. The text front needs no
        /// host, so this only accepts it.
        /// </summary>
        public static void Init(object host)
        {
        }

        /// <summary>Shows an alert and returns at once; it stays shown until answered.</summary>
        public void Alert(string message, string title = null, string okText = null)
        {
            _ = Front.Show(new Shown { Kind = "alert", Title = title, Message = message, Buttons = new[] { okText ?? DefaultOk } });
        }

        /// <summary>Shows an alert and completes when the user answers it.</summary>
        public async Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
        {
            var shown = new Shown { Kind = "alert", Title = title, Message = message, Buttons = new[] { okText ?? DefaultOk } };
            await Front.Show(shown);
        }

        /// <summary>True when the user answers with the OK text; any other answer is false.</summary>
        public async Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            string ok = okText ?? DefaultOk;
            var shown = new Shown { Kind = "confirm", Title = title, Message = message, Buttons = new[] { ok, cancelText ?? DefaultCancel } };
            string answer = await Front.Show(shown);
            return answer == ok;
        }

        /// <summary>
        /// Offers the buttons, then the destructive and the cancel one; returns the chosen text, or
        /// the cancel text when the sheet is dismissed.
        /// </summary>
        public async Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            var offered = new List<string>();
            if (buttons != null)
            {
                offered.AddRange(buttons.Where(b => b != null));
            }
            if (destructive != null)
            {
                offered.Add(destructive);
            }
            if (cancel != null)
            {
                offered.Add(cancel);
            }
            var shown = new Shown { Kind = "actionsheet", Title = title, Buttons = offered.ToArray() };
            string answer = await Front.Show(shown);
            return answer ?? cancel;
        }

        /// <summary>Shows the loading box until HideLoading; a second call replaces the first.</summary>
        public void ShowLoading(string title = null)
        {
            var shown = new Shown { Kind = "loading", Title = title ?? "Loading" };
            var previous = Interlocked.Exchange(ref loading, shown);
            Front.Close(previous);
            _ = Front.Show(shown);
        }

        public void HideLoading()
        {
            Front.Close(Interlocked.Exchange(ref loading, null));
        }

        /// <summary>Shows a toast; it needs no answer.</summary>
        public void Toast(ToastConfig config)
        {
            _ = Front.Show(new Shown { Kind = "toast", Message = config?.Message }, false);
        }
    }
}
