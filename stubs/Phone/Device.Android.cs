// Stands in for the phone around the app: it starts the app as the launcher does, runs the Android main
// loop, and is the world the platform stand-ins ask: its location, its contacts, the push messages the
// server queues for its token. It reads the screen from the platform: pages, dialogs, the tab bar, the
// notification shade, what plays or lights, and what was handed to another app.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using Android.StandIn;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using AScreen = Android.StandIn.Screen;

namespace Phone
{
    partial class Device
    {
        static readonly TimeSpan PushPoll = TimeSpan.FromSeconds(1);
        readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        System.Threading.Tasks.Task<string> pushFetch;
        DateTime nextPush;
        int toastsSeen;
        (DateTime Time, string Text) essentialsHandoff;

        /// <summary>Switched on: the launcher starts the app's MainLauncher activity.</summary>
        void Boot()
        {
            Http.Watch();
            MainLoop.Attach();
            AndroidDevice.DataDirectory = data;
            LoadContacts();
            DeviceHost.Opened = (kind, uri) => essentialsHandoff = (DateTime.Now, kind + ": " + uri);
            AndroidDevice.WebRoute = url => Addresses.Route(server, url);
            AndroidDevice.Launch(Assembly.Load("AlreViaDroid"));
        }

        bool RunMainLoop() => MainLoop.RunPending() > 0;

        /// <summary>
        /// The contacts app's people, from DIR/contacts.json:
        /// [{"name": "…", "phones": ["…"], "emails": ["…"]}, …]
        /// </summary>
        void LoadContacts()
        {
            var file = Path.Combine(data, "contacts.json");
            if (!File.Exists(file)) return;
            long id = 0;
            foreach (var person in JsonNode.Parse(File.ReadAllText(file)).AsArray())
            {
                var contact = new Contact(++id, (string)person["name"]);
                foreach (var phone in person["phones"]?.AsArray() ?? new JsonArray()) contact.Phones.Add((string)phone);
                foreach (var mail in person["emails"]?.AsArray() ?? new JsonArray()) contact.Emails.Add((string)mail);
                AndroidDevice.Contacts.Add(contact);
            }
        }

        /// <summary>What arrives from outside: the push messages the server queued for this device's token.</summary>
        bool Deliver()
        {
            if (pushFetch == null)
            {
                if (DateTime.Now < nextPush) return false;
                nextPush = DateTime.Now + PushPoll;
                var url = server + "/fcm/queue?token=" + Uri.EscapeDataString(AndroidDevice.FcmToken);
                pushFetch = System.Threading.Tasks.Task.Run(async () =>
                {
                    using var response = await http.SendAsync(Http.PhoneRequest(url));
                    return await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync();
                });
                return false;
            }
            if (!pushFetch.IsCompleted) return false;
            var fetched = pushFetch;
            pushFetch = null;
            if (fetched.IsFaulted || fetched.IsCanceled) return false;
            var messages = JsonNode.Parse(fetched.Result) as JsonArray;
            if (messages == null || messages.Count == 0) return false;
            foreach (var message in messages)
            {
                var data = (message["data"] as JsonObject ?? new JsonObject()).ToDictionary(p => p.Key, p => p.Value is JsonValue v ? v.ToString() : p.Value?.ToJsonString());
                AndroidDevice.DeliverPush(data, (string)message["from"]);
            }
            return true;
        }

        // ---- the screen -----------------------------------------------------------------------

        /// <summary>The page on top: a popup, else the activity's page in front (a modal or the main page), down through navigation and tabs.</summary>
        static Page TopPage()
        {
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0) return popups[popups.Count - 1];
            return Inner(AScreen.FrontPage);
        }

        static Page Inner(Page page)
        {
            while (true)
            {
                switch (page)
                {
                    case NavigationPage nav when nav.CurrentPage != null:
                        page = nav.CurrentPage;
                        continue;
                    case TabbedPage tabs when tabs.CurrentPage != null:
                        page = tabs.CurrentPage;
                        continue;
                    case FlyoutPage flyout:
                        page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                        continue;
                    default:
                        return page;
                }
            }
        }

        /// <summary>What the screen shows, less what only animates (torch, media), to tell when it stops changing.</summary>
        string Snapshot()
        {
            var screen = new Screen();
            try
            {
                var page = TopPage();
                if (page != null) screen.Page(page);
            }
            catch (Exception e)
            {
                screen.Line(e.GetType().Name);
            }
            screen.Line(AndroidDevice.CurrentActivity?.GetType().Name);
            foreach (var dialog in AndroidDevice.Dialogs) screen.Line(dialog.ToString());
            screen.Line(AndroidDevice.Notifications.Count + " " + AndroidDevice.Handoffs.Count + " " + essentialsHandoff.Text);
            return screen.ToString();
        }

