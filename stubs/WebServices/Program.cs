// Stands in for the centre's PHP web services (ws/*.php), which cannot be had here.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

public class CentreWebServices
{
    WebApplication app;
    readonly object gate = new();
    static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    public string Address { get; private set; }
    public List<string> Sent { get; } = new();
    public JsonObject Data { get; } = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json"))).AsObject();

    static async Task Main(string[] args)
    {
        var ws = await StartAsync(args.Length > 0 ? args[0] : "http://127.0.0.1:0");
        Console.WriteLine($"web services at {ws.Address}");
        await ws.app.WaitForShutdownAsync();
    }

    public static async Task<CentreWebServices> StartAsync(string url)
    {
        var ws = new CentreWebServices();
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.ClearProviders();
        ws.app = builder.Build();
        ws.MapRoutes();
        await ws.app.StartAsync();
        ws.Address = ws.app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First().TrimEnd('/');
        return ws;
    }

    public Task StopAsync() => app.StopAsync();

    JsonArray T(string table) => Data[table].AsArray();
    static string Q(HttpRequest q, string key) => q.Query[key].ToString();
    static int I(HttpRequest q, string key) => int.TryParse(q.Query[key], out var v) ? v : int.MinValue;
    static bool Eq(JsonNode row, string key, int v) => (int?)row[key] == v;
    static JsonArray A(IEnumerable<JsonNode> rows, params string[] fields) =>
        new(rows.Select(r => { var o = new JsonObject(); foreach (var f in fields) o[f] = r[f]?.DeepClone(); return o; }).ToArray());
    static JsonObject Merge(JsonNode a, JsonNode b)
    {
        var o = a.DeepClone().AsObject();
        foreach (var kv in b.AsObject()) o[kv.Key] = kv.Value?.DeepClone();
        return o;
    }
    int Next(string table, string key) => T(table).Select(r => (int)r[key]).DefaultIfEmpty(0).Max() + 1;

    void Get(string name, Func<HttpRequest, JsonNode> answer) => app.MapGet($"/ws/{name}.php", (HttpRequest q) =>
    {
        string body;
        lock (gate) body = answer(q).ToJsonString(Json);
        return Results.Text(body, "application/json; charset=utf-8");
    });

    string Print(string line) { Console.WriteLine(line); return line; }

    JsonNode SaveApplication(HttpRequest q, string code)
    {
        var mobile = q.Query.ContainsKey("mobile");
        var text = Q(q, mobile ? "mobile" : "details");
        var row = new JsonObject
        {
            ["application_number"] = Next("applications", "application_number"),
            ["user_id"] = int.TryParse(Q(q, "user"), out var u) ? u : (int?)null,
            ["service_name"] = T("services").First(s => (string)s["service_code"] == code)["service_name"].DeepClone(),
            ["application_status_name"] = "جديد",
            ["application_subject"] = Q(q, "subject"),
            [mobile ? "mobile" : "details"] = text,
            ["created_date"] = DateTime.Now.ToString("s"),
        };
        T("applications").Add(row);
        Print($"saved application {row["application_number"]}: {row["service_name"]} | {Q(q, "subject")} | {text} | user {Q(q, "user")}");
        return A([row], "application_number", "service_name", "application_status_name");
    }

    void MapRoutes()
    {
        Get("populate_boards", q => A(T("boards"), "board_id", "board_from", "board_to"));
        Get("populate_board_members", q => A(T("memberships").Where(m => Eq(m, "board_id", I(q, "board")))
            .Select(m => Merge(T("board_members").First(b => Eq(b, "board_member_id", (int)m["board_member_id"])), m)),
            "board_member_id", "board_member_guid", "board_member_name", "member_title"));
        Get("get_board_member_details", q => A(T("board_members").Where(b => Eq(b, "board_member_id", I(q, "id"))), "board_member_id", "board_member_name"));
        Get("get_member_boards", q => A(T("memberships").Where(m => Eq(m, "board_member_id", I(q, "id")))
            .Select(m => Merge(T("boards").First(b => Eq(b, "board_id", (int)m["board_id"])), m)), "board_from", "member_title"));
        Get("populate_calendar", q =>
        {
            var events = T("calendar").Where(c => (int)c["hijri"] == 1
                ? Eq(c, "day", I(q, "hijri_day")) && Eq(c, "month", I(q, "hijri_month"))
                : Eq(c, "day", I(q, "day")) && Eq(c, "month", I(q, "month"))).ToList();
            return events.Count > 0 ? A(events, "calendar_id", "calendar_description") : JsonValue.Create(false);
        });
        Get("populate_library", q => A(T("library"), "library_id", "library_category", "library_name", "total_hits"));
        Get("update_library_hit", q =>
        {
            var rows = T("library").Where(l => Eq(l, "library_id", I(q, "id"))).ToList();
            foreach (var l in rows) l["total_hits"] = (int)l["total_hits"] + 1;
            return A(rows, "library_id", "total_hits");
        });
        Get("populate_my_applications", q => A(T("applications").Where(a => Eq(a, "user_id", I(q, "user")))
            .OrderByDescending(a => (string)a["created_date"], StringComparer.Ordinal),
            "application_number", "service_name", "application_status_name", "application_subject", "created_date"));
        Get("populate_news", q => A(T("news"), "news_id", "news_title", "created_date"));
        Get("get_news_details", q => A(T("news").Where(n => Eq(n, "news_id", I(q, "id"))), "news_id", "news_title", "news_details", "created_date"));
        Get("populate_services", q => A(T("services"), "service_code", "service_name", "service_description", "stored_procedure", "signin_required"));
        Get("save_new_religious_consultation", q => SaveApplication(q, q.Query.ContainsKey("mobile") ? "ServicesSMSSubscription" : "ServicesReligiousConsultation"));
        Get("save_new_feedback", q => SaveApplication(q, "ServicesFeedback"));
        Get("save_new_user", q =>
        {
            var row = new JsonObject { ["user_id"] = Next("users", "user_id"), ["first_name"] = Q(q, "first_name"), ["mobile"] = Q(q, "mobile") };
            T("users").Add(row);
            Print($"saved user {row["user_id"]}: {row["first_name"]} {row["mobile"]}");
            return A([row], "user_id");
        });
        Get("send_email", q => { Sent.Add(Print($"email: {Q(q, "service")} #{Q(q, "number")} {Q(q, "status")} {Q(q, "subject")}")); return new JsonArray(); });
        Get("send_sms", q => { Sent.Add(Print($"sms to {Q(q, "mobile")}: {Q(q, "message")}")); return new JsonArray(); });
        Get("populate_sites", q => A(T("sites").Where(s => (string)s["category"] == Q(q, "category")), "site_id", "site_name"));
        Get("get_site_details", q => A(T("sites").Where(s => Eq(s, "site_id", I(q, "id"))),
            "site_id", "site_name", "site_area", "site_details", "site_latitude", "site_longitude", "is_project", "opening_date"));
    }
}
