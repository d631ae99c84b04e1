/*
 * Sends API requests with a set of per-client custom headers and a bearer token, and keeps a
 * snapshot of the last response for callers to read. Custom headers are kept as a list with one
 * entry per key. On each send, BeforeSendRequest first refreshes the token if needed and clears
 * the last-response snapshot. AddCustomHeadersToRequest then stamps the headers and the token onto
 * the request, and AfterSendRequest records the response URI, headers and body. Because the
 * snapshot lives on the client, it describes only the most recent request.
 */
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Core.Models;
using SymeFen.Core;
using SymeFen.Core.Interfaces;
using SymeFen.Core.Services.Api;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace PrineZa.Core.Services.Api
{
    internal class TelvoliaApiClient : ApiClient
    {
        public TelvoliaApiClient()
        {
            this.CustomHeaders = new List<KeyValuePair<string, string>>();
        }

        public void AddCustomHeaders(List<KeyValuePair<string, string>> customHeaders)
        {
            foreach (var header in customHeaders)
            {
                this.AddCustomHeader(header);
            }
        }

        /// <summary>
        /// Keeps at most one entry per key: a new key is appended, and an existing key's entry is
        /// overwritten in place, so the header keeps its original position in the list.
        /// </summary>
        public void AddCustomHeader(KeyValuePair<string, string> header)
        {
            if (!this.CustomHeaders.Any((i) => i.Key == header.Key))
            {
                this.CustomHeaders.Add(header);
            }
            else
            {
                //find the index
                var index = this.CustomHeaders.FindIndex((i) => i.Key == header.Key);
                if (index != -1)
                {
                    this.CustomHeaders[index] = header;
                }
            }
        }
        

        internal List<KeyValuePair<string, string>> CustomHeaders { get; set; }

        /// <summary>
        /// Custom headers go on first and the authorization header second, and the base class runs
        /// last. The bearer token is left off the request whose full URI string equals the OAuth
        /// token endpoint, so login and refresh calls don't carry the token they are replacing.
        /// </summary>
        internal override void AddCustomHeadersToRequest(System.Net.Http.HttpRequestMessage request)
        {
            foreach (var header in this.CustomHeaders)
            {
                request.Headers.AddOrUpdate(header.Key, header.Value);
            }
    
            if(!String.IsNullOrEmpty(this.Settings.AccessToken))
            {
                if (request.RequestUri != null && request.RequestUri.ToString() != null)
                {
                    if (!request.RequestUri.ToString().Equals(LoginService.URI_OATH_TOKEN))
                    {
                        request.Headers.TryAddWithoutValidation("authorization", String.Format("Bearer {0}", this.Settings.AccessToken));
                    }
                }
            }

            base.AddCustomHeadersToRequest(request);
        }

        public string LastRequestUri { get; set; }

        public System.Net.Http.Headers.HttpResponseHeaders ResponseHeaders { get; set; }

        public string ResponseContent { get; set; }

        /// <summary>
        /// Refreshes once the token is more than 30 seconds old but not yet expired. With ExpiresIn
        /// 3600 and a token made at t: a request at t+20s sends as is, one at t+300s refreshes
        /// first, and one at t+3601s does not refresh. Nothing is refreshed while
        /// IsRefreshingAccessCodeThreadSafe is true.
        /// </summary>
        internal override async Task BeforeSendRequest(System.Net.Http.HttpRequestMessage request)
        {
            if (!String.IsNullOrEmpty(this.Settings.AccessToken))
            {
                if (!this.Settings.IsRefreshingAccessCodeThreadSafe)
                {
                    var endOfTokenUsage = this.Settings.TokenGenerated.AddSeconds(30);

                    if (DateTimeOffset.Now > endOfTokenUsage)
                    {
                        if (this.Settings.TokenGenerated.AddSeconds(this.Settings.TokenExpiresIn) > DateTimeOffset.Now)
                        {
                            this.Settings.IsRefreshingAccessCode = true;
                            try
                            {
                                SimpleIoc.Default.GetInstance<ILogManager>().Trace("Refreshing token");

                                var result = await SimpleIoc.Default.GetInstance<LoginService>().RefreshToken();

                                //update the details; a failed refresh keeps the token, which has not expired yet
                                if (result.Result != null)
                                {
                                    this.Settings.TokenExpiresIn = result.Result.ExpiresIn;
                                    this.Settings.TokenGenerated = result.Result.TokenGenerated;
                                    this.Settings.AccessToken = result.Result.AccessToken;
                                    this.Settings.RefreshToken = result.Result.RefreshToken;
                                }
                            }
                            finally
                            {
                                // Cleared in finally so that an exception from the refresh call
                                // doesn't leave the refreshing flag set.
                                this.Settings.IsRefreshingAccessCode = false;
                            }
                        }
                    }
                }
            }

            // Reset before every send so a failed request can't leave the previous response's data
            // showing as current.
            this.LastRequestUri = null;
            this.ResponseHeaders = null;
            this.ResponseContent = null;
        }

        internal override void AfterSendRequest(System.Net.Http.HttpResponseMessage response, string content)
        {
            this.LastRequestUri = String.Format("{0}://{1}{2}", response.RequestMessage.RequestUri.Scheme, response.RequestMessage.RequestUri.Host, response.RequestMessage.RequestUri.PathAndQuery);
            this.ResponseHeaders = response.Headers;
            this.ResponseContent = content;
        }
    }
}
