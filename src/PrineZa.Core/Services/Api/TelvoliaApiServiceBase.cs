/*
 * Gives API services the client, settings and analytics registered in the SimpleIoc container,
 * resolving them on every access. It also wraps the analytics calls that bracket each request: a
 * start returns an id, and the matching end must be given that id.
 */
using GalaSoft.MvvmLight.Ioc;
using SymeFen.Analytics;
using System;
using System.Collections.Generic;

namespace PrineZa.Core.Services.Api
{
    /// <summary>
    /// Base of the services of the Telvolia API: one shared client, the settings, and analytics of each call
    /// </summary>
    public abstract class TelvoliaApiServiceBase
    {
        /// <summary>
        /// Resolved from the container on each use, so all services share whatever instance the
        /// container holds.
        /// </summary>
        internal TelvoliaApiClient ApiClient => SimpleIoc.Default.GetInstance<TelvoliaApiClient>();

        protected TelvoliaAppSettingsManager AppSettings => SimpleIoc.Default.GetInstance<TelvoliaAppSettingsManager>();

        AnalyticsService Analytics => SimpleIoc.Default.GetInstance<AnalyticsService>();

        protected string TrackAnalyticsApiStart(string uri, string httpMethod = "GET")
        {
            return Analytics.ApiCallStart(uri, httpMethod);
        }

        protected void TrackAnalyticsApiEnd(string id, string uri, string httpMethod, string responseData)
        {
            Analytics.ApiCallEnd(id, uri, httpMethod, responseData);
        }

        protected void TrackAnalyticsException(Exception error, string uri, string httpMethod)
        {
            // The exception is named by method and path, e.g. "GET api/CustomerProfile".
            Analytics.TrackException(string.Format("{0} {1}", httpMethod, uri), error);
        }

        protected void AddCustomHeader(KeyValuePair<string, string> header)
        {
            ApiClient.AddCustomHeader(header);
        }
    }
}
