/*
 * Maps app-relative paths onto a folder under the user's Personal folder and wraps System.IO calls
 * on them. Every member resolves its path through NativePath. Writers create the parent folder
 * first, then truncate or append. The readers check existence first and report a missing file as
 * false instead of throwing. Variants that take a callback open the stream, hand it to the
 * callback and dispose it afterwards.
 */
using SymeFen.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace SymeFen.Core.FileStore
{
    /// <summary>
    /// The app's isolated storage: every path is relative to Personal/.config/.isolated-storage
    /// </summary>
    public class FileStore : IFileStore
    {
        public static string RootFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".config", ".isolated-storage");

        /// <summary>
        /// A null path maps to the root folder itself.
        /// </summary>
        public string NativePath(string path) => Path.Combine(RootFolder, path ?? "");

        /// <summary>
        /// File.Delete gives no error when the file is absent, but throws when its folder is
        /// missing.
        /// </summary>
        public void DeleteFile(string filePath) => File.Delete(NativePath(filePath));

        /// <summary>
        /// Missing parent folders are created too, and an existing folder is left as it is.
        /// </summary>
        public void EnsureFolderExists(string folderPath) => Directory.CreateDirectory(NativePath(folderPath));

        public void DeleteFolder(string folderPath, bool recursive) => Directory.Delete(NativePath(folderPath), recursive);

        public bool Exists(string path) => File.Exists(NativePath(path));

        public bool FolderExists(string folderPath) => Directory.Exists(NativePath(folderPath));

        /// <summary>
        /// Results are store-relative: each full path is cut to its file name and joined to the
        /// given folder, so a.pdf inside "temp" gives "temp/a.pdf".
        /// </summary>
        public IEnumerable<string> GetFilesIn(string folderPath) => Directory.GetFiles(NativePath(folderPath)).Select(f => PathCombine(folderPath, Path.GetFileName(f)));

        public Stream OpenRead(string path) => File.OpenRead(NativePath(path));

        public Stream OpenWrite(string path)
        {
            // The parent folder is created first so that a write into a new subfolder works;
            // File.Create then truncates any existing file.
            Directory.CreateDirectory(Path.GetDirectoryName(NativePath(path)));
            return File.Create(NativePath(path));
        }

        public Stream OpenWriteAppend(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(NativePath(path)));
            // FileMode.Append creates the file when it is missing and otherwise writes after its
            // current end.
            return new FileStream(NativePath(path), FileMode.Append, FileAccess.Write);
        }

        /// <summary>
        /// Exactly one / joins the two parts, whatever separators they carry, so "temp/" and
        /// "/a.txt" give "temp/a.txt". Neither part may be null.
        /// </summary>
        public string PathCombine(string items0, string items1) => items0.TrimEnd('/', '\\') + "/" + items1.TrimStart('/', '\\');

        public bool TryMove(string from, string to, bool deleteExistingTo)
        {
            try
            {
                // File.Move throws when the target exists, so the target is deleted first only
                // when asked; otherwise an existing target makes this return false.
                if (deleteExistingTo && Exists(to))
                {
                    DeleteFile(to);
                }
                File.Move(NativePath(from), NativePath(to));
                return true;
            }
            catch (IOException)
            {
                // Only IOException is caught, which includes a missing source file; other errors
                // propagate to the caller.
                return false;
            }
        }

        public bool TryReadBinaryFile(string path, out byte[] contents)
        {
            // A missing file gives null and false, while an existing empty file gives an empty
            // array and true.
            contents = Exists(path) ? File.ReadAllBytes(NativePath(path)) : null;
            return contents != null;
        }

        public bool TryReadBinaryFile(string path, Func<Stream, bool> readMethod)
        {
            if (!Exists(path))
            {
                return false;
            }
            using (var stream = OpenRead(path))
            {
                // The callback's result becomes this method's result, and the stream is disposed
                // after it returns.
                return readMethod(stream);
            }
        }

        public async Task<bool> TryReadBinaryFileAsync(string path, Func<Stream, Task<bool>> readMethod)
        {
            if (!Exists(path))
            {
                return false;
            }
            using (var stream = OpenRead(path))
            {
                // Awaiting inside the using keeps the stream open until the callback's task
                // completes.
                return await readMethod(stream);
            }
        }

        public bool TryReadTextFile(string path, out string contents)
        {
            contents = Exists(path) ? File.ReadAllText(NativePath(path)) : null;
            // An existing empty file gives "" and true.
            return contents != null;
        }

        public void WriteFile(string path, Action<Stream> writeMethod)
        {
            using (var stream = OpenWrite(path))
            {
                writeMethod(stream);
            }
        }

        public void WriteFile(string path, IEnumerable<byte> contents) => WriteFile(path, s => s.Write(contents.ToArray()));

        /// <summary>
        /// The StreamWriter writes UTF-8 without a BOM. Disposing it flushes the text and closes
        /// the stream, and the outer using's second dispose has no effect.
        /// </summary>
        public void WriteFile(string path, string contents) => WriteFile(path, s => { using (var w = new StreamWriter(s)) w.Write(contents); });

        public Task WriteFileAsync(string path, byte[] contents) => WriteFileAsync(path, s => s.WriteAsync(contents, 0, contents.Length));

        public Task WriteFileAsync(string path, IEnumerable<byte> contents) => WriteFileAsync(path, contents.ToArray());

        public async Task WriteFileAsync(string path, Func<Stream, Task> writeMethod)
        {
            using (var stream = OpenWrite(path))
            {
                await writeMethod(stream);
            }
        }

        public Task WriteFileAsync(string path, string contents) => WriteFileAsync(path, async s => { using (var w = new StreamWriter(s)) await w.WriteAsync(contents); });
    }
}
