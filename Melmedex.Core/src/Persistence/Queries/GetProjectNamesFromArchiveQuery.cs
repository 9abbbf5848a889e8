/*
 * Reads the names of the project files in an archive through the unarchive command and hands them
 * back as a new list the caller owns.
 */
using System.Collections.Generic;
using Melmedex.Core.Commands;
using Melmedex.Core.Persistence.Commands;

namespace Melmedex.Core.Persistence.Queries
{
    /// <summary>The project files at the top of an archive.</summary>
    public static class GetProjectNamesFromArchiveQuery
    {
        public static List<string> InvokeAndWait(IQueryContext context, string archiveFilePath)
        {
            return new List<string>(UnarchiveCommand.GetProjectNamesFromArchive(archiveFilePath));
        }
    }
}
