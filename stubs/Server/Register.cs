// Stands in for the service's user actions: register/device (users and their push settings), register/profile
// (questionnaire, nickname, avatar, members) and register/member (the encrypted member list, ココ通知 sent to members
// as Firebase messages, and the landing page of invitation mails).
using System.Globalization;
using System.Net;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Server;

public static class Register
{
    /// <summary>The app's UserProfile.</summary>
    public record Profile(
        [property: JsonPropertyName("user_id")] string UserId,
        [property: JsonPropertyName("sex")] int Sex,
        [property: JsonPropertyName("born")] int Born,
        [property: JsonPropertyName("residence")] int Residence,
        [property: JsonPropertyName("nick_name")] string NickName,
        [property: JsonPropertyName("avatar")] int Avatar,
        [property: JsonPropertyName("members")] List<string> Members);

    /// <summary>The app's SendMessage, as far as the server reads it.</summary>
    public record Message(
        [property: JsonPropertyName("user_id")] string UserId,
        [property: JsonPropertyName("nick_name")] string NickName,
        [property: JsonPropertyName("avatar")] int Avatar,
        [property: JsonPropertyName("send_type")] int SendType,
        [property: JsonPropertyName("latitude")] double Latitude,
        [property: JsonPropertyName("longitude")] double Longitude,
        [property: JsonPropertyName("members")] List<string> Members);

    /// <summary>The words of each ココ通知 button (SendMessage.send_type).</summary>
    private static readonly Dictionary<int, string> Words = new()
    {
        [1] = "いまここ", [2] = "ついたよ", [3] = "かえるよ", [4] = "いまどこ？", [10] = "OKです", [11] = "いいね",
    };

    public static void Map(WebApplication app, Store store)
    {
        app.MapGet("/register/device", (string user_id) =>
            store.Read(d => d.Users.TryGetValue(user_id ?? "", out var user) ? Api.Json(user.Settings) : Api.False));

        // An empty user_id registers a new user and answers its settings with the new numeric id; a known id
        // replaces that user's settings.
        app.MapPost("/register/device", async (HttpRequest request) =>
        {
            var settings = await Api.Body<Settings>(request);
            if (settings == null)
            {
                return Api.False;
            }
            settings.PushCityCodes ??= new();
            return store.Write(d =>
            {
                if (string.IsNullOrEmpty(settings.UserId))
                {
                    settings.UserId = (++d.LastUserId).ToString();
                    d.Users[settings.UserId] = new User();
                }
                if (!d.Users.TryGetValue(settings.UserId, out var user))
                {
                    return Api.False;
                }
                user.Settings = settings;
                return Api.Json(settings);
            });
        });

        // The questionnaire sends no nickname and no members: those stay as they are. A members list replaces the
        // user's own; someone newly added gets this user among their members too, so both can send to each other.
        app.MapPost("/register/profile", async (HttpRequest request) =>
        {
            var profile = await Api.Body<Profile>(request);
            return store.Write(d =>
            {
                if (profile == null || !d.Users.TryGetValue(profile.UserId ?? "", out var user))
                {
                    return Api.False;
                }
                (user.Sex, user.Born, user.Residence) = (profile.Sex, profile.Born, profile.Residence);
                if (profile.NickName != null)
                {
                    (user.NickName, user.Avatar) = (profile.NickName, profile.Avatar);
                }
                if (profile.Members != null)
                {
                    var members = profile.Members.Distinct().Where(id => id != profile.UserId && d.Users.ContainsKey(id)).ToList();
                    foreach (var added in members.Except(user.Members).Where(id => !d.Users[id].Members.Contains(profile.UserId)))
                    {
                        d.Users[added].Members.Add(profile.UserId);
                    }
                    user.Members = members;
                }
                return Api.Ok;
            });
        });

        app.MapGet("/register/member", (string user_id, string request_type, string key) =>
        {
            if (request_type == "join")
            {
                return Results.Content(JoinPage(key ?? ""), "text/html; charset=utf-8");
            }
            return store.Read(d =>
            {
                if (!d.Users.TryGetValue(user_id ?? "", out var user))
                {
                    return Api.False;
                }
                var members = user.Members.Select(id => (Id: id, User: d.Users[id])).Select(m => new
                {
                    id = m.Id,
                    nick_name = m.User.NickName ?? "",
                    avatar = m.User.Avatar,
                    is_location = m.User.UpdatedAt == null ? 0 : 1,
                    latitude = m.User.Latitude ?? 0,
                    longitude = m.User.Longitude ?? 0,
                    updated_at = Api.Time(m.User.UpdatedAt ?? DateTime.MinValue),
                });
                return Results.Text(AlreVia.Security.EnCrypt(JsonSerializer.Serialize(members, Api.Options)));
            });
        });

        // A ココ通知: the sender's position is kept for the member lists, and each member's device gets a
        // Firebase message with the extras MainActivity reads.
        app.MapPost("/register/member", async (HttpRequest request) =>
        {
            var message = await Api.Body<Message>(request);
            return store.Write(d =>
            {
                if (message == null || !d.Users.TryGetValue(message.UserId ?? "", out var sender))
                {
                    return Api.False;
                }
                (sender.Latitude, sender.Longitude, sender.UpdatedAt) = (message.Latitude, message.Longitude, DateTime.Now);
                var text = $"{message.NickName}さんが「{Words.GetValueOrDefault(message.SendType, "ココ通知")}」を発信しました。";
                foreach (var id in (message.Members ?? new()).Where(d.Users.ContainsKey))
                {
                    d.Push(d.Users[id].Settings?.DeviceToken, Api.Fcm("ココ通知", text, "alrevia_fenrinia_channel", new()
                    {
                        ["type"] = "member_push",
                        ["id"] = message.UserId,
                        ["send_id"] = message.UserId,
                        ["user_id"] = message.UserId,
                        ["message"] = text,
                        ["latitude"] = message.Latitude.ToString(CultureInfo.InvariantCulture),
                        ["longitude"] = message.Longitude.ToString(CultureInfo.InvariantCulture),
                        ["message_type"] = message.SendType.ToString(),
                        ["send_type"] = message.SendType.ToString(),
                        ["nick_name"] = message.NickName ?? "",
                        ["avatar"] = message.Avatar.ToString(),
                        ["receiveTime"] = Api.Time(DateTime.Now),
                    }));
                }
                return Api.Ok;
            });
        });
    }

    /// <summary>Where an invitation mail's link lands: it hands the key to the app, or tells how to get it.</summary>
    private static string JoinPage(string key)
    {
        var link = WebUtility.HtmlEncode("peltaria.alrevia://join/" + key);
        return $"""
            <!DOCTYPE html>
            <html lang="ja"><head><meta charset="utf-8"><meta name="viewport" content="width=device-width">
            <title>メンバー招待</title></head>
            <body>
            <h1>ココ通知 メンバー招待</h1>
            <p>アプリをお持ちの方は、下のボタンからメンバーに追加してください。</p>
            <p><a href="{link}">アプリでメンバーに追加する</a></p>
            <p>アプリをお持ちでない方は<a href="/html/install/index.html">インストール方法</a>をご覧ください。</p>
            </body></html>
            """;
    }
}
