using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement
{
    /// <summary>A file the project holds: its path, file type, whether the project may delete it, and its entity in the data model.</summary>
    public class RegisteredFile
    {
        public RegisteredFile(string path, string fileType, bool deletable)
        {
            Path = path;
            FileType = fileType;
            Deletable = deletable;
        }

        public string Path { get; internal set; }
        public string FileType { get; internal set; }
        public bool Deletable { get; internal set; }
        public DataReference Reference { get; internal set; }
    }
}
