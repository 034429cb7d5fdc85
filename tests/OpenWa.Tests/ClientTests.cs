/*
 * Runs the OpenWa clients, in both modes chosen by the isVenom flag, against the in-process
 * gateway stub, which GatewayFixture starts once for the whole class on a free loopback port and
 * guards with an API key. Each test makes its own client with GatewayFixture.Create, calls it, and
 * checks either the gateway's JSON answer or the message log that Screen decodes from the
 * screenshot. All tests share one gateway session, so message counts and earlier log lines depend
 * on test order. For that reason, assertions check only prefixes, suffixes or the result of a
 * single call. The expected ids, names and group counts come from the gateway's accounts.json.
 */
using System.Text;
using Gateway;
using Microsoft.AspNetCore.Builder;
using OpenWa.Models;
using Xunit;

namespace OpenWa.Tests;

public sealed class GatewayFixture : IAsyncLifetime
{
    public const string ApiKey = "test-key";

    /// <summary>
    /// Port 0 lets Kestrel pick a free port, so the real address is known only after StartAsync,
    /// and Url reads it then; the command-line ApiKey becomes configuration that the gateway's
    /// middleware checks against the api_key header.
    /// </summary>
    public WebApplication App { get; } = GatewayApp.Build(new[] { "--urls", "http://127.0.0.1:0", "--ApiKey", ApiKey });

    public string Url => App.Urls.First();

    /// <summary>
    /// A null url falls back to the fixture's address, but an explicit apiKey: null stays null,
    /// which is how ApiKeyIsSent builds a client without a key.
    /// </summary>
    public IWhatsappClient Create(bool isVenom, string url = null, string apiKey = ApiKey) =>
        OpenWaClientFactory.Instance.Create(url ?? Url, apiKey, new OpenWaClientConfiguration(), isVenom);

    /// <summary>
    /// xUnit calls this before the first test of the class and DisposeAsync after the last one, so
    /// every test talks to the same running gateway.
    /// </summary>
    public Task InitializeAsync() => App.StartAsync();

    public Task DisposeAsync() => App.DisposeAsync().AsTask();
}

public class ClientTests : IClassFixture<GatewayFixture>
{
    private const string Ana = "5511999990001@c.us";
    private const string Family = "120363000000000001@g.us";
    private readonly GatewayFixture _gateway;

    public ClientTests(GatewayFixture gateway) => _gateway = gateway;

