/*
 * Keeps the event log in one file of the file store. Each method locks on this instance, so
 * appends, reads and deletes through one writer never interleave.
 */
using SymeFen.Core.Interfaces;
using System.IO;

namespace SymeFen.Core.Logging
{
    /// <summary>
    /// Writes the event log, one line an entry, to a file of the file store
    /// </summary>
    public class EventLogWriter : IEventLogWriter
    {
        const string LOG_FILE = "Logs/EventLog.txt";
        readonly IFileStore _FileStore;

        public EventLogWriter(IFileStore fileStore)
        {
            _FileStore = fileStore;
        }

        public string LogFilePath => _FileStore.NativePath(LOG_FILE);

        /// <summary>
        /// The size comes from the native path, and is 0 when the log file doesn't exist yet.
        /// </summary>
        public long LogFileSize => _FileStore.Exists(LOG_FILE) ? new FileInfo(LogFilePath).Length : 0;

        public void DeleteLog()
        {
            lock (this)
            {
                if (_FileStore.Exists(LOG_FILE))
                {
                    _FileStore.DeleteFile(LOG_FILE);
                }
            }
        }

        public byte[] ReadLogData()
        {
            lock (this)
            {
                byte[] contents;
                // When TryReadBinaryFile reports failure, an empty array is returned instead of
                // null.
                return _FileStore.TryReadBinaryFile(LOG_FILE, out contents) ? contents : new byte[0];
            }
        }

        public void WriteEntryToLog(EventLogEntry entry)
        {
            lock (this)
            {
                // The stream is opened for each entry and closed by the using block, so nothing
                // stays open between writes.
                using (var writer = new StreamWriter(_FileStore.OpenWriteAppend(LOG_FILE)))
                {
                    // Newlines are replaced so that a multi-line message or stack trace stays one
                    // line of the file.
                    writer.WriteLine(entry.ToString().Replace("\n", " "));
                }
            }
        }
    }
}
