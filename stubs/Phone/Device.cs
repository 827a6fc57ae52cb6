// Stands in for the phone itself: it reads the user's commands, works its main loop until the app is
// idle, and prints what the screen and the rest of the device show after each command.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Android.StandIn;
using Xamarin.Forms;

namespace Phone
{
    partial class Device
    {
        /// <summary>The app has settled once HTTP, the thread pool and the screen have been still for this long.</summary>
        static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(300);
        /// <summary>How often the phone looks at the screen while it waits for the app to settle.</summary>
        static readonly TimeSpan Look = TimeSpan.FromMilliseconds(50);
        /// <summary>Longest wait for the app to settle after a command (the app's own HTTP timeout is 5 s).</summary>
        static readonly TimeSpan Bound = TimeSpan.FromSeconds(8);

        readonly string server;
        readonly string data;
        readonly TextWriter screenOut;
        Screen lastScreen;
        readonly List<string> crashes = new List<string>();

        public Device(string server, string data, TextWriter screenOut)
        {
            this.server = server.TrimEnd('/');
            this.data = data;
            this.screenOut = screenOut;
        }

        public int Run(TextReader input)
        {
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true, Name = "stdin" }.Start();

            Boot();
            Settle(Bound);
            Print(null);
            while (true)
            {
                string line;
                // Between commands the phone goes on: timers fire, messages and geofences arrive.
                while (!lines.TryTake(out line, 50))
                {
                    // On a device the main loop runs all the time; here its work runs only in
                    // Pump, called after each wait of up to 50 ms for the next command.
                    if (lines.IsCompleted) return 0;
                    Pump();
                }
                line = line.Trim();
                if (line.Length == 0) continue;
                if (line == "quit") return 0;
                string message = null;
                try
                {
                    message = Execute(line);
                }
                catch (CommandException e)
                {
                    message = e.Message;
                }
                catch (Exception e)
                {
                    // On Android an unhandled exception in the app ends its process; here it is
                    // only logged, listed as "app crash" on the next screen, and the device goes
                    // on with the app's state as the exception left it.
                    Crash(e);
                }
                // A real phone shows every frame as it happens; here one screen is printed per
                // command, after the app settles or the 8 s bound runs out, so a brief state in
                // between may never be seen.
                Settle(Bound);
                Print(message);
            }
        }

        /// <summary>
        /// Runs the main loop until the app has settled: no HTTP request in flight, no work queued on
        /// the thread pool, and the screen unchanged, all for a while; at most <paramref name="bound"/>.
        /// Timers that only animate or flash (a ticker, the torch) do not keep it from settling.
        /// </summary>
        void Settle(TimeSpan bound)
        {
            var clock = Stopwatch.StartNew();
            var lastWork = TimeSpan.Zero;
            var lastLook = TimeSpan.Zero;
            string seen = null;
            while (clock.Elapsed < bound)
            {
                Pump();
                if (Http.Active > 0 || ThreadPool.PendingWorkItemCount > 0)
                {
                    lastWork = clock.Elapsed;
                }
                if (clock.Elapsed - lastLook >= Look)
                {
                    lastLook = clock.Elapsed;
                    var now = Snapshot();
                    if (now != seen)
                    {
                        seen = now;
                        lastWork = clock.Elapsed;
                    }
                    else if (clock.Elapsed - lastWork >= Quiet)
                    {
                        return;
                    }
                }
                Thread.Sleep(10);
            }
            Console.Error.WriteLine($"phone: the app was still busy after {bound.TotalSeconds} s (main loop {MainLoop.PendingCount} waiting, {Http.Active} HTTP requests)");
        }

        /// <summary>Runs the main loop for a fixed time, as when the user just waits.</summary>
        void RunFor(TimeSpan time)
        {
            var clock = Stopwatch.StartNew();
            while (clock.Elapsed < time)
            {
                Pump();
                Thread.Sleep(10);
            }
        }

