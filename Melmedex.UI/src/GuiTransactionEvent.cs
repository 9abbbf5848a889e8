/*
 * Wraps a transaction level in an event on the GuiTransaction topic: the internal constructor
 * stores the level under a data key, and TransactionLevel reads it back by that key.
 */
using Melmedex.Core.Events;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI
{
    /// <summary>
    /// Denotes important transaction specific information.
    /// </summary>
    public class GuiTransactionEvent : StandardEvent
    {
        private GuiTransactionEvent()
            : base(null, null, null)
        {
        }

        internal GuiTransactionEvent(string eventName, string source, int transactionLevel)
            : base(eventName, "GuiTransaction", source)
        {
            AddData("TransactionLevel", transactionLevel);
        }

        /// <summary>
        /// Get the transaction level.
        /// </summary>
        public int TransactionLevel
        {
            get
            {
                // Unboxes the value the constructor stored, so the key string here must match the
                // one passed to AddData.
                return (int)GetData("TransactionLevel");
            }
        }

    }
}
