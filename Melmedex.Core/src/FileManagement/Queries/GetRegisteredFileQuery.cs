using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement.Queries
{
    /// <summary>The entity of the registered file at the path, or null.</summary>
    public static class GetRegisteredFileQuery
    {
        public static DataReference InvokeAndWait(IQueryContext context, string filePath)
        {
            RegisteredFile file = context.Project.FileManager.GetRegisteredFile(filePath);
            return file == null ? null : file.Reference;
        }
    }
}
