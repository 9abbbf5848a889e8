using Melmedex.Core.Events;
using Melmedex.Utilities;

namespace Melmedex.Core.Commands
{
    /// <summary>A context that may change the project: its events, and the undo / redo history.</summary>
    public interface IProtectedContext : IQueryContext
    {
        EventManager EventManager { get; }
        ApplicationConfiguration ApplicationConfiguration { get; }
        bool CanUndo();
        bool CanRedo();
        string NextUndoName();
        string NextRedoName();
        CommandAsyncResult InvokeUndo();
        CommandAsyncResult InvokeRedo();
        void AddExecutionAdapter(CommandExecutionAdapter adapter);
    }
}
