// Stands in for the phone's screen: reads the shown page's visual tree (window → modal → Shell /
// NavigationPage / FlyoutPage / TabbedPage → content → children) and writes it as lines of text,
// with what is on it that a user can act on (the targets that the front's commands look up).
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace StandIn.Host
{
    /// <summary>One thing on the screen that a command can act on.</summary>
    public sealed class Target
    {
        public string Kind { get; init; }
        public object Element { get; init; }
        public string Name { get; init; }
        public string Text { get; init; }
        /// <summary>For a row: its index in the list, and the item and the row's view or cell.</summary>
        public int Index { get; init; }
        public object Item { get; init; }
        public object Row { get; init; }
    }

    public sealed class Screen
    {
        /// <summary>
        /// Lists show and take at most this many rows, so `row` can't reach an item past the
        /// hundredth, while a list on the phone scrolls to every item.
        /// </summary>
        const int MaxRows = 100;
        static readonly MethodInfo NameOfMethod = typeof(NameScope).GetMethod("NameOf", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> Realized = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();

        readonly StringBuilder text = new StringBuilder();
        string indent = "  ";

        /// <summary>A popup is open: the page below it takes no taps, and has no targets.</summary>
        public bool Covered { get; private set; }

        public List<Target> Targets { get; } = new List<Target>();

        /// <summary>The page that is shown: the top modal page, else the window's page, down through its containers.</summary>
        public Page Page { get; private set; }

        public override string ToString() => text.ToString();

        public static Screen Read(Window window)
        {
            var screen = new Screen();
            screen.ReadPopups();
            var root = window?.Page;
            if (root == null)
            {
                screen.text.AppendLine("=== (no page)");
                return screen;
            }
            var modals = root.Navigation.ModalStack;
            var onPopups = screen.Targets.Count;
            screen.ReadPage(modals.Count > 0 ? modals[modals.Count - 1] : root, modals.Count);
            // An open popup covers the page: as on the phone, taps reach only the popup.
            if (screen.Covered)
            {
                screen.Targets.RemoveRange(onPopups, screen.Targets.Count - onPopups);
            }
            return screen;
        }

        /// <summary>Things shown by the stand-ins and not answered yet; a popup's content is read as a page.</summary>
        void ReadPopups()
        {
            var pending = Front.Pending;
            if (pending.Count == 0)
            {
                return;
            }
            var lines = new StringBuilder();
            foreach (var shown in pending)
            {
                lines.Append("--- ").Append(shown.Kind).Append(':');
                if (!string.IsNullOrEmpty(shown.Title))
                {
                    lines.Append(' ').Append(Q(shown.Title));
                }
                if (!string.IsNullOrEmpty(shown.Message))
                {
                    lines.Append(' ').Append(Q(shown.Message));
                }
                if (shown.Text != null)
                {
                    lines.Append(" text ").Append(Q(shown.Text));
                }
                if (shown.Buttons.Length > 0)
                {
                    lines.Append("  buttons: ").Append(string.Join(" | ", shown.Buttons));
                }
                lines.AppendLine();
                text.Append(lines);
                lines.Clear();
                switch (shown.Content)
                {
                    case ContentPage page:
                        Walk(page.Content);
                        break;
                    case Page page:
                        ReadPage(page, 0);
                        break;
                    case Element element:
                        Walk(element);
                        break;
                }
            }
            Covered = pending.Any(p => p.Content is Element);
            text.AppendLine(Covered ? "--- (answer <button or text> answers the newest; the page below is covered)" : "--- (answer <button or text> answers the newest)");
        }

        void ReadPage(Page top, int modalCount)
        {
            var chain = new List<Page>();
            var tabs = new List<string>();
            var stack = "";
            var page = top;
            while (page != null)
            {
                chain.Add(page);
                Page next = null;
                switch (page)
                {
                    case Shell shell:
                        foreach (var item in shell.Items)
                        {
                            if (item.IsVisible && shell.Items.Count > 1)
                            {
                                tabs.Add(Tab("flyout", item.Title, item, item == shell.CurrentItem));
                            }
                        }
                        foreach (var section in shell.CurrentItem?.Items ?? new List<ShellSection>())
                        {
                            if (section.IsVisible && shell.CurrentItem.Items.Count > 1)
                            {
                                tabs.Add(Tab("tab", section.Title, section, section == shell.CurrentItem.CurrentItem));
                            }
                        }
                        stack = string.Join(" > ", shell.Navigation.NavigationStack.Where(p => p != null).Select(PageName));
                        next = shell.CurrentPage;
                        break;
                    case NavigationPage navigation:
                        stack = string.Join(" > ", navigation.Navigation.NavigationStack.Select(PageName));
                        next = navigation.CurrentPage;
                        break;
                    case FlyoutPage flyout:
                        tabs.Add(Tab("menu", flyout.IsPresented ? "menu (open)" : "menu", flyout, flyout.IsPresented));
                        next = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                        break;
                    case TabbedPage tabbed:
                        foreach (var child in tabbed.Children)
                        {
                            tabs.Add(Tab("tab", PageName(child), child, child == tabbed.CurrentPage));
                        }
                        next = tabbed.CurrentPage;
                        break;
                }
                if (next == null || next == page)
                {
                    break;
                }
                page = next;
            }
            Page = page;
            text.Append("=== ").Append(PageName(page)).Append(" (").Append(page.GetType().Name).Append(')');
            if (stack.Contains('>'))
            {
                text.Append("  stack: ").Append(stack);
            }
            if (modalCount > 0)
            {
                text.Append("  modal: ").Append(modalCount);
            }
            if (page.IsBusy)
            {
                text.Append("  [busy]");
            }
            text.AppendLine();
            foreach (var tab in tabs)
            {
                text.Append(indent).AppendLine(tab);
            }
            foreach (var item in chain.SelectMany(p => p.ToolbarItems).Distinct())
            {
                var label = !string.IsNullOrEmpty(item.Text) ? item.Text : Source(item.IconImageSource);
                var name = NameOf(item);
                Add("toolbar", item, name, label);
                text.Append(indent).Append("toolbar ").Append(Q(label)).Append(N(name)).AppendLine(item.IsEnabled ? "" : " [disabled]");
            }
            if (page is ContentPage content)
            {
                Walk(content.Content);
            }
            else
            {
                foreach (var child in ((IVisualTreeElement)page).GetVisualChildren())
                {
                    Walk(child as Element);
                }
            }
        }

        string Tab(string kind, string title, object element, bool current)
        {
            Add(kind, element, null, title);
            return $"{kind} {Q(title)}{(current ? " *" : "")}";
        }

        void Walk(Element element)
        {
            // Only IsVisible hides a view here: there is no viewport, clipping or opacity, so the
            // whole content of a scroll view is listed and a view with Opacity 0 still shows,
            // unlike the phone, where only the part scrolled into view is seen.
            if (element == null || element is VisualElement { IsVisible: false })
            {
                return;
            }
            var name = NameOf(element);
            var tappable = element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
            var tag = tappable ? " [tap]" : "";
            var disabled = element is VisualElement { IsEnabled: false } ? " [disabled]" : "";
            var walkChildren = true;
            switch (element)
            {
                case Label label:
                    var words = LabelText(label);
                    if (!string.IsNullOrWhiteSpace(words) || tappable || name != null)
                    {
                        Add(tappable ? "tap" : "label", label, name, words);
                        Line($"label {Q(words)}{N(name)}{tag}");
                    }
                    break;
                case Button button:
                    Add("button", button, name, button.Text);
                    Line($"button {Q(button.Text)}{N(name)}{disabled}");
                    walkChildren = false;
                    break;
                case ImageButton imageButton:
                    Add("button", imageButton, name, Source(imageButton.Source));
                    Line($"imagebutton {Q(Source(imageButton.Source))}{N(name)}{disabled}");
                    walkChildren = false;
                    break;
                case SearchBar search:
                    Add("entry", search, name, search.Placeholder);
                    Line($"search {name ?? "?"} = {Q(search.Text)}{Placeholder(search.Placeholder)}{disabled}");
                    walkChildren = false;
                    break;
                case Entry entry:
                    Add("entry", entry, name, entry.Placeholder);
                    Line($"entry {name ?? "?"} = {Q(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}{Placeholder(entry.Placeholder)}{(entry.IsPassword ? " [password]" : "")}{(entry.IsReadOnly ? " [readonly]" : "")}{disabled}");
                    walkChildren = false;
                    break;
                case Editor editor:
                    Add("entry", editor, name, editor.Placeholder);
                    Line($"editor {name ?? "?"} = {Q(editor.Text)}{Placeholder(editor.Placeholder)}{(editor.IsReadOnly ? " [readonly]" : "")}{disabled}");
                    walkChildren = false;
                    break;
                case Switch toggle:
                    Add("switch", toggle, name, null);
                    Line($"switch {name ?? "?"} = {(toggle.IsToggled ? "on" : "off")}{disabled}");
                    break;
                case CheckBox check:
                    Add("switch", check, name, null);
                    Line($"checkbox {name ?? "?"} = {(check.IsChecked ? "on" : "off")}{tag}{disabled}");
                    break;
                case RadioButton radio:
                    var radioText = radio.Content as string ?? RowText(radio.Content as Element);
                    // A radio with no words of its own is named by the words beside it in its layout (a filter's "Unread").
                    radioText = radioText.Length == 0 && radio.Parent is Layout beside ? RowText(beside) : radioText;
                    Add("switch", radio, name, radioText);
                    Line($"radio {Q(radioText)}{N(name)} = {(radio.IsChecked ? "on" : "off")}{disabled}");
                    walkChildren = false;
                    break;
                case Picker picker:
                    Add("picker", picker, name, picker.Title);
                    var chosen = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : null;
                    Line($"picker {name ?? "?"} = {Q(chosen)}{Placeholder(picker.Title)}  items: {string.Join(" | ", picker.Items.Take(12))}{(picker.Items.Count > 12 ? $" ... ({picker.Items.Count})" : "")}{disabled}");
                    walkChildren = false;
                    break;
                case DatePicker date:
                    Add("picker", date, name, null);
                    Line($"date {name ?? "?"} = {date.Date?.ToString("yyyy-MM-dd") ?? "(none)"}{disabled}");
                    walkChildren = false;
                    break;
                case TimePicker time:
                    Add("picker", time, name, null);
                    Line($"time {name ?? "?"} = {time.Time?.ToString(@"hh\:mm") ?? "(none)"}{disabled}");
                    walkChildren = false;
                    break;
                case Slider slider:
                    Add("picker", slider, name, null);
                    Line($"slider {name ?? "?"} = {slider.Value}");
                    break;
                case Stepper stepper:
                    Add("picker", stepper, name, null);
                    Line($"stepper {name ?? "?"} = {stepper.Value}");
                    break;
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                    {
                        Line("(busy)");
                    }
                    break;
                case WebView web:
                    Line($"web {(web.Source as UrlWebViewSource)?.Url ?? (web.Source as HtmlWebViewSource)?.Html?.Length.ToString() + " chars of html"}{N(name)}");
                    break;
                case ListView list:
                    ListRows(list, name);
                    walkChildren = false;
                    break;
                case ItemsView items:
                    ItemsRows(items, name);
                    walkChildren = false;
                    break;
                case Image image:
                    if (tappable || name != null)
                    {
                        Add(tappable ? "tap" : "label", image, name, Source(image.Source));
                        Line($"image {Q(Source(image.Source))}{N(name)}{tag}");
                    }
                    break;
                default:
                    if (tappable)
                    {
                        var inside = RowText(element);
                        Add("tap", element, name, inside);
                        Line($"tap-area {Q(inside)}{N(name)}");
                    }
                    break;
            }
            if (!walkChildren)
            {
                return;
            }
            var before = indent;
            if (tappable && element is not Label && element is not Image)
            {
                indent += "  ";
            }
            foreach (var child in ((IVisualTreeElement)element).GetVisualChildren())
            {
                Walk(child as Element);
            }
            indent = before;
        }

        void ListRows(ListView list, string name)
        {
            var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            var rows = new List<(Cell cell, object item, int group, int inGroup)>();
            if (list.IsGroupingEnabled)
            {
                // Group header cells are not listed; only the items inside each group become rows,
                // numbered straight through all groups, while the device shows a header above each
                // group.
                for (var g = 0; g < templated.Count; g++)
                {
                    var group = templated.GetGroup(g);
                    for (var i = 0; i < group.Count; i++)
                    {
                        rows.Add((group[i], group.ListProxy[i], g, i));
                    }
                }
            }
            else
            {
                for (var i = 0; i < templated.Count; i++)
                {
                    rows.Add((templated[i], templated.ListProxy[i], -1, i));
                }
            }
            Add("list", list, name, null);
            Line($"list {name ?? "?"} ({rows.Count} rows){(list.SelectedItem != null ? " selected " + Q(list.SelectedItem.ToString()) : "")}");
            for (var n = 0; n < rows.Count && n < MaxRows; n++)
            {
                var (cell, item, group, inGroup) = rows[n];
                var text = CellText(cell);
                Targets.Add(new Target { Kind = "row", Element = list, Name = name, Index = n, Item = item, Row = (cell, group, inGroup), Text = text });
                Line($"  [{n}] {text}");
            }
        }

        string CellText(Cell cell)
        {
            switch (cell)
            {
                case TextCell textCell:
                    return string.Join(" | ", new[] { textCell.Text, textCell.Detail }.Where(s => !string.IsNullOrEmpty(s)));
                case SwitchCell switchCell:
                    return $"{switchCell.Text} = {(switchCell.On ? "on" : "off")}";
                case EntryCell entryCell:
                    return $"{entryCell.Label} = {Q(entryCell.Text)}";
                case ViewCell viewCell:
                    return RowText(viewCell.View, true) + Pictures(viewCell.View);
                default:
                    return cell?.BindingContext?.ToString();
            }
        }

        void ItemsRows(ItemsView items, string name)
        {
            var list = new List<object>();
            var grouped = items is GroupableItemsView { IsGrouped: true };
            foreach (var entry in items.ItemsSource as IEnumerable ?? Array.Empty<object>())
            {
                // A grouped source is flattened into its items, with no group header or footer
                // templates, unlike the device's CollectionView, which shows them. So in two
                // groups of 2 and 3 items, row 3 is the second item of the second group.
                if (grouped && entry is IEnumerable group and not string)
                {
                    list.AddRange(group.Cast<object>());
                }
                else
                {
                    list.Add(entry);
                }
            }
            var selected = items is SelectableItemsView selectable && selectable.SelectedItem != null ? " selected " + Q(RowText(Realize(items, selectable.SelectedItem))) : "";
            Add("list", items, name, null);
            Line($"list {name ?? "?"} ({list.Count} rows){selected}");
            if (list.Count == 0 && items.EmptyView != null)
            {
                Line($"  (empty) {(items.EmptyView is string s ? s : RowText(items.EmptyView as Element))}");
            }
            var realized = Realized.GetOrCreateValue(items);
            foreach (var gone in realized.Keys.Where(k => !list.Contains(k)).ToList())
            {
                realized.Remove(gone);
            }
            for (var n = 0; n < list.Count && n < MaxRows; n++)
            {
                var view = Realize(items, list[n]);
                var rowText = view == null ? list[n]?.ToString() : RowText(view, true);
                Targets.Add(new Target { Kind = "row", Element = items, Name = name, Index = n, Item = list[n], Row = view, Text = rowText });
                Line($"  [{n}] {rowText}");
            }
        }

        /// <summary>The row's view made from the item template, as the handler would; kept while the item is listed.</summary>
        static View Realize(ItemsView items, object item)
        {
            var realized = Realized.GetOrCreateValue(items);
            if (item == null)
            {
                return null;
            }
            if (realized.TryGetValue(item, out var view))
            {
                return view;
            }
            // Each listed item gets its row view built once from the template and kept while the
            // item stays in the source, rather than views being recycled as they scroll out of
            // sight, as a virtualized list on the device does.
            var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
            var content = template?.CreateContent();
            view = content as View ?? (content as ViewCell)?.View;
            if (view == null)
            {
                return null;
            }
            view.BindingContext = item;
            view.Parent = items;
            realized[item] = view;
            return view;
        }

        /// <summary>A row or an area on one line: its texts, buttons in brackets, switches and entries with their values.</summary>
        string RowText(Element element, bool targets = false)
        {
            var parts = new List<string>();
            var first = Targets.Count;
            Collect(element, parts, targets);
            // A check box of the row goes before the tap area around it: the row's words tick the box, `row` taps the row.
            var boxes = new List<Target>();
            for (var i = Targets.Count - 1; i >= first; i--)
            {
                if (Targets[i] is { Kind: "switch", Text: null, Element: CheckBox check } box)
                {
                    var own = $"{box.Name ?? "checkbox"}={(check.IsChecked ? "on" : "off")}";
                    Targets.RemoveAt(i);
                    boxes.Insert(0, new Target { Kind = box.Kind, Element = check, Name = box.Name, Text = string.Join(" | ", parts.Where(p => p != own)) });
                }
            }
            Targets.InsertRange(first, boxes);
            return string.Join(" | ", parts);
        }

        void Collect(Element element, List<string> parts, bool targets)
        {
            if (element == null || element is VisualElement { IsVisible: false })
            {
                return;
            }
            var name = targets ? NameOf(element) : null;
            switch (element)
            {
                case Label label:
                    var words = LabelText(label);
                    if (!string.IsNullOrWhiteSpace(words))
                    {
                        parts.Add(words);
                    }
                    break;
                case Button button:
                    parts.Add($"[{button.Text}]");
                    if (targets)
                    {
                        Add("button", button, name, button.Text);
                    }
                    return;
                case ImageButton imageButton:
                    parts.Add($"[{Source(imageButton.Source)}]");
                    if (targets)
                    {
                        Add("button", imageButton, name, Source(imageButton.Source));
                    }
                    return;
                case Entry entry:
                    if (targets)
                    {
                        // An entry of a row: typed into by its name, or by the row's words before it.
                        Add("entry", entry, name, string.Join(" | ", parts));
                    }
                    parts.Add($"{name ?? "entry"}={Q(entry.Text)}");
                    return;
                case Switch toggle:
                    parts.Add($"{name ?? "switch"}={(toggle.IsToggled ? "on" : "off")}");
                    break;
                case CheckBox check:
                    parts.Add($"{name ?? "checkbox"}={(check.IsChecked ? "on" : "off")}");
                    if (targets)
                    {
                        // A check box of a row: ticked by its name, or by the row's other words (RowText names it).
                        Add("switch", check, name, null);
                    }
                    break;
            }
            if (targets && element is View view && element is not Label && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                var inside = new List<string>();
                foreach (var child in ((IVisualTreeElement)element).GetVisualChildren())
                {
                    Collect(child as Element, inside, false);
                }
                Add("tap", view, name, string.Join(" | ", inside));
            }
            else if (targets && element is Label tapLabel && tapLabel.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                Add("tap", tapLabel, name, LabelText(tapLabel));
            }
            foreach (var child in ((IVisualTreeElement)element).GetVisualChildren())
            {
                Collect(child as Element, parts, targets);
            }
        }

        /// <summary>The pictures shown in a list's row (an unread mark), after its words: ` (unread_circle.png)`.</summary>
        static string Pictures(Element element) => element is null or VisualElement { IsVisible: false } ? ""
            : (element is Image image && !string.IsNullOrEmpty(Source(image.Source)) ? $" ({Source(image.Source)})" : "")
                + string.Concat(((IVisualTreeElement)element).GetVisualChildren().Select(c => Pictures(c as Element)));

        void Add(string kind, object element, string name, string words)
        {
            Targets.Add(new Target { Kind = kind, Element = element, Name = name, Text = words });
        }

        void Line(string line) => text.Append(indent).AppendLine(line);

        static string LabelText(Label label)
        {
            var words = label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;
            return words?.Replace("\r", "").Replace("\n", " / ").Trim();
        }

        public static string PageName(Page page)
            => page == null ? "" : !string.IsNullOrEmpty(page.Title) ? page.Title : page.GetType().Name;

        public static string Source(ImageSource source) => source switch
        {
            FileImageSource file => file.File,
            UriImageSource uri => uri.Uri?.ToString(),
            FontImageSource font => "glyph " + string.Concat((font.Glyph ?? "").Select(c => c < 128 ? c.ToString() : $"\\u{(int)c:x4}")),
            null => "",
            _ => source.GetType().Name,
        };

        /// <summary>What the code calls an element: AutomationId, StyleId, or its x:Name in a XAML name scope.</summary>
        public static string NameOf(Element element)
        {
            if (!string.IsNullOrEmpty(element.AutomationId))
            {
                return element.AutomationId;
            }
            if (!string.IsNullOrEmpty(element.StyleId))
            {
                return element.StyleId;
            }
            for (var scoped = element; scoped != null; scoped = scoped.Parent)
            {
                if (NameScope.GetNameScope(scoped) is NameScope scope && NameOfMethod?.Invoke(scope, new object[] { element }) is string name)
                {
                    return name;
                }
            }
            return null;
        }

        static string Q(string s) => s == null ? "\"\"" : "\"" + s.Replace("\r", "").Replace("\n", " / ") + "\"";

        static string N(string name) => name == null ? "" : $" ({name})";

        static string Placeholder(string placeholder) => string.IsNullOrEmpty(placeholder) ? "" : $" ({placeholder})";
    }
}
