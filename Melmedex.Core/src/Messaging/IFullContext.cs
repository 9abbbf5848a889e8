using Melmedex.Core.Commands;

namespace Melmedex.Core.Messaging
{
    /// <summary>A command context with every right: the context messages are stored from.</summary>
    public interface IFullContext : IProtectedContext
    {
    }
}
