/*
 * Holds selections by item type for a view. UISelection<T> is the read side: Items copies the
 * view's GenericUISelectionManager contents once and caches them in _items, while Contains asks
 * the manager every time. DiscreteUISelection<T> keeps its own list, skips duplicates in its
 * public add methods, and publishes a UISelectionEvent<T> through UIManager's event manager
 * whenever a public mutation changes the list; the NOEVENT variants change it silently.
 * TypedUISelectionManager caches one DiscreteUISelection per type and clears them all on Clear.
 */
using System;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;
using Melmedex.Core.Events;
using System.Collections.Generic;
using System.Collections;
using Melmedex.UI.Interfaces;

namespace Melmedex.UI
{
    /// <summary>
    /// This is a Discrete Selection manager that can contain multiple selection types.
    /// This class must be inherited to be used
    /// </summary>
    internal class DiscreteUISelection<T> : UISelection<T>
    {        
        /// <summary>
        /// Setting _items here means the base Items getter returns this list and never copies from
        /// the manager, so this selection starts empty whatever the manager holds.
        /// </summary>
        public DiscreteUISelection(Melmedex.UI.Views.View view)
            : base(view)
        {
            _items = new List<T>();
        }

        public void AddItem(T item)
        {
            // A duplicate returns early with no event.
            if (_items.Contains(item))
                return;

            _items.Add(item);
            UISelectionEvent<T> info = new UISelectionEvent<T>(UISelectionChange.ItemsAdded, this);
            // The event is skipped when no UIManager or event manager exists.
            if ((UIManager.Instance != null) && (UIManager.Instance.EventManager != null))
            {
                UIManager.Instance.EventManager.Publish(info, true);
            }
        }

        /// <summary>
        /// Appends without AddItem's duplicate check or event, so an item already present is stored
        /// twice.
        /// </summary>
        internal void AddItemNOEVENT(T item)
        {
            this._items.Add(item);
        }

        public void AddItems(IEnumerable<T> items)
        {
            // Comparing the counts gives one ItemsAdded event for the whole batch, and none when
            // every item was already present; for example, adding [a, b] to [a] appends only b and
            // fires once.
            int oldCount = _items.Count;
            foreach (T item in items)
            {
                if (!_items.Contains(item))
                    _items.Add(item);
            }
            if (oldCount != _items.Count)
            {
                UISelectionEvent<T> info = new UISelectionEvent<T>(UISelectionChange.ItemsAdded, this);                                
                UIManager.Instance.EventManager.Publish(info, true);
            }
        }

        public void RemoveItem(T item)
        {
            // List.Remove returns false for an absent item, so no event is published in that case.
            if (_items.Remove(item))
            {
                UISelectionEvent<T> info = new UISelectionEvent<T>(UISelectionChange.ItemsRemoved, this);
                UIManager.Instance.EventManager.Publish(info, true);
            }
        }

        internal void RemoveItemNOEVENT(T item)
        {
            _items.Remove(item);
        }

        public override void Clear()
        {
            // Clearing an empty selection publishes no Cleared event.
            if (_items.Count > 0)
            {
                _items.Clear();
                UISelectionEvent<T> info = new UISelectionEvent<T>(UISelectionChange.Cleared, this);
                UIManager.Instance.EventManager.Publish(info, true);
            }
        }

        protected void ClearNoEvent()
        {
            if (_items.Count > 0)
            {
                _items.Clear();                
            }
        }

        /// <summary>
        /// The new modifier hides the base property, so code holding a UISelection&lt;T&gt;
        /// reference sees only the getter.
        /// </summary>
        public new List<T> Items
        {
            get
            {
                return base.Items;
            }
            internal set
            {
                // A null value acts like Clear, including its event when items existed.
                if (value == null)
                {
                    Clear();
                    return;
                }

                // Reconciles the list to value: items missing from value are removed first, then
                // AddItems appends the new ones.
                if (_items.Count > 0)
                {
                    List<T> changes = new List<T>();

                    foreach (T t in _items)
                    {
                        if (!value.Contains(t))
                            changes.Add(t);
                    }
                    // When none of the existing items survive, a non-empty value clears silently
                    // and relies on the ItemsAdded event from AddItems, while an empty value fires
                    // Cleared. For example, [a] set to [b] fires one ItemsAdded, and [a] set to []
                    // fires one Cleared.
                    if (changes.Count == _items.Count)
                    {
                        if (value.Count > 0)
                            ClearNoEvent();
                        else
                            Clear();
                    }
                    else if (changes.Count > 0)
                    {                        
                        // A partial removal fires one ItemsRemoved, so setting [a, b] to [b, c]
                        // fires ItemsRemoved and then ItemsAdded.
                        foreach (T item in changes)
                        {
                            RemoveItemNOEVENT(item);
                        }
                        UISelectionEvent<T> info = new UISelectionEvent<T>(UISelectionChange.ItemsRemoved, this);
                        UIManager.Instance.EventManager.Publish(info, true);
                    }
                }
                AddItems(value);
            }
        }
        
    }
    internal class UISelectionEvent<T> : StandardEvent, Melmedex.UI.Interfaces.IUISelectionEvent<T>
    {
        /// <summary>
        /// The topic is SELECTION, and selectionType holds the full type name that the typed
        /// filters compare with typeof(T).ToString().
        /// </summary>
        public UISelectionEvent(UISelectionChange change, UISelection<T> selection)
            : base("Selection Changed", "SELECTION", "UISelectionEvent<" + typeof(T).Name + ">:" + change.ToString())
        {
            AddData("selectionType", typeof(T).ToString());
            AddData("selection", selection);
            AddData("change", change);
        }

