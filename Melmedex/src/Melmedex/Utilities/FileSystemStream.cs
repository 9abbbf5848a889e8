using System.IO;
using System.Text;

namespace Melmedex.Utilities
{
    /// <summary>
    /// Used to access stream within the context of the FileSystem.
    /// </summary>
    /// <seealso cref="System.IO.StreamReader" />
    /// <seealso cref="System.IO.StreamWriter" />
    [Sdk.Published]
    public static class FileSystemStream
    {
        /// <summary>
        /// Opens a file for writing, overwriting any existing content.
        /// If the file does not exist, it is created.
        /// </summary>
        /// <param name="filePath">The file to write to.</param>
        /// <returns>A StreamWriter that can be used to write to the file at the 
        /// provided location.</returns>
        /// <seealso cref="System.IO.StreamWriter" />
        /// <seealso cref="FileSystemStream.GetStreamReader(string)" />
        /// <seealso cref="FileSystemStream.GetStreamReader(string, Encoding)" />
        /// <seealso cref="FileSystemStream.GetStreamReader(string, Encoding, bool, int)" />
        [Sdk.Published]
        public static StreamWriter GetStreamWriter(string filePath)
        {
            return FileSystemStream.GetStreamWriter(filePath, false);
        }

        /// <summary>
        /// Opens a file for writing, either appending to or overwriting its content.
        /// If the file does not exist, it is created.
        /// </summary>
        /// <param name="filePath">The file to write to.</param>
        /// <param name="append"><c>True</c> to append data to the file; <c>false</c> to overwrite the file.</param>
        /// <returns>A StreamWriter that can be used to write to the file at the 
        /// provided location.</returns>
        /// <seealso cref="System.IO.StreamWriter" />
        /// <seealso cref="FileSystemStream.GetStreamReader(string)" />
        /// <seealso cref="FileSystemStream.GetStreamReader(string, Encoding)" />
        /// <seealso cref="FileSystemStream.GetStreamReader(string, Encoding, bool, int)" />
        [Sdk.Published]
        public static StreamWriter GetStreamWriter(string filePath, bool append)
        {
            // The returned writer owns the FileStream; disposing the writer closes the file.
            return new StreamWriter(FileSystemStream.GetFileStream(filePath, append, FileAccess.Write));
        }

        /// <summary>
        /// Opens a file for writing, either appending to or overwriting its content.
        /// If the file does not exist, it is created.
        /// </summary>
        /// <param name="filePath">The file to write to.</param>
        /// <param name="append"><c>True</c> to append data to the file; <c>false</c> to overwrite the file.</param>
        /// <param name="encoding">The character encoding to use.</param>
        /// <returns>A StreamWriter that can be used to write to the file at the 
        /// provided location.</returns>
        /// <seealso cref="Encoding"/>
        /// <seealso cref="System.IO.StreamWriter" />
        /// <seealso cref="FileSystemStream.GetStreamReader(string)" />
        /// <seealso cref="FileSystemStream.GetStreamReader(string, Encoding)" />
        /// <seealso cref="FileSystemStream.GetStreamReader(string, Encoding, bool, int)" />
        [Sdk.Published]
        public static StreamWriter GetStreamWriter(string filePath, bool append, Encoding encoding)
        {
            return new StreamWriter(FileSystemStream.GetFileStream(filePath, append, FileAccess.Write), encoding);
        }

        /// <summary>
        /// Opens a file for writing, either appending to or overwriting its content.
        /// If the file does not exist, it is created.
        /// </summary>
        /// <param name="filePath">The file to write to.</param>
        /// <param name="append"><c>True</c> to append data to the file; <c>false</c> to overwrite the file.</param>
        /// <param name="encoding">The character encoding to use.</param>
        /// <param name="bufferSize">The number of bytes to buffer. This value must be greater than zero.</param>
        /// <returns>A StreamWriter that can be used to write to the file at the 
        /// provided location.</returns>
        /// <seealso cref="Encoding"/>
        /// <seealso cref="System.IO.StreamWriter" />
        /// <seealso cref="FileSystemStream.GetStreamReader(string)" />
        /// <seealso cref="FileSystemStream.GetStreamReader(string, Encoding)" />
        /// <seealso cref="FileSystemStream.GetStreamReader(string, Encoding, bool, int)" />
        [Sdk.Published]
        public static StreamWriter GetStreamWriter(string filePath, bool append, Encoding encoding, int bufferSize)
        {
            return new StreamWriter(FileSystemStream.GetFileStream(filePath, append, FileAccess.Write), encoding, bufferSize);
        }

