using System.IO;
using System.Linq;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement.Queries
{
    public static class GetFileTypeOfFileQuery
    {
        /// <summary>The file type a file of the project is taken to be, by its extension; null when none claims it.</summary>
        public static DataReference GuessFileTypeForProjectFiles(IQueryContext context, string filePath)
        {
            return FileTypesContainer.GetFileTypesByExtension(Path.GetExtension(filePath)).FirstOrDefault();
        }
    }
}
