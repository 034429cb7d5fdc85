/*
 * Sends WhatsApp messages and queries a session over a REST server. Each request is built with the
 * base client's request helpers and run with ExecuteAsync. The base URL is stored without a
 * trailing "api/", and each call prefixes its method name with "api/" for messaging and queries or
 * "client/" for session control, so both groups share one root. Send methods pass recipient
 * numbers through PrepareTo and then post a payload model, while queries issue GETs and
 * deserialize into the matching response type. The vCard overload reads the contact's name and
 * number out of the raw card text when they are not supplied.
 */
using OpenWa.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
#pragma warning disable CS1591

namespace OpenWa
{
    /// <summary>
    /// Most public members override BaseApiClient methods; the six-string SendVCardAsync is an
    /// added virtual overload.
    /// </summary>
    public class VenomClient : BaseApiClient, IWhatsappClient
    {
        /// <summary>
        /// Endpoint groups: messaging and queries sit under "api/", session control (restart,
        /// refresh, status, qr, screenshot) under "client/".
        /// </summary>
        private const string API = "api/";
        private const string CLIENT_API = "client/";

        /// <summary>
        /// Appends value unless the slash-normalized URL already ends with it, compared
        /// case-insensitively, so a URL ending in "API/" with value "api/" comes back unchanged
        /// instead of gaining a second segment.
        /// </summary>
        public static string EnsureEndsWith(string baseUrl, string value)
        {
            baseUrl = baseUrl.EnsureEndsWith('/');
            if (!baseUrl.EndsWith(value, StringComparison.InvariantCultureIgnoreCase))
                return baseUrl + value;
            else
                return baseUrl;
        }

        public static string EnsureEndsWithoutApi(string baseUrl)
        {
            baseUrl = baseUrl.EnsureEndsWith('/');
            if (baseUrl.EndsWith(API, StringComparison.InvariantCultureIgnoreCase))
                return baseUrl.Substring(0, baseUrl.Length - API.Length);
            else
                return baseUrl;
        }

        /// <summary>
        /// Every constructor strips the "api/" suffix before the base class receives the URL, so
        /// callers may pass either the root or the api address.
        /// </summary>
        public VenomClient(string baseUrl)
            : base(EnsureEndsWithoutApi(baseUrl))
        {
        }

        public VenomClient(string baseUrl, OpenWaClientConfiguration configuration)
            : base(EnsureEndsWithoutApi(baseUrl), configuration)
        {
        }

        public VenomClient(string baseUrl, string apiKey, OpenWaClientConfiguration configuration)
            : base(EnsureEndsWithoutApi(baseUrl), apiKey, configuration)
        {
        }

        /// <summary>
        /// Prefixes "api/" to the method name, so sendText becomes "api/sendText" relative to the
        /// root; virtual so a subclass can reroute endpoints.
        /// </summary>
        protected virtual RestRequest GenerateApiGetRequest(string methodName, params KeyValuePair<string, string>[] parameters)
        {
            return GenerateGetRequest(API + methodName, parameters);
        }

        protected virtual RestRequest GenerateApiPostRequest(string methodName, object body = null)
        {
            return GeneratePostRequest(API + methodName, body);
        }

        /// <summary>
        /// Same pattern under "client/", used for restart, refresh, status, qr and screenshot64.
        /// </summary>
        protected virtual RestRequest GenerateClientGetRequest(string methodName, params KeyValuePair<string, string>[] parameters)
        {
            return GenerateGetRequest(CLIENT_API + methodName, parameters);
        }

        protected virtual RestRequest GenerateClientPostRequest(string methodName, object body = null)
        {
            return GeneratePostRequest(CLIENT_API + methodName, body);
        }

        public override async Task<OpenWaResponse> SendTextAsync(string to, string content, string msgId = null, string refId = null, string replyMessageId = null)
        {
            // The recipient goes through PrepareTo before it is placed in the body, as in each
            // send method here.
            to = PrepareTo(to);

            var request = GenerateApiPostRequest("sendText", new VenomSendTextModel()
                {
                    ChatId = to,
                    Text = content,
                    MsgId = msgId,
                    RefId = refId,
                    ReplyMessageId = replyMessageId
                }
            );
            return await ExecuteAsync<OpenWaResponse>(request);
        }

        public override async Task<OpenWaResponse> SendListAsync(WaSendListModel model)
        {
            // Overwrites ChatId on the caller's own model, so after the call the caller's object
            // holds the prepared id; the model is then posted as it is.
            model.ChatId = PrepareTo(model.ChatId);

            var request = GenerateApiPostRequest("sendList", model);
            return await ExecuteAsync<OpenWaResponse>(request);
        }

        public override async Task<OpenWaResponse> SendButtonsAsync(WaSendButtonModel model)
        {
            // Same in-place rewrite of the caller's model as in SendListAsync.
            model.ChatId = PrepareTo(model.ChatId);

            var request = GenerateApiPostRequest("sendButtons", model);
            return await ExecuteAsync<OpenWaResponse>(request);
        }

        public override async Task<OpenWaResponse> SendFileAsync(string to, string path, string filename, string? caption = null, string? msgId = null, string? refId = null, string? replyMessageId = null)
        {
            to = PrepareTo(to);

            var request = GenerateApiPostRequest("sendFile", new VenomSendFileModel()
                {
                    ChatId = to,
                    Path = path,
                    FileName = filename,
                    Caption = caption,
                    MsgId = msgId,
                    RefId = refId,
                    ReplyMessageId = replyMessageId
                }
            );
            return await ExecuteAsync<OpenWaResponse>(request);
        }

