// Stands in for the service's published content: the files of www as the app host, its /cdn and the action site
// (/action) serve them, with files in the data folder's www laid over them and links to those hosts pointed here;
// tokyo.zip packed from the area files; blank pictures, documents and media for the paths www/placeholders.txt lists; and
// the incident lists, generated from the incident database (db/incidents.json) with each incident's area shape
// taken from the area files.
using System.Buffers.Binary;
using System.IO.Compression;
using System.Text;
using System.Text.Json.Nodes;

namespace Server;

public class Content
{
    private const string AREA = "cdn/map/area/";

    /// <summary>The data folder's www first, then the project's.</summary>
    private readonly string[] folders;
    private readonly HashSet<string> placeholders;
    private readonly byte[] zip;
    private readonly string cities, addresses, incidents, stores;

    /// <summary>Rows of list.tsv: prefectures below 13000, Tokyo municipalities above (full codes).</summary>
    public List<(int Code, string Name)> Areas { get; }

    // Each use parses its own copy: JSON nodes are not safe to share between requests.
    /// <summary>Features of tokyo_city.geojson (municipalities) and tokyo.geojson (town areas).</summary>
    public JsonArray Cities => (JsonArray)JsonNode.Parse(cities)["features"];
    public JsonArray Addresses => (JsonArray)JsonNode.Parse(addresses)["features"];
    /// <summary>The convenience stores of db/stores.json.</summary>
    public JsonArray Stores => (JsonArray)JsonNode.Parse(stores);

    public Content(string www, string overlay, string db)
    {
        folders = new[] { overlay, www };
        placeholders = Text("placeholders.txt").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith('#')).ToHashSet();
        Areas = Text(AREA + "list.tsv").Split('\n').Select(l => l.TrimEnd('\r').Split('\t'))
            .Where(c => c.Length > 1 && int.TryParse(c[0], out _)).Select(c => (int.Parse(c[0]), c[1])).ToList();
        cities = Text(AREA + "tokyo/tokyo_city.geojson");
        addresses = Text(AREA + "tokyo/tokyo.geojson");
        incidents = System.IO.File.ReadAllText(Path.Combine(db, "incidents.json"));
        stores = System.IO.File.ReadAllText(Path.Combine(db, "stores.json"));

