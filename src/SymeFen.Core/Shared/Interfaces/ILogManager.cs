/*
 * Logging front end. Trace overloads take a prebuilt EventLogEntry, or a message with an optional
 * entry type, event data string or format values. TraceDebug takes debug messages, and TraceError
 * takes exceptions with an optional friendly string, unhandled flag or format values.
 * EventLogWriter exposes an IEventLogWriter.
 */
using SymeFen.Core.Logging;
using System;

namespace SymeFen.Core.Interfaces
{
    public interface ILogManager
    {
        void Trace(EventLogEntry entry);

        void Trace(string message);

        void Trace(string message, params object[] values);

        void Trace(string message, EventLogEntryType entryType);

        void Trace(string message, EventLogEntryType entryType, string eventData);

        void Trace(string message, EventLogEntryType entryType, params object[] values);

        void TraceDebug(string message);

        void TraceDebug(string message, params object[] values);

        void TraceError(Exception e);

        void TraceError(string friendlyString, Exception e);

        void TraceError(string friendlyString, Exception e, bool isUnhandled);

        void TraceError(string friendlyString, Exception ex, params object[] values);

        IEventLogWriter EventLogWriter { get; }
    }
}
