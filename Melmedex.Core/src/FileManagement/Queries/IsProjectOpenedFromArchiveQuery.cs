/*
 * True when the project's FileManager has a ProjectArchiveFilePath set.
 */
using Melmedex.Core.Commands;

namespace Melmedex.Core.FileManagement.Queries
{
    public static class IsProjectOpenedFromArchiveQuery
    {
        public static bool InvokeAndWait(IQueryContext context)
        {
            return context.Project.FileManager.ProjectArchiveFilePath != null;
        }
    }
}
