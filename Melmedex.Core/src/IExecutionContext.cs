using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Persistence;

namespace Melmedex.Core
{
    /// <summary>A context that runs in a session, on a project.</summary>
    public interface IExecutionContext
    {
        IReadDataModel Project { get; }
        Session Session { get; }
        PersistenceContext PersistenceContext { get; }
    }
}