        /// <summary>
        /// Opens the file as a stream for reading.
        /// </summary>
        /// <param name="filePath">The file to read.</param>
        /// <returns>A StreamReader that can be used to read the file at the provided
        /// location.</returns>
        /// <seealso cref="System.IO.StreamReader" />
        /// <seealso cref="FileSystemStream.GetStreamWriter(string)" />
        /// <seealso cref="FileSystemStream.GetStreamWriter(string, bool)" />
        /// <seealso cref="FileSystemStream.GetStreamWriter(string, bool, Encoding)" />
        /// <seealso cref="FileSystemStream.GetStreamWriter(string, bool, Encoding, int)" />
        [Sdk.Published]
        public static StreamReader GetStreamReader(string filePath)
        {
            // Opening for read never changes attributes, so read-only files open as they are.
            return new StreamReader(FileSystemStream.GetFileStream(filePath, false, FileAccess.Read));
        }

        /// <summary>
        /// Opens the file as a stream for reading. 
        /// </summary>
        /// <param name="filePath">The file to read.</param>
        /// <param name="encoding">The text encoding.</param>
        /// <returns>A StreamReader that can be used to read the file at the provided
        /// location.</returns>
        /// <seealso cref="System.IO.StreamReader" />
        /// <seealso cref="FileSystemStream.GetStreamWriter(string)" />
        /// <seealso cref="FileSystemStream.GetStreamWriter(string, bool)" />
        /// <seealso cref="FileSystemStream.GetStreamWriter(string, bool, Encoding)" />
        /// <seealso cref="FileSystemStream.GetStreamWriter(string, bool, Encoding, int)" />
        [Sdk.Published]
        public static StreamReader GetStreamReader(string filePath, Encoding encoding)
        {
            return new StreamReader(FileSystemStream.GetFileStream(filePath, false, FileAccess.Read), encoding);
        }

        /// <summary>
        /// Opens the file as a stream for reading.
        /// </summary>
        /// <param name="filePath">The file to read.</param>
        /// <param name="encoding">The text encoding.</param>
        /// <param name="detectEncodingFromByteOrderMarks"><c>True</c> if byte-order markers should be checked 
        /// to determine the encoding; <c>false</c> for the specified encoding.</param>
        /// <param name="bufferSize">The bytes to buffer.</param>
        /// <returns>A StreamReader that can be used to read the file at the provided
        /// location.</returns>
        /// <seealso cref="System.IO.StreamReader" />
        /// <seealso cref="FileSystemStream.GetStreamWriter(string)" />
        /// <seealso cref="FileSystemStream.GetStreamWriter(string, bool)" />
        /// <seealso cref="FileSystemStream.GetStreamWriter(string, bool, Encoding)" />
        /// <seealso cref="FileSystemStream.GetStreamWriter(string, bool, Encoding, int)" />
        [Sdk.Published]
        public static StreamReader GetStreamReader(string filePath, Encoding encoding, bool detectEncodingFromByteOrderMarks, int bufferSize)
        {
            return new StreamReader(FileSystemStream.GetFileStream(filePath, false, FileAccess.Read), encoding, detectEncodingFromByteOrderMarks, bufferSize);
        }

        /// <summary>
        /// Every public reader and writer funnels through here, so mode selection and read-only
        /// clearing apply uniformly.
        /// </summary>
        private static FileStream GetFileStream(string fullpath, bool append, FileAccess access)
        {
            // Reads always use Open, so a missing file throws instead of being created.
            var fileMode = FileMode.Open;
            if (access == FileAccess.Write)
            {
                bool fileExists = File.Exists(fullpath);
                // Truncate is chosen only for an existing file because FileMode.Truncate throws
                // when the file is absent; Create covers that case. Append creates the file if it
                // is missing.
                fileMode = append
                            ? FileMode.Append
                            : fileExists
                                  ? FileMode.Truncate
                                  : FileMode.Create;

                // A read-only file would make the FileStream constructor throw for write access,
                // so the flag is cleared before opening.
                if (fileExists && FileSystem.IsReadOnly(fullpath))
                {
                    // Setting Normal replaces every attribute, so hidden, archive or system flags
                    // are dropped along with read-only.
                    File.SetAttributes(fullpath, FileAttributes.Normal);
                }
            }

            // Write mode uses the default FileShare for FileStream, so other writers are blocked
            // while the stream stays open.
            return new FileStream(fullpath, fileMode, access);
        }
    }
}
