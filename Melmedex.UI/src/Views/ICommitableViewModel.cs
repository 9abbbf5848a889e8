/*
 * View model contract for reloading, counting, committing or cancelling pending changes.
 */
namespace Melmedex.UI.Views
{
    internal interface ICommitableViewModel
    {
        bool Enabled { get; }
        void Reload();
        void CancelChanges();
        void CommitChanges();
        int ChangeCount { get; }
    }
}
