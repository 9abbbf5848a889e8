using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement.Queries
{
    public static class GetFileTypeDescriptionQuery
    {
        /// <summary>The description of the file type; for a file of no known type, "&lt;EXT&gt; File" (or "File" without an extension).</summary>
        public static string GetFileTypeDescription(IQueryContext context, DataReference fileType, string filePath)
        {
            if (fileType != null)
                return (string)GetEntityPropertyQuery.InvokeAndWait(context, fileType, "Description");
            string name = GetFileTypeNameQuery.GetFileTypeName(null, filePath);
            return name.Length == 0 ? Locale.Message.Format("File") : Locale.Message.Format("{0} File", name);
        }
    }
}
