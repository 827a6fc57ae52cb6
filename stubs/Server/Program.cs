// Stands in for every server the app talks to, on one origin, each real host under a path: "/" the app host
// (ALREVIA_URL), "/cdn" its accelerator, "/action" the action site, "/actionadmin" its admin site, "/logservice" the
// app log host, "/googleapis" Google's map APIs and "/fcm" Firebase messaging (see README, "Server").
//   dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 [--data DIR]
// DIR keeps what the actions store (state.json, applog.txt); files under DIR/www are served in place of stubs/Server/www.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using Server;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var data = Path.GetFullPath(builder.Configuration["data"] ?? Path.Combine(Path.GetTempPath(), "alrevia-server"));
var store = new Store(data);
var content = new Content(Path.Combine(AppContext.BaseDirectory, "www"), Path.Combine(data, "www"), Path.Combine(AppContext.BaseDirectory, "db"));

var app = builder.Build();
Register.Map(app, store);
Patrol.Map(app, store, content);
ChangeDevice.Map(app, store);
Maps.Map(app, content);
Messages.Map(app, store, content, data);
app.MapGet("/json/incident/{name}.json", (string name) => content.Incidents(name) is JsonArray list ? Api.Json(list) : Results.NotFound());
app.MapGet("/{**path}", (HttpRequest request, string path) => content.File(path ?? "", $"{request.Scheme}://{request.Host}"));
Console.WriteLine($"Data folder: {data}");
app.Run();

namespace Server
{
    /// <summary>How answers are written: JSON as the app's Newtonsoft reads it, "false" for failure, "OK" for done.</summary>
    public static class Api
    {
        public static readonly JsonSerializerOptions Options = new()
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            PropertyNameCaseInsensitive = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
        };

        public static IResult Json(object value) => Results.Text(JsonSerializer.Serialize(value, Options), "application/json; charset=utf-8");

        public static IResult False => Results.Text("false");

        public static IResult Ok => Results.Text("OK");

        public static string Time(DateTime time) => time.ToString("yyyy-MM-dd HH:mm:ss");

        /// <summary>The JSON body of a request, or null when it is not the expected JSON.</summary>
        public static async Task<T> Body<T>(HttpRequest request) where T : class
        {
            try
            {
                return await JsonSerializer.DeserializeAsync<T>(request.Body, Options);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>A Firebase data message as a device receives it: the title, body and channel are in its data (all strings).</summary>
        public static JsonObject Fcm(string title, string body, string channel, JsonObject data)
        {
            data["title"] ??= title;
            data["body"] = body;
            data["android_channel_id"] = channel;
            return new JsonObject { ["data"] = data };
        }
    }
}
