using Melmedex.Utilities.Sdk;
using Melmedex.UI.Views;
using System.Collections.Generic;
using Melmedex.Core;
using Melmedex.Core.Events;

namespace Melmedex.UI
{
    /// <summary>
    /// Extension to the UISelection class that allows selection setting by the clients.
    /// </summary>
    public class MutableUISelection<T> : UISelection<T>
    {                
        public MutableUISelection(Melmedex.UI.Views.View owner)
            : base(owner)
        {
            
        }

        /// <summary>
        /// These methods always return 1, whatever the result; the value carries no count. They
        /// change the manager directly and publish nothing.
        /// </summary>
        internal int AddItemNoEvent(T item)
        {
            _manager.AddSelection(new T[] { item });
            return 1;
        }

        /// <summary>
        /// Adds existing items to this selection.
        /// </summary>
        /// <param name="items">Items to add</param>
        public int AddItems(IEnumerable<T> items)
        {
            this._manager.AddSelection(items);
            return 1;
        }

        /// <summary>
        /// Clears the selection of all items.
        /// </summary>
        public override void Clear()
        {
            // Clearing here never publishes an event, unlike DiscreteUISelection.Clear.
            ClearNoEvent();
        }

        internal int ClearNoEvent()
        {
            _manager.RemoveAll<T>();
            return 1;
        }

        internal int RemoveItemNoEvent(T item)
        {
            _manager.RemoveSelection(item);
            return 1;
        }

        internal int SetItemsNoEvent(IEnumerable<T> items)
        {
            this._manager.SetSelection(items);
            return 1;
        }
    }
}
