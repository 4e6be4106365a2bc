// Stand-in for the game's own backend server "NBS" (the real one is not available here): a plain web server on
// 127.0.0.1 that answers every request the client (src/Shared/Scripts/Services/pribevex/) sends: service discovery,
// client and device login, device sign-up, user info, Facebook / Google Play linking, leaderboard score submit and
// pages, remote config with etags, cloud-save buckets with etags. Players, tokens, scores and buckets live in memory;
// services, client id/secret, page size, names and the remote config values come from nbsdata.json (env NBS_DATA
// overrides the path). Port: env NBS_PORT (default 5080), or --urls / ASPNETCORE_URLS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls("http://127.0.0.1:" + (Environment.GetEnvironmentVariable("NBS_PORT") ?? "5080"));
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
var db = new Store(Environment.GetEnvironmentVariable("NBS_DATA") ?? Path.Combine(AppContext.BaseDirectory, "nbsdata.json"));

app.Use(async (ctx, next) =>
{
    await next();
    Console.WriteLine($"NBS {ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode}");
});

// Discovery: each service's url is this server's own address + "/api/<name>" (the client needs exactly one "api").
app.MapGet("/api/services/{version}", (HttpRequest r) =>
{
    var list = new JsonArray();
    foreach (var (name, value) in db.Data()["Services"]?.AsObject() ?? new JsonObject())
    {
        var status = value is JsonObject o ? (string)o["status"] : (string)value;
        var percent = value is JsonObject p && p["percent_available"] != null ? (float)p["percent_available"] : status == "unavailable" ? 0f : 1f;
        list.Add(new JsonObject { ["name"] = name, ["url"] = $"{r.Scheme}://{r.Host}/api/{name}", ["status"] = status, ["percent_available"] = percent });
    }
    return Store.Reply(200, new JsonObject { ["services"] = list });
});

// Login: client credentials give a public token (no pid); device credentials give a private token (with pid).
// A device login with a did this server does not know registers that device (the store lives in memory only, so a
// client that signed up before a restart can still log in).
app.MapPost("/api/auth/auth", async (HttpRequest r) =>
{
    var f = await Store.Form(r);
    var data = db.Data();
    if (!Store.Matches(data["ClientId"], f["client_id"]) || !Store.Matches(data["ClientSecret"], f["client_secret"]))
        return Store.Reply(401, new JsonObject { ["error"] = "invalid_client" });
    lock (db)
    {
        if (f["grant_type"] == "client_credentials")
            return Store.Reply(200, new JsonObject { ["token"] = db.NewToken(""), ["pid"] = "" });
        if (f["grant_type"] != "password")
            return Store.Reply(400, new JsonObject { ["error"] = "unsupported_grant_type" });
        string did = f["username"], pw = f["password"];
        if (string.IsNullOrEmpty(did) || string.IsNullOrEmpty(pw))
            return Store.Reply(400, new JsonObject { ["error"] = "invalid_request" });
        if (!db.Devices.TryGetValue(did, out var dev))
            db.Devices[did] = dev = (pw, db.NewPlayer());
        if (dev.Password != pw)
            return Store.Reply(401, new JsonObject { ["error"] = "invalid_grant" });
        return Store.Reply(200, new JsonObject { ["token"] = db.NewToken(dev.Pid), ["pid"] = dev.Pid });
    }
});

// Device sign-up (signed with any token): JSON body {"device":{"did","password"}} -> 201 {"data":{"did","pid"}}.
app.MapPost("/api/auth/devices", async (HttpRequest r) =>
{
    if (db.TokenPid(r) == null) return Store.Reply(401, new JsonObject());
    JsonNode body = null;
    try { body = JsonNode.Parse(await new StreamReader(r.Body).ReadToEndAsync()); } catch (JsonException) { }
    string did = (string)body?["device"]?["did"], pw = (string)body?["device"]?["password"];
    if (string.IsNullOrEmpty(did) || string.IsNullOrEmpty(pw)) return Store.Reply(400, new JsonObject { ["error"] = "device did and password required" });
    lock (db)
    {
        if (db.Devices.TryGetValue(did, out var dev) && dev.Password != pw)
            return Store.Reply(409, new JsonObject { ["error"] = "device exists" });
        if (dev.Pid == null) db.Devices[did] = dev = (pw, db.NewPlayer());
        return Store.Reply(201, new JsonObject { ["data"] = new JsonObject { ["did"] = did, ["pid"] = dev.Pid } });
    }
});

app.MapGet("/api/user/me/", (HttpRequest r) =>
{
    var pid = db.PlayerOf(r);
    if (pid == null) return Store.Reply(401, new JsonObject());
    lock (db) return Store.Reply(200, new JsonObject { ["type"] = db.Users[pid].Type, ["pid"] = pid, ["name"] = db.Users[pid].Name });
});

