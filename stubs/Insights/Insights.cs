// Stand-in for Xamarin.Insights, a discontinued analytics service: it records what it is told.
using System;
using System.Collections.Generic;

namespace Xamarin
{
    public static class Insights
    {
        public enum Severity
        {
            Warning,
            Error,
            Critical
        }

        public static string UserId { get; private set; }

        public static List<string> Events { get; } = new List<string>();

        public static void Identify(string uid, IDictionary<string, string> traits)
        {
            UserId = uid;
        }

        /// <summary>
        /// Only the identifier is recorded and the table is dropped, whereas Xamarin.Insights also
        /// sent its properties.
        /// </summary>
        public static void Track(string trackIdentifier, IDictionary<string, string> table = null)
        {
            lock (Events)
            {
                Events.Add(trackIdentifier);
            }
        }

        public static void Report(Exception exception, Severity warningLevel)
        {
            Track("Report: " + exception.Message);
        }
    }
}
