using System;
using System.IO;

namespace Melmedex.Core.FileManagement
{
    /// <summary>The file types of the program's own files.</summary>
    public static class FileTypesContainer
    {
        public const string Project_FileType_Name = "Project";
        public const string Project_FileType_Extension = ".wbpj";
        public const string ProjectArchive_FileType_Name = "ProjectArchive";
        public const string ProjectArchive_FileType_Extension = ".wbpz";
        public const string Journal_FileType_Name = "Journal";
        public const string Journal_FileType_Extension = ".wbjn";

        public static bool IsValidProjectFile(string filePath)
        {
            return !string.IsNullOrEmpty(filePath)
                && string.Equals(Path.GetExtension(filePath), Project_FileType_Extension, StringComparison.OrdinalIgnoreCase);
        }
    }
}
