using System;

namespace Melmedex.Utilities.Archives
{
    /// <summary>
    /// How <see cref="ArchiveHelper.Archive"/> treats files that cannot be added to an archive.
    /// </summary>
    public interface IArchiveBehavior
    {
        ArchiveErrorBehavior ErrorBehavior { get; }

        /// <summary>
        /// Called, once archiving is done, for each file that could not be added (with <see cref="ArchiveErrorBehavior.Continue"/>).
        /// </summary>
        void OnFileError(string path, Exception error);
    }
}
