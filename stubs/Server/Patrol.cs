// Stands in for the service's patrol summary (summary/patrol): it records the minutes of each finished patrol by
// user, municipality and day, and answers a user's minutes and rank among all users for today, the last 7 days,
// the last 30 days and all time, with each Tokyo municipality's number of patrols and rank among municipalities.
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Server;

public static class Patrol
{
    /// <summary>What the app posts when a patrol ends: the municipality's short code (0 outside Tokyo) and minutes.</summary>
    public record Report(
        [property: JsonPropertyName("user_id")] string UserId,
        [property: JsonPropertyName("city_code")] int CityCode,
        [property: JsonPropertyName("point")] int Point);

    private static readonly string[] Terms = { "daily", "weekly", "monthly", "total" };

    /// <summary>Fill colours of the activity map, by patrols a day: 1 few … 5 many.</summary>
    private static readonly JsonObject Legend = new()
    {
        ["1"] = "#66FFE0B2", ["2"] = "#80FFB74D", ["3"] = "#99FF9800", ["4"] = "#B3F57C00", ["5"] = "#CCE65100",
    };

    public static void Map(WebApplication app, Store store, Content content)
    {
        app.MapGet("/summary/patrol", (string user_id) => store.Read(d => Summary(d.Patrols, user_id, content)));

        app.MapPost("/summary/patrol", async (HttpRequest request) =>
        {
            var report = await Api.Body<Report>(request);
            return store.Write(d =>
            {
                if (report == null || !d.Users.ContainsKey(report.UserId ?? "") || report.Point < 0)
                {
                    return Api.False;
                }
                d.Patrols.Add(new PatrolRecord(report.UserId, report.CityCode, report.Point, DateTime.Today));
                return Summary(d.Patrols, report.UserId, content);
            });
        });
    }

    private static IResult Summary(List<PatrolRecord> patrols, string userId, Content content)
    {
        var users = Totals(patrols, p => p.UserId, p => p.Minutes);
        var cities = Totals(patrols.Where(p => p.CityCode != 0), p => p.CityCode.ToString(), p => 1);
        var summary = Item(users, userId ?? "", true);
        summary["legend"] = Legend.DeepClone();
        summary["rank"] = new JsonArray(content.Areas.Where(a => a.Code > 13000).Select(a =>
        {
            var city = Item(cities, (a.Code - 13000).ToString(), false);
            city["city_code"] = a.Code - 13000;
            city["city_name"] = a.Name;
            return (JsonNode)city;
        }).ToArray());
        return Api.Json(summary);
    }

    /// <summary>The sums by key for each term: today, the last 7 days, the last 30 days, all time.</summary>
    private static Dictionary<string, int>[] Totals(IEnumerable<PatrolRecord> patrols, Func<PatrolRecord, string> key, Func<PatrolRecord, int> value)
    {
        var since = new[] { DateTime.Today, DateTime.Today.AddDays(-6), DateTime.Today.AddDays(-29), DateTime.MinValue };
        return since.Select(s => patrols.Where(p => p.Date >= s).GroupBy(key).ToDictionary(g => g.Key, g => g.Sum(value))).ToArray();
    }

    /// <summary>One key's value and rank (1 + how many have more) in each term; a user without any has rank 0.</summary>
    private static JsonObject Item(Dictionary<string, int>[] totals, string key, bool noRankForNone)
    {
        var item = new JsonObject();
        for (int i = 0; i < Terms.Length; i++)
        {
            int value = totals[i].GetValueOrDefault(key);
            item[Terms[i]] = value;
            item[Terms[i] + "_rank"] = value == 0 && noRankForNone ? 0 : 1 + totals[i].Values.Count(v => v > value);
        }
        return item;
    }
}
