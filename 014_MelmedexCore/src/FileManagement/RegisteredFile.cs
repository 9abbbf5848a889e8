namespace Melmedex.Core.FileManagement
{
    /// <summary>A file the project holds: its path, file type and whether the project may delete it.</summary>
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
    }
}
