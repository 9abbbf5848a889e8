/*
 * True only for a non-null reference that the project's FileManager knows as a registered file.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement.Queries
{
    public static class IsFileRegisteredQuery
    {
        public static bool InvokeAndWait(IQueryContext context, DataReference file)
        {
            return file != null && context.Project.FileManager.GetRegisteredFile(file) != null;
        }
    }
}
