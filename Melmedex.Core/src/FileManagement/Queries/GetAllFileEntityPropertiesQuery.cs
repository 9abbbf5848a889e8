using System.Collections.Generic;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement.Queries
{
    /// <summary>The properties of every registered file (its entity's, and what the disk tells), by entity.</summary>
    public static class GetAllFileEntityPropertiesQuery
    {
        public static Dictionary<DataReference, Dictionary<string, object>> InvokeAndWait(IQueryContext context)
        {
            FileManager files = context.Project.FileManager;
            var all = new Dictionary<DataReference, Dictionary<string, object>>();
            foreach (RegisteredFile file in files.GetRegisteredFiles())
                all[file.Reference] = files.GetFileProperties(file);
            return all;
        }
    }
}