        public UISelection<T> UISelection
        {
            get
            {
                // The as cast yields null if the stored value is not a UISelection<T>.
                return GetData("selection") as UISelection<T>;
            }
        }

        public UISelectionChange Change
        {
            get
            {
                return (UISelectionChange)GetData("change");
            }
        }

    }

    [PublishedAttribute(SupportLevel.External)]
    public class UISelection<T> : IUISelection, System.Collections.IEnumerable
    {
        protected Melmedex.UI.Views.View _view;

        /// <summary>
        /// Taken from the owner view at construction; Contains and the first Items copy both read
        /// from it.
        /// </summary>
        internal GenericUISelectionManager _manager;

        /// <summary>
        /// The list of items in selection.
        /// </summary>
        protected List<T> _items;

        /// <summary>
        /// owner must not be null, because its SelectionManager is read here.
        /// </summary>
        internal UISelection(Melmedex.UI.Views.View owner)
        {

            _view = owner;
            _manager = owner.SelectionManager;
        }

        /// <summary>
        /// The view to which this selection belongs.
        /// </summary>
        [Published(SupportLevel.External)]
        public Melmedex.UI.Views.View View
        {
            get
            {
                return _view;
            }
        }

        /// <summary>
        /// A list of types of items in this selection.
        /// </summary>
        [Published(SupportLevel.External)]
        public List<T> Items
        {
            get
            {
                // The copy is made only once, so later changes in the manager do not show in
                // Items, while Contains still reads the manager directly.
                if (_items == null)
                {
                    _items = new List<T>(_manager.GetSelection<T>());
                }
                return _items;
            }
        }

        /// <summary>
        /// The number of items in the selection.
        /// </summary>
        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// Gets the item at a given index.
        /// </summary>
        public T this[int index]
        {
            get { return Items[index]; }
        }

        /// <summary>
        /// Checks if a selection contains a given item.
        /// </summary>
        /// <param name="item">The item to check.</param>
        /// <returns>True if it exists; otherwise false</returns>
        public bool Contains(T item)
        {
            return _manager.Contains(item);
        }

        /// <summary>
        /// Clears the selection of items.
        /// </summary>
        [Published(SupportLevel.External)]
        public virtual void Clear()
        {
        }

        /// <summary>
        /// An enumerator to traverse through all the items of the selection.
        /// </summary>
        /// <returns>An IEnumerator object</returns>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }
    }


    /// <summary>
    /// Returns a selection model that allows clients to fetch the specificaly scheme and query
    /// user selection
    /// </summary>
    internal class TypedUISelectionManager
    {
        /// <summary>
        /// Holds one selection per item type, whichever view asks for it.
        /// </summary>
        private Dictionary<System.Type, IUISelection> _selectionCache = new Dictionary<Type, IUISelection>();

        internal TypedUISelectionManager()
        {

        }

        internal Dictionary<System.Type, IUISelection> SelectionModels
        {
            get
            {
                return _selectionCache;
            }
        }

        internal UISelection<T> GetSelection<T>(Melmedex.UI.Views.View owner)
        {
            IUISelection v;

            // A cached selection is returned even when a different owner is passed, so the first
            // owner for a type is the one kept.
            if (_selectionCache.TryGetValue(typeof(T), out v))
                return v as UISelection<T>;

            v = new DiscreteUISelection<T>(owner);
            _selectionCache[typeof(T)] = v;

            return v as UISelection<T>;
        }


        internal void Clear()
        {
            // Each selection's Clear runs before the cache is emptied, so a DiscreteUISelection
            // holding items publishes Cleared, and the next GetSelection builds a fresh one.
            foreach (IUISelection selection in _selectionCache.Values)
            {
                selection.Clear();
            }
            _selectionCache.Clear();
        }
    }
}