// Social linking (both live under the "facebook" service, as the client sends them). The token / auth code stands
// for the social identity; the display name comes from nbsdata.json "SocialNames" or is made from the identity.
app.MapPost("/api/facebook/me/fb", async (HttpRequest r) => db.Link(r, await Store.Form(r), "token", "facebook", "Facebook player "));
app.MapPost("/api/facebook/me/gpg", async (HttpRequest r) => db.Link(r, await Store.Form(r), "auth_code", "googleplay", "Google Play player "));

// Score submit: form score = JSON of PlayerScoreDetails; the player's best total counts.
app.MapPost("/api/leaderboards/event/levelscore", async (HttpRequest r) =>
{
    var pid = db.PlayerOf(r);
    if (pid == null) return Store.Reply(401, new JsonObject());
    int total;
    try
    {
        var s = JsonNode.Parse((string)(await Store.Form(r))["score"] ?? "").AsObject();
        total = s["Score"] != null ? (int)s["Score"]
            : s.Where(kv => kv.Value is JsonObject c && c["Score"] != null).Sum(kv => (int)kv.Value["Score"]);
    }
    catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is FormatException)
    {
        return Store.Reply(400, new JsonObject { ["error"] = "score must be a JSON object" });
    }
    lock (db)
    {
        if (!db.Scores.TryGetValue(pid, out var best) || total > best.Score) db.Scores[pid] = (total, db.Seq++);
    }
    return Store.Reply(200, new JsonObject());
});

// Leaderboard pages: ?page=N (from 0) or ?player_id=<pid> (the page holding that player); next/prev are full URLs.
app.MapGet("/api/leaderboards/leaderboard/{board}", (HttpRequest r, string board) =>
{
    var pid = db.PlayerOf(r);
    if (pid == null) return Store.Reply(401, new JsonObject());
    if (board != "global" && board != "friends") return Store.Reply(404, new JsonObject());
    var data = db.Data();
    var size = Math.Max(1, (int?)data["LeaderboardPageSize"] ?? 20);
    var entries = new List<JsonObject>();
    lock (db)
    {
        // No social graph is kept here, so a player's friends board holds that player only.
        var rows = db.Scores.Where(kv => board == "global" || kv.Key == pid).OrderByDescending(kv => kv.Value.Score).ThenBy(kv => kv.Value.Seq).ToList();
        for (int i = 0; i < rows.Count; i++)
        {
            var rank = i > 0 && rows[i].Value.Score == rows[i - 1].Value.Score ? (int)entries[i - 1]["rank"] : i + 1;
            var name = db.Users[rows[i].Key].Name;
            entries.Add(new JsonObject { ["name"] = string.IsNullOrEmpty(name) ? (string)data["AnonymousName"] ?? "" : name,
                ["pid"] = rows[i].Key, ["score"] = rows[i].Value.Score, ["rank"] = rank, ["img"] = "" });
        }
    }
    int page;
    if (r.Query.ContainsKey("player_id"))
    {
        var at = entries.FindIndex(e => (string)e["pid"] == r.Query["player_id"]);
        if (at < 0) return Store.Reply(404, new JsonObject { ["error"] = "player has no score" });
        page = at / size;
    }
    else if (!int.TryParse(r.Query["page"].FirstOrDefault() ?? "0", out page) || page < 0)
        return Store.Reply(400, new JsonObject { ["error"] = "bad page" });
    var url = $"{r.Scheme}://{r.Host}/api/leaderboards/leaderboard/{board}?page=";
    return Store.Reply(200, new JsonObject
    {
        ["entries"] = new JsonArray(entries.Skip(page * size).Take(size).ToArray<JsonNode>()),
        ["next"] = (page + 1) * size < entries.Count ? url + (page + 1) : "",
        ["prev"] = page > 0 ? url + Math.Min(page - 1, Math.Max(0, (entries.Count - 1) / size)) : "",
    });
});

// Remote config: the client sends its stored etag in an "etag" request header; same etag -> 304, else the config.
app.MapGet("/api/config_service/config/{name}", (HttpRequest r, string name) =>
{
    if (db.TokenPid(r) == null) return Store.Reply(401, new JsonObject());
    var config = db.Data()["Configs"]?[name];
    if (config == null) return Store.Reply(404, new JsonObject { ["error"] = "no such config" });
    var etag = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(config.ToJsonString()))).Substring(0, 16).ToLowerInvariant();
    if (r.Headers["etag"].LastOrDefault() == etag) return Results.StatusCode(304);
    return Store.Reply(200, new JsonObject { ["etag"] = etag, ["data"] = config.DeepClone() });
});

