// Stands in for the Android device around the app: it installs this machine's platform services,
// starts the app as the device does (through Launch, which AppStart.cs sets), opens its window, and
// is the text front of the screen: Run(command) acts as the user would and returns the shown page.
// Usable in-process (tests): new HostFront().Start(dataDir), then Run("tap Login") and so on.
using System.Globalization;
using System.Text;
using System.Text.Json;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;

namespace StandIn.Host
{
    /// <summary>What the app's start hands back: the app, its services, and how a tapped push notification reaches it.</summary>
    public sealed class Launched
    {
        public IApplication Application { get; init; }
        public IServiceProvider Services { get; init; }
        /// <summary>Hands a tapped push notification's data to the app; null while there is no way yet.</summary>
        public Action<IDictionary<string, string>> Notify { get; init; }
    }

    public sealed class HostFront
    {
        /// <summary>Starts the app on the UI thread as the device does; set by AppStart.cs (or a test harness).</summary>
        public static Func<Launched> Launch { get; set; }

        public const string Commands = "commands: tap <text|name> | type <name> <text> | enter <name> | pick <name> <item> | row <list> <n> | ?<k>: the k-th view without name or words, <name>?<k> the k-th that the name finds | answer <button or text> (nothing = cancel) | back | notify <json> | show | quit";

        static int started;
        readonly List<string> notes = new List<string>();
        UiThread ui;
        Launched launched;
        Window window;

        /// <summary>How long a command may take before the screen is read anyway.</summary>
        public TimeSpan SettleCap { get; set; } = TimeSpan.FromSeconds(10);

        /// <summary>Installs the services, starts the app, opens its window and returns the first screen.</summary>
        public string Start(string dataDir)
        {
            // MAUI's Application.Current, the dispatcher and Essentials' services are per process.
            if (Interlocked.Exchange(ref started, 1) == 1)
            {
                throw new InvalidOperationException("The app runs once per process: share one started HostFront.");
            }
            ui = new UiThread { Unhandled = ex => Note("! " + Describe(ex)) };
            // Before anything else: bound values that change need a dispatcher.
            DispatcherProvider.SetCurrent(ui);
            HttpWatch.Start();
            Front.Showing = shown => Note("shown: " + shown);
            ui.Invoke(() => Services.Install(Path.GetFullPath(dataDir), ui));
            if (Launch == null)
            {
                throw new InvalidOperationException("The app's start is not in the build: stubs/Host/Host.csproj leaves AppStart.cs out until the app builds.");
            }
            ui.Invoke(() =>
            {
                launched = Launch();
                var context = new MauiContext(launched.Services);
                window = (Window)launched.Application.CreateWindow(new ActivationState(context));
                Alerts.Install(window);
                window.Handler = new WindowHandler(launched.Services, ui);
                // The activity's window comes up: created (the app's OnStart), then in front.
                ((IWindow)window).Created();
                ((IWindow)window).Activated();
            });
            return Settled(null);
        }