    /// <summary>
    /// The gateway builds the screenshot as "session CONNECTED" followed by one "chatId: text" line
    /// per recorded message, joined by newlines, then UTF-8 encoded and base64 encoded; this
    /// reverses that encoding.
    /// </summary>
    private static async Task<string> Screen(IWhatsappClient client) =>
        Encoding.UTF8.GetString(Convert.FromBase64String((await client.GetScreenshotAsync()).Data));

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task ConnectionBusinessRefreshAndRestart(bool isVenom)
    {
        var client = _gateway.Create(isVenom);

        // The gateway's status is always CONNECTED, and refresh and restart always answer true;
        // isBusiness answers true only if accounts.json sets Business.
        foreach (var response in new[] { await client.IsConnectedAsync(), await client.IsBusinessAsync(), await client.RefreshAsync(), await client.RestartAsync() })
        {
            Assert.True(response.IsSuccess, response.ToString());
            Assert.Equal("true", response.Response);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task SendTextPreparesTheChatId(bool isVenom)
    {
        var client = _gateway.Create(isVenom);

        // Send answers "true_{chatId}_{count}" only when the chat id exactly matches an account,
        // so this prefix shows that the bare number reached the gateway as Ana's full id; the
        // count depends on earlier tests, so it is not checked.
        Assert.StartsWith($"true_{Ana}_", (await client.SendTextAsync("5511999990001", "hello", null, null, null)).Response);
        Assert.StartsWith($"true_{Family}_", (await client.SendTextAsync(Family, "hello", null, null, null)).Response);
        // An unknown id gets success false with response "no whatsapp", which the test expects
        // NoWhatsapp to flag.
        Assert.True((await client.SendTextAsync("5511000000000", "hello", null, null, null)).NoWhatsapp);
    }

    [Fact]
    public async Task VenomSendVCardReadsTheCardUnlessArgumentsAreGiven()
    {
        var client = _gateway.Create(true);
        const string vcard = "BEGIN:VCARD\nFN:Bruno Lima\nTEL;type=CELL;waid=5511999990002:+55 11 99999-0002\nEND:VCARD";

        // With no contact id or name given, the expected log line shows that the name came from
        // the card's FN and the id from its waid, with the @c.us suffix added.
        Assert.True((await client.SendVCardAsync(Ana, vcard, null, null, null, null, null)).IsSuccess);
        Assert.EndsWith("contact Bruno Lima 5511999990002@c.us", await Screen(client));

        // Explicit arguments take precedence over the card's values.
        Assert.True((await client.SendVCardAsync(Ana, vcard, "5511999990003", "Carla", null, null, null)).IsSuccess);
        Assert.EndsWith("contact Carla 5511999990003@c.us", await Screen(client));

        // The card has no FN and no name is passed, so no contact name is available, and the test
        // expects ArgumentNullException.
        await Assert.ThrowsAsync<ArgumentNullException>(() => client.SendVCardAsync(Ana, "BEGIN:VCARD\nEND:VCARD", "5511999990003", null, null, null, null));
    }

    [Fact]
    public async Task OpenWaSendVCardSendsTheCard()
    {
        var client = _gateway.Create(false);

        // In this mode the card goes to sendVCard, and the gateway records the whole card text as
        // the message, so the log ends with the card's last lines.
        Assert.StartsWith($"true_{Ana}_", (await client.SendVCardAsync("5511999990001", "BEGIN:VCARD\nFN:Bruno Lima\nEND:VCARD", null, null, null, null, null)).Response);
        Assert.EndsWith("FN:Bruno Lima\nEND:VCARD", await Screen(client));
    }

    [Fact]
    public async Task ReceiverHasAccount()
    {
        var client = _gateway.Create(true);

        // hasWhatsapp answers success only when the id sent equals an account id; otherwise it
        // answers success false with response "404".
        Assert.True((await client.ReceiverHasAccountAsync("5511999990002")).IsSuccess);
        Assert.True((await client.ReceiverHasAccountAsync("5511000000000")).NoWhatsapp);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task ScreenshotShowsTheLastMessage(bool isVenom)
    {
        var client = _gateway.Create(isVenom);

        // The text includes isVenom, so each theory case leaves its own last log line even though
        // the session is shared.
        await client.SendTextAsync(Ana, $"screenshot {isVenom}", null, null, null);

        Assert.EndsWith($"{Ana}: screenshot {isVenom}", await Screen(client));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task GroupsAndContacts(bool isVenom)
    {
        var client = _gateway.Create(isVenom);

        var groups = (await client.GetAllGroupsAsync()).Data;
        var contacts = (await client.GetAllContactsAsync()).Data;

        // The gateway returns groups and then non-group contacts in accounts.json order, and
        // projects groups to only Id and Name.
        Assert.Equal(new[] { $"{Family} Family", "120363000000000002@g.us Work" }, groups.Select(g => $"{g.Id} {g.Name}"));
        Assert.Equal(new[] { "Ana Souza", "Bruno Lima", "Carla Dias" }, contacts.Select(c => c.Name));
        Assert.Equal(Ana, contacts[0].Id);
        Assert.False(contacts[0].IsGroup);
    }

    [Fact]
    public async Task SendFileAndSticker()
    {
        var client = _gateway.Create(true);
        // GetTempFileName creates an empty file, so the gateway's File.Exists check passes; after
        // deletion, the same calls fail with "file '{path}' does not exist".
        var path = Path.GetTempFileName();
        try
        {
            Assert.True((await client.SendFileAsync(Ana, path, "report.txt", "caption", null, null, null)).IsSuccess);
            Assert.True((await client.SendImageAsStickerAsync(Ana, path, null, null, null)).IsSuccess);
        }
        finally
        {
            File.Delete(path);
        }

        var file = await client.SendFileAsync(Ana, path, "report.txt", "caption", null, null, null);
        var sticker = await client.SendImageAsStickerAsync(Ana, path, null, null, null);
        Assert.False(file.IsSuccess);
        Assert.Contains(path, file.Error.Message);
        Assert.False(sticker.IsSuccess);
        Assert.Contains(path, sticker.Error.Message);
    }

    [Fact]
    public async Task ListAndButtonsPrepareTheCallersModel()
    {
        var client = _gateway.Create(true);
        // The gateway rejects a list unless some section has at least one row, and rejects buttons
        // unless at least one button is given.
        var list = new WaSendListModel
        {
            ChatId = "5511999990001",
            ButtonText = "Open",
            Title = "Menu",
            Sections = new() { new Section { Title = "Food", Rows = new() { new Row { Title = "Pizza" } } } },
        };
        var buttons = new WaSendButtonModel
        {
            ChatId = "5511999990001",
            Title = "Pick",
            Buttons = new() { new ButtonContent { Id = "1", Title = "Yes" } },
        };

        Assert.True((await client.SendListAsync(list)).IsSuccess);
        Assert.True((await client.SendButtonsAsync(buttons)).IsSuccess);
        // The client writes the prepared full chat id back into the caller's model.
        Assert.Equal(Ana, list.ChatId);
        Assert.Equal(Ana, buttons.ChatId);
    }

    [Fact]
    public async Task StateAndQrCodeChangeAfterRestart()
    {
        var client = _gateway.Create(true);

        Assert.Equal("CONNECTED", (await client.GetStateAsync()).Data.WaState);
        // Restart sets LastStatus to the CONNECTED status and replaces the pairing code with a new
        // random hex code; base64Image is that code's UTF-8 bytes encoded as base64. The restart
        // makes LastStatus CONNECTED even when no earlier test did.
        var before = (await client.GetQrAsync()).Data;
        await client.RestartAsync();
        var after = (await client.GetQrAsync()).Data;

        Assert.NotEqual(before.UrlCode, after.UrlCode);
        Assert.Equal(after.UrlCode, Encoding.UTF8.GetString(Convert.FromBase64String(after.Base64Image)));
        Assert.Equal("CONNECTED", after.LastStatus);
    }

    [Fact]
    public async Task ApiKeyIsSent()
    {
        Assert.True((await _gateway.Create(false).IsConnectedAsync()).IsSuccess);
        // Without the header, the gateway answers 401 with a JSON error, and the client is
        // expected to throw ApiException rather than return a failure.
        await Assert.ThrowsAsync<ApiException>(() => _gateway.Create(false, apiKey: null).IsConnectedAsync());
    }

    [Fact]
    public async Task VenomAcceptsTheRootOrTheApiAddress()
    {
        // Both the root address and the root with "/api" must reach the gateway's api/getAllGroups
        // route, which returns the two groups from accounts.json.
        foreach (var url in new[] { _gateway.Url, _gateway.Url + "/api" })
        {
            Assert.Equal(2, (await _gateway.Create(true, url).GetAllGroupsAsync()).Data.Length);
        }
    }
}
