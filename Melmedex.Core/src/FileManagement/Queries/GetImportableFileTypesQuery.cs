/*
 * Keeps the file types whose ImportFileCommandName is not null. Of the three registered types,
 * only the project archive has one, so this yields that single type.
 */
using System.Linq;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement.Queries
{
    /// <summary>The file types that have an import command.</summary>
    public static class GetImportableFileTypesQuery
    {
        public static DataReferenceSet InvokeAndWait(IQueryContext context)
        {
            return new DataReferenceSet(FileTypesContainer.GetFileTypes()
                .Where(t => GetEntityPropertyQuery.InvokeAndWait(context, t, "ImportFileCommandName") != null));
        }
    }
}