        /// <summary>Runs one command and returns what it printed and the screen after it.</summary>
        public string Run(string command)
        {
            command = command?.Trim() ?? "";
            var space = command.IndexOf(' ');
            var verb = (space < 0 ? command : command.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            string said;
            try
            {
                said = verb switch
                {
                    "" or "show" => null,
                    "tap" => ui.Invoke(() => Tap(rest)),
                    "type" => ui.Invoke(() => Type(rest)),
                    "enter" => ui.Invoke(() => Enter(rest)),
                    "pick" => ui.Invoke(() => Pick(rest)),
                    "row" => ui.Invoke(() => Row(rest)),
                    "answer" => Answer(rest),
                    "back" => ui.Invoke(Back),
                    "notify" => ui.Invoke(() => Notify(rest)),
                    "help" => Commands,
                    _ => $"unknown command {verb}; {Commands}",
                };
            }
            catch (Exception ex)
            {
                said = "! " + Describe(ex);
            }
            return Settled(said);
        }

        public void Stop() => ui?.Stop();

        string Settled(string said)
        {
            ui.WaitIdle(300, SettleCap, FlushPending, () => Front.Pending.Any(p => p.Kind != "loading"));
            var screen = ui.Invoke(() => Screen.Read(window).ToString());
            var output = new StringBuilder();
            lock (notes)
            {
                foreach (var note in notes)
                {
                    output.AppendLine(note);
                }
                notes.Clear();
            }
            if (said != null)
            {
                output.AppendLine(said);
            }
            return output.Append(screen).ToString();
        }

        void Note(string note)
        {
            lock (notes)
            {
                notes.Add(note);
            }
        }

        static string Describe(Exception ex)
        {
            while (ex is System.Reflection.TargetInvocationException or AggregateException && ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            var where = ex.StackTrace?.Split('\n').Take(3).Select(l => l.Trim());
            return $"{ex.GetType().Name}: {ex.Message}" + (where == null ? "" : " " + string.Join(" ", where));
        }

        Screen Read() => Screen.Read(window);

        /// <summary>The first target of these kinds whose name, then text, matches the key; popups' first.
        /// `?2` is the second of those without a name or words (printed as `?` or `""`), in the screen's order;
        /// `key?2` the second that the key finds (a later row's named check box).</summary>
        static Target Find(Screen screen, string key, params string[] kinds)
        {
            var targets = screen.Targets.Where(t => kinds.Contains(t.Kind)).ToList();
            var nth = System.Text.RegularExpressions.Regex.Match(key, @"^(.*)\?(\d+)$");
            var place = nth.Success ? int.Parse(nth.Groups[2].Value) : 1;
            key = nth.Success ? nth.Groups[1].Value : key;
            if (nth.Success && key.Length == 0)
            {
                return targets.Where(t => string.IsNullOrEmpty(t.Name) && string.IsNullOrWhiteSpace(t.Text)).ElementAtOrDefault(place - 1);
            }
            var found = new Func<Target, bool>[]
                {
                    t => string.Equals(t.Name, key, StringComparison.OrdinalIgnoreCase),
                    t => string.Equals(t.Text?.Trim(), key, StringComparison.OrdinalIgnoreCase),
                    t => StartsAWord(t.Name, key),
                    t => StartsAWord(t.Text, key),
                }.Select(matches => targets.Where(matches).ToList()).FirstOrDefault(matched => matched.Count > 0);
            // A place counts once: a label inside a tap area that the key found before it is that tap area.
            return found?.Where((t, i) => !found.Take(i).Any(o => Holds(o.Element, t.Element))).ElementAtOrDefault(place - 1)
                ?? (key == "?" ? targets.FirstOrDefault(t => string.IsNullOrEmpty(t.Name)) : null);
        }

        /// <summary>The inner element lies inside the outer one (a label in its tap area).</summary>
        static bool Holds(object outer, object inner)
        {
            for (var element = (inner as Element)?.Parent; element != null; element = element.Parent)
            {
                if (element == outer)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The key begins one of the words of the text ("pass" finds "Forgot password?", "go" doesn't).</summary>
        static bool StartsAWord(string text, string key)
        {
            return text != null && System.Text.RegularExpressions.Regex.IsMatch(text, @"(^|\W)" + System.Text.RegularExpressions.Regex.Escape(key), System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }

        /// <summary>Splits "name rest" where name may be in double quotes.</summary>
        static (string first, string rest) Split(string text)
        {
            text = text.Trim();
            if (text.StartsWith('"'))
            {
                var end = text.IndexOf('"', 1);
                if (end > 0)
                {
                    return (text.Substring(1, end - 1), text.Substring(end + 1).Trim());
                }
            }
            var space = text.IndexOf(' ');
            return space < 0 ? (text, "") : (text.Substring(0, space), text.Substring(space + 1).Trim());
        }

        string Tap(string key)
        {
            if (key.Length == 0)
            {
                return "tap what?";
            }
            var screen = Read();
            var target = Find(screen, key.Trim('"'), "button", "tap", "toolbar", "tab", "flyout", "menu", "switch", "label");
            if (target == null)
            {
                return $"nothing to tap called {key}{Covering(screen)}";
            }
            // A disabled view, or one in a disabled layout (MAUI's IsEnabled takes the parent's), takes no tap.
            if (target.Element is VisualElement { IsEnabled: false } disabled)
            {
                return $"{disabled.GetType().Name.ToLowerInvariant()} {key} is disabled";
            }
            switch (target.Element)
            {
                case Button button:
                    button.SendClicked();
                    return null;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    return null;
                case MenuItem item:
                    ((IMenuItemController)item).Activate();
                    return null;
                case ShellItem shellItem:
                    ((Shell)shellItem.Parent).CurrentItem = shellItem;
                    return null;
                case ShellSection section:
                    ((ShellItem)section.Parent).CurrentItem = section;
                    return null;
                case FlyoutPage flyout:
                    flyout.IsPresented = !flyout.IsPresented;
                    return null;
                case Page tab when tab.Parent is TabbedPage tabbed:
                    tabbed.CurrentPage = tab;
                    return null;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    return null;
                case CheckBox check when !check.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    check.IsChecked = !check.IsChecked;
                    return null;
                case RadioButton radio:
                    radio.IsChecked = true;
                    // A tap gesture on the radio runs too, as on the device.
                    if (radio.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer radioTap)
                    {
                        SendTapped(radioTap, radio);
                    }
                    return null;
            }
            // A view with a tap gesture, or the nearest such view around it.
            for (var element = target.Element as Element; element != null; element = element.Parent)
            {
                if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    SendTapped(tap, view);
                    return null;
                }
                if (element is Button button)
                {
                    button.SendClicked();
                    return null;
                }
                if (element is Page)
                {
                    break;
                }
            }
            return $"{key} is not tappable";
        }

        /// <summary>
        /// Runs what the shown pages keep waiting for the platform (a DisplayAlert asked while the page
        /// had no handler waits in Page._pendingActions); true when there was something. Internal in
        /// 10.0.100, so through reflection.
        /// </summary>
        bool FlushPending()
        {
            var field = typeof(Page).GetField("_pendingActions", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            var flush = typeof(Page).GetMethod("FlushPendingActions", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
            var flushed = false;
            foreach (var page in Pages())
            {
                if (field?.GetValue(page) is List<Action> pending && pending.Count > 0)
                {
                    flush.Invoke(page, new object[] { page, EventArgs.Empty });
                    flushed = true;
                }
            }
            return flushed;
        }

        /// <summary>Every page on the screen's stacks: the window's page, its modal pages, and the pages inside them.</summary>
        IEnumerable<Page> Pages()
        {
            var roots = new List<Page> { window?.Page };
            roots.AddRange(window?.Page?.Navigation.ModalStack ?? Array.Empty<Page>());
            var seen = new HashSet<Page>();
            var queue = new Queue<Page>(roots.Where(p => p != null));
            while (queue.Count > 0)
            {
                var page = queue.Dequeue();
                if (!seen.Add(page))
                {
                    continue;
                }
                yield return page;
                var inside = page switch
                {
                    NavigationPage navigation => navigation.Navigation.NavigationStack,
                    FlyoutPage flyout => new[] { flyout.Flyout, flyout.Detail },
                    TabbedPage tabbed => tabbed.Children,
                    Shell shell => shell.Navigation.NavigationStack.Append(shell.CurrentPage),
                    _ => Enumerable.Empty<Page>(),
                };
                foreach (var child in inside.Where(p => p != null))
                {
                    queue.Enqueue(child);
                }
            }
        }

        /// <summary>TapGestureRecognizer.SendTapped is internal: it runs the Command and raises Tapped as a real tap does.</summary>
        static void SendTapped(TapGestureRecognizer tap, View view)
        {
            var send = typeof(TapGestureRecognizer).GetMethod("SendTapped", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
            send.Invoke(tap, new object[] { view, (Func<IElement, Microsoft.Maui.Graphics.Point?>)(_ => null) });
        }

        string Type(string args)
        {
            var (name, value) = Split(args);
            var screen = Read();
            var target = Find(screen, name, "entry");
            if (target == null)
            {
                return $"no entry called {name}{Covering(screen)}";
            }
            switch (target.Element)
            {
                case InputView input:
                    input.Text = value;
                    return null;
                default:
                    return $"{name} takes no text";
            }
        }

        /// <summary>The keyboard's return key in an entry: its Completed event and ReturnCommand.</summary>
        string Enter(string name)
        {
            var target = Find(Read(), Split(name).first, "entry");
            if (target?.Element is not Entry entry)
            {
                return $"no entry called {name}";
            }
            entry.SendCompleted();
            return null;
        }

        string Pick(string args)
        {
            var (name, value) = Split(args);
            var target = Find(Read(), name, "picker");
            if (target == null)
            {
                return $"no picker called {name}";
            }
            switch (target.Element)
            {
                case Picker picker:
                    var items = picker.Items;
                    var index = items.IndexOf(items.FirstOrDefault(i => string.Equals(i, value, StringComparison.OrdinalIgnoreCase))
                        ?? items.FirstOrDefault(i => i != null && i.Contains(value, StringComparison.OrdinalIgnoreCase)));
                    if (index < 0 && int.TryParse(value, out var number) && number >= 0 && number < items.Count)
                    {
                        index = number;
                    }
                    if (index < 0)
                    {
                        return $"{name} has no item {value}; items: {string.Join(" | ", items)}";
                    }
                    picker.SelectedIndex = index;
                    return null;
                case DatePicker date:
                    if (!DateTime.TryParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
                    {
                        return "a date is yyyy-MM-dd";
                    }
                    date.Date = day;
                    return null;
                case TimePicker time:
                    if (!TimeSpan.TryParseExact(value, @"hh\:mm", CultureInfo.InvariantCulture, out var clock))
                    {
                        return "a time is HH:mm";
                    }
                    time.Time = clock;
                    return null;
                case Slider slider:
                    slider.Value = double.Parse(value, CultureInfo.InvariantCulture);
                    return null;
                case Stepper stepper:
                    stepper.Value = double.Parse(value, CultureInfo.InvariantCulture);
                    return null;
            }
            return $"{name} is not a picker";
        }

        string Row(string args)
        {
            var (name, value) = Split(args);
            if (value.Length == 0)
            {
                (name, value) = ("", name);
            }
            if (!int.TryParse(value, out var n))
            {
                return "row <list> <n>";
            }
            var screen = Read();
            var rows = screen.Targets.Where(t => t.Kind == "row").ToList();
            var lists = rows.Select(t => t.Element).Distinct().ToList();
            var list = name.Length == 0 ? (lists.Count == 1 ? lists[0] : null) : Find(screen, name, "list")?.Element;
            if (list == null)
            {
                return (name.Length == 0 ? "which list? row <list> <n>" : $"no list called {name}") + Covering(screen);
            }
            var row = rows.FirstOrDefault(t => t.Element == list && t.Index == n);
            if (row == null)
            {
                return $"the list has no row {n}";
            }
            // A finger on the row: a tap gesture of the row as a whole takes the touch, as on Android,
            // where it keeps the list from seeing the tap; else the list's tap and selection.
            var rowView = row.Row is ValueTuple<Cell, int, int> cellRow ? (cellRow.Item1 as ViewCell)?.View : row.Row as View;
            for (var whole = rowView; whole != null; whole = Within(whole))
            {
                if (whole.IsVisible && whole.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer rowTap)
                {
                    SendTapped(rowTap, whole);
                    return null;
                }
            }
            switch (list)
            {
                case ListView listView:
                    var (cell, group, inGroup) = ((Cell, int, int))row.Row;
                    if (group >= 0)
                    {
                        listView.NotifyRowTapped(group, inGroup, cell);
                    }
                    else
                    {
                        listView.NotifyRowTapped(inGroup, cell);
                    }
                    return null;
                case SelectableItemsView selectable when selectable.SelectionMode == SelectionMode.Single:
                    selectable.SelectedItem = row.Item;
                    return null;
                case SelectableItemsView multiple when multiple.SelectionMode == SelectionMode.Multiple:
                    var selected = multiple.SelectedItems?.ToList() ?? new List<object>();
                    if (!selected.Remove(row.Item))
                    {
                        selected.Add(row.Item);
                    }
                    multiple.SelectedItems = selected;
                    return null;
            }
            // Rows that aren't selectable react to a tap gesture in their template.
            for (var view = row.Row as View; view != null;)
            {
                var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                {
                    SendTapped(tap, view);
                    return null;
                }
                view = ((IVisualTreeElement)view).GetVisualChildren().OfType<View>().FirstOrDefault(c => c.IsVisible && (c.GestureRecognizers.Count > 0 || c is Layout || c is ContentView || c is Border));
            }
            return $"row {n} is not tappable";
        }

        static string Covering(Screen screen) => screen.Covered ? " on the popup (it covers the page)" : "";

        /// <summary>The view that fills this one: a swipe view's content, or the one shown child of a frame or layout (a line beside it aside).</summary>
        static View Within(View view) => view switch
        {
            SwipeView swipe => swipe.Content,
            ContentView or Border or Layout => ((IVisualTreeElement)view).GetVisualChildren().OfType<View>().Where(c => c.IsVisible && c is not BoxView).ToList() is { Count: 1 } shown ? shown[0] : null,
            _ => null,
        };

        string Answer(string answer)
        {
            var pending = Front.Pending;
            // A dialog that the app opens once its background work is done may come a moment
            // after the screen settled: wait for it as a user does.
            var waited = 0;
            for (; !pending.Any(p => p.Kind != "loading") && waited < 3000; waited += 50)
            {
                Thread.Sleep(50);
                ui.Invoke(FlushPending);
                pending = Front.Pending;
            }
            if (waited > 0)
            {
                ui.WaitIdle(300, SettleCap, FlushPending, () => true);
                pending = Front.Pending;
            }
            if (pending.Count == 0)
            {
                return "nothing to answer";
            }
            var last = pending[pending.Count - 1];
            var text = answer.Trim('"');
            var button = last.Buttons.FirstOrDefault(b => string.Equals(b, text, StringComparison.OrdinalIgnoreCase));
            // A popup's buttons are in it: answering with one's words taps it, as a finger does.
            if (answer.Length > 0 && last.Content is Element)
            {
                return ui.Invoke(() => Read().Targets.Any(t => t.Kind == "button" && string.Equals(t.Text?.Trim(), text, StringComparison.OrdinalIgnoreCase))
                    ? Tap(text) : $"the popup has no button {text}: tap on it, or answer with nothing to close it");
            }
            // Only a prompt or a chooser takes typed text; a dialog's answer is one of its buttons.
            if (answer.Length > 0 && button == null && last.Buttons.Length > 0 && last.Kind != "prompt")
            {
                return $"no button {text}; buttons: {string.Join(" | ", last.Buttons)}";
            }
            Front.Answer(answer.Length == 0 ? null : button ?? text);
            return null;
        }

        string Back()
        {
            // As Android's back key: the top modal page or the window's page may handle it; a modal
            // page that doesn't is closed.
            if (((IWindow)window).BackButtonClicked())
            {
                return null;
            }
            if (window.Navigation.ModalStack.Count > 0)
            {
                window.Navigation.PopModalAsync();
                return null;
            }
            return "back not handled: Android would close the app";
        }

        string Notify(string json)
        {
            Dictionary<string, string> data;
            try
            {
                using var document = JsonDocument.Parse(json.Length == 0 ? "{}" : json);
                data = document.RootElement.EnumerateObject().ToDictionary(p => p.Name, p => p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText());
            }
            catch (JsonException ex)
            {
                return "notify takes a JSON object: " + ex.Message;
            }
            if (launched?.Notify == null)
            {
                // TODO: AppStart.cs sets Launched.Notify once the messaging stand-in can raise a tap.
                return "notify: the app's start gives no notification hook yet";
            }
            launched.Notify(data);
            return null;
        }
    }
}