// Cloud save: form etag + data. A new bucket, or the bucket's current etag, writes (200 {"etag"}); any other etag
// gets 409 {"etag": current, "data": stored JSON text as a string}.
app.MapPost("/api/cloud_save/save/{owner}/{bucket}", async (HttpRequest r, string owner, string bucket) =>
{
    var pid = db.PlayerOf(r);
    if (pid == null) return Store.Reply(401, new JsonObject());
    if (pid != owner) return Store.Reply(403, new JsonObject { ["error"] = "not your save" });
    var f = await Store.Form(r);
    if (!f.ContainsKey("data")) return Store.Reply(400, new JsonObject { ["error"] = "data required" });
    lock (db)
    {
        if (db.Buckets.TryGetValue((pid, bucket), out var cur) && cur.ETag != f["etag"])
            return Store.Reply(409, new JsonObject { ["etag"] = cur.ETag, ["data"] = cur.Data });
        var etag = RandomNumberGenerator.GetHexString(16, true);
        db.Buckets[(pid, bucket)] = (etag, f["data"]);
        return Store.Reply(200, new JsonObject { ["etag"] = etag });
    }
});

app.MapFallback(() => Store.Reply(404, new JsonObject { ["error"] = "not found" }));
app.Run();

class Store
{
    readonly string _dataPath;
    public readonly Dictionary<string, string> Tokens = new();                               // token -> pid ("" = client token)
    public readonly Dictionary<string, (string Password, string Pid)> Devices = new();         // did -> password, pid
    public readonly Dictionary<string, (string Type, string Name)> Users = new();              // pid -> type, name
    public readonly Dictionary<string, string> Identities = new();                             // "type:id" -> pid
    public readonly Dictionary<string, (int Score, long Seq)> Scores = new();                  // pid -> best score
    public readonly Dictionary<(string Pid, string Bucket), (string ETag, string Data)> Buckets = new();
    public long Seq;

    static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public Store(string dataPath) { _dataPath = dataPath; Data(); }

    // Read on every use, so edits to the file take effect (and change the config etag) without a restart.
    public JsonNode Data() => JsonNode.Parse(File.ReadAllText(_dataPath), null, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });

    public static IResult Reply(int status, JsonNode body) => Results.Text(body.ToJsonString(Json), "application/json", Encoding.UTF8, status);

    // Accepts url-encoded and multipart forms; anything else reads as an empty form.
    public static async Task<IFormCollection> Form(HttpRequest r) => r.HasFormContentType ? await r.ReadFormAsync() : FormCollection.Empty;

    public static bool Matches(JsonNode expected, string sent) => string.IsNullOrEmpty((string)expected) || (string)expected == sent;

    public string NewToken(string pid) { var t = RandomNumberGenerator.GetHexString(32, true); Tokens[t] = pid; return t; }

    // Hex ids: they never contain "api" or "//", which the client's URL check rejects.
    public string NewPlayer() { var pid = RandomNumberGenerator.GetHexString(12, true); Users[pid] = ("anonymous", ""); return pid; }

    // The client sends the raw token as Authorization; a retried request may carry two values, the last one counts.
    public string TokenPid(HttpRequest r)
    {
        var token = string.Join(",", r.Headers.Authorization.ToArray()).Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
        lock (this) return token != null && Tokens.TryGetValue(token, out var pid) ? pid : null;
    }

    public string PlayerOf(HttpRequest r) { var pid = TokenPid(r); return string.IsNullOrEmpty(pid) ? null : pid; }

    // Links a social identity to the caller. An identity already linked to another player moves to the caller when
    // confirm_switch=true (that player goes back to anonymous if nothing else is linked to it), else 409.
    public IResult Link(HttpRequest r, IFormCollection f, string field, string type, string namePrefix)
    {
        var pid = PlayerOf(r);
        if (pid == null) return Reply(401, new JsonObject());
        var id = (string)f[field];
        if (string.IsNullOrEmpty(id)) return Reply(400, new JsonObject { ["error"] = field + " required" });
        var name = (string)Data()["SocialNames"]?[id] ?? namePrefix + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(id))).Substring(0, 6);
        lock (this)
        {
            var key = type + ":" + id;
            if (Identities.TryGetValue(key, out var owner) && owner != pid)
            {
                if (f["confirm_switch"] != "true") return Reply(409, new JsonObject { ["error"] = "identity linked to another player" });
                Identities.Remove(key);
                if (!Identities.ContainsValue(owner)) Users[owner] = ("anonymous", "");
            }
            Identities[key] = pid;
            Users[pid] = (type, name);
        }
        return Reply(200, new JsonObject());
    }
}
