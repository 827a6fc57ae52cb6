// Stands in for what a person sees on the phone's screen, read from the activity in front: its Forms pages and
// renderers, the tab bar of a bottom bar, link spans in texts, and the window's status bar and brightness.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using BottomNavigationBar;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;

namespace Android.StandIn
{
    public static class Screen
    {
        private static FormsAppCompatActivity FormsActivity => AndroidDevice.CurrentActivity as FormsAppCompatActivity;

        /// <summary>The Forms application the activity in front shows, or null.</summary>
        public static Xamarin.Forms.Application Application => FormsActivity?.FormsApplication;

        /// <summary>The main page the activity in front shows, or null.</summary>
        public static Page RootPage => FormsActivity?.FormsPlatform?.Root;

        /// <summary>The top modal page, else the main page.</summary>
        public static Page FrontPage => FormsActivity?.FormsPlatform?.CurrentPage;

        public static IVisualElementRenderer RendererOf(VisualElement element) => Platform.GetRenderer(element);

        /// <summary>
        /// A finger long-presses row <paramref name="from"/> of the list (0-based), drags it over the rows up to row
        /// <paramref name="to"/> and lifts it there: the list's long-click listener, then the drag events (started,
        /// entered/exited per row crossed, drop, ended) to the list and its rows that listen. False when no drag started.
        /// </summary>
        public static bool DragRow(VisualElement list, int from, int to)
        {
            var native = Walk(RendererOf(list).View).OfType<Android.Widget.ListView>().First();
            var rows = native.Children.ToList();
            AndroidDevice.CurrentDragState = null;
            native.OnItemLongClickListener?.OnItemLongClick(native, rows[from], from, native.Adapter.GetItemId(from));
            var state = AndroidDevice.CurrentDragState;
            if (state == null)
            {
                return false;
            }
            var listening = new View[] { native }.Concat(rows).ToList();
            listening.ForEach(v => v.DispatchDragEvent(new DragEvent(DragAction.Started, state)));
            var step = to >= from ? 1 : -1;
            for (var i = from; ; i += step)
            {
                rows[i].DispatchDragEvent(new DragEvent(DragAction.Entered, state));
                if (i == to)
                {
                    break;
                }
                rows[i].DispatchDragEvent(new DragEvent(DragAction.Exited, state));
            }
            rows[to].DispatchDragEvent(new DragEvent(DragAction.Drop, state));
            listening.ForEach(v => v.DispatchDragEvent(new DragEvent(DragAction.Ended, state)));
            AndroidDevice.CurrentDragState = null;
            return true;
        }

        /// <summary>Every view of the renderer tree of the page in front, depth first.</summary>
        public static IEnumerable<View> Views()
        {
            var page = FrontPage;
            var root = page == null ? null : Platform.GetRenderer(page)?.View;
            return root == null ? Enumerable.Empty<View>() : Walk(root);
        }

        private static IEnumerable<View> Walk(View view)
        {
            yield return view;
            if (view is ViewGroup group)
            {
                foreach (var child in group.Children.ToList())
                {
                    foreach (var v in Walk(child))
                    {
                        yield return v;
                    }
                }
            }
        }

        /// <summary>The visible bottom bar on screen, or null.</summary>
        public static TabBar TabBar
        {
            get
            {
                var bar = Views().OfType<BottomBar>().FirstOrDefault(b => b.Visibility == ViewStates.Visible);
                return bar == null ? null : new TabBar(bar);
            }
        }

        /// <summary>The link texts in the text view of the element's renderer.</summary>
        public static IReadOnlyList<string> Links(VisualElement element) =>
            LinkSpans(element).Select(s => s.Text).ToList();

        /// <summary>Taps the link with the text in the element's text view; false when there is none.</summary>
        public static bool ClickLink(VisualElement element, string text)
        {
            var span = LinkSpans(element).FirstOrDefault(s => s.Text == text);
            if (span.Span == null)
            {
                return false;
            }
            span.Span.OnClick(span.View);
            return true;
        }

        private static IEnumerable<(string Text, ClickableSpan Span, View View)> LinkSpans(VisualElement element)
        {
            var root = Platform.GetRenderer(element)?.View;
            if (root == null)
            {
                yield break;
            }
            foreach (var textView in Walk(root).OfType<TextView>())
            {
                if (textView.TextFormatted is SpannableString spannable)
                {
                    var text = spannable.ToString();
                    foreach (var span in spannable.Spans.Where(s => s.What is ClickableSpan))
                    {
                        yield return (text.Substring(span.Start, span.End - span.Start), (ClickableSpan)span.What, textView);
                    }
                }
            }
        }

        /// <summary>The page the element's web view shows, or null while none has loaded.</summary>
        public static WebPage WebPageOf(VisualElement element) =>
            (Platform.GetRenderer(element) as WebViewRenderer)?.Control?.Page;

        /// <summary>Taps the link to the address (as the page writes it) in the element's web view.</summary>
        public static void ClickWebLink(VisualElement element, string href)
        {
            (Platform.GetRenderer(element) as WebViewRenderer)?.Control?.ClickLink(href);
        }

        /// <summary>The status bar colour (#AARRGGBB) of the activity in front, or null before one is set.</summary>
        public static string StatusBarColor
        {
            get
            {
                var window = AndroidDevice.CurrentActivity?.Window;
                return window == null || !window.Flags.HasFlag(WindowManagerFlags.DrawsSystemBarBackgrounds) ? null : window.StatusBarColor.ToString();
            }
        }

        /// <summary>True when the status bar shows dark icons for a light background.</summary>
        public static bool LightStatusBar =>
            ((int)(AndroidDevice.CurrentActivity?.Window.DecorView.SystemUiVisibility ?? 0) & (int)SystemUiFlags.LightStatusBar) != 0;

        /// <summary>The window's brightness: -1 leaves it to the system, otherwise 0 to 1.</summary>
        public static float Brightness => AndroidDevice.CurrentActivity?.Window.Brightness ?? -1f;
    }

    /// <summary>A bottom bar on screen: its tabs, the selected one and the badges shown.</summary>
    public sealed class TabBar
    {
        private readonly BottomBar bar;

        internal TabBar(BottomBar bar)
        {
            this.bar = bar;
        }

        public IReadOnlyList<string> Titles => bar.Tabs.Select(t => t.Title).ToList();

        public int Selected => bar.CurrentTabPosition;

        /// <summary>The text of each visible badge, by tab.</summary>
        public IReadOnlyDictionary<int, string> Badges =>
            bar.Badges.Where(b => b.Value.Visibility == ViewStates.Visible).ToDictionary(b => b.Key, b => b.Value.DrawItem);

        /// <summary>The user taps the tab (on the main loop).</summary>
        public void Tap(int index)
        {
            MainLoop.Post(() => bar.Tap(index));
        }
    }
}
