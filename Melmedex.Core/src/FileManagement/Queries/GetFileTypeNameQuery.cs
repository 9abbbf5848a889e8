using System.IO;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement.Queries
{
    public static class GetFileTypeNameQuery
    {
        /// <summary>The name of the file type; for a file of no known type, its extension in capitals (without the dot).</summary>
        public static string GetFileTypeName(DataReference fileType, string filePath)
        {
            return fileType != null ? fileType.BaseName : (Path.GetExtension(filePath) ?? "").TrimStart('.').ToUpperInvariant();
        }
    }
}
