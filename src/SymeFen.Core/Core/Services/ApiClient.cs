/*
 * All five verbs go through Send. Send resolves the URL, applies any user-agent override, runs the
 * subclass hooks and sends the request with the shared cancellation token. It reads the body once
 * as bytes, decodes it as UTF-8, and returns the text, a saved file's path or an error result. The
 * HttpClient is built on first use and reused. Replacing the handler discards it, so the next
 * request builds a new client with the new handler.
 */
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using SymeFen.Core.Configuration;
using SymeFen.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SymeFen.Core.Services.Api
{
    /// <summary>
    /// HTTP client of the API: relative URLs are resolved against the API root, absolute ones are used as given.
    /// A failed call never throws: it returns an ApiException whose ApiError is read from the error body.
    /// </summary>
    public class ApiClient : IApiClient
    {
        HttpClient _Client;
        HttpClientHandler _CustomHttpClientHandler;

        /// <summary>
        /// Settings are fetched from the container on each access rather than held.
        /// </summary>
        public AppSettingsManager Settings => SimpleIoc.Default.GetInstance<AppSettingsManager>();

        #region IApiClient

        public string BaseUrl => Settings.ApiUrl;
        public string ApiKey { get; set; }
        public string SessionToken { get; set; }
        /// <summary>
        /// This is in seconds. It is read only when the client is built, so a change after the
        /// first request takes effect only once the handler is replaced.
        /// </summary>
        public int HttpRequestTimeOut { get; set; } = 60;
        public bool AllowAutomaticRedirection { get; set; } = true;
        /// <summary>
        /// One token source serves every request. Once it is cancelled it stays cancelled, so later
        /// requests fail as well until it is replaced.
        /// </summary>
        public CancellationTokenSource HttpClientCancellationTokenSource { get; set; } = new CancellationTokenSource();

        public HttpClientHandler CustomHttpClientHandler
        {
            get { return _CustomHttpClientHandler; }
            set { _CustomHttpClientHandler = value; _Client = null; }
        }

        public Task<EntityResultArgs<string>> Delete(string url, string json = "", bool saveResponseToFile = false)
        {
            // An empty or null json sends the DELETE without a body.
            return Send(HttpMethod.Delete, url, string.IsNullOrEmpty(json) ? null : JsonContent(json), saveResponseToFile);
        }

        public Task<EntityResultArgs<string>> Get(string url, bool saveResponseToFile = false)
        {
            return Send(HttpMethod.Get, url, null, saveResponseToFile);
        }

        public Task<EntityResultArgs<string>> Post(string url, string json, bool saveResponseToFile = false, string userAgentOverride = "")
        {
            return Send(HttpMethod.Post, url, JsonContent(json), saveResponseToFile, userAgentOverride);
        }

        public Task<EntityResultArgs<string>> Post(string url, List<KeyValuePair<string, string>> data, bool saveResponseToFile = false)
        {
            return Send(HttpMethod.Post, url, new FormUrlEncodedContent(data), saveResponseToFile);
        }

        public Task<EntityResultArgs<string>> Put(string url, string json, bool saveResponseToFile = false)
        {
            return Send(HttpMethod.Put, url, JsonContent(json), saveResponseToFile);
        }

        #endregion

        /// <summary>
        /// These three methods are hooks for subclasses. BeforeSendRequest is awaited first, then
        /// AddCustomHeadersToRequest runs; AfterSendRequest sees every response, success or not.
        /// </summary>
        internal virtual void AddCustomHeadersToRequest(HttpRequestMessage request)
        {
        }

        internal virtual Task BeforeSendRequest(HttpRequestMessage request)
        {
            return Task.CompletedTask;
        }

        internal virtual void AfterSendRequest(HttpResponseMessage response, string content)
        {
        }

        /// <summary>
        /// Passing false keeps the handler alive beyond the client. A custom handler's own redirect
        /// setting applies, because AllowAutomaticRedirection only affects the default handler.
        /// </summary>
        HttpClient Client => _Client ?? (_Client = new HttpClient(CustomHttpClientHandler ?? new HttpClientHandler { AllowAutoRedirect = AllowAutomaticRedirection }, false)
        {
            Timeout = TimeSpan.FromSeconds(HttpRequestTimeOut)
        });

        /// <summary>
        /// A null json is sent as an empty body.
        /// </summary>
        static StringContent JsonContent(string json) => new StringContent(json ?? "", Encoding.UTF8, "application/json");

        Uri Resolve(string url)
        {
            Uri absolute;
            // Only absolute http or https URLs are used as given; any other scheme, such as a file
            // URI, falls through to the relative branch.
            if (Uri.TryCreate(url, UriKind.Absolute, out absolute) && (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps))
            {
                return absolute;
            }
            // Slashes are trimmed so exactly one joins the parts: a root ending "v1/" plus
            // "/items" gives ".../v1/items".
            return new Uri(BaseUrl.TrimEnd('/') + "/" + url.TrimStart('/'));
        }

        async Task<EntityResultArgs<string>> Send(HttpMethod method, string url, HttpContent content, bool saveResponseToFile, string userAgentOverride = "")
        {
            try
            {
                var request = new HttpRequestMessage(method, Resolve(url)) { Content = content };
                if (!string.IsNullOrEmpty(userAgentOverride))
                {
                    // AddOrUpdate removes any existing User-Agent before adding the override.
                    request.Headers.AddOrUpdate("User-Agent", userAgentOverride);
                }
                await BeforeSendRequest(request);
                AddCustomHeadersToRequest(request);

                // The response is disposed once its body has been read.
                using (var response = await Client.SendAsync(request, HttpClientCancellationTokenSource.Token))
                {
                    var bytes = await response.Content.ReadAsByteArrayAsync();
                    var text = Encoding.UTF8.GetString(bytes);
                    AfterSendRequest(response, text);

                    if (!response.IsSuccessStatusCode)
                    {
                        // An unsuccessful response is never saved to a file; its body only feeds
                        // the error.
                        return new EntityResultArgs<string>(new ApiException(ReadError(text, response)));
                    }
                    if (saveResponseToFile)
                    {
                        var fileStore = SimpleIoc.Default.GetInstance<IFileStore>();
                        // Each download gets a unique name under TempPath/downloads, and the
                        // result carries that relative path, not the content.
                        var path = Path.Combine(Settings.TempPath, "downloads", Guid.NewGuid().ToString("N"));
                        fileStore.EnsureFolderExists(Path.GetDirectoryName(path));
                        fileStore.WriteFile(path, bytes);
                        return new EntityResultArgs<string>(path);
                    }
                    return new EntityResultArgs<string>(text);
                }
            }
            catch (Exception e)
            {
                // Any failure becomes an error result carrying the exception's message and type
                // name. This covers network errors, timeouts, cancellation, a bad URL and a failed
                // file write.
                return new EntityResultArgs<string>(new ApiException(new ApiError { Message = e.Message, ExceptionMessage = e.Message, ExceptionType = e.GetType().FullName }));
            }
        }

        static ApiError ReadError(string body, HttpResponseMessage response)
        {
            ApiError error = null;
            try
            {
                // The body may be empty, HTML or plain text. A body that is not JSON is swallowed
                // here, and one that deserializes to null is replaced below.
                error = JsonConvert.DeserializeObject<ApiError>(body);
            }
            catch (JsonException)
            {
            }
            error = error ?? new ApiError();
            if (string.IsNullOrEmpty(error.Message))
            {
                // The raw body becomes the message only when it looks like plain text. An empty
                // body, or one starting like JSON or HTML, gives the reason phrase and code
                // instead, for example "Not Found (404)".
                error.Message = string.IsNullOrWhiteSpace(body) || body.TrimStart().StartsWith("{") || body.TrimStart().StartsWith("<")
                    ? string.Format("{0} ({1})", response.ReasonPhrase, (int)response.StatusCode)
                    : body;
            }
            return error;
        }
    }
}
