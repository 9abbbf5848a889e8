using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Melmedex.UI.Toolkit.Interfaces.WebBrowser;

namespace Melmedex.UI.Toolkit.WebBrowser
{
    /// <summary>
    /// Represents a data object type that contains nothing but properties that can be set by the user.
    /// </summary>
    public class DataObject
        : IDisposable
    {
        #region Events

        /// <summary>
        /// Event to notify clients of an Invoke request.
        /// </summary>
        public event Melmedex.UI.Toolkit.DataObjectInvokeEventDelegate InvokeRequested;
        #endregion

        /// <summary>
        /// Platform implementation loaded at run time; it is null after Dispose.
        /// </summary>
        private Interfaces.WebBrowser.IDataObject _dataObject;
        private PropertyCollection _propertyCollection;

        #region Constructors.

        /// <summary>
        /// Constructs a new instance of a generic data object.
        /// </summary>
        public DataObject()
        {
            // The callback is registered before the property wrapper is built, so invoke requests
            // coming from the implementation reach InvokeRequested.
            _dataObject = newDataObject();

            _dataObject.SetCallbackObject(new Callback(this));

            _propertyCollection = new PropertyCollection(_dataObject.Properties);
        }

        /// <summary>
        /// Constructs a generic data object with the provided name.
        /// </summary>
        /// <param name="name">Name of the data object.</param>
        public DataObject(string name)
            : this()
        {
            this.Name = name;
        }
        #endregion

        #region Properties
        
        /// <summary>
        /// Gets and sets the name of this data object.
        /// A data object name must be unique within a <see cref="WebBrowser"/> instance.
        /// </summary>
        public string Name
        {
            // Stored in the platform object itself, not in this wrapper.
            get { return _dataObject.Name; }
            set { _dataObject.Name = value; }
        }

        /// <summary>
        /// Gets a list of <see cref="Property">properties</see> set for this instance.
        /// </summary>
        public PropertyCollection Properties
        {
            get { return _propertyCollection; }
        }
        #endregion
        #region Invoker notification

        internal Interfaces.WebBrowser.IDataObject InternalObject
        {
            get { return _dataObject;  }
        }

        /// <summary>
        /// Fires the event notifying clients of an Invoke request.
        /// </summary>
        /// <param name="args"><see cref="DataObject"/> event arguments, containing the requested method name.</param>
        protected void OnInvokeRequested(DataObjectInvokeEventArgs args)
        {
            // With no subscribers an invoke request is silently dropped.
            if (InvokeRequested != null)
            {
                InvokeRequested(this, args);
            }
        }

        #endregion

        /// <summary>
        /// Adapter that forwards invoke requests from the platform object to the owning
        /// DataObject's event.
        /// </summary>
        private class Callback : Interfaces.WebBrowser.IDataObjectCallback
        {
            DataObject _callback;

            internal Callback(DataObject callback)
            {
                _callback = callback;
            }

            public void OnInvokeRequested(DataObjectInvokeEventArgs args)
            {
                _callback.OnInvokeRequested(args);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes this DataObject and releases all unmanaged resources
        /// owned by this object.
        /// </summary>
        public void Dispose()
        {
            if (_dataObject != null)
            {
                _dataObject.Dispose();

                // Clearing the field makes a second Dispose do nothing.
                _dataObject = null;
            }
        }
        #endregion

        #region implementation

        /// <summary>
        /// Loads the platform assembly from the directory of this assembly and creates its
        /// DataObject type by reflection.
        /// </summary>
        private Interfaces.WebBrowser.IDataObject newDataObject()
        {
            string executePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string assemblyName = "Melviren.UI.Toolkit.QT.dll";

            // LoadFile throws if the file is missing; GetTypes loads every type in the assembly to
            // search them.
            var currentFolderTypes = Assembly.LoadFile(Path.Combine(executePath, assemblyName)).GetTypes();

            // Use reflection to get an instance of the IDataObject for this platform:
            Type type = null;
            foreach (var assemblyType in currentFolderTypes)
            {
                // Matches both the simple name and the namespace, because the name DataObject
                // alone could match other types.
                if (assemblyType.Name.Equals("DataObject") && assemblyType.Namespace.Equals("Melmedex.UI.Toolkit.QT.WebBrowser"))
                {
                    type = assemblyType;
                    break;
                }
            }

            if (type != null)
            {
                // If the type does not implement the interface, "as" gives null and that null is
                // returned.
                return Activator.CreateInstance(type) as Interfaces.WebBrowser.IDataObject;
            }
            else
            {
                // This visual component cannot be instantiated:
                throw new InvalidOperationException("Failed to instantiate WebBrowser.DataObject");
            }
        }
        #endregion

        #region Property collection

        /// <summary>
        /// Collection of DataObject properties.
        /// </summary>
        public class PropertyCollection :
                IToolkitList<Property>,
                IList
        {
            private Melmedex.UI.Toolkit.Interfaces.WebBrowser.IPropertyCollection _collection;

            internal PropertyCollection(Melmedex.UI.Toolkit.Interfaces.WebBrowser.IPropertyCollection collection)
            {
                _collection = collection;
                // The platform collection keeps a reference back to this wrapper in its Tag.
                _collection.Tag = this;
            }

            /// <summary>
            /// The number of Property objects contained within this IPropertyCollection.
            /// </summary>
            public int Count
            {
                get { return _collection.Count; }
            }

            /// <summary>
            /// Adds a new Property to the end of this IPropertyCollection.
            /// </summary>
            /// <param name="prop">Property to add to the IPropertyCollection.</param>
            public void Add(Property prop)
            {
                _collection.Add(prop.InternalObject);
            }

            /// <summary>
            /// Adds the supplied Property to the end of this IList.
            /// </summary>
            /// <param name="obj">The Property object to add to this IList.</param>
            /// <returns>The index at which the Property has been added.</returns>
            int IList.Add(object obj)
            {
                // Check for the correct type;
                Property prop = ConvertObjectToProperty(obj);

                Add(prop);

                // Returns the position found by searching after the add, not a value supplied by
                // the underlying list.
                return IndexOf(prop);
            }

            /// <summary>
            /// Adds a collection, or list, of Property objects to the end of this IPropertyCollection.
            /// </summary>
            /// <param name="props">A collection, or list, of Property objects to add to this IEnumerable.</param>
            public void AddRange(IEnumerable<Property> props)
            {
                foreach (Property prop in props)
                {
                    Add(prop);
                }
            }

            /// <summary>
            /// Inserts a Property item at the given index within this IPropertyCollection.
            /// </summary>
            /// <param name="index">The index position at which the Property is to be added.</param>
            /// <param name="prop">Property object to insert into the IPropertyCollection.</param>
            public void Insert(int index, Property prop)
            {
                _collection.Insert(index, prop.InternalObject);
            }

            /// <summary>
            /// Inserts the supplied Property item into this IList at the specified index.
            /// </summary>
            /// <param name="index">The index at which the value has to be inserted into this IList.</param>
            /// <param name="obj">The Property object to insert into this IList.</param>
            void IList.Insert(int index, object obj)
            {
                Property prop = ConvertObjectToProperty(obj);

                Insert(index, prop);
            }

            /// <summary>
            /// Removes the supplied Property object from this IPropertyCollection.
            /// </summary>
            /// <param name="prop">Property to remove from this IPropertyCollection.</param>
            public void Remove(Property prop)
            {
                _collection.Remove(prop.InternalObject);
            }

            /// <summary>
            /// Removes the supplied Property from this IList.
            /// </summary>
            /// <param name="obj">The Property to remove from this IList.</param>
            void IList.Remove(object obj)
            {
                Property prop = ConvertObjectToProperty(obj);

                Remove(prop);
            }

            /// <summary>
            /// Removes the Property at the specified index from this IPropertyCollection.
            /// </summary>
            /// <param name="index">The index position of the Property to remove.</param>
            public void RemoveAt(int index)
            {
                _collection.RemoveAt(index);
            }

            /// <summary>
            /// Removes all Properties from this IPropertyCollection.
            /// </summary>
            public void Clear()
            {
                _collection.Clear();
            }

            /// <summary>
            /// Determines the index position of the supplied Property within this IPropertyCollection.
            /// </summary>
            /// <param name="prop">The Property object to locate within this IPropertyCollection.</param>
            /// <returns>The index of the supplied Property within this IPropertyColection.</returns>
            public int IndexOf(Property prop)
            {
                // Searches by the platform object that the Property wraps.
                return ((IList)_collection).IndexOf(prop.InternalObject);
            }

            /// <summary>
            /// Locates the index of the supplied Property in this IList.
            /// </summary>
            /// <param name="obj">The Property object to locate in this IList.</param>
            /// <returns>The index of the supplied Property within this IList.</returns>
            int IList.IndexOf(object obj)
            {
                Property prop = ConvertObjectToProperty(obj);

                return IndexOf(prop);
            }

            /// <summary>
            /// Determines whether the supplied Property is contained within this IPropertyCollection.
            /// </summary>
            /// <param name="prop">The Property object to locate within this IPropertyCollection.</param>
            /// <returns>If the Property is contained in this IPropertyCollection it returns true; otherwise returns false.</returns>
            public bool Contains(Property prop)
            {
                return ((IList)_collection).Contains(prop.InternalObject);
            }

            /// <summary>
            /// Determines whether this IList contains the supplied Property object.
            /// </summary>
            /// <param name="obj">The data object to find within this IList.</param>
            /// <returns>true if the Property object is contained in this IList; otherwise returns false.</returns>
            bool IList.Contains(object obj)
            {
                Property prop = ConvertObjectToProperty(obj);

                return Contains(prop);
            }

            void ICollection.CopyTo(Array array, int index)
            {
                for (int i = 0; i < Count; i++)
                {
                    // No bounds check is made here; the target array must have room for Count
                    // items starting at index.
                    array.SetValue(this[i], index);
                    index++;
                }
            }
            public IEnumerator<Property> GetEnumerator()
            {
                // Reads by index on every step, so changing the collection while enumerating can
                // skip or repeat items.
                for (int i = 0; i < Count; i++)
                {
                    yield return this[i];
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            bool ICollection.IsSynchronized
            {
                get { return false; }
            }
            object ICollection.SyncRoot
            {
                get { return _collection.SyncRoot; }
            }
            bool IList.IsFixedSize
            {
                get { return false; }
            }

            bool IList.IsReadOnly
            {
                get { return false; }
            }

            /// <summary>
            /// Gets and sets the Property at the supplied index within this PropertyCollection.
            /// If index is greater or equal to the Count of properties, returns null for get.
            /// </summary>
            /// <param name="index">Index of Property element to set.</param>
            public Property this[int index]
            {
                get
                {
                    IProperty prop = _collection[index];
                    if (prop != null)
                        return prop.Tag as Property;

                    return null;
                }
                // A null value throws NullReferenceException here rather than
                // ArgumentNullException.
                set { _collection[index] = value.InternalObject; }
            }

            object IList.this[int index]
            {
                get { return this[index]; }
                set
                {
                    Property prop = ConvertObjectToProperty(value);
                    this[index] = prop;
                }
            }

            /// <summary>
            /// Shared by the non-generic IList members: null gives ArgumentNullException and any
            /// non-Property gives ArgumentException.
            /// </summary>
            private static Property ConvertObjectToProperty(Object obj)
            {
                if (obj == null)
                {
                    throw new System.ArgumentNullException("obj");
                }

                Property prop = (obj as Property);

                if (!(obj is Property))
                {
                    throw new System.ArgumentException("Type mismatch. Incorrect Property type.");
                }

                return prop;
            }
        }
        #endregion
    }
}
