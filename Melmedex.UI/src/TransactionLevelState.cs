namespace Melmedex.UI
{
    /// <summary>
    /// Lock state of a transaction level.
    /// </summary>
    internal enum TransactionLevelState
    {
        /// <summary>
        /// Values 1, 2 and 4 are distinct bits, so these states can be combined.
        /// </summary>
        NotLocked = 0,
        InTransactionLevel = 1,
        NonTransactionLocked = 2,
        EntityEnabled = 4
    }
}
