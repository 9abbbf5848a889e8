/*
 * Looks up one file entity in the project's FileManager and returns its properties. It fails with
 * a CommandFailedException when the file is not registered.
 */
using System.Collections.Generic;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;

namespace Melmedex.Core.FileManagement.Queries
{
    /// <summary>The properties of one registered file (see GetAllFileEntityPropertiesQuery).</summary>
    public static class GetFileEntityPropertiesQuery
    {
        public static Dictionary<string, object> InvokeAndWait(IQueryContext context, DataReference file)
        {
            FileManager files = context.Project.FileManager;
            RegisteredFile registered = files.GetRegisteredFile(file);
            // An unregistered reference is reported as a failure wrapping
            // DataEntityNotFoundException rather than returned as null.
            if (registered == null)
                throw new CommandFailedException(Name, new DataEntityNotFoundException(Locale.Message.Format("The file {0} is not registered.", file)));
            return files.GetFileProperties(registered);
        }

        /// <summary>
        /// Tags that failure as coming from this query.
        /// </summary>
        private const string Name = "FileManagement.GetFileEntityProperties";
    }
}
