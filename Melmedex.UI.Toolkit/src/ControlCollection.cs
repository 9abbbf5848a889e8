/*
 * ControlCollection is a thin view over an internal IControlCollection. Controls go in as their
 * InternalControl and come back out by reading each internal element's Tag as a Control, so any
 * element whose Tag is not a Control is read as null. The list and collection interfaces funnel
 * into the typed members after a type check. ControlList is an unrelated in-memory List<Control>
 * that notifies listeners after every change. ControlEventArgs carries the child Control for
 * ControlAdded and ControlRemoved notifications.
 */
using System.Collections;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Custom collection of Control objects.
    /// </summary>
    [Melmedex.Utilities.Sdk.Published]
    public class ControlCollection : IToolkitList<Control>
    {
        //
        // Constructor.
        //
        internal ControlCollection(IControlCollection controlCollection)
        {
            _controlCollection = controlCollection;
            // Each construction overwrites this Tag, so the internal collection points at the most
            // recently created wrapper. Control.Controls builds a new wrapper on every read, so
            // the Tag is replaced each time that property is read.
            controlCollection.Tag = this;
        }
        //
        // Public Methods.
        //
        [Melmedex.Utilities.Sdk.Published]
        public int Count { get { return _controlCollection.Count; } }

        //
        // Gets the owner control of this control collection
        //
        [Melmedex.Utilities.Sdk.Published]
        public Control Owner { get { return _controlCollection.Owner.Tag as Control; } }

        /// <summary>
        /// Gets an element at the specified index
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public Control this[int index] { get { return _controlCollection[index].Tag as Control; } }

        /// <summary>
        /// Adds a Control to the end of the collection.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public virtual void Add(Control control)
        {
            // The argument's InternalControl is read directly, so a null control throws
            // NullReferenceException before anything reaches the internal collection.
            _controlCollection.Add(control.InternalControl);
        }

        /// <summary>
        /// Adds a sequence of Controls to the end of the collection.
        /// </summary>
        /// <param name="controls">The Controls to add.</param>
        [Melmedex.Utilities.Sdk.Published]
        public void AddRange(IEnumerable<Control> controls)
        {
            // A null sequence is quietly ignored. Elements are added one at a time in sequence
            // order, so a null element throws partway through and leaves the earlier elements
            // already added.
            if (controls != null)
            {
                foreach (Control control in controls)
                    _controlCollection.Add(control.InternalControl);
            }
        }

        [Melmedex.Utilities.Sdk.Published]
        public virtual void Clear()
        {
            _controlCollection.Clear();
        }

        [Melmedex.Utilities.Sdk.Published]
        public bool Contains(Control control)
        {
            return _controlCollection.Contains(control.InternalControl);
        }

        /// <summary>
        /// Gets the child index of the specified Control
        /// </summary>
        /// <param name="child">The Control to search for.</param>
        /// <returns>The 0-based index of the child control</returns>
        public int GetChildIndex(Control child)
        {
            // Membership is checked first so that an absent child fails with ArgumentException
            // instead of passing on whatever IndexOf reports for an absent control.
            if (!Contains(child))
                throw new System.ArgumentException("The child Control is not in the ControlCollection");

            return IndexOf(child);
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public IEnumerator<Control> GetEnumerator()
        {
            return new TagEnumerator<Control>(_controlCollection.GetEnumerator());
        }

        /// <summary>
        /// Returns the index of a specified control in the collection.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public int IndexOf(Control control)
        {
            return _controlCollection.IndexOf(control.InternalControl);
        }

        [Melmedex.Utilities.Sdk.Published]
        public virtual void Remove(Control control)
        {
            _controlCollection.Remove(control.InternalControl);
        }

        [Melmedex.Utilities.Sdk.Published]
        public virtual void RemoveAt(int index)
        {
            _controlCollection.RemoveAt(index);
        }

        /// <summary>
        /// Changes a child control's rendering order within the collection
        /// </summary>
        [Melmedex.Utilities.Sdk.Published]
        public virtual void SetChildIndex(Control child, int newIndex)
        {
            // A null child is silently ignored. newIndex is passed to the internal collection
            // without any range check here.
            if (child != null)
            {
                _controlCollection.SetChildIndex(child.InternalControl, newIndex);
            }
        }

        void IToolkitList<Control>.Insert(int index, Control control)
        {
            throw new System.NotImplementedException();
        }

        //
        // Implementation of IEnumerable<Control>
        //
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return new TagEnumerator<Control>(_controlCollection.GetEnumerator());
        }

        //
        // Implementation of IList
        //
        int IList.Add(object value)
        {
            // Any value that is not a Control, including null, is rejected. The returned index is
            // looked up again after Add instead of being assumed to be Count - 1.
            Control control = value as Control;
            if (control == null)
                throw new System.ArgumentException("Type mismatch. Incorrect Control type.");

            Add(control);

            return IndexOf(control);
        }

        bool IList.Contains(object value)
        {
            Control control = value as Control;
            if (control == null)
                throw new System.ArgumentException("Type mismatch. Incorrect Control type.");

            return Contains(control);
        }

        int IList.IndexOf(object value)
        {
            Control control = value as Control;
            if (control == null)
                throw new System.ArgumentException("Type mismatch. Incorrect Control type.");

            return IndexOf(control);
        }

        void IList.Insert(int index, object value)
        {
            throw new System.NotImplementedException();
        }

        bool IList.IsFixedSize { get { return false; } }
        bool IList.IsReadOnly { get { return false; } }

        void IList.Remove(object value)
        {
            Control control = value as Control;
            if (control == null)
                throw new System.ArgumentException("Type mismatch. Incorrect Control type.");

            Remove(control);
        }

        /// <summary>
        /// Reading goes through the typed indexer, so it has the same null-for-foreign-Tag
        /// behaviour. Assignment by index always throws.
        /// </summary>
        object IList.this[int index] { get { return this[index]; } set { throw new System.NotSupportedException(); } }

        //
        // Implementation of ICollection
        //
        void ICollection.CopyTo(System.Array array, int index)
        {
            throw new System.NotSupportedException();
        }

        bool ICollection.IsSynchronized { get { return false; } }

        object ICollection.SyncRoot { get { throw new System.NotSupportedException(); } }

        //
        // Member variables.
        //
        IControlCollection _controlCollection;
    }

    /// <summary>
    /// List of Controls that raises an event whenever it is modified.
    /// </summary>
    public class ControlList : IEnumerable<Control>
    {
        /// <summary>
        /// ListChanged fires after every Add, Remove and Clear with EventArgs.Empty and no detail
        /// of what changed. Remove raises it even when the item was not in the list, and Clear
        /// raises it even when the list was already empty.
        /// </summary>
        public delegate void ControlListChangedDelegate(object sender, System.EventArgs args);
        public event ControlListChangedDelegate ListChanged;

        public void Add(Control item)
        {
            // List<T> accepts null and duplicates, so the same Control can appear more than once.
            _controls.Add(item);
            if (ListChanged != null)
                ListChanged(this, System.EventArgs.Empty);
        }

        public void Remove(Control item)
        {
            // List<T>.Remove deletes only the first matching occurrence of a duplicated control.
            _controls.Remove(item);
            if (ListChanged != null)
                ListChanged(this, System.EventArgs.Empty);
        }

        public void Clear()
        {
            _controls.Clear();
            if (ListChanged != null)
                ListChanged(this, System.EventArgs.Empty);
        }

        System.Collections.Generic.IEnumerator<Control> System.Collections.Generic.IEnumerable<Control>.GetEnumerator()
        {
            // The live list is enumerated, not a copy. Calling Add, Remove or Clear during a
            // foreach makes the List<T> enumerator throw InvalidOperationException on its next
            // step.
            return _controls.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _controls.GetEnumerator();
        }

        private List<Control> _controls = new List<Control>();
    }

    /// <summary>
    /// ControlEvents provide information about child control events.
    /// </summary>
    [Melmedex.Utilities.Sdk.Published]
    public class ControlEventArgs : EventArgs
    {
        /// <summary>
        /// Toolkit code supplies the child here. Control's callback builds one only after resolving
        /// the internal child's Tag to a Control, and skips children whose Tag is not a Control.
        /// </summary>
        internal ControlEventArgs(Control control)
        {
            _control = control;
        }

        [Melmedex.Utilities.Sdk.Published]
        public Control Control { get { return _control; } }

        //
        // Data members.
        //
        private Control _control;
    }
}
