/*
 * Turns every Trace, TraceDebug and TraceError overload into one EventLogEntry and hands it to the
 * event log writer. Plain Trace calls default to Information, TraceDebug uses Debug, and
 * TraceError uses Error and puts the exception's full text in the entry's data. The formatting
 * overloads go through Format, which only applies string.Format when values are given and the
 * message contains "{0".
 */
using Newtonsoft.Json;
using SymeFen.Core.Interfaces;
using System;

namespace SymeFen.Core.Logging
{
    public class LogManager : ILogManager
    {
        public LogManager(IEventLogWriter eventLogWriter)
        {
            EventLogWriter = eventLogWriter;
        }

        public IEventLogWriter EventLogWriter { get; }

        public void Trace(EventLogEntry entry) => EventLogWriter.WriteEntryToLog(entry);

        public void Trace(string message) => Trace(message, EventLogEntryType.Information);

        public void Trace(string message, params object[] values) => Trace(Format(message, values));

        /// <summary>
        /// The cast to string selects the eventData overload instead of the params overload.
        /// </summary>
        public void Trace(string message, EventLogEntryType entryType) => Trace(message, entryType, (string)null);

        public void Trace(string message, EventLogEntryType entryType, string eventData)
        {
            Trace(new EventLogEntry { Message = message, EventLogEntryType = entryType, EventData = eventData });
        }

        // the values are the entry's data: a format argument of the message, or the data itself when the message has no placeholder
        public void Trace(string message, EventLogEntryType entryType, params object[] values)
        {
            var formatted = Format(message, values);
            // The values become JSON data only when formatting left the message unchanged.
            // Trace("Saved", type, item) logs "Saved" with the item's JSON as data, while
            // Trace("Saved {0}", type, 5) logs "Saved 5" with no data. A single value is
            // serialized alone; several are serialized as an array.
            Trace(formatted, entryType, formatted == message && values.Length > 0 ? JsonConvert.SerializeObject(values.Length == 1 ? values[0] : values) : null);
        }

        public void TraceDebug(string message) => Trace(message, EventLogEntryType.Debug);

        public void TraceDebug(string message, params object[] values) => Trace(Format(message, values), EventLogEntryType.Debug);

        public void TraceError(Exception e) => TraceError(null, e);

        public void TraceError(string friendlyString, Exception e) => TraceError(friendlyString, e, false);

        public void TraceError(string friendlyString, Exception e, bool isUnhandled)
        {
            Trace(new EventLogEntry
            {
                Message = (isUnhandled ? "Unhandled: " : "") + (friendlyString ?? e.Message),
                EventData = e.ToString(),
                EventLogEntryType = EventLogEntryType.Error
            });
        }

        public void TraceError(string friendlyString, Exception ex, params object[] values) => TraceError(Format(friendlyString, values), ex);

        static string Format(string message, object[] values)
        {
            // With no values, or no "{0" in the message, the message passes through untouched, so
            // text containing other braces never reaches string.Format.
            return values == null || values.Length == 0 || !message.Contains("{0") ? message : string.Format(message, values);
        }
    }
}
