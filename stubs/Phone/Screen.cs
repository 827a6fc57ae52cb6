// Stands in for the phone's display and touch screen: reads what is on screen from the Forms
// element tree, prints it as text, and numbers each thing a finger can tap or edit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>One numbered thing on the screen.</summary>
    class Target
    {
        public int Number;
        public string Text = "";
        /// <summary>What a finger on it does; null when it can only be edited.</summary>
        public Action Tap;
        /// <summary>The element that `type`, `pick` and `toggle` change.</summary>
        public object Edit;
        /// <summary>The list `select` picks a row of.</summary>
        public List<(string Text, Action Tap)> Rows;
        /// <summary>It or a view it is in is disabled: it takes no touch.</summary>
        public bool Disabled;
    }

    class Screen
    {
        readonly StringBuilder text = new StringBuilder();
        public readonly List<Target> Targets = new List<Target>();
        int depth;
        /// <summary>Items made from a CollectionView's template, kept so a tap lands on the same view again.</summary>
        static readonly ConditionalWeakTable<object, Dictionary<object, View>> ItemViews = new ConditionalWeakTable<object, Dictionary<object, View>>();

        public override string ToString() => text.ToString();

        public void Line(string line)
        {
            var indent = new string(' ', depth * 2);
            foreach (var part in (line ?? "").Replace("\r\n", "\n").Split('\n'))
            {
                text.Append(indent).Append(part).Append('\n');
                indent = new string(' ', depth * 2 + 4);
            }
        }

        /// <summary>Set while something covers the page (a dialog, another app): its elements show without numbers.</summary>
        public bool Covered;

        /// <summary>Set while walking the views inside a disabled one.</summary>
        bool disabled;

        Target Number(string kind, string label, Action tap = null, object edit = null)
        {
            if (Covered)
            {
                Line(kind + (string.IsNullOrEmpty(label) ? "" : ": " + label));
                return new Target { Text = label ?? "" };
            }
            var target = new Target { Number = Targets.Count + 1, Text = label ?? "", Tap = tap, Edit = edit, Disabled = disabled };
            Targets.Add(target);
            Line($"[{target.Number}] {kind}" + (string.IsNullOrEmpty(label) ? "" : ": " + label) + (disabled ? " (disabled)" : ""));
            return target;
        }

        /// <summary>A numbered button outside the Forms tree (an alert's button, a dialog's button).</summary>
        public void Button(string label, Action tap) => Number("button", label, tap);

        /// <summary>A numbered edit field outside the Forms tree (a dialog's text field).</summary>
        public void Field(string label, object edit) => Number("field", label, null, edit);

        public void Indent(Action inner)
        {
            depth++;
            try { inner(); } finally { depth--; }
        }

        /// <summary>The page on top: its title, title bar and content.</summary>
        public void Page(Page page)
        {
            var nav = page.Parent as NavigationPage;
            var title = page.Title;
            Line($"page: {page.GetType().Name}" + (string.IsNullOrEmpty(title) ? "" : $" \"{title}\""));
            depth++;
            if (nav != null && nav.Navigation.NavigationStack.Count > 1 && NavigationPage.GetHasBackButton(page))
            {
                Line("(back arrow: `back`)");
            }
            var titleView = NavigationPage.GetTitleView(page);
            if (titleView != null)
            {
                Walk(titleView);
            }
            for (Element e = page; e != null; e = e.Parent)
            {
                if (e is Page p)
                {
                    foreach (var item in p.ToolbarItems)
                    {
                        var menu = item;
                        Number("toolbar", item.Text ?? ImageName(item.IconImageSource), () => ((IMenuItemController)menu).Activate());
                    }
                }
            }
            if (page is Rg.Plugins.Popup.Pages.PopupPage popup)
            {
                Number("outside the popup", null, popup.SendBackgroundClick);
            }
            switch (page)
            {
                case ContentPage content when content.Content != null:
                    Walk(content.Content);
                    break;
                case TemplatedPage templated:
                    foreach (var child in ((IElementController)templated).LogicalChildren) Walk(child);
                    break;
            }
            depth--;
        }

        void Walk(Element e)
        {
            if (e == null || e is VisualElement ve && !ve.IsVisible) return;
            if (!disabled && e is VisualElement off && !off.IsEnabled)
            {
                disabled = true;
                try { Walk(e); } finally { disabled = false; }
                return;
            }
            if (Other(e)) return;
            switch (e)
            {
                case Label label:
                    Leaf(e, "label", LabelText(label));
                    foreach (var link in Android.StandIn.Screen.Links(label))
                    {
                        var text = link;
                        Number("link", link, () => Android.StandIn.Screen.ClickLink(label, text));
                    }
                    return;
                case Xamarin.Forms.Button button:
                    Number("button", string.IsNullOrEmpty(button.Text) ? ImageName(button.ImageSource) : button.Text, () => Press(button));
                    return;
                case ImageButton imageButton:
                    Number("button", ImageName(imageButton.Source), () => Press(imageButton));
                    return;
                case Entry entry:
                    Number("entry", Input(entry.Text, entry.Placeholder, entry.IsPassword), edit: entry);
                    return;
                case Editor editor:
                    Number("editor", Input(editor.Text, editor.Placeholder, false), edit: editor);
                    return;
                case SearchBar search:
                    Number("search", Input(search.Text, search.Placeholder, false), edit: search);
                    return;
                case Switch sw:
                    Number("switch", sw.IsToggled ? "on" : "off", edit: sw);
                    return;
                case CheckBox check:
                    Number("checkbox", check.IsChecked ? "[x]" : "[ ]", edit: check);
                    return;
                case Picker picker:
                    Number("picker", (picker.Title ?? "") + " = " + (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "(none)")
                        + " {" + Choices(picker.Items) + "}", edit: picker);
                    return;
                case DatePicker date:
                    Number("date", date.Date.ToString("yyyy-MM-dd"), edit: date);
                    return;
                case TimePicker time:
                    Number("time", time.Time.ToString(@"hh\:mm"), edit: time);
                    return;
                case Image image:
                    Leaf(e, "image", ImageName(image.Source));
                    return;
                case WebView web:
                    Leaf(e, "web", web.Source is UrlWebViewSource url ? url.Url : web.Source is HtmlWebViewSource html ? "html " + Short(html.Html) : "");
                    WebPage(web);
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning) Line("(loading)");
                    return;
                case ProgressBar progress:
                    Line($"progress: {progress.Progress:P0}");
                    return;
                case ListView list:
                    List(list);
                    return;
                case TableView table:
                    Table(table);
                    return;
                case ItemsView items:
                    Items(items);
                    return;
                case Xamarin.Forms.GoogleMaps.Map map:
                    Map(map);
                    return;
                case BoxView _:
                    return;
            }
            // Only a TapGestureRecognizer or a Clicked event makes a view tappable here; swipe,
            // pan, pinch and other gestures get no number and no command that performs them.
            if (IsTappable(e))
            {
                var target = Number(Kind(e), null, () => TapElement(e));
                var start = text.Length;
                Indent(() => Children(e));
                target.Text = text.ToString(start, text.Length - start).Trim();
            }
            else
            {
                Children(e);
            }
        }

        void Children(Element e)
        {
            foreach (var child in ((IElementController)e).LogicalChildren.ToList())
            {
                Walk(child);
            }
        }

        /// <summary>A view with text or a picture; numbered when it is tappable.</summary>
        void Leaf(Element e, string kind, string label)
        {
            if (IsTappable(e)) Number(kind, label, () => TapElement(e));
            else if (!string.IsNullOrEmpty(label)) Line(kind + ": " + label);
        }

        /// <summary>The outside libraries' views.</summary>
        bool Other(Element e)
        {
            switch (e)
            {
                case ZXing.Net.Mobile.Forms.ZXingScannerView _:
                    Line("camera: scanning for a QR code (`scan TEXT`)");
                    return true;
                case ZXing.Net.Mobile.Forms.ZXingBarcodeImageView code:
                    Leaf(e, "qrcode", code.BarcodeValue);
                    return true;
                case CarouselView.FormsPlugin.Abstractions.CarouselViewControl carousel:
                    var count = carousel.ItemsSource?.Cast<object>().Count() ?? 0;
                    var target = Number("carousel", count == 0 ? "empty" : $"{carousel.Position + 1}/{count} (`select N page`)");
                    target.Rows = Enumerable.Range(0, count).Select(i => ((i + 1).ToString(), (Action)(() => carousel.Position = i))).ToList();
                    Indent(() => Children(e));
                    return true;
            }
            return false;
        }

        /// <summary>The page a web view shows: its title, text and each link, numbered.</summary>
        void WebPage(WebView web)
        {
            var page = Android.StandIn.Screen.WebPageOf(web);
            if (page == null) return;
            Indent(() =>
            {
                if (!string.IsNullOrEmpty(page.Title)) Line("title: " + page.Title);
                foreach (var line in page.Lines) Line(line);
                foreach (var link in page.Links) Number("link", link.Text + " <" + link.Href + ">", () => Android.StandIn.Screen.ClickWebLink(web, link.Href));
            });
        }

        void List(ListView list)
        {
            var rows = new List<(string Text, Action Tap)>();
            var target = Number("list", null, null, list);
            var listStart = text.Length - 1;
            target.Rows = rows;
            depth++;
            if (list.Header is View header) Walk(header);
            else if (list.Header != null && list.HeaderTemplate == null) Line(list.Header.ToString());
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (int g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    Line("group: " + CellText(group.HeaderContent));
                    depth++;
                    for (int i = 0; i < group.Count; i++)
                    {
                        int gi = g, ii = i;
                        var cell = group[i];
                        Row(cell, rows, () => list.NotifyRowTapped(gi, ii, cell));
                    }
                    depth--;
                }
            }
            else
            {
                // Every row is walked and numbered, not only the rows that would fit on a phone's
                // screen, so a long list comes out in full and needs no scrolling.
                for (int i = 0; i < items.Count; i++)
                {
                    int ii = i;
                    var cell = items[i];
                    Row(cell, rows, () => list.NotifyRowTapped(ii, cell));
                }
            }
            if (list.Footer is View footer) Walk(footer);
            depth--;
            target.Text = string.Join(" ", rows.Select(r => r.Text));
            text.Insert(listStart, $": {rows.Count} rows");
        }

        void Table(TableView table)
        {
            var model = ((ITableViewController)table).Model;
            var rows = new List<(string Text, Action Tap)>();
            var target = Number("table", null);
            target.Rows = rows;
            depth++;
            for (int s = 0; s < model.GetSectionCount(); s++)
            {
                var title = model.GetSectionTitle(s);
                if (!string.IsNullOrEmpty(title)) Line("section: " + title);
                depth++;
                for (int r = 0; r < model.GetRowCount(s); r++)
                {
                    int ss = s, rr = r;
                    Row(model.GetCell(s, r), rows, () => model.RowSelected(ss, rr));
                }
                depth--;
            }
            depth--;
        }

        /// <summary>A list or table row: numbered as a tap on the row, its inner views below it.</summary>
        void Row(Cell cell, List<(string Text, Action Tap)> rows, Action tap)
        {
            // A disabled cell that is not a ViewCell is left out entirely here, whereas a device
            // still shows it, greyed, and only ignores taps on it.
            if (cell == null || !cell.IsEnabled && cell is ViewCell == false) return;
            switch (cell)
            {
                case SwitchCell sw:
                    Number("switch", sw.Text + " = " + (sw.On ? "on" : "off"), edit: sw);
                    rows.Add((sw.Text, tap));
                    return;
                case EntryCell entry:
                    Number("entry", entry.Label + " " + Input(entry.Text, entry.Placeholder, false), edit: entry);
                    rows.Add((entry.Label, tap));
                    return;
                case ViewCell view:
                    if (view.View == null || !view.View.IsVisible) return;
                    var target = Number("row", null, tap);
                    var start = text.Length;
                    Indent(() => Walk(view.View));
                    target.Text = text.ToString(start, text.Length - start).Trim();
                    rows.Add((target.Text, tap));
                    return;
                default:
                    var label = CellText(cell);
                    Number("row", label, tap);
                    rows.Add((label, tap));
                    return;
            }
        }

        static string CellText(Cell cell)
        {
            switch (cell)
            {
                case null: return "";
                case TextCell t: return t.Text + (string.IsNullOrEmpty(t.Detail) ? "" : " / " + t.Detail);
                case ViewCell v: return v.View is Label l ? LabelText(l) : v.View?.GetType().Name ?? "";
                default: return cell.GetType().Name;
            }
        }

        void Items(ItemsView items)
        {
            var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (items is Xamarin.Forms.CarouselView carousel)
            {
                var position = carousel.Position;
                var target = Number("carousel", $"{position + 1}/{source.Count}");
                target.Rows = source.Select((item, i) => ((i + 1).ToString(), (Action)(() => carousel.Position = i))).ToList();
                if (position >= 0 && position < source.Count) Indent(() => Walk(ItemView(items, source[position], items.ItemTemplate)));
                return;
            }
            if (source.Count == 0)
            {
                if (items.EmptyView is View empty) Walk(empty);
                else if (items.EmptyView != null) Line(items.EmptyView.ToString());
                return;
            }
            var selectable = items as SelectableItemsView;
            var rows = new List<(string Text, Action Tap)>();
            var list = Number("list", null);
            var listStart = text.Length - 1;
            list.Rows = rows;
            depth++;
            IEnumerable<object> flat = source;
            if (items is GroupableItemsView grouped && grouped.IsGrouped)
            {
                flat = source.SelectMany(group => new[] { group }.Concat(((IEnumerable)group).Cast<object>()));
            }
            var groups = new HashSet<object>(items is GroupableItemsView g2 && g2.IsGrouped ? source : new List<object>());
            // Every item of the source is walked, whereas a device creates views only for the rows
            // in sight, so even a long CollectionView is printed and numbered in full.
            foreach (var item in flat)
            {
                if (groups.Contains(item))
                {
                    var header = ((GroupableItemsView)items).GroupHeaderTemplate;
                    if (header != null) Walk(ItemView(items, item, header));
                    else Line("group: " + item);
                    continue;
                }
                var view = ItemView(items, item, items.ItemTemplate);
                if (selectable != null && selectable.SelectionMode != SelectionMode.None)
                {
                    var chosen = item;
                    Action tap = () => Choose(selectable, chosen);
                    var target = Number("row", null, tap);
                    var start = text.Length;
                    Indent(() => Walk(view));
                    target.Text = text.ToString(start, text.Length - start).Trim();
                    rows.Add((target.Text, tap));
                }
                else
                {
                    var start = text.Length;
                    Walk(view);
                    rows.Add((text.ToString(start, text.Length - start).Trim(), () => TapElement(view)));
                }
            }
            depth--;
            list.Text = string.Join(" ", rows.Select(r => r.Text));
            text.Insert(listStart, $": {rows.Count} rows");
        }

        static void Choose(SelectableItemsView view, object item)
        {
            if (view.SelectionMode == SelectionMode.Multiple)
            {
                var selected = view.SelectedItems.ToList();
                if (!selected.Remove(item)) selected.Add(item);
                view.UpdateSelectedItems(selected);
            }
            else
            {
                view.SelectedItem = item;
            }
        }

        /// <summary>The view a list shows for one item: made from its template once, as a renderer would.</summary>
        static View ItemView(object owner, object item, DataTemplate template)
        {
            // Views are kept per item and never reused for another item, unlike a renderer that
            // recycles row views as the list scrolls; state a view holds, such as an entry's text,
            // stays with its item.
            var views = ItemViews.GetOrCreateValue(owner);
            if (views.TryGetValue(item, out var view)) return view;
            if (template is DataTemplateSelector selector) template = selector.SelectTemplate(item, owner as BindableObject);
            var content = template?.CreateContent();
            view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
            view.BindingContext = item;
            if (owner is Element parent) view.Parent = parent;
            views[item] = view;
            return view;
        }

        void Map(Xamarin.Forms.GoogleMaps.Map map)
        {
            Line("map:");
            depth++;
            foreach (var pin in map.Pins.ToList())
            {
                var p = pin;
                if (!pin.IsVisible) continue;
                Number("pin", $"{pin.Label} ({pin.Position.Latitude:0.#####}, {pin.Position.Longitude:0.#####})" + (string.IsNullOrEmpty(pin.Address) ? "" : " " + pin.Address)
                    + (map.SelectedPin == pin ? " (selected)" : ""), () => map.SendPinClicked(p));
            }
            foreach (var polygon in map.Polygons.ToList())
            {
                var label = $"polygon: {polygon.Positions.Count} points" + Tag(polygon.Tag);
                if (polygon.IsClickable)
                {
                    var p = polygon;
                    Number("polygon", label.Substring(9), () => p.SendTap());
                }
                else
                {
                    Line(label);
                }
            }
            foreach (var circle in map.Circles.ToList())
            {
                Line($"circle: ({circle.Center.Latitude:0.#####}, {circle.Center.Longitude:0.#####}) r {circle.Radius.Meters:0} m");
            }
            foreach (var line in map.Polylines.ToList())
            {
                Line($"polyline: {line.Positions.Count} points");
            }
            depth--;
        }

        static string Tag(object tag) => tag == null ? "" : " " + tag;

        // ---- taps -----------------------------------------------------------------------------

        static void Press(Xamarin.Forms.Button button)
        {
            ((IButtonController)button).SendPressed();
            ((IButtonController)button).SendReleased();
            ((IButtonController)button).SendClicked();
        }

        static void Press(ImageButton button)
        {
            ((IButtonController)button).SendPressed();
            ((IButtonController)button).SendReleased();
            ((IButtonController)button).SendClicked();
        }

        static bool IsTappable(Element e)
        {
            return e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any() || ClickedEvent(e) != null;
        }

        static EventInfo ClickedEvent(Element e) => e is Xamarin.Forms.Button || e is ImageButton ? null : e.GetType().GetEvent("Clicked");

        /// <summary>What a finger on the view does: its own click, else its tap recognizers.</summary>
        public static void TapElement(Element e)
        {
            var clicked = ClickedEvent(e);
            if (clicked != null)
            {
                var send = e.GetType().GetMethod("SendClicked", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
                if (send != null)
                {
                    send.Invoke(e, null);
                    return;
                }
            }
            if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                // Only recognizers that need one tap fire; one that needs two or more taps can
                // never be set off from here.
                foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired <= 1).ToList())
                {
                    tap.SendTapped(view);
                }
                return;
            }
            if (clicked != null)
            {
                for (var type = e.GetType(); type != null; type = type.BaseType)
                {
                    var field = type.GetField(clicked.Name, BindingFlags.NonPublic | BindingFlags.Instance);
                    if (field != null)
                    {
                        (field.GetValue(e) as Delegate)?.DynamicInvoke(e, EventArgs.Empty);
                        return;
                    }
                }
            }
        }

        // ---- texts ----------------------------------------------------------------------------

        static string Kind(Element e) => e.GetType().Name;

        static string LabelText(Label label)
        {
            if (label.FormattedText != null) return string.Concat(label.FormattedText.Spans.Select(s => s.Text));
            return label.Text ?? "";
        }

        static string Input(string value, string placeholder, bool password)
        {
            if (string.IsNullOrEmpty(value)) return string.IsNullOrEmpty(placeholder) ? "\"\"" : $"({placeholder})";
            return password ? new string('*', value.Length) : $"\"{value}\"";
        }

        public static string ImageName(ImageSource source)
        {
            switch (source)
            {
                case null: return "";
                case FileImageSource file: return file.File;
                case UriImageSource uri: return uri.Uri?.ToString();
                case FontImageSource font: return font.Glyph;
                default: return source.GetType().Name;
            }
        }

        /// <summary>A long list of choices shows its first and last ones.</summary>
        static string Choices(IList<string> items) => items.Count <= 12
            ? string.Join(" | ", items)
            : string.Join(" | ", items.Take(6)) + $" | … ({items.Count} items) … | " + string.Join(" | ", items.Skip(items.Count - 2));

        static string Short(string value) => value == null ? "" : value.Length > 60 ? value.Substring(0, 60) + "…" : value;
    }
}
