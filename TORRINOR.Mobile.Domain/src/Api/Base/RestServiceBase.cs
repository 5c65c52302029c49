/*
 * Wraps one HttpClient in blocking helpers that build a request, send it and turn the reply into
 * an ApiResult holding a status code, an error dictionary and typed data. Derived classes supply
 * the bearer token and the timeout. Each call runs CreateRequest, then the send, then
 * DeserializeResponse for 200/204 or OnProcessError for any other status. Exceptions thrown while
 * sending are caught and returned as a 502 result with a "Connection" entry. Downloads go through
 * ExecuteStreamRequest, which hands the open response stream to a FileContentModel that the caller
 * disposes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using TORRINOR.Mobile.Infrastructure.Common.Log;
using TORRINOR.Mobile.Infrastructure.RESTClient.Converters;
using TORRINOR.Mobile.Infrastructure.RESTClient.Models;
using Newtonsoft.Json;

namespace TORRINOR.Mobile.Domain.Api.Base
{
    /// <summary>
    /// Subclasses implement AuthorizationToken and TimeoutMilliseconds. The token is read on every
    /// request; the timeout is read once, at construction.
    /// </summary>
    public abstract class RestServiceBase
    {
        /// <summary>
        /// Used for send failures, for success bodies that fail to deserialize, and by
        /// DefaultUnknownError.
        /// </summary>
        private const string UnknownReloginErrorMessage = "Unknown error, please try again later or re-login in the app.";
        private const string UnauthorizedErrorMessage = "Unauthorized.";

        /// <summary>
        /// One client per service instance, reused for every call made through it.
        /// </summary>
        private readonly HttpClient _httpClient = new HttpClient();

        private const string ConnectionErrorMessage =
            "You don’t have a reliable connection to the Internet or server is offline. Please try again later.";

        protected RestServiceBase()
        {
            // This calls the derived TimeoutMilliseconds override before the derived constructor
            // body runs, so the override must not depend on fields that constructor sets.
            // HttpClient accepts a Timeout change only before its first request.
            _httpClient.Timeout = TimeSpan.FromMilliseconds(TimeoutMilliseconds);
        }

        protected abstract string AuthorizationToken { get; }
        protected abstract int TimeoutMilliseconds { get; }

        /// <summary>
        /// Used for calls whose reply carries no data to read; it reuses the generic path with
        /// NoContentData as the data type.
        /// </summary>
        protected ApiResult ExecuteRequest(string url, HttpMethod httpMethod = null, object body = null,
            FileContentModel fileContentModel = null)
        {
            return ExecuteRequest<NoContentData>(url, httpMethod, body, fileContentModel);
        }

        protected ApiResult<TData> ExecuteRequest<TData>(string url, HttpMethod httpMethod = null, object body = null,
            FileContentModel fileContentModel = null)
        {
            HttpRequestMessage request = CreateRequest(url, httpMethod, body, fileContentModel);
            LogRequest(request);

            HttpResponseMessage responseMessage;

            try
            {
                // Blocks on the async send. Exceptions arrive wrapped in AggregateException, and
                // the catch below treats them like any other exception.
                responseMessage = _httpClient.SendAsync(request).Result;
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                // A timeout, DNS failure or refused connection is returned as 502 with a single
                // "Connection" key rather than rethrown.
                HttpStatusCode statusCode = HttpStatusCode.BadGateway;
                Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();
                errors.Add("Connection", new List<string>() {UnknownReloginErrorMessage});
                return new ApiResult<TData>(statusCode, errors, default);
            }

            // Read before the status check so the success and error paths see the same text; a
            // missing or unreadable body becomes an empty string.
            string content = ReadResponseStringContent(responseMessage);
            LogResponse(responseMessage, content);

            // Only 200 and 204 count as success. Any other code, including other 2xx codes such as
            // 201, goes to OnProcessError.
            if ((int) responseMessage.StatusCode == 200 || (int) responseMessage.StatusCode == 204)
            {
                return DeserializeResponse<TData>(responseMessage, content);
            }
            else
            {
                return OnProcessError<TData>(responseMessage, content);
            }
        }

        /// <summary>
        /// Always a GET, with the body returned as a stream instead of text. On success the stream
        /// is not disposed here: it passes to the returned FileContentModel, whose Dispose closes
        /// it.
        /// </summary>
        protected ApiResult<FileContentModel> ExecuteStreamRequest(string url)
        {
            HttpRequestMessage request = CreateRequest(url, HttpMethod.Get);
            LogRequest(request);

            HttpResponseMessage responseMessage;

            try
            {
                responseMessage = _httpClient.SendAsync(request).Result;
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                HttpStatusCode statusCode = HttpStatusCode.BadGateway;
                Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();
                errors.Add("Connection", new List<string>() {UnknownReloginErrorMessage});
                return new ApiResult<FileContentModel>(statusCode, errors, null);
            }

            if ((int) responseMessage.StatusCode == 200 || (int) responseMessage.StatusCode == 204)
            {
                // If there is no content or the read throws, this is null, and the
                // FileContentModel constructor below then throws ArgumentNullException, which this
                // method does not catch.
                Stream stream = ReadResponseStreamContent(responseMessage);
                LogResponse(responseMessage);

                // Takes the filename* parameter of Content-Disposition when it is present and
                // non-empty.
                var fileName = responseMessage.Content?.Headers?.ContentDisposition?.FileNameStar;

                if (string.IsNullOrEmpty(fileName))
                {
                    // Falls back to the last segment of the request path, e.g.
                    // /api/expenses/7/receipt.jpg gives receipt.jpg. A path ending in / gives an
                    // empty name, which the constructor accepts.
                    fileName = Path.GetFileName(responseMessage.RequestMessage.RequestUri.LocalPath);
                }

                return new ApiResult<FileContentModel>(responseMessage.StatusCode, null,
                    new FileContentModel(fileName, stream));
            }
            else
            {
                var content = ReadResponseStringContent(responseMessage);
                LogResponse(responseMessage);
                return OnProcessError<FileContentModel>(responseMessage, content);
            }
        }

        /// <summary>
        /// Builds the message but does not send it. body and fileContentModel are mutually
        /// exclusive; if both are null, the request has no content.
        /// </summary>
        private HttpRequestMessage CreateRequest(string url, HttpMethod httpMethod, object body = null,
            FileContentModel fileContentModel = null)
        {
            if (body != null && fileContentModel != null)
            {
                throw new ArgumentException("Request can not have body and fileContentModel at the same time.");
            }

            // Requests given no verb are GETs.
            HttpRequestMessage request = new HttpRequestMessage(httpMethod ?? HttpMethod.Get, url);

            if (!string.IsNullOrEmpty(AuthorizationToken))
            {
                // Skipped when the token is null or empty. The property is read twice here, so it
                // should return the same value on consecutive reads.
                request.Headers.Add("authorization", "Bearer " + AuthorizationToken);
            }

            if (body != null)
            {
                // Serialized with default Json.NET settings, unlike the custom settings used when
                // reading responses.
                request.Content = new StringContent(JsonConvert.SerializeObject(body), System.Text.Encoding.UTF8,
                    "application/json");
            }

            if (fileContentModel != null)
            {
                // A single multipart part named "file", whose file name is fileContentModel.Name.
                // The caller's stream is wrapped, not copied, so it is read from its current
                // position when the request is sent.
                request.Content = new MultipartFormDataContent()
                {
                    {new StreamContent(fileContentModel.Stream), "file", fileContentModel.Name}
                };
            }

            return request;
        }

        /// <summary>
        /// Never returns null. Missing content and read failures both give an empty string, which
        /// OnProcessError treats as having no error body.
        /// </summary>
        private string ReadResponseStringContent(HttpResponseMessage responseMessage)
        {
            if (responseMessage.Content == null)
            {
                return string.Empty;
            }

            try
            {
                return responseMessage.Content.ReadAsStringAsync().Result;
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns null instead of throwing; ExecuteStreamRequest passes that null to the
        /// FileContentModel constructor.
        /// </summary>
        private Stream ReadResponseStreamContent(HttpResponseMessage responseMessage)
        {
            if (responseMessage.Content == null)
            {
                return null;
            }

            try
            {
                return responseMessage.Content.ReadAsStreamAsync().Result;
            }
            catch (Exception e)
            {
                LogHelper.Error(e);
                return null;
            }
        }

        /// <summary>
        /// With null content, the success status is kept and the data is default. Otherwise the
        /// JSON is read with nulls ignored and a depth limit of 15. Any parse failure, including
        /// nesting deeper than 15, turns the success into 400 with the generic "Connection"
        /// message.
        /// </summary>
        private ApiResult<TData> DeserializeResponse<TData>(HttpResponseMessage responseMessage, string content)
        {
            if (responseMessage.Content == null)
            {
                return new ApiResult<TData>(responseMessage.StatusCode, null, default);
            }
            else
            {
                try
                {
                    var settings = new JsonSerializerSettings()
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                        MaxDepth = 15
                    };
                    // Added on each call because the settings object is rebuilt each time.
                    settings.Converters.Add(new XmlTimeSpanConverter());
                    TData data = JsonConvert.DeserializeObject<TData>(content, settings);
                    return new ApiResult<TData>(responseMessage.StatusCode, null, data);
                }
                catch (Exception e)
                {
                    LogHelper.Error(e);
                    HttpStatusCode statusCode = HttpStatusCode.BadRequest;
                    Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();
                    errors.Add("Connection", new List<string>() {UnknownReloginErrorMessage});
                    return new ApiResult<TData>(statusCode, errors, default);
                }
            }
        }

        /// <summary>
        /// Maps a non-success reply to an ApiResult, and the order of checks matters. 401 is
        /// handled before the body is parsed. Then 400/404/500 return the server's own error
        /// dictionary, and 502/504 get a fixed connection message. Everything else falls back to
        /// the parsed body or the default unknown error.
        /// </summary>
        private ApiResult<TData> OnProcessError<TData>(HttpResponseMessage responseMessage, string content)
        {
            if ((int) responseMessage.StatusCode == 401)
            {
                Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();
                errors.Add("Global", new List<string>() {UnauthorizedErrorMessage});
                return new ApiResult<TData>(responseMessage.StatusCode, errors, default);
            }

            Dictionary<string, List<string>> errorData = null;

            if (!string.IsNullOrEmpty(content))
            {
                try
                {
                    // Expects a JSON object that maps a field name to a list of messages, e.g.
                    // {"Email":["Required"]}. Any other shape is logged and leaves errorData null.
                    errorData = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(content);
                }
                catch (Exception e)
                {
                    LogHelper.Error(e);
                }
            }

            // If there is some error message from API
            if ((int) responseMessage.StatusCode == 400 || (int) responseMessage.StatusCode == 500 ||
                (int) responseMessage.StatusCode == 404)
            {
                try
                {
                    // errorData can be null here when the body was empty or not in that shape; no
                    // default message is substituted for these three codes.
                    return new ApiResult<TData>(responseMessage.StatusCode, errorData, default);
                }
                catch (Exception e)
                {
                    LogHelper.Error(e);
                }
            }

            if ((int) responseMessage.StatusCode == 404)
            {
                return new ApiResult<TData>(responseMessage.StatusCode, errorData ?? DefaultUnknownError(),
                    default);
            }

            // For 502 and 504 the body is ignored; the original status is kept and paired with the
            // connection message.
            if ((int) responseMessage.StatusCode == 502 || (int) responseMessage.StatusCode == 504)
            {
                HttpStatusCode statusCode = responseMessage.StatusCode;
                Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();
                errors.Add("Connection", new List<string>() {ConnectionErrorMessage});
                return new ApiResult<TData>(statusCode, errors, default);
            }

            // Example: a 503 carrying an HTML page fails to parse, so the result is 503 with
            // "Global" and the unknown-error text.
            return new ApiResult<TData>(responseMessage.StatusCode, errorData ?? DefaultUnknownError(),
                default);
        }

        /// <summary>
        /// Builds a new dictionary on each call, so no two results share one mutable error list.
        /// </summary>
        private Dictionary<string, List<string>> DefaultUnknownError()
        {
            Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();
            errors.Add("Global", new List<string>() {UnknownReloginErrorMessage});
            return errors;
        }

        private void LogRequest(HttpRequestMessage request, string content = null)
        {
            // Logs only the verb and URI; headers and bodies are not written.
            LogHelper.Info($"[API] >>> {(request.Method)} {(request.RequestUri)}");
        }

        private void LogResponse(HttpResponseMessage response, string content = null)
        {
            LogHelper.Info($"[API] <<< {(response.RequestMessage?.Method)} {response.RequestMessage?.RequestUri} {response.StatusCode}");
        }

        /// <summary>
        /// Pairs a name with a stream and is used both for uploads and for downloads. Both values
        /// must be non-null. Dispose closes the stream, so whoever holds the instance owns the
        /// stream.
        /// </summary>
        public class FileContentModel : IDisposable
        {
            public FileContentModel(string name, Stream stream)
            {
                Name = name ?? throw new ArgumentNullException(nameof(name));
                Stream = stream ?? throw new ArgumentNullException(nameof(stream));
            }

            public string Name { get; }
            public Stream Stream { get; }

            public void Dispose()
            {
                Stream.Dispose();
            }
        }
    }
}
