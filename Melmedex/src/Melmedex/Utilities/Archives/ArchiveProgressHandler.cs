/*
 * Called as each entry is archived, with its position among all entries.
 */
namespace Melmedex.Utilities.Archives
{
    public delegate void ArchiveProgressHandler(IArchiver sender, int totalEntries, int currentProgress, string currentEntryPath, bool isDirectory);
}
