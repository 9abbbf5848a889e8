using System.Collections.ObjectModel;
using System.IO;
using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Archives
{
    /// <summary>
    /// An interface used to extract files from archive files (zips, jars, tars, 7z's, etc.).
    /// <para> To create an object that implements this interface, use the static factory object located at <see cref="Melmedex.Utilities.Archives.Zip.Create()" /> </para>
    /// </summary>
    [Published(SupportLevel.MelmedexInternal)]
    public interface IUnarchiver
    {
        /// <summary>
        /// An event that is fired at various times to indicate progress.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        event UnarchiveProgressHandler OnUnarchiveProgress;

        /// <summary>
        /// The archive file to decompress.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        FileInfo ArchiveFile { get; set; }

        /// <summary>
        /// The directory to decompress the archive into.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        DirectoryInfo DestinationDirectory { get; set; }

        /// <summary>
        /// Flag controlling behavior when unarchiving would result in existing files being overwritten.  If set true, will unarchive regardless of
        /// existing files on disk.  If false, will throw exception when trying to unarchive archive into a directory with files inside.  Defaults to false.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        bool Overwrite { get; set; }

        /// <summary>
        /// Lists the contents of the archive. Each string material corresponds to a relative path pointing to a particular file or directory inside the archive.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        ReadOnlyCollection<string> ListArchiveContents();

        /// <summary>
        /// Decompress the archive into the <see cref="Melmedex.Utilities.Archives.IUnarchiver.DestinationDirectory"/>.
        /// </summary>
        /// <remarks>
        /// If the <see cref="DestinationDirectory"/> already contains files, this method will throw
        /// an exception unless <see cref="IUnarchiver.Overwrite"/> is set true.
        /// </remarks>
        [Published(SupportLevel.MelmedexInternal)]
        void Extract();
    }
}
