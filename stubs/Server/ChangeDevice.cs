// Stands in for the service's device change (機種変更): changedevice/get and issue on the old phone keep a code and
// password for the user with the Inco level and points; changedevice/change on the new phone hands that account
// over (once) and moves the new phone's device token onto it; changedevice/reset records the new phone's OS and UA.
using System.Text.RegularExpressions;

namespace Server;

public static class ChangeDevice
{
    public static void Map(WebApplication app, Store store)
    {
        app.MapPost("/changedevice/get", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            return store.Read(d =>
            {
                var code = d.ChangeCodes.FirstOrDefault(c => c.Value.UserId == form["id"]);
                return code.Value == null ? Api.Json(new { }) : Api.Json(new { change_id = code.Key, change_pass = code.Value.Pass });
            });
        });

        // Answers the code, "10" when another user holds the id, "false" when the form is not valid.
        app.MapPost("/changedevice/issue", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            string id = form["change_id"], pass = form["change_pass"], user = form["id"];
            if (!Regex.IsMatch(id ?? "", "^[0-9a-zA-Z]{4,20}$") || !Regex.IsMatch(pass ?? "", "^[0-9a-zA-Z]{6,20}$")
                || pass != form["confirm_pass"] || !int.TryParse(form["level"], out int level) || !int.TryParse(form["point"], out int point))
            {
                return Api.False;
            }
            return store.Write(d =>
            {
                if (!d.Users.ContainsKey(user ?? ""))
                {
                    return Api.False;
                }
                if (d.ChangeCodes.TryGetValue(id, out var taken) && taken.UserId != user)
                {
                    return Results.Text("10");
                }
                foreach (var old in d.ChangeCodes.Where(c => c.Value.UserId == user).Select(c => c.Key).ToList())
                {
                    d.ChangeCodes.Remove(old);
                }
                d.ChangeCodes[id] = new ChangeCode(user, pass, level, point);
                return Api.Json(new { change_id = id, change_pass = pass });
            });
        });

        app.MapPost("/changedevice/change", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            return store.Write(d =>
            {
                if (!d.ChangeCodes.TryGetValue(form["change_id"].ToString(), out var code) || code.Pass != form["change_pass"])
                {
                    return Api.Json(new { result = false });
                }
                d.ChangeCodes.Remove(form["change_id"]);
                var token = d.Users.GetValueOrDefault(form["id"].ToString())?.Settings?.DeviceToken;
                var settings = d.Users[code.UserId].Settings;
                if (!string.IsNullOrEmpty(token) && settings != null)
                {
                    d.Users[form["id"]].Settings.DeviceToken = "";
                    settings.DeviceToken = token;
                }
                return Api.Json(new { result = true, id = code.UserId, level = code.Level, point = code.Point });
            });
        });

        app.MapPost("/changedevice/reset", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            return store.Write(d =>
            {
                var settings = d.Users.GetValueOrDefault(form["id"].ToString())?.Settings;
                if (settings == null)
                {
                    return Api.False;
                }
                settings.Os = form["os"] == "iOS" ? 1 : 2;
                settings.UserAgent = form["ua"];
                return Api.Ok;
            });
        });
    }
}
