/*
 * Declares an HTTP client contract with a read-only base URL, a settable API key and session
 * token, and transport settings: a custom handler, a timeout, redirect handling and a shared
 * cancellation source. DELETE, GET, POST and PUT calls each return a Task of
 * EntityResultArgs<string>, and a flag can ask for the response to be saved to a file.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using SymeFen.Core.Configuration;

namespace SymeFen.Core.Interfaces
{
    public interface IApiClient
    {
        string BaseUrl { get; }
        string ApiKey { get; set; }
        string SessionToken { get; set; } 

        HttpClientHandler CustomHttpClientHandler { get; set; }

        int HttpRequestTimeOut { get; set; }
        bool AllowAutomaticRedirection { get; set; }

        CancellationTokenSource HttpClientCancellationTokenSource { get; set; }

        Task<EntityResultArgs<string>> Delete(string url, string json = "", bool saveResponseToFile = false);

        Task<EntityResultArgs<string>> Get(string url, bool saveResponseToFile = false);

        Task<EntityResultArgs<string>> Post(string url, string json, bool saveResponseToFile = false, string userAgentOverride = "");

        /// <summary>
        /// This overload sends key/value pairs instead of a JSON string.
        /// </summary>
        Task<EntityResultArgs<string>> Post(string url, List<KeyValuePair<string, string>> data, bool saveResponseToFile = false);

        Task<EntityResultArgs<string>> Put(string url, string json, bool saveResponseToFile = false);

    }
}
