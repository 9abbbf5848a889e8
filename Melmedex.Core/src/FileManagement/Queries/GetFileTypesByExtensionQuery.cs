/*
 * Wraps the container's extension match in a DataReferenceSet, so "wbpz" and ".WBPZ" select the
 * same type.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement.Queries
{
    /// <summary>The file types that claim the extension.</summary>
    public static class GetFileTypesByExtensionQuery
    {
        public static DataReferenceSet InvokeAndWait(IQueryContext context, string extension)
        {
            return new DataReferenceSet(FileTypesContainer.GetFileTypesByExtension(extension));
        }
    }
}