        using var ms = new MemoryStream();
        using (var archive = new ZipArchive(ms, ZipArchiveMode.Create, true))
        {
            foreach (var (name, text) in new[] { ("tokyo.geojson", addresses), ("tokyo_city.geojson", cities) })
            {
                using var entry = archive.CreateEntry(name).Open();
                entry.Write(Encoding.UTF8.GetBytes(text));
            }
        }
        zip = ms.ToArray();
    }

    /// <summary>
    /// A published file by its path under the origin, e.g. "json/app.json" or "action/tokushu". Links to the real
    /// hosts in text files are written as links to the paths this origin holds them under.
    /// </summary>
    public IResult File(string path, string origin)
    {
        if (path == AREA + "tokyo.zip")
        {
            return Results.Bytes(zip, "application/zip");
        }
        if (placeholders.Contains(path))
        {
            return path.EndsWith(".pdf") ? Results.Bytes(BlankPdf(), "application/pdf")
                : path.EndsWith(".png") ? Results.Bytes(BlankPng(48), "image/png") : Results.Bytes(Array.Empty<byte>(), Type(path));
        }
        // Pages of the action site are named without an extension (tokushu, alrevia/notice/1).
        var body = Find(path);
        if (body == null && Path.GetExtension(path) == "" && (body = Find(path + ".html")) != null)
        {
            path += ".html";
        }
        if (body == null)
        {
            return Results.NotFound();
        }
        var type = Type(path);
        return type.StartsWith("image/") || type.EndsWith("pdf") ? Results.Bytes(body, type) : Results.Text(Encoding.UTF8.GetString(body)
            .Replace("https://app.service.example", origin).Replace("https://action.service.example", origin + "/action"), type);
    }

    private byte[] Find(string path)
    {
        return folders.Select(f => Path.Combine(f, path)).Where(System.IO.File.Exists).Select(System.IO.File.ReadAllBytes).FirstOrDefault();
    }

    private string Text(string path) => Encoding.UTF8.GetString(Find(path));

    private static string Type(string path) => Path.GetExtension(path) switch
    {
        ".json" or ".geojson" => "application/json; charset=utf-8",
        ".tsv" => "text/tab-separated-values; charset=utf-8",
        ".html" => "text/html; charset=utf-8",
        ".png" => "image/png",
        ".pdf" => "application/pdf",
        ".mp4" => "video/mp4",
        ".mp3" => "audio/mpeg",
        _ => "text/plain; charset=utf-8",
    };

    /// <summary>
    /// One incident list of json/incident: index_0 the newest alert mails, index_3 the newest fraud calls (アポ電),
    /// full_1 / full_3 / full_4 every 前兆 event / fraud call / other crime. Null for any other name.
    /// </summary>
    public JsonArray Incidents(string name)
    {
        Func<int, bool> kind = name switch
        {
            "index_0" => k => k != 3,
            "index_3" or "full_3" => k => k == 3,
            "full_1" => k => k == 1,
            "full_4" => k => k == 4,
            _ => null,
        };
        if (kind == null)
        {
            return null;
        }
        var shapes = Shapes();
        var list = JsonNode.Parse(incidents).AsArray().Where(i => kind((int)i["kind"])).OrderBy(i => (double)i["hours_ago"]).Select(i => Published(i, shapes));
        return new JsonArray((name.StartsWith("index") ? list.Take(20) : list).ToArray());
    }

    public JsonObject Incident(int id) => JsonNode.Parse(incidents).AsArray().Where(i => (int)i["id"] == id).Select(i => Published(i, Shapes())).FirstOrDefault();

    private List<JsonNode> Shapes() => Addresses.Concat(Cities).ToList();

    /// <summary>
    /// An incident as the app reads it: registered hours_ago before now, with the shape of its area (a town area's
    /// address code, or a municipality's full code).
    /// </summary>
    private static JsonObject Published(JsonNode incident, List<JsonNode> shapes)
    {
        var item = (JsonObject)incident.DeepClone();
        item["registration"] = Api.Time(DateTime.Now.AddHours(-(double)item["hours_ago"]));
        item.Remove("hours_ago");
        item.Remove("kind");
        var code = (string)item["address_code"];
        item["geometry"] = shapes.FirstOrDefault(f => (string)f["properties"]["AddressCode"] == code || (string)f["properties"]["CityCode"] == code)?["geometry"]?.DeepClone();
        return item;
    }

    /// <summary>A square of light grey, the stand-in for every published picture.</summary>
    private static byte[] BlankPng(int size)
    {
        int stride = 1 + size * 3;
        var raw = new byte[size * stride];
        for (int y = 0; y < size; y++)
        {
            Array.Fill(raw, (byte)0xEE, y * stride + 1, size * 3);
        }
        using var deflated = new MemoryStream();
        using (var z = new ZLibStream(deflated, CompressionLevel.Optimal, true))
        {
            z.Write(raw);
        }
        var header = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(header, size);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), size);
        header[8] = 8;  // bits per sample
        header[9] = 2;  // RGB

        using var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        Chunk(png, "IHDR", header);
        Chunk(png, "IDAT", deflated.ToArray());
        Chunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    /// <summary>A PDF of one empty A4 page.</summary>
    private static byte[] BlankPdf()
    {
        var objects = new[] { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>", "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] >>" };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (int i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        int xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        offsets.ForEach(o => pdf.Append($"{o:D10} 00000 n \n"));
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    private static void Chunk(Stream png, string type, byte[] body)
    {
        var head = new byte[8];
        BinaryPrimitives.WriteInt32BigEndian(head, body.Length);
        Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
        png.Write(head);
        png.Write(body);
        uint crc = 0xFFFFFFFF;
        foreach (var b in head.Skip(4).Concat(body))
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
            {
                crc = (crc >> 1) ^ (0xEDB88320 & (0 - (crc & 1)));
            }
        }
        var tail = new byte[4];
        BinaryPrimitives.WriteUInt32BigEndian(tail, ~crc);
        png.Write(tail);
    }
}
