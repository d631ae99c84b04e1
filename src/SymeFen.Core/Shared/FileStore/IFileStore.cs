/*
 * File and folder access by path, covering existence checks, listing, opening read, write and
 * append streams, moving, and reading or writing bytes or text in synchronous and asynchronous
 * forms. Reads are Try methods that return a bool. Each either fills an out value or takes a
 * callback that receives the stream and returns a bool, or a Task of bool in the async form.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace SymeFen.Core.Interfaces
{
    public interface IFileStore
    {
        string NativePath(string path);

        void DeleteFile(string filePath);

        void EnsureFolderExists(string folderPath);

        void DeleteFolder(string folderPath, bool recursive);

        bool Exists(string path);

        bool FolderExists(string folderPath);

        IEnumerable<string> GetFilesIn(string folderPath);

        Stream OpenRead(string path);

        Stream OpenWrite(string path);

        Stream OpenWriteAppend(string path);

        /// <summary>
        /// Combine two strings representing paths
        /// </summary>
        /// <remarks>
        /// This function does not equate to <c>System.IO.Path.Combine</c>,
        /// it simply combines two strings while avoiding duplicate directory
        /// separators, ie. no more than 1 between the combined items
        /// </remarks>
        string PathCombine(string items0, string items1);

        bool TryMove(string from, string to, bool deleteExistingTo);

        bool TryReadBinaryFile(string path, out byte[] contents);

        bool TryReadBinaryFile(string path, System.Func<Stream, bool> readMethod);

        Task<bool> TryReadBinaryFileAsync(string path, System.Func<Stream, Task<bool>> readMethod);

        bool TryReadTextFile(string path, out string contents);

        /// <summary>
        /// The callback overloads give the writer a Stream; the other overloads take ready-made
        /// bytes or a string.
        /// </summary>
        void WriteFile(string path, System.Action<Stream> writeMethod);

        void WriteFile(string path, IEnumerable<byte> contents);

        void WriteFile(string path, string contents);

        Task WriteFileAsync(string path, byte[] contents);

        Task WriteFileAsync(string path, IEnumerable<byte> contents);

        Task WriteFileAsync(string path, System.Func<Stream, Task> writeMethod);

        Task WriteFileAsync(string path, string contents);
    }
}
