using Melmedex.Core.Persistence;

namespace Melmedex.Core
{
    /// <summary>A context that runs in a session.</summary>
    public interface IExecutionContext
    {
        Session Session { get; }
        PersistenceContext PersistenceContext { get; }
    }
}
