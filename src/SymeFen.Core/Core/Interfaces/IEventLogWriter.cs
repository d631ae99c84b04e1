/*
 * Writes event log entries to a log file that can be read back, sized and deleted.
 */
using SymeFen.Core.Logging;

namespace SymeFen.Core.Interfaces
{
    public interface IEventLogWriter
    {
        void DeleteLog();
        string LogFilePath { get; }

        long LogFileSize { get; }

        byte[] ReadLogData();

        void WriteEntryToLog(EventLogEntry entry);
    }
}