        /// <summary>One turn of the device: due main-loop work, then what arrives from outside. True when anything ran.</summary>
        bool Pump()
        {
            bool ran = false;
            try
            {
                ran = RunMainLoop();
            }
            catch (Exception e)
            {
                Crash(e);
                ran = true;
            }
            try
            {
                ran |= Deliver();
            }
            catch (Exception e)
            {
                Crash(e);
                ran = true;
            }
            return ran;
        }

        void Crash(Exception e)
        {
            while (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.Error.WriteLine("app crash: " + e);
            crashes.Add(e.GetType().Name + ": " + e.Message);
        }

        void Print(string message)
        {
            var screen = new Screen();
            if (message != null) screen.Line("! " + message);
            foreach (var crash in crashes) screen.Line("app crash: " + crash);
            crashes.Clear();
            try
            {
                Show(screen);
            }
            catch (Exception e)
            {
                screen.Line("(the screen could not be read: " + e.GetType().Name + ": " + e.Message + ")");
                Console.Error.WriteLine(e);
            }
            lastScreen = screen;
            screenOut.Write(screen.ToString());
            screenOut.Write("> ");
            screenOut.Flush();
        }

        // ---- commands -------------------------------------------------------------------------

        class CommandException : Exception
        {
            public CommandException(string message) : base(message) { }
        }

        string Execute(string line)
        {
            var (verb, rest) = Split(line);
            switch (verb)
            {
                case "screen":
                    return null;
                case "tap":
                    var target = Find(rest);
                    if (target.Tap == null) throw new CommandException($"[{target.Number}] cannot be tapped");
                    target.Tap();
                    return null;
                case "type":
                    {
                        var (n, text) = Split(rest);
                        Type(Find(n).Edit, text);
                        return null;
                    }
                case "pick":
                    {
                        var (n, item) = Split(rest);
                        Pick(Find(n).Edit, item);
                        return null;
                    }
                case "toggle":
                    Toggle(Find(rest).Edit);
                    return null;
                case "select":
                    {
                        var (n, item) = Split(rest);
                        var list = Find(n);
                        if (list.Rows == null) throw new CommandException($"[{list.Number}] is not a list");
                        var row = Choose(list.Rows, Unquote(item));
                        row.Tap();
                        return null;
                    }
                case "drag":
                    {
                        var (n, rows) = Split(rest);
                        var (from, to) = Split(rows);
                        if (!(Find(n).Edit is ListView list)) throw new CommandException($"[{n}] is not a list");
                        Drag(list, Number(from), Number(to));
                        return null;
                    }
                case "tab":
                    Tab(Number(rest));
                    return null;
                case "back":
                    Back();
                    return null;
                case "gps":
                    {
                        var (lat, lng) = Split(rest);
                        Gps(double.Parse(lat, CultureInfo.InvariantCulture), double.Parse(lng, CultureInfo.InvariantCulture));
                        return null;
                    }
                case "scan":
                    Scan(Unquote(rest));
                    return null;
                case "notifications":
                    return Notifications();
                case "open":
                    Open(Number(rest));
                    return null;
                case "link":
                    Link(rest);
                    return null;
                case "wait":
                    RunFor(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture)));
                    return null;
                default:
                    throw new CommandException("commands: tap N|\"text\", type N text, pick N item, toggle N, select N item, drag N FROM TO, tab N, back, "
                        + "gps LAT LNG, scan TEXT, notifications, open N, link URI, wait SECONDS, screen, quit");
            }
        }

        static (string, string) Split(string text)
        {
            text = (text ?? "").Trim();
            var space = text.IndexOf(' ');
            return space < 0 ? (text, "") : (text.Substring(0, space), text.Substring(space + 1).Trim());
        }

        static string Unquote(string text)
        {
            text = text.Trim();
            return text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"' ? text.Substring(1, text.Length - 2) : text;
        }

        static int Number(string text)
        {
            if (!int.TryParse(text, out var n)) throw new CommandException($"not a number: {text}");
            return n;
        }

        /// <summary>A numbered thing of the last screen, by its number or by its text.</summary>
        Target Find(string what)
        {
            var targets = lastScreen?.Targets ?? new List<Target>();
            Target found;
            if (int.TryParse(what, out var n))
            {
                found = targets.FirstOrDefault(t => t.Number == n) ?? throw new CommandException($"there is no [{n}] on the screen");
            }
            else
            {
                var text = Unquote(what);
                found = targets.FirstOrDefault(t => t.Text == text)
                    ?? targets.FirstOrDefault(t => t.Text.Contains(text))
                    ?? throw new CommandException($"nothing on the screen says \"{text}\"");
            }
            return found.Disabled ? throw new CommandException($"[{found.Number}] is disabled") : found;
        }

        static (string Text, Action Tap) Choose(List<(string Text, Action Tap)> rows, string item)
        {
            var found = rows.FirstOrDefault(r => r.Text == item);
            if (found.Tap == null) found = rows.FirstOrDefault(r => r.Text.Contains(item));
            if (found.Tap == null && int.TryParse(item, out var i) && i >= 1 && i <= rows.Count) found = rows[i - 1];
            if (found.Tap == null) throw new CommandException($"no row \"{item}\"");
            return found;
        }

        /// <summary>The user types into a field, then presses the keyboard's enter key.</summary>
        static void Type(object edit, string text)
        {
            text = Unquote(text);
            switch (edit)
            {
                case Entry entry:
                    // A real keyboard changes Text one character at a time; here the whole text is
                    // set at once, so a TextChanged handler sees a single change from the old text
                    // straight to the new one.
                    entry.Text = text;
                    entry.SendCompleted();
                    return;
                case SearchBar search:
                    search.Text = text;
                    search.OnSearchButtonPressed();
                    return;
                case Editor editor:
                    editor.Text = text;
                    editor.SendCompleted();
                    return;
                case EntryCell cell:
                    cell.Text = text;
                    cell.SendCompleted();
                    return;
                case ShownDialog dialog:
                    dialog.EditText = text;
                    return;
                default:
                    throw new CommandException("that is not a text field");
            }
        }

        /// <summary>The user opens a picker and chooses one of its items (by text or 1-based number).</summary>
        static void Pick(object edit, string item)
        {
            item = Unquote(item);
            switch (edit)
            {
                case Picker picker:
                    var items = picker.Items.ToList();
                    var index = items.IndexOf(item);
                    if (index < 0) index = items.FindIndex(i => i.Contains(item));
                    if (index < 0 && int.TryParse(item, out var n) && n >= 1 && n <= items.Count) index = n - 1;
                    if (index < 0) throw new CommandException($"the picker has no \"{item}\"");
                    picker.SelectedIndex = index;
                    return;
                case DatePicker date:
                    // The date or time is set straight from the typed text, parsed in the
                    // invariant culture; no picker dialog is opened, and there is none to cancel,
                    // as there would be on a device.
                    date.Date = DateTime.Parse(item, CultureInfo.InvariantCulture);
                    return;
                case TimePicker time:
                    time.Time = TimeSpan.Parse(item, CultureInfo.InvariantCulture);
                    return;
                default:
                    throw new CommandException("that is not a picker");
            }
        }

        static void Toggle(object edit)
        {
            switch (edit)
            {
                case Xamarin.Forms.Switch sw: sw.IsToggled = !sw.IsToggled; return;
                case CheckBox check: check.IsChecked = !check.IsChecked; return;
                case SwitchCell cell: cell.On = !cell.On; return;
                default: throw new CommandException("that is not a switch or check box");
            }
        }

        /// <summary>The camera reads a QR code: the scanner view on screen reports it.</summary>
        void Scan(string text)
        {
            var scanners = new List<ZXing.Net.Mobile.Forms.ZXingScannerView>();
            void Look(Element e)
            {
                if (e is ZXing.Net.Mobile.Forms.ZXingScannerView scanner) scanners.Add(scanner);
                foreach (var child in ((IElementController)e).LogicalChildren) Look(child);
            }
            var page = TopPage();
            if (page != null) Look(page);
            if (scanners.Count == 0) throw new CommandException("no camera scanner is on the screen");
            foreach (var scanner in scanners)
            {
                scanner.RaiseScanResult(new ZXing.Result(text, Encoding.UTF8.GetBytes(text), null, ZXing.BarcodeFormat.QR_CODE));
            }
        }
    }
}
