using Melmedex.Core.DataModel;
using Melmedex.Core.Events;

namespace Melmedex.Core.FileManagement
{
    /// <summary>
    /// Files of the project changed (FilesRegistered, FilesUnregistered, FilesDeleted, FilesMoved,
    /// FilesRenamed, FilesRepaired), on the topic "File": AffectedFiles are their entities,
    /// CorrespondingPaths their paths before, SecondFilePaths (for a move) after.
    /// </summary>
    public class FileEvent : StandardEvent
    {
        public const string FileTopic = "File";

        public FileEvent(string name, string source, DataReference[] files, string[] paths, string[] secondPaths)
            : base(name, FileTopic, source)
        {
            AddData("AffectedFiles", files);
            AddData("CorrespondingPaths", paths);
            if (secondPaths != null)
                AddData("SecondFilePaths", secondPaths);
        }
    }
}
