using System;
using System.Collections.Generic;
using Melmedex.Core.Events;
using Melmedex.UI.Views;
using Melmedex.Utilities.Sdk;
using Melmedex.Utilities;
namespace Melmedex.UI
{
    [Published(SupportLevel.External)]
    public class UISelectionEvent : StandardEvent
    {
        protected View _view;

        GenericUISelectionManager _selectionManager;

        public UISelectionEvent(Melmedex.UI.Views.View view)
            : this(view, view.SelectionManager)
        {            
        }

        /// <summary>
        /// The change is read from the manager when the event is built; the type-level queries
        /// below still go to the manager when they are called.
        /// </summary>
        internal UISelectionEvent(View view, GenericUISelectionManager selection)
            : this(view, selection, selection.Change)
        {
        }

        internal UISelectionEvent(View view, GenericUISelectionManager selection, Melmedex.UI.Interfaces.UISelectionChange change)
            : base("Selection Changed", "SELECTION", "UISelectionEvent<Combined>:" + change.ToString())
        {

            _view = view;
            _selectionManager = selection;
            AddData("selectionType", "Multiple");
            // Stores selection.Change, not the change argument, so with the three-argument
            // constructor the data and the event source can differ.
            AddData("change", selection.Change);
        }

        /// <summary>
        /// Checks for a given item's change
        /// </summary>        
        public Melmedex.UI.Interfaces.UISelectionChange GetChange<T>()
        {
            return _selectionManager.GetChange<T>();
        }

        /// <summary>
        /// Checks for a given type's change
        /// </summary>        
        [Published(SupportLevel.External)]
        public Melmedex.UI.Interfaces.UISelectionChange GetChange(System.Type type)
        {
            return _selectionManager.GetChange(type);
        }

        /// <summary>
        /// Gets the items that were affected.
        /// </summary>
        public IEnumerable<Pair<T, Melmedex.UI.Interfaces.UISelectionChange>> AffectedItems<T>()
        {
            // Iterated lazily: items and their change kinds are read from the manager only when
            // the caller enumerates.
            foreach (T t in _selectionManager.GetAffectedItems<T>())
            {
                yield return Pair.Make(t, _selectionManager.GetAffectedType(t));
            }
        }

        /// <summary>
        /// Gets the items that were affected.
        /// </summary>
        public IEnumerable<Pair<object, Melmedex.UI.Interfaces.UISelectionChange>> AffectedItems(System.Type type)
        {
            foreach (object o in _selectionManager.GetAffectedItems(type))
            {
                yield return Pair.Make(o, _selectionManager.GetAffectedType(o));
            }
        }

        public Melmedex.UI.Interfaces.UISelectionChange GetChange(object item)
        {

            return _selectionManager.GetAffectedType(item);
        }

        [Published(SupportLevel.External)]
        public View View
        {
            get
            {
                return _view;
            }
        }

        [Published(SupportLevel.External)]
        public bool ContainsSelection<T>()
        {
            return _selectionManager.ContainsSelection<T>();
        }
        /// <summary>
        /// Check if the selection was changed for a particular type
        /// </summary>
        /// <typeparam name="T">The type to check for change</typeparam>
        /// <returns>True if changed; false otherwise</returns>
        [Published(SupportLevel.External)]
        public bool HasSelectionChange<T>()
        {
            return HasSelectionChange(typeof(T));
        }

        /// <summary>
        /// Check if the selection was changed for a particular type
        /// </summary>
        /// <param name="type">The type to check for change</param>
        /// <returns>True if changed; false otherwise</returns>        
        public bool HasSelectionChange(System.Type type)
        {
            // A type counts as changed when its change kind is anything other than None.
            return _selectionManager.GetChange(type) != Melmedex.UI.Interfaces.UISelectionChange.None;
        }

        /// <summary>
        /// List of different selection types available.
        /// </summary>
        public IEnumerable<Type> SelectedTypes
        {
            get
            {
                return _selectionManager.SelectedTypes;
            }
        }

        /// <summary>
        /// List of types that were changed in selection.
        /// </summary>
        public IEnumerable<Type> AffectedTypes
        {
            get
            {
                return _selectionManager.Changes.Keys;
            }
        }

        [Published(SupportLevel.External)]
        public UISelection<T> GetSelection<T>()
        {
            // Goes through the view, so it returns the view's current selection and not a snapshot
            // taken when the event fired.
            return View.GetSelection<T>();
        }
        
        [Published(SupportLevel.External)]
        internal IEnumerable<object> GetSelection(Type type)
        {
            return _selectionManager.GetSelection(type);
        }

        internal static void Fire(UISelectionEvent eventInfo)
        {
            // Publishing is skipped without notice when the UIManager or its EventManager does not
            // exist yet.
            if ((UIManager.Instance != null) && (UIManager.Instance.EventManager != null))
            {
                
                UIManager.Instance.EventManager.Publish(eventInfo);
            }                                    
        }
    }
}
