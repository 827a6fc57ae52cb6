// Stands in for the map services: detail/pushincident (an incident with its area shape), list/stores (the
// convenience stores nearest a point), and the Google geocoding and directions APIs under /googleapis: an address
// is matched against the Tokyo municipalities and town areas of the area files, and a route is the straight line
// between the two points, with its distance and the time at the mode's speed, in the Google JSON shape.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Server;

public static class Maps
{
    /// <summary>Metres a minute by travel mode.</summary>
    private static readonly Dictionary<string, double> Speeds = new()
    {
        ["walking"] = 80, ["bicycling"] = 250, ["driving"] = 500, ["transit"] = 400,
    };

    public static void Map(WebApplication app, Content content)
    {
        app.MapGet("/detail/pushincident", (string id) =>
        {
            var incident = int.TryParse(id, out int number) ? content.Incident(number) : null;
            return incident == null ? Results.NotFound() : Api.Json(new
            {
                id = number,
                title = incident["name"],
                address_code = incident["address_code"],
                body = incident["body"],
                latitude = incident["lat"],
                longitude = incident["lng"],
                geometry = incident["geometry"],
            });
        });

        app.MapGet("/list/stores", (double latitude, double longitude) => Api.Json(new JsonArray(content.Stores
            .Select(s => (Store: s, Distance: Metres(latitude, longitude, (double)s["latitude"], (double)s["longitude"])))
            .OrderBy(s => s.Distance).Take(20)
            .Select(s =>
            {
                var store = (JsonObject)s.Store.DeepClone();
                store["distance"] = Math.Round(s.Distance);
                return (JsonNode)store;
            }).ToArray())));

        app.MapGet("/googleapis/maps/api/geocode/json", (string address) =>
        {
            var place = Geocode(content, address ?? "");
            return Api.Json(place == null ? new { results = Array.Empty<object>(), status = "ZERO_RESULTS" } : new
            {
                results = new[]
                {
                    new
                    {
                        formatted_address = "日本、東京都" + place.Value.Name,
                        geometry = new { location = LatLng(place.Value.Lat, place.Value.Lng), location_type = "APPROXIMATE" },
                        place_id = place.Value.Code,
                        types = new[] { "political" },
                    },
                },
                status = "OK",
            });
        });

        app.MapGet("/googleapis/maps/api/directions/json", (string origin, string destination, string mode) =>
        {
            // Only a "lat,lng" pair is accepted here, and any other origin or destination gets
            // INVALID_REQUEST, whereas Google's directions API also takes addresses and place IDs.
            if (!TryPoint(origin, out var from) || !TryPoint(destination, out var to))
            {
                return Api.Json(new { routes = Array.Empty<object>(), status = "INVALID_REQUEST" });
            }
            mode = Speeds.ContainsKey(mode ?? "") ? mode : "driving";
            double metres = Metres(from.Lat, from.Lng, to.Lat, to.Lng);
            var distance = new { text = metres < 1000 ? $"{Math.Round(metres)} m" : $"{metres / 1000:0.0} km", value = (int)Math.Round(metres) };
            int minutes = (int)Math.Ceiling(metres / Speeds[mode]);
            // The distance and duration texts are always Japanese here, since no language
            // parameter is read; Google picks the language from its language parameter or the
            // request.
            var duration = new { text = minutes < 60 ? $"{minutes}分" : $"{minutes / 60}時間{minutes % 60}分", value = minutes * 60 };
            var points = new { points = Polyline(from, to) };
            var bounds = new
            {
                northeast = LatLng(Math.Max(from.Lat, to.Lat), Math.Max(from.Lng, to.Lng)),
                southwest = LatLng(Math.Min(from.Lat, to.Lat), Math.Min(from.Lng, to.Lng)),
            };
            var step = new
            {
                distance,
                duration,
                start_location = LatLng(from.Lat, from.Lng),
                end_location = LatLng(to.Lat, to.Lng),
                html_instructions = "<b>目的地</b>まで直進",
                polyline = points,
                travel_mode = mode.ToUpperInvariant(),
            };
            // start_address and end_address are always empty in this stub, while Google fills them
            // with the addresses it finds for the two ends of the leg.
            var leg = new
            {
                distance,
                duration,
                start_address = "",
                end_address = "",
                start_location = step.start_location,
                end_location = step.end_location,
                steps = new[] { step },
            };
            return Api.Json(new
            {
                routes = new[] { new { bounds, legs = new[] { leg }, overview_polyline = points, summary = "", warnings = Array.Empty<string>() } },
                status = "OK",
            });
        });
    }

