// Stand-in for the WhatsApp HTTP gateway that the OpenWa clients call. The real gateway drives a
// browser with a paired phone; this one keeps a single in-memory session whose accounts come from
// accounts.json, and computes every answer from that session and the request.
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Gateway;

public record Account(string Id, string Name, string Pushname, string ShortName, bool IsGroup);

public record Network(bool Business, Account[] Accounts);

public class Session
{
    public Network Network { get; private set; } = Load();
    public string Status { get; } = "CONNECTED";
    public string LastStatus { get; private set; } = "STARTING";
    public string PairingCode { get; private set; } = NewCode();
    public List<string> Messages { get; } = new();

    static Network Load() => JsonSerializer.Deserialize<Network>(
        File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "accounts.json")), JsonSerializerOptions.Web)!;

    static string NewCode() => Convert.ToHexString(Guid.NewGuid().ToByteArray());

    public bool Has(string? id) => Network.Accounts.Any(a => a.Id == id);

    public void Reload(bool newCode)
    {
        LastStatus = Status;
        Network = Load();
        if (newCode) PairingCode = NewCode();
    }

    public int Record(string chatId, string text)
    {
        lock (Messages)
        {
            Messages.Add($"{chatId}: {text}");
            Console.WriteLine($"message {Messages.Count} to {chatId}: {text}");
            return Messages.Count;
        }
    }

    public string Picture() => Convert.ToBase64String(Encoding.UTF8.GetBytes(
        string.Join("\n", Messages.Prepend($"session {Status}"))));
}

public static class GatewayApp
{
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var app = builder.Build();
        var apiKey = app.Configuration["ApiKey"];
        var session = new Session();

        app.Use(async (context, next) =>
        {
            if (!string.IsNullOrEmpty(apiKey) && context.Request.Headers["api_key"] != apiKey)
            {
                context.Response.StatusCode = 401;
                await context.Response.WriteAsJsonAsync(new { success = false, error = new { message = "wrong or missing api_key header" } });
                return;
            }
            await next();
        });

        IResult Answer(bool value) => Results.Json(new { success = true, response = value ? "true" : "false" });
        IResult Data(object data) => Results.Json(new { success = true, data });
        IResult Send(string? chatId, string? text, string? problem)
        {
            if (!session.Has(chatId)) return Results.Json(new { success = false, response = "no whatsapp" });
            if (problem != null) return Results.Json(new { success = false, error = new { message = problem } });
            return Results.Json(new { success = true, response = $"true_{chatId}_{session.Record(chatId!, text!)}" });
        }
        IResult SendText(JsonNode? args, string chatKey, string textKey) => Send(Text(args, chatKey), Text(args, textKey),
            string.IsNullOrEmpty(Text(args, textKey)) ? $"{textKey} is empty" : null);
        IResult SendFile(JsonObject b, string kind)
        {
            var path = Text(b, "path");
            return Send(Text(b, "chatId"), $"{kind} {Text(b, "fileName") ?? path} {Text(b, "caption")}",
                File.Exists(path) ? null : $"file '{path}' does not exist");
        }
        IResult Reload(bool newCode)
        {
            session.Reload(newCode);
            return Answer(true);
        }
        var groups = () => Data(session.Network.Accounts.Where(a => a.IsGroup).Select(a => new { a.Id, a.Name }));
        var contacts = () => Data(session.Network.Accounts.Where(a => !a.IsGroup));
        var connected = () => Answer(session.Status == "CONNECTED");
        var business = () => Answer(session.Network.Business);
        var screenshot = () => Data(session.Picture());

        app.MapPost("sendText", (JsonObject b) => SendText(b["args"], "to", "content"));
        app.MapPost("sendVCard", (JsonObject b) => SendText(b["args"], "chatId", "vcard"));
        app.MapPost("isConnected", connected);
        app.MapPost("isBusiness", business);
        app.MapPost("refresh", () => Reload(false));
        app.MapPost("restart", () => Reload(true));
        app.MapGet("screenshot", screenshot);
        app.MapGet("getAllGroups", groups);
        app.MapGet("getAllContacts", contacts);

        app.MapPost("api/sendText", (JsonObject b) => SendText(b, "chatId", "text"));
        app.MapPost("api/sendList", (JsonObject b) => Send(Text(b, "chatId"), $"list {Text(b, "title")} {Text(b, "body")}",
            b["sections"]?.AsArray().Any(s => s?["rows"]?.AsArray().Count > 0) == true ? null : "the list has no rows"));
        app.MapPost("api/sendButtons", (JsonObject b) => Send(Text(b, "chatId"), $"buttons {Text(b, "title")}",
            b["buttons"]?.AsArray().Count > 0 ? null : "the message has no buttons"));
        app.MapPost("api/sendFile", (JsonObject b) => SendFile(b, "file"));
        app.MapPost("api/sendImageAsSticker", (JsonObject b) => SendFile(b, "sticker"));
        app.MapPost("api/sendContactVcard", (JsonObject b) => Send(Text(b, "chatId"), $"contact {Text(b, "name")} {Text(b, "contactsId")}", null));
        app.MapPost("api/hasWhatsapp", (JsonObject b) => session.Has(Text(b, "to"))
            ? Answer(true) : Results.Json(new { success = false, response = "404" }));
        app.MapGet("api/isConnected", connected);
        app.MapGet("api/isBusiness", business);
        app.MapGet("api/getAllGroups", groups);
        app.MapGet("api/getAllContacts", contacts);
        app.MapPost("client/restart", () => Reload(true));
        app.MapPost("client/refresh", () => Reload(false));
        app.MapGet("client/screenshot64", screenshot);
        app.MapGet("client/status", () => Data(new
        {
            status = session.Status,
            subStatus = "READY",
            subStatusDetails = $"{session.Messages.Count} messages sent",
            waState = session.Status,
        }));
        app.MapGet("client/qr", () => Data(new
        {
            urlCode = session.PairingCode,
            base64Image = Convert.ToBase64String(Encoding.UTF8.GetBytes(session.PairingCode)),
            status = session.Status,
            lastStatus = session.LastStatus,
        }));

        return app;
    }

    static string? Text(JsonNode? node, string name) => node?[name]?.GetValue<string>();
}