        public override async Task<OpenWaResponse> SendImageAsStickerAsync(string to, string path, string? msgId = null, string? refId = null, string? replyMessageId = null)
        {
            to = PrepareTo(to);

            // Reuses the file payload model but leaves FileName and Caption unset.
            var request = GenerateApiPostRequest("sendImageAsSticker", new VenomSendFileModel()
                {
                   ChatId = to,
                   Path = path,
                   MsgId = msgId,
                   RefId = refId,
                   ReplyMessageId = replyMessageId
                }
            );
            return await ExecuteAsync<OpenWaResponse>(request);
        }

        public virtual async Task<OpenWaResponse> SendVCardAsync(string to, string contactMobile, string contactName, string msgId = null, string refId = null, string replyMessageId = null)
        {
            to = PrepareTo(to);
            // The contact number is prepared like a recipient because it is sent as ContactsId.
            contactMobile = PrepareTo(contactMobile);

            var request = GenerateApiPostRequest("sendContactVcard", new VenomSendVCardModel()
                {
                    ChatId = to,
                    ContactsId = contactMobile,
                    Name = contactName
                }
            );
            return await ExecuteAsync<OpenWaResponse>(request);
        }

        public override async Task<OpenWaResponse> SendVCardAsync(string to, string vcard, string? contactMobile = null, string? contactName = null, string? msgId = null, string? refId = null, string? replyMessageId = null)
        {
            // A missing name is read from the text after "FN:" up to the next newline. For
            // example, "FN:Test\nTEL;waid=5511:+55 11\n" yields the name "Test", and the mobile
            // "5511" from the text after "waid=" up to ":".
            contactName ??= GetDataFromVCard(vcard, "FN:");
            // Throws when the name was neither passed nor found in the card, which includes a null
            // vcard.
            if (contactName == null) throw new ArgumentNullException(nameof(contactName));

            contactMobile ??= GetDataFromVCard(vcard, "waid=", ":");
            if (contactMobile == null) throw new ArgumentNullException(nameof(contactMobile));

            // Resolves to the six-string overload above, which builds and sends the request.
            return await SendVCardAsync(to, contactMobile, contactName, msgId, refId, replyMessageId);
        }

        public override async Task<OpenWaResponse> ReceiverHasAccountAsync(string to)
        {
            to = PrepareTo(to);

            // The body is an anonymous object with a single to property.
            var request = GenerateApiPostRequest("hasWhatsapp", new { to });
            return await ExecuteAsync<OpenWaResponse>(request);
        }

        public override async Task<OpenWaResponse> IsConnectedAsync()
        {
            return await ExecuteAsync<OpenWaResponse>(
                GenerateApiGetRequest("isConnected")
            );
        }

        public override async Task<OpenWaResponse> IsBusinessAsync()
        {
            return await ExecuteAsync<OpenWaResponse>(
                GenerateApiGetRequest("isBusiness")
            );
        }

        public override async Task<OpenWaResponse> RestartAsync()
        {
            // Session control posts to client/ with no body.
            return await ExecuteAsync<OpenWaResponse>(
                GenerateClientPostRequest("restart", null)
            );
        }

        public override async Task<OpenWaResponse> RefreshAsync()
        {
            return await ExecuteAsync<OpenWaResponse>(
                GenerateClientPostRequest("refresh", null)
            );
        }

        public override async Task<OpenWaResponse<string>> GetScreenshotAsync()
        {
            return await ExecuteAsync<OpenWaResponse<string>>(
                GenerateClientGetRequest("screenshot64")
            ); 
        }

        public override async Task<ChatGroupResponse> GetAllGroupsAsync()
        {
            return await ExecuteAsync<ChatGroupResponse>(
                GenerateApiGetRequest("getAllGroups")
            );
        }

        public override async Task<ChatContactResponse> GetAllContactsAsync()
        {
            return await ExecuteAsync<ChatContactResponse>(
                GenerateApiGetRequest("getAllContacts")
            );
        }

        public override async Task<StateResponse> GetStateAsync()
        {
            return await ExecuteAsync<StateResponse>(
                GenerateClientGetRequest("status")
            );
        }

        public override async Task<QrResponse> GetQrAsync()
        {
            return await ExecuteAsync<QrResponse>(
                GenerateClientGetRequest("qr")
            );
        }

        /// <summary>
        /// Returns the text between the first occurrence of field and the next lastSplit after it.
        /// Trace: vcard "FN:Test\n" with field "FN:" gives start 0+3=3, newline at 7, length 7-3=4,
        /// result "Test".
        /// </summary>
        private string? GetDataFromVCard(string? vcard, string field, string lastSplit = "\n")
        {
            if (vcard == null) return null;

            var startIndex = vcard.IndexOf(field);

            if (startIndex < 0) return null;

            startIndex += field.Length;

            var endIndex = vcard.IndexOf(lastSplit, startIndex);

            // Turns the end position into a length. If lastSplit is absent, IndexOf gives -1, the
            // length goes negative and null is returned. A terminator right after the field gives
            // length 0, so an empty string comes back instead of null, and the callers' null
            // checks then do not throw.
            endIndex -= startIndex;

            if (endIndex < 0) return null;

            return vcard.Substring(startIndex, endIndex);
        }
    }
}
