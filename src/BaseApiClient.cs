/*
 * Shared base for the API clients. Each constructor builds one RestClient from the base URL, the
 * configuration's overall timeout and, when given, an api_key default header. Derived clients
 * build requests with GeneratePostRequest or GenerateGetRequest, where each request's timeout
 * comes from a per-method setting or from RequestTimeout. They then pass the request to
 * ExecuteAsync, which deserializes the JSON reply into the requested type. A transport failure
 * becomes an ApiException whose WebExceptionStatus is mapped from the underlying error.
 */
using Newtonsoft.Json;
using OpenWa.Models;
using RestSharp;
using RestSharp.Serializers.NewtonsoftJson;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace OpenWa
{
    public abstract class BaseApiClient
    {
        protected readonly RestClientOptions _clientOptions;
        protected readonly RestClient _client;
        protected readonly string _apiKey;
        protected readonly OpenWaClientConfiguration _configuration;
        protected readonly string _baseUrl;

        /// <summary>
        /// Domain suffix of a contact chat id
        /// </summary>
        public static readonly string ContactDomain = "@c.us";

        /// <summary>
        /// Domain suffix of a group chat id
        /// </summary>
        public static readonly string GroupDomain = "@g.us";

        /// <summary>
        /// Failures are read from the response's ErrorException rather than caught, and are wrapped
        /// into an ApiException with the mapped status, the base URL and the inner message.
        /// </summary>
        public async Task<T> ExecuteAsync<T>(RestRequest request) where T : new()
        {
            var response = await _client.ExecuteAsync<T>(request);

            if (response.ErrorException != null)
            {
                throw new ApiException(GetWebExceptionStatus(response.ErrorException), $"Error retrieving response from '{_baseUrl}'. Check inner details for more info.\r\n{response.ErrorException.Message}", response.ErrorException);
            }

            return response.Data;
        }

        public abstract Task<OpenWaResponse> IsConnectedAsync();
        public abstract Task<OpenWaResponse> IsBusinessAsync();
        public abstract Task<OpenWaResponse> RefreshAsync();
        public abstract Task<OpenWaResponse> RestartAsync();
        public abstract Task<OpenWaResponse> SendTextAsync(string to, string content, string? msgId, string? refId, string? replyMessageId);
        public abstract Task<OpenWaResponse> SendVCardAsync(string to, string vcard, string contactMobile, string contactName, string? msgId, string? refId, string? replyMessageId);
        public abstract Task<OpenWaResponse> ReceiverHasAccountAsync(string to);
        public abstract Task<OpenWaResponse<string?>> GetScreenshotAsync();
        public abstract Task<ChatGroupResponse> GetAllGroupsAsync();
        public abstract Task<ChatContactResponse> GetAllContactsAsync();
        public abstract Task<OpenWaResponse> SendFileAsync(string to, string? path, string? filename, string? caption, string? msgId, string? refId, string? replyMessageId);
        public abstract Task<OpenWaResponse> SendListAsync(WaSendListModel model);
        public abstract Task<OpenWaResponse> SendButtonsAsync(WaSendButtonModel model);
        public abstract Task<OpenWaResponse> SendImageAsStickerAsync(string to, string? path, string? msgId, string? refId, string? replyMessageId);
        public abstract Task<StateResponse> GetStateAsync();
        public abstract Task<QrResponse> GetQrAsync();

        protected virtual string PrepareTo(string to)
        {
            if (!to.EndsWith(ContactDomain) && !to.EndsWith(GroupDomain))
            {
                return to + ContactDomain;
            }

            return to;
        }

        /// <summary>
        /// Uses the shared default configuration and sets no API key.
        /// </summary>
        protected BaseApiClient(string baseUrl) : this(baseUrl, OpenWaClientConfiguration.Instance)
        {
        }

        /// <summary>
        /// With no API key, no api_key header is added.
        /// </summary>
        protected BaseApiClient(string baseUrl, OpenWaClientConfiguration configuration) : this(baseUrl, null, configuration)
        {
        }

        protected BaseApiClient(string baseUrl, string? apiKey, OpenWaClientConfiguration configuration)
        {
            _baseUrl = baseUrl;
            _apiKey = apiKey;

            // A null configuration falls back to the shared static instance, so callers can pass
            // null for the defaults.
            if (configuration == null)
            {
                _configuration = OpenWaClientConfiguration.Instance;
            }
            else
            {
                _configuration = configuration;
            }

            // Timeout bounds the client as a whole, while each request also sets its own Timeout
            // in the request builders below.
            _clientOptions = new RestClientOptions(_baseUrl)
            {
                MaxTimeout = _configuration.Timeout,
            };

            // Newtonsoft.Json handles both the request bodies and the deserialization of
            // responses.
            _client = new RestClient(_clientOptions).UseNewtonsoftJson();

            // A null, empty or whitespace key sends no header; otherwise every request from this
            // client carries it.
            if (!String.IsNullOrWhiteSpace(_apiKey))
            {
                _client.AddDefaultHeader("api_key", _apiKey);
            }
        }

        protected virtual WebExceptionStatus? GetWebExceptionStatus(Exception errorException)
        {
            // TaskCanceledException derives from OperationCanceledException, so cancellations map
            // to Timeout. A WebException yields its own status, and any other exception yields
            // null.
            if (errorException is OperationCanceledException)
            {
                return WebExceptionStatus.Timeout;
            }

            return (errorException as WebException)?.Status;
        }

        protected virtual RestRequest GeneratePostRequest(string methodName, object? body = null)
        {
            // methodName is both the relative resource path and the key for per-method timeouts.
            // For example, MethodsTimeout["restart"] = 30000 gives that request 30000 ms, while
            // other requests keep RequestTimeout, which is 10000 by default.
            var request = new RestRequest(methodName, Method.Post)
            {
                Timeout = _configuration.GetMethodTimeout(methodName, _configuration.RequestTimeout),
            };

            // Without a body, the POST is sent with no JSON payload.
            if (body != null)
            {
                request.AddJsonBody(body);
            }

            return request;
        }

        protected virtual RestRequest GenerateGetRequest(string methodName, params KeyValuePair<string, string>[] parameters)
        {
            var request = new RestRequest(methodName, Method.Get)
            {
                Timeout = _configuration.GetMethodTimeout(methodName, _configuration.RequestTimeout),
            };

            // Calling with no arguments gives an empty array, so this check only skips an explicit
            // null.
            if (parameters != null)
            {

                foreach (var item in parameters)
                {
                    // Each pair becomes a query parameter, and the true argument asks for its
                    // value to be URL-encoded.
                    request.AddQueryParameter(item.Key, item.Value, true);
                }
            }

            return request;
        }
    }
}
