/*
 * Records analytics events by writing each one to a log manager and, in most methods, also sending
 * it to Insights, App Center or both. Optional metadata dictionaries from callers are filled in
 * place with fixed keys before use, so one passed in that already holds such a key, or is reused
 * across calls, makes Dictionary.Add throw. ApiCallStart returns a new GUID, which ApiCallEnd
 * records under the same "id" key so the two entries can be paired. Device identity comes from a
 * DeviceInfo resolved from the SimpleIoc container on each call.
 */
using GalaSoft.MvvmLight.Ioc;
using Newtonsoft.Json;
using SymeFen.Core;
using SymeFen.Core.Interfaces;
using SymeFen.Core.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin;

namespace SymeFen.Analytics
{
    public class AnalyticsService
    {
        private ILogManager _logManager;

        /// <summary>
        /// Resolves ILogManager from the container on first use and caches it in the field; later
        /// calls reuse the cached instance.
        /// </summary>
        ILogManager LogManager => _logManager ?? (_logManager = SimpleIoc.Default.GetInstance<ILogManager>());

        public void StartSession(Action platformCallback)
        {
            LogManager.Trace("Start Session", EventLogEntryType.SessionStart);
            // The callback runs only after the trace, so the session start is logged even if the
            // callback throws.
            platformCallback();
        }

        public void RegisterDevice()
        {
            var deviceInfo = SimpleIoc.Default.GetInstance<DeviceInfo>();

            LogManager.Trace("RegisterDevice", EventLogEntryType.RegisterDevice, JsonConvert.SerializeObject(deviceInfo));
            // Identifies the device to Insights by its unique id alone, with no traits.
            Insights.Identify(deviceInfo.DeviceUniqueId, null);
        }

        public void RegisterDeviceToUser(string email, string name)
        {
            var traits = new Dictionary<string, string>
            {
                {"email", email},
                {"name", name}
            };
            RegisterDeviceToUser(traits);
        }

        public void RegisterDeviceToUser(Dictionary<string, string> traits)
        {
            var traitsStr = string.Empty;

            foreach (var trait in traits)
            {
                // Appends "key:value" and a ";" unless this key matches the last one, so
                // {email:a@b, name:N} becomes "email:a@b;name:N" with no trailing separator. An
                // empty dictionary leaves the string empty.
                traitsStr += $"{trait.Key}:{trait.Value}{(trait.Key == traits.LastOrDefault().Key ? "" : ";")}";
            }

            LogManager.Trace($"Registering device for user. Traits: {traitsStr}");

            Insights.Identify(SimpleIoc.Default.GetInstance<DeviceInfo>().DeviceUniqueId, traits);
        }

        /// <summary>
        /// When omitted, CallerMemberName fills name with the calling member's name.
        /// </summary>
        public void Checkpoint([System.Runtime.CompilerServices.CallerMemberName] string name = null, Dictionary<string, string> metaData = null)
        {
            if (metaData == null)
            {
                metaData = new Dictionary<string, string>();
            }
            // Add throws if the given metadata already contains "name".
            metaData.Add("name", name);
            LogManager.Trace($@"Checkpoint hit for {name}", EventLogEntryType.Checkpoint, JsonConvert.SerializeObject(metaData));
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Checkpoint: " + name);
            Insights.Track("Checkpoint", metaData);
        }
        public void NavigatinFromPage(string pageName, Dictionary<string, string> metaData = null)
        {
            if (metaData == null)
            {
                metaData = new Dictionary<string, string>();
            }
            metaData.Add("pageName", pageName);
            // Unlike Checkpoint, the dictionary itself is passed to Trace rather than its JSON.
            LogManager.Trace(@"Navigating from page " + pageName, EventLogEntryType.NavigateFromPage, metaData);
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("NavigateFromPage: " + pageName);
            Insights.Track("NavigateFromPage", metaData);
        }

        public void NavigatinToPage(string pageName, Dictionary<string, string> metaData = null)
        {
            if (metaData == null)
            {
                metaData = new Dictionary<string, string>();
            }
            metaData.Add("pageName", pageName);
            // Same shape as NavigatinFromPage; only the event type and event names differ.
            LogManager.Trace(@"Navigating to page " + pageName, EventLogEntryType.NavigateToPage, metaData);
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("NavigateToPage: " + pageName);
            Insights.Track("NavigateToPage", metaData);
        }

        public void TrackException(string message, Exception e, Dictionary<string, string> metaData = null)
        {
            if (metaData == null)
            {
                metaData = new Dictionary<string, string>();
            }
            // Empty or null message and stack trace are left out of the metadata rather than
            // stored as empty values.
            if (!String.IsNullOrEmpty(message))
            {
                metaData.Add("message", message);
            }
            // e must be non-null, since its StackTrace and Message are read directly.
            if (!String.IsNullOrEmpty(e.StackTrace))
            {
                metaData.Add("stackTrace", e.StackTrace);
            }

            var eventEntry = new EventLogEntry
            {
                Message = string.IsNullOrEmpty(e.Message) ? "[No Message Available]" : e.Message,
                EventData = JsonConvert.SerializeObject(metaData),
                EventLogEntryType = EventLogEntryType.Error
            };

            LogManager.Trace(eventEntry);

            // The App Center event name embeds the message, so an empty message gives just
            // "Exception: ". Insights below receives the exception itself at Warning severity,
            // while the log entry is typed Error.
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Exception: " + message, metaData);
            Insights.Report(e, Insights.Severity.Warning);
        }
        public string ApiCallStart(string uri, string httpMethod, string postData = null, Dictionary<string, string> metaData = null)
        {
            // A fresh GUID per call identifies this request for the matching ApiCallEnd.
            var id = Guid.NewGuid().ToString();
            if (metaData == null)
            {
                metaData = new Dictionary<string, string>();
            }
            metaData.Add("id", id);
            System.Console.WriteLine("ID=" + id);
            // With null postData the interpolated length is null and prints as empty.
            System.Console.WriteLine("PostData length=" + postData?.Length);
            metaData.Add("uri", uri);
            metaData.Add("httpMethod", httpMethod);
            // Only the body length is recorded, never its content, and only when it is non-empty.
            if (!String.IsNullOrEmpty(postData))
            {
                metaData.Add("postDataLength", postData.Length.ToString());
            }
            LogManager.Trace(@"Api call start to " + uri, EventLogEntryType.ApiAccessStart, JsonConvert.SerializeObject(metaData));

            Insights.Track("ApiCallStart", metaData);
            
            return id;
        }

        public void ApiCallEnd(string id, string uri, string httpMethod, string responseData = null, Dictionary<string, string> metaData = null)
        {
            if (metaData == null)
            {
                metaData = new Dictionary<string, string>();
            }
            metaData.Add("id", id);
            System.Console.WriteLine("Uri= " + uri);
            System.Console.WriteLine("ResponseData length= " + responseData?.Length);

            metaData.Add("uri", uri);
            metaData.Add("httpMethod", httpMethod);
            if (!String.IsNullOrEmpty(responseData))
            {
                metaData.Add("responseDataLength", responseData.Length.ToString());
            }
            LogManager.Trace(@"Api call end to " + uri, EventLogEntryType.ApiAccessEnd, JsonConvert.SerializeObject(metaData));

            // metaData["uri"] reads back the uri added just above.
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("ApiCallEnd: " + metaData["uri"], metaData);
            Insights.Track("ApiCallEnd", metaData);
        }
    }
}
