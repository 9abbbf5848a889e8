/*
 * Keeps the current selection as one list per type key, and beside it two change logs that every
 * add or remove writes through Record: the kind of change per type and the kind per item. The
 * public Set, Add and Remove methods first skip items that are already present or already absent.
 * They then go through the private Add and Remove, so only real changes are logged.
 * BeginSetSelection empties both logs before a batch, and changes then pile up until the next
 * BeginSetSelection. Change, GetChange, GetAffectedItems and GetAffectedType report what the batch
 * did.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.UI.Interfaces;

namespace Melmedex.UI
{
    /// <summary>
    /// Holds a view's selection, one list of items per item type, and records what changed
    /// since the last BeginSetSelection (read by UISelectionEvent).
    /// </summary>
    internal class GenericUISelectionManager
    {
        /// <summary>
        /// A list can exist while empty: Items creates one on the first lookup of a type, and
        /// removals leave it in place. That is why SelectedTypes and ContainsSelection test Count
        /// rather than the key.
        /// </summary>
        private Dictionary<Type, List<object>> _selection = new Dictionary<Type, List<object>>();
        /// <summary>
        /// Holds the kind of change per type since BeginSetSelection. One kind repeated stays that
        /// kind, and two different kinds give Multiple. A type emptied through RemoveAll or Clear
        /// has its ItemsRemoved turned into Cleared.
        /// </summary>
        private Dictionary<Type, UISelectionChange> _changes = new Dictionary<Type, UISelectionChange>();
        /// <summary>
        /// Holds ItemsAdded or ItemsRemoved per item, or Multiple when the same item was both added
        /// and removed in one batch. A null item is never a key.
        /// </summary>
        private Dictionary<object, UISelectionChange> _affectedItems = new Dictionary<object, UISelectionChange>();

        internal GenericUISelectionManager()
        {
        }

        internal Dictionary<Type, UISelectionChange> Changes
        {
            get { return _changes; }
        }

        internal bool HasChange
        {
            get { return _changes.Count > 0; }
        }

        /// <summary>The change of all types together: the one kind they share, else Multiple.</summary>
        internal UISelectionChange Change
        {
            get
            {
                if (_changes.Count == 0)
                    return UISelectionChange.None;
                UISelectionChange first = _changes.Values.First();
                // Example: types A and B both ItemsAdded give ItemsAdded, while A ItemsAdded and B
                // Cleared give Multiple.
                return _changes.Values.All(c => c == first) ? first : UISelectionChange.Multiple;
            }
        }

        internal IEnumerable<Type> SelectedTypes
        {
            get { return _selection.Where(p => p.Value.Count > 0).Select(p => p.Key).ToList(); }
        }

        internal void BeginSetSelection()
        {
            _changes.Clear();
            _affectedItems.Clear();
        }

        internal void EndSetSelection()
        {
        }

        internal IEnumerable<T> GetSelection<T>()
        {
            return GetSelection(typeof(T)).Cast<T>();
        }

        internal IEnumerable<object> GetSelection(Type type)
        {
            List<object> items;
            // Returns a new list, so callers can keep it while the selection changes. An unknown
            // type gives an empty list and creates no key.
            return _selection.TryGetValue(type, out items) ? items.ToList() : new List<object>();
        }

        internal bool Contains(object item)
        {
            // Searches the lists of every type, not only one.
            return _selection.Values.Any(items => items.Contains(item));
        }

        internal bool ContainsSelection<T>()
        {
            List<object> items;
            return _selection.TryGetValue(typeof(T), out items) && items.Count > 0;
        }

        internal void SetSelection<T>(IEnumerable<T> items)
        {
            List<object> list = Items(typeof(T));
            // Duplicates in the input collapse by equality before the comparison, so no item
            // enters a list twice.
            List<object> newItems = items.Cast<object>().Distinct().ToList();
            // Removals come first and are logged as ItemsRemoved even when the new set is empty,
            // so SetSelection never yields Cleared. The ToList snapshot is needed because Remove
            // changes the list being walked.
            foreach (object old in list.Where(o => !newItems.Contains(o)).ToList())
                Remove(typeof(T), old, UISelectionChange.ItemsRemoved);
            // Items already selected keep their place, and only new ones are appended, in input
            // order.
            foreach (object item in newItems.Where(o => !list.Contains(o)))
                Add(typeof(T), item);
        }

        internal void AddSelection<T>(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                // Each item is checked against the live list, so a value repeated in the input is
                // added only once.
                if (!Items(typeof(T)).Contains(item))
                    Add(typeof(T), item);
            }
        }

        internal void RemoveSelection<T>(T item)
        {
            RemoveSelection(new T[] { item });
        }

        internal void RemoveSelection<T>(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                if (Items(typeof(T)).Contains(item))
                    Remove(typeof(T), item, UISelectionChange.ItemsRemoved);
            }
        }

        internal void RemoveAll<T>()
        {
            RemoveAll(typeof(T));
        }

        internal void Clear()
        {
            foreach (Type type in _selection.Keys.ToList())
                RemoveAll(type);
        }

        internal UISelectionChange GetChange<T>()
        {
            return GetChange(typeof(T));
        }

        internal UISelectionChange GetChange(Type type)
        {
            UISelectionChange change;
            return _changes.TryGetValue(type, out change) ? change : UISelectionChange.None;
        }

        internal IEnumerable<T> GetAffectedItems<T>()
        {
            return GetAffectedItems(typeof(T)).Cast<T>();
        }

        internal IEnumerable<object> GetAffectedItems(Type type)
        {
            // Filters by runtime type rather than by the key an item was recorded under. Asking
            // for a base type or an interface therefore returns affected items of every type that
            // is one.
            return _affectedItems.Keys.Where(type.IsInstanceOfType).ToList();
        }

        internal UISelectionChange GetAffectedType(object item)
        {
            UISelectionChange change;
            return (item != null && _affectedItems.TryGetValue(item, out change)) ? change : UISelectionChange.None;
        }

        private void RemoveAll(Type type)
        {
            List<object> list = Items(type);
            if (list.Count == 0)
                return;
            // Walks a copy because Remove shrinks the live list. Each item passes Cleared so that
            // the last removal can relabel the type's change.
            foreach (object item in list.ToList())
                Remove(type, item, UISelectionChange.Cleared);
        }

        private List<object> Items(Type type)
        {
            List<object> items;
            if (!_selection.TryGetValue(type, out items))
                _selection[type] = items = new List<object>();
            return items;
        }

        private void Add(Type type, object item)
        {
            Items(type).Add(item);
            Record(type, item, UISelectionChange.ItemsAdded);
        }

        private void Remove(Type type, object item, UISelectionChange typeChange)
        {
            Items(type).Remove(item);
            Record(type, item, UISelectionChange.ItemsRemoved);
            if (typeChange == UISelectionChange.Cleared && Items(type).Count == 0)
                _changes[type] = _changes[type] == UISelectionChange.ItemsRemoved ? UISelectionChange.Cleared : _changes[type];
        }

        private void Record(Type type, object item, UISelectionChange change)
        {
            if (item != null)
                _affectedItems[item] = _affectedItems.ContainsKey(item) && _affectedItems[item] != change ? UISelectionChange.Multiple : change;
            UISelectionChange old;
            // Uses the same merge rule as the per-item log but is keyed by the caller's type, and
            // it is written even when the item is null.
            _changes[type] = _changes.TryGetValue(type, out old) && old != change ? UISelectionChange.Multiple : change;
        }
    }
}
