// Stands in for the service's database: users with their device settings and profiles, member links, patrol
// records, device-change codes, the mails sent and the Firebase messages waiting for each device token.
// Kept in memory and saved as JSON (state.json) in the server's data folder after every change.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Server;

/// <summary>A device's push settings, in the app's SettingsItem shape.</summary>
public class Settings
{
    [JsonPropertyName("user_id")] public string UserId { get; set; }
    [JsonPropertyName("lang")] public string Lang { get; set; }
    [JsonPropertyName("os")] public int Os { get; set; }
    [JsonPropertyName("device_token")] public string DeviceToken { get; set; }
    [JsonPropertyName("user_agent")] public string UserAgent { get; set; }
    [JsonPropertyName("app_version")] public string AppVersion { get; set; }
    [JsonPropertyName("push_enable")] public int PushEnable { get; set; }
    [JsonPropertyName("push_city_codes")] public List<int> PushCityCodes { get; set; } = new();
    [JsonPropertyName("robber")] public int Robber { get; set; }
    [JsonPropertyName("snatcher")] public int Snatcher { get; set; }
    [JsonPropertyName("phantom_killer")] public int PhantomKiller { get; set; }
    [JsonPropertyName("suspicious_person")] public int SuspiciousPerson { get; set; }
    [JsonPropertyName("phone_fraud")] public int PhoneFraud { get; set; }
}

public class User
{
    public Settings Settings { get; set; }
    public int Sex { get; set; }
    public int Born { get; set; }
    public int Residence { get; set; }
    public string NickName { get; set; }
    public int Avatar { get; set; }
    /// <summary>The users this user sends ココ通知 to.</summary>
    public List<string> Members { get; set; } = new();
    /// <summary>Where and when this user last sent a ココ通知.</summary>
    public double? Latitude { get; set; }
    public double? Longitude { get; set; }
    public DateTime? UpdatedAt { get; set; }
}

/// <summary>One finished patrol: minutes walked in a city (short code, 0 = outside) on a day.</summary>
public record PatrolRecord(string UserId, int CityCode, int Minutes, DateTime Date);

/// <summary>A device-change code a user issued, with the Inco level and points it carries over.</summary>
public record ChangeCode(string UserId, string Pass, int Level, int Point);

public record Mail(string To, string Subject, string Body, DateTime SentAt);

public class StoreData
{
    public int LastUserId { get; set; } = 100000;
    public Dictionary<string, User> Users { get; set; } = new();
    public List<PatrolRecord> Patrols { get; set; } = new();
    public Dictionary<string, ChangeCode> ChangeCodes { get; set; } = new();
    public List<Mail> Outbox { get; set; } = new();
    /// <summary>Firebase messages not yet fetched, by device token.</summary>
    public Dictionary<string, List<JsonObject>> Queue { get; set; } = new();

    /// <summary>Queues a Firebase message for a device token; an empty token reaches no device.</summary>
    public void Push(string token, JsonObject message)
    {
        if (string.IsNullOrEmpty(token))
        {
            return;
        }
        if (!Queue.TryGetValue(token, out var list))
        {
            Queue[token] = list = new List<JsonObject>();
        }
        list.Add(message);
    }
}

public class Store
{
    private readonly string file;
    private readonly object gate = new();
    private readonly StoreData data;

    public Store(string folder)
    {
        Directory.CreateDirectory(folder);
        file = Path.Combine(folder, "state.json");
        data = File.Exists(file) ? JsonSerializer.Deserialize<StoreData>(File.ReadAllText(file)) : new StoreData();
    }

    public T Read<T>(Func<StoreData, T> read)
    {
        lock (gate)
        {
            return read(data);
        }
    }

    /// <summary>Changes the data and saves it before anyone else reads it.</summary>
    public T Write<T>(Func<StoreData, T> change)
    {
        lock (gate)
        {
            var result = change(data);
            File.WriteAllText(file, JsonSerializer.Serialize(data, Api.Options));
            return result;
        }
    }
}