        void Show(Screen screen)
        {
            var activity = AndroidDevice.CurrentActivity;
            var waiting = AndroidDevice.Handoffs.LastOrDefault(h => h.AwaitsResult);
            if (waiting != null)
            {
                // Another app is in front, answering the app.
                if (waiting.Kind == "contacts")
                {
                    screen.Line("contacts app: choose a contact (`back` cancels)");
                    screen.Indent(() =>
                    {
                        foreach (var contact in AndroidDevice.Contacts.ToList())
                        {
                            var c = contact;
                            screen.Button(string.Join(" ", new[] { contact.DisplayName }.Concat(contact.Phones).Concat(contact.Emails)), () => AndroidDevice.PickContact(c));
                        }
                    });
                }
                else
                {
                    screen.Line($"another app is in front: {waiting} (`back` returns)");
                }
            }
            else if (activity == null)
            {
                screen.Line("(home screen: the app shows nothing)");
            }
            else
            {
                var page = TopPage();
                screen.Covered = AndroidDevice.Dialogs.Count > 0;
                if (page == null) screen.Line($"activity: {activity.GetType().Name} (no page)");
                else screen.Page(page);
                screen.Covered = false;
            }

            var tabs = waiting == null && activity != null ? AScreen.TabBar : null;
            if (tabs != null)
            {
                var badges = tabs.Badges;
                screen.Line("tabs: " + string.Join(" | ", tabs.Titles.Select((title, i) =>
                    $"{i + 1} {title}" + (i == tabs.Selected ? "*" : "") + (badges.TryGetValue(i, out var badge) ? $" ({badge})" : ""))));
            }

            foreach (var dialog in AndroidDevice.Dialogs)
            {
                var d = dialog;
                screen.Line("dialog: " + string.Join(" — ", new[] { dialog.Title, dialog.Message }.Where(t => !string.IsNullOrEmpty(t))));
                screen.Indent(() =>
                {
                    if (dialog.EditText != null) screen.Field($"\"{dialog.EditText}\"", d);
                    for (int i = 0; i < dialog.Items.Count; i++)
                    {
                        int index = i;
                        screen.Button(dialog.Items[i], () => d.ClickItem(index));
                    }
                    foreach (var button in dialog.Buttons)
                    {
                        var text = button;
                        screen.Button(button, () => d.Click(text));
                    }
                });
            }

            var toasts = AndroidDevice.Toasts;
            lock (toasts)
            {
                foreach (var toast in toasts.Skip(toastsSeen)) screen.Line("toast: " + toast);
                toastsSeen = toasts.Count;
            }

            var shade = AndroidDevice.Notifications;
            if (shade.Count > 0)
            {
                screen.Line($"notifications: {shade.Count} (`notifications` lists them)");
            }

            foreach (var player in AndroidDevice.Players.Where(p => p.IsPlaying))
            {
                screen.Line("playing: " + player.Source + (player.Looping ? " (looping)" : ""));
            }
            foreach (var video in AndroidDevice.Videos.Where(v => v.IsPlaying))
            {
                screen.Line("playing video: " + video.Source);
            }
            if (AndroidDevice.TorchOn)
            {
                screen.Line("torch: on");
            }
            if (activity != null && AScreen.Brightness >= 0)
            {
                screen.Line($"screen brightness: {AScreen.Brightness:P0}");
            }

            var handoff = AndroidDevice.LastHandoff;
            string handed = handoff?.ToString();
            if (essentialsHandoff.Text != null && (handoff == null || essentialsHandoff.Time >= handoff.Time))
            {
                handed = essentialsHandoff.Text;
            }
            if (handed != null)
            {
                screen.Line("handed to another app: " + handed);
            }
        }

        // ---- commands through the platform ----------------------------------------------------

        /// <summary>The user long-presses row FROM of a list (1-based) and drags it to row TO.</summary>
        void Drag(ListView list, int from, int to)
        {
            var count = ((ITemplatedItemsView<Cell>)list).TemplatedItems.Count;
            if (from < 1 || from > count || to < 1 || to > count) throw new CommandException($"the list has rows 1 to {count}");
            if (!AScreen.DragRow(list, from - 1, to - 1)) throw new CommandException("the row does not move");
        }

        void Tab(int number)
        {
            var tabs = AScreen.TabBar ?? throw new CommandException("there is no tab bar on the screen");
            if (number < 1 || number > tabs.Titles.Count) throw new CommandException($"there is no tab {number}");
            tabs.Tap(number - 1);
        }

        /// <summary>The back key: a dialog closes, another app in front goes away, else the activity gets it.</summary>
        void Back()
        {
            var dialog = AndroidDevice.Dialogs.LastOrDefault();
            if (dialog != null)
            {
                dialog.Cancel();
                return;
            }
            if (AndroidDevice.Handoffs.Any(h => h.AwaitsResult))
            {
                AndroidDevice.ReturnResult(Android.App.Result.Canceled, null);
                return;
            }
            AndroidDevice.PressBack();
        }

        /// <summary>The device's position changes: Essentials reads it, Play services checks its geofences.</summary>
        void Gps(double latitude, double longitude)
        {
            DeviceHost.Location = new Location(latitude, longitude) { Accuracy = 10 };
            AndroidDevice.SetLocation(latitude, longitude);
        }

        string Notifications()
        {
            var shade = AndroidDevice.Notifications;
            if (shade.Count == 0) return "the notification shade is empty";
            var text = new System.Text.StringBuilder("notification shade (`open N` taps one):");
            for (int i = 0; i < shade.Count; i++)
            {
                var n = shade[i];
                text.Append($"\n  {i + 1}. {n.Title}: {n.BigText ?? n.Text}  [{n.ChannelId}, {n.Time:HH:mm:ss}]");
            }
            return text.ToString();
        }

        void Open(int number)
        {
            var shade = AndroidDevice.Notifications;
            if (number < 1 || number > shade.Count) throw new CommandException($"there is no notification {number}");
            shade[number - 1].Tap();
        }

        /// <summary>A link tapped in another app (a mail, a message): an ACTION_VIEW intent with the URI.</summary>
        void Link(string uri)
        {
            AndroidDevice.OpenUri(Unquote(uri));
        }
    }
}
