// Stands in for the ways the service reaches people: Firebase Cloud Messaging (the queue a device fetches at
// /fcm/queue, and the admin site's pushes of incidents and news under /actionadmin), the mail server (buzzermail's
// alert mails land in an outbox listed at /outbox) and the app log host (/logservice/applog, written to applog.txt).
using System.Globalization;
using System.Text.Json.Nodes;

namespace Server;

public static class Messages
{
    /// <summary>The device setting that takes pushes of an incident category (category_code); other categories need none.</summary>
    private static readonly Dictionary<int, Func<Settings, int>> Flags = new()
    {
        [13001] = s => s.Robber,           // 侵入窃盗
        [13002] = s => s.Snatcher,         // ひったくり
        [13004] = s => s.PhantomKiller,    // 徘徊高齢者
        [13006] = s => s.SuspiciousPerson, // 不審者・声かけ
        [13007] = s => s.PhoneFraud,       // 特殊詐欺
    };

    public static void Map(WebApplication app, Store store, Content content, string dataFolder)
    {
        app.MapGet("/fcm/queue", (string token) => store.Write(d =>
        {
            var messages = d.Queue.GetValueOrDefault(token ?? "") ?? new();
            d.Queue.Remove(token ?? "");
            return Api.Json(messages);
        }));

        // An incident alert goes to the devices that take pushes, for the incident's municipality and category.
        app.MapPost("/actionadmin/push/incident", (int id) =>
        {
            var incident = content.Incident(id);
            if (incident == null)
            {
                return Results.NotFound();
            }
            int category = (int)incident["category_code"], city = (int)incident["city_code"];
            return store.Write(d => Send(d, s => s.PushCityCodes.Contains(city) && (!Flags.TryGetValue(category, out var flag) || flag(s) == 1),
                "default_channel_id", (string)incident["name"], new() { ["type"] = "incident", ["id"] = id.ToString() }));
        });

        // News goes to every device that takes pushes (the topic "all"); the app opens the action site's notice page.
        app.MapPost("/actionadmin/push/news", (int id, string message) => store.Write(d =>
            Send(d, s => true, "default_channel_id", message ?? "", new() { ["type"] = "news", ["id"] = id.ToString() })));

        // type 1 is the security buzzer, 2 the anti-groping alarm; a position other than 0,0 adds a map link.
        app.MapGet("/buzzermail", (HttpRequest request, string address, string name, string latitude, string longitude, int type) =>
        {
            name = string.IsNullOrEmpty(name) ? "利用者" : name;
            var subject = type == 2 ? $"【ちかん撃退アラーム】{name}さんがアラームを鳴らしました" : $"【防犯ブザー】{name}さんが防犯ブザーを鳴らしました";
            var body = $"{subject}\n日時: {Api.Time(DateTime.Now)}\n";
            if (double.TryParse(latitude, CultureInfo.InvariantCulture, out double lat) && double.TryParse(longitude, CultureInfo.InvariantCulture, out double lng) && (lat != 0 || lng != 0))
            {
                body += $"場所: {request.Scheme}://{request.Host}/html/map/index.html?lng={lng.ToString(CultureInfo.InvariantCulture)}&lat={lat.ToString(CultureInfo.InvariantCulture)}&m={Uri.EscapeDataString(name)}\n";
            }
            return store.Write(d =>
            {
                foreach (var to in (address ?? "").Split(',').Select(a => a.Trim()).Where(a => a.Length > 0))
                {
                    d.Outbox.Add(new Mail(to, subject, body, DateTime.Now));
                }
                return Api.Ok;
            });
        });

        app.MapGet("/outbox", () => store.Read(d => Api.Json(d.Outbox)));

        var log = Path.Combine(dataFolder, "applog.txt");
        app.MapGet("/logservice/applog/{**entry}", (string entry) =>
        {
            lock (log)
            {
                File.AppendAllText(log, $"{Api.Time(DateTime.Now)}\t{entry}\n");
            }
            return Api.Ok;
        });
    }

    /// <summary>Queues a message for every device with push on that the filter takes; answers how many.</summary>
    private static IResult Send(StoreData d, Func<Settings, bool> filter, string channel, string message, JsonObject data)
    {
        var devices = d.Users.Values.Select(u => u.Settings).Where(s => s != null && s.PushEnable == 1 && filter(s)).ToList();
        data["message"] = message;
        foreach (var s in devices)
        {
            d.Push(s.DeviceToken, Api.Fcm("お知らせ", message, channel, (JsonObject)data.DeepClone()));
        }
        return Api.Json(new { sent = devices.Count(s => !string.IsNullOrEmpty(s.DeviceToken)) });
    }
}