    private static object LatLng(double lat, double lng) => new { lat, lng };

    /// <summary>
    /// The municipality or town area an address names: the longest name the address holds ("東京都" left out, a
    /// town's number written in kanji), or the one whose name holds the whole address.
    /// </summary>
    private static (string Code, string Name, double Lat, double Lng)? Geocode(Content content, string address)
    {
        address = Regex.Replace(address.Replace("東京都", "").Replace(" ", "").Replace("　", ""), "[1-9１-９](?=丁目)",
            m => "一二三四五六七八九"[(m.Value[0] >= '１' ? m.Value[0] - '１' : m.Value[0] - '1')].ToString());
        // An empty address, or one that held only "東京都" and spaces, gives ZERO_RESULTS in this
        // stub, while Google answers INVALID_REQUEST for a missing address and finds Tokyo itself
        // for "東京都".
        if (address.Length == 0)
        {
            return null;
        }
        var cities = content.Cities.Select(f => f["properties"]).ToDictionary(p => (string)p["CityCode"]);
        var places = cities.Values.Select(p => ((string)p["CityCode"], (string)p["City"], (double)p["Lat"], (double)p["Lng"]))
            .Concat(content.Addresses.Select(f =>
            {
                var code = (string)f["properties"]["AddressCode"];
                var ring = f["geometry"]["coordinates"][0][0].AsArray();
                return (code, (string)cities[code.Substring(0, 5)]["City"] + (string)f["properties"]["Address"],
                    Math.Round(ring.Average(p => (double)p[1]), 6), Math.Round(ring.Average(p => (double)p[0]), 6));
            }));
        return places.Where(p => address.Contains(p.Item2)).OrderByDescending(p => p.Item2.Length)
            .Concat(places.Where(p => p.Item2.Contains(address)))
            .Select(p => ((string, string, double, double)?)p).FirstOrDefault();
    }

    private static bool TryPoint(string text, out (double Lat, double Lng) point)
    {
        var parts = (text ?? "").Split(',');
        point = default;
        return parts.Length == 2
            && double.TryParse(parts[0], CultureInfo.InvariantCulture, out point.Lat)
            && double.TryParse(parts[1], CultureInfo.InvariantCulture, out point.Lng);
    }

    /// <summary>Great-circle distance in metres.</summary>
    public static double Metres(double lat1, double lng1, double lat2, double lng2)
    {
        double rad = Math.PI / 180;
        double a = Math.Pow(Math.Sin((lat2 - lat1) * rad / 2), 2)
            + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Pow(Math.Sin((lng2 - lng1) * rad / 2), 2);
        return 6371000 * 2 * Math.Asin(Math.Sqrt(a));
    }

    /// <summary>Google's encoded polyline of the line between two points.</summary>
    private static string Polyline((double Lat, double Lng) from, (double Lat, double Lng) to)
    {
        var text = new StringBuilder();
        long lastLat = 0, lastLng = 0;
        foreach (var (lat, lng) in new[] { from, to })
        {
            long la = (long)Math.Round(lat * 1e5), ln = (long)Math.Round(lng * 1e5);
            foreach (var delta in new[] { la - lastLat, ln - lastLng })
            {
                long value = delta < 0 ? ~(delta << 1) : delta << 1;
                for (; value >= 0x20; value >>= 5)
                {
                    text.Append((char)((0x20 | (value & 0x1f)) + 63));
                }
                text.Append((char)(value + 63));
            }
            (lastLat, lastLng) = (la, ln);
        }
        return text.ToString();
    }
}
