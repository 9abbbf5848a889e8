namespace Melmedex.UI.Interfaces
{
    /// <summary>
    /// BeginLoading opens the transaction, then exactly one of Commit or Cancel ends it.
    /// </summary>
    internal interface IRegistryLoadTransaction
    {
        void BeginLoading();
        void Commit();

        /// <summary>
        /// When registry loading fails, this Cancel method should be invoked to cancel the
        /// registry transaction do clean things as well.
        /// </summary>
        void Cancel();
    }
}
