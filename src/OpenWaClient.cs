/*
 * HTTP client for the remote messaging API, built on the base class's request helpers. Each
 * working call names the remote method, builds a POST or GET request through GeneratePostRequest
 * or GenerateGetRequest, and awaits ExecuteAsync for the typed reply. Send calls first normalise
 * the recipient with PrepareTo and then wrap it with the content in a request model serialized as
 * the JSON body. Any transport failure surfaces as an ApiException raised by ExecuteAsync.
 */
using OpenWa.Models;
using RestSharp;
using System;
using System.Threading.Tasks;

namespace OpenWa
{
    public class OpenWaClient : BaseApiClient, IWhatsappClient
    {
        /// <summary>
        /// Uses the shared default configuration and sends no api_key header.
        /// </summary>
        public OpenWaClient(string baseUrl) : base(baseUrl)
        {
        }
        public OpenWaClient(string baseUrl, OpenWaClientConfiguration configuration) : base(baseUrl, configuration)
        {
        }

        /// <summary>
        /// When apiKey is not blank, it is sent as the api_key header on every request.
        /// </summary>
        public OpenWaClient(string baseUrl, string apiKey, OpenWaClientConfiguration configuration) : base(baseUrl, apiKey, configuration)
        {

        }

        public async override Task<OpenWaResponse> SendTextAsync(string to, string content, string? msgId, string? refId, string? replyMessageId)
        {
            to = PrepareTo(to);
            // The request path and its timeout key are both "sendText".
            var request = GeneratePostRequest("sendText", new SendTextModel(to, content));

            return await ExecuteAsync<OpenWaResponse>(request);
        }

        public async override Task<OpenWaResponse> SendVCardAsync(string to, string vcard, string contactMobile, string contactName, string? msgId, string? refId, string? replyMessageId)
        {
            to = PrepareTo(to);
            // The recipient and the vCard text form the JSON body of the sendVCard POST.
            var request = GeneratePostRequest("sendVCard", new SendVCardModel(to, vcard));

            return await ExecuteAsync<OpenWaResponse>(request);
        }

        public override Task<OpenWaResponse> ReceiverHasAccountAsync(string to)
        {
            throw new NotImplementedException();
        }
        public async override Task<OpenWaResponse> IsConnectedAsync()
        {
            // Status and control calls send a POST with no body and read the reply as
            // OpenWaResponse.
            var request = GeneratePostRequest("isConnected");

            return await ExecuteAsync<OpenWaResponse>(request);
        }
        public async override Task<OpenWaResponse> IsBusinessAsync()
        {
            var request = GeneratePostRequest("isBusiness");

            return await ExecuteAsync<OpenWaResponse>(request);
        }
        public async override Task<OpenWaResponse> RefreshAsync()
        {
            // Setting MethodsTimeout["refresh"] gives this request its own timeout instead of
            // RequestTimeout.
            var request = GeneratePostRequest("refresh");

            return await ExecuteAsync <OpenWaResponse>(request);
        }
        public async override Task<OpenWaResponse> RestartAsync()
        {
            var request = GeneratePostRequest("restart");

            return await ExecuteAsync<OpenWaResponse>(request);
        }
        public async override Task<OpenWaResponse<string?>> GetScreenshotAsync()
        {
            // A GET with no query parameters, whose reply payload is typed as a nullable string.
            var request = GenerateGetRequest("screenshot");

            return await ExecuteAsync<OpenWaResponse<string?>>(request);
        }
        public async override Task<ChatGroupResponse> GetAllGroupsAsync()
        {
            // Listings are fetched by GET and deserialized straight into their response types.
            var request = GenerateGetRequest("getAllGroups");

            return await ExecuteAsync<ChatGroupResponse>(request);
        }
        public async override Task<ChatContactResponse> GetAllContactsAsync()
        {
            var request = GenerateGetRequest("getAllContacts");

            return await ExecuteAsync<ChatContactResponse>(request);
        }
        public override Task<OpenWaResponse> SendFileAsync(string to, string? path, string? filename, string? caption, string? msgId, string? refId, string? replyMessageId)
        {
            throw new NotImplementedException();
        }

        public override Task<OpenWaResponse> SendImageAsStickerAsync(string to, string? path, string? msgId, string? refId, string? replyMessageId)
        {
            throw new NotImplementedException();
        }

        public override Task<StateResponse> GetStateAsync()
        {
            throw new NotImplementedException();
        }

        public override Task<QrResponse> GetQrAsync()
        {
            throw new NotImplementedException();
        }

        public override Task<OpenWaResponse> SendListAsync(WaSendListModel model)
        {
            throw new NotImplementedException();
        }

        public override Task<OpenWaResponse> SendButtonsAsync(WaSendButtonModel model)
        {
            throw new NotImplementedException();
        }
    }
}
