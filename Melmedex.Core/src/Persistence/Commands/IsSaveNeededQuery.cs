using Melmedex.Core.Commands;

namespace Melmedex.Core.Persistence.Commands
{
    /// <summary>Whether the project changed since it was last saved or opened.</summary>
    public static class IsSaveNeededQuery
    {
        public static bool InvokeAndWait(IQueryContext context)
        {
            return context.Project.IsModified();
        }
    }
}
