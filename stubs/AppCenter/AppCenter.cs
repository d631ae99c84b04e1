// Stand-in for the Visual Studio App Center SDK (Microsoft.AppCenter, .Analytics, .Crashes), a retired analytics
// service: it records what it is told and reports no crash.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static List<Type> StartedServices { get; } = new List<Type>();

        /// <summary>
        /// The secret is ignored and nothing is sent.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            StartedServices.AddRange(services);
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static List<KeyValuePair<string, IDictionary<string, string>>> Events { get; } = new List<KeyValuePair<string, IDictionary<string, string>>>();

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            lock (Events)
            {
                Events.Add(new KeyValuePair<string, IDictionary<string, string>>(name, properties));
            }
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorReport
    {
        public string Id { get; set; }

        public Exception Exception { get; set; }
    }

    public static class Crashes
    {
        public static List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>
        /// Always false and null, where the SDK reports a crash of the previous session.
        /// </summary>
        public static Task<bool> HasCrashedInLastSessionAsync() => Task.FromResult(false);

        public static Task<ErrorReport> GetLastSessionCrashReportAsync() => Task.FromResult<ErrorReport>(null);

        public static void TrackError(Exception exception)
        {
            lock (Errors)
            {
                Errors.Add(exception);
            }
        }
    }
}
