/*
 * Turns the gap between two times into a phrase such as "3 hours ago", using the largest unit that
 * fits.
 */
using System;
using System.Globalization;

namespace SymeFen
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// How long ago <paramref name="value"/> was, in English ("5 minutes ago"); other languages are not supported
        /// </summary>
        public static string TimeAgo(this DateTime value, DateTime now, CultureInfo culture)
        {
            // "iv" is the invariant culture's language code, so the invariant culture is accepted
            // as well as English.
            if (culture.TwoLetterISOLanguageName != "en" && culture.TwoLetterISOLanguageName != "iv")
            {
                throw new NotSupportedException("TimeAgo is not available in " + culture.Name);
            }
            // A value later than now gives a negative span, which falls under one minute and
            // yields "Just Now".
            var span = now - value;
            if (span.TotalMinutes < 1)
            {
                return "Just Now";
            }
            if (span.TotalHours < 1)
            {
                return Ago((int)span.TotalMinutes, "minute");
            }
            if (span.TotalDays < 1)
            {
                return Ago((int)span.TotalHours, "hour");
            }
            if (span.TotalDays < 30)
            {
                return Ago((int)span.TotalDays, "day");
            }
            // Months count as 30 days and years as 365: 45 days gives "1 month ago" and 800 days
            // gives "2 years ago".
            return span.TotalDays < 365 ? Ago((int)(span.TotalDays / 30), "month") : Ago((int)(span.TotalDays / 365), "year");
        }

        static string Ago(int count, string unit)
        {
            return string.Format("{0} {1}{2} ago", count, unit, count == 1 ? "" : "s");
        }
    }
}
