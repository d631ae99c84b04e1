/*
 * One log record. ToString writes the round-trip date, the type, the message and the data, and
 * trims the trailing spaces left when the data is empty.
 */
using System;

namespace SymeFen.Core.Logging
{
    public class EventLogEntry
    {
        public DateTimeOffset Date { get; set; } = DateTimeOffset.Now;
        public string Message { get; set; }
        public string EventData { get; set; }
        public EventLogEntryType EventLogEntryType { get; set; }

        public override string ToString()
        {
            return string.Format("{0:O} {1} {2} {3}", Date, EventLogEntryType, Message, EventData).TrimEnd();
        }
    }
}
