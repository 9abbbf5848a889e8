using System.IO;
using Melmedex.Utilities;
using Melmedex.Utilities.Collections;
using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Archives
{
    /// <summary>
    /// An interface used to create archive files (zips, jars, tars, 7z's, etc.)
    /// <para> To create an object that implements this interface, use the static factory object located at <see cref="Melmedex.Utilities.Archives.Zip.Create()" /> </para>
    /// </summary>
    [Published(SupportLevel.MelmedexInternal)]
    public interface IArchiver
    {
        /// <summary>
        /// An event that fires just before the preparation of a compression job to indicate progress.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        event ArchiveProgressHandler OnArchiveProgress;

        /// <summary>
        /// The archive file to compress.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        FileInfo ArchiveFile { get; set; }

        /// <summary>
        /// Whether or not to create directories in the archive for empty directories.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        bool IncludeEmptyDirectories { get; set; }

        /// <summary>
        /// An optional parameter that controls the base path of this archive. This path will be removed from every Relative path located in <see cref="Melmedex.Utilities.Archives.IArchiver.Files"/>
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        string BaseDirectory { get; set; }

        /// <summary>
        /// The collection of files to be archived.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        FileSet Files { get; set; }

        /// <summary>
        /// Setting describing how to handle errors that occur in the underlying archive library.
        /// </summary>
        /// <remarks>
        /// Setting this to <see cref="ArchiveErrorBehavior.Throw"/> causes the first error reported by the underlying library to cause the compression to halt.
        /// Setting this to <see cref="ArchiveErrorBehavior.RecordAndContinue"/> allows the underlying library to continue and report back a list of all errors
        /// encountered when <see cref="IArchiver.Compress" /> is called.  Errors are stored as key-value pairs, with keys containing the file path that was being
        /// processed while the error occurred and values containing the <see cref="System.Exception"/> that was encountered.  The errors dictionary can be retreived
        /// by calling <see cref="IArchiver.GetErrors"/>.  Note that underlying libraries may choose to do some or all of their processing in an asynchronous fashion,
        /// in which case the recorded errors may not correspond exactly to <see cref="IArchiver.OnArchiveProgress"/> events that were raised during compression.
        /// </remarks>
        [Published(SupportLevel.MelmedexInternal)]
        ArchiveErrorBehavior ErrorBehavior { get; set; }

        /// <summary>Gets the errors reported by the underlying archiving library, or an empty dictionary if there were no errors.</summary>
        /// <returns>The errors reported by the underlying archiving library, or an empty dictionary if there were no errors.</returns>
        [Published(SupportLevel.MelmedexInternal)]
        ReadOnlyDictionary<string, System.Exception> GetErrors();

        /// <summary>
        /// Initiate the compression or archiving process.
        /// </summary>
        /// <param name="compressionLevel">Passes an integer between 1 and 9 where 1 is the lowest amount of compression and 9 is the highest amount of compression.</param>
        [Published(SupportLevel.MelmedexInternal)]
        void Compress(int compressionLevel);
    }
}
