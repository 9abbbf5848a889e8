using System;
using System.IO;
using System.Reflection;

namespace Melmedex.UI.Toolkit.WebBrowser
{
    using Interfaces = global::Melmedex.UI.Toolkit.Interfaces.WebBrowser;
    /// <summary>
    /// Interface to a property for the DataObject or WebSocket 
    /// used for communication between the browser and other 
    /// controls having access to common collections.
    /// </summary>
    public class Property : IDisposable
    {
        private Interfaces.IProperty _property;
        private object _tag;

        /// <summary>
        /// Occurs when the Value of the property has changed
        /// </summary>
        public event EventDelegate ValueChanged = null;

        /// <summary>
        /// Instantiates a new instance of Property
        /// </summary>
        public Property() 
        { 
            // Tag and callback are set before the chained constructors assign Name and Value, so a
            // change made there can already raise ValueChanged.
            _property = newProperty();
            _property.Tag = this;
            _property.SetCallbackObject(new Callback(this));
        }

        /// <summary>
        /// Instantiates a new instance of Property
        /// with the specified name
        /// </summary>
        public Property(string name) : this() 
        {
            Name = name;
        }

        /// <summary>
        /// Instantiates a new instance of Property
        /// with the specified name and value
        /// </summary>
        public Property(string name, object value) : this(name)
        {
            Value = value;
        }

        /// <summary>
        /// Gets the unique property key
        /// </summary>
        public string Id
        {
            get { return _property.Id; }
        }
        
        /// <summary>
        /// Gets or sets the name of the property.
        /// </summary>
        public string Name
        {
            get { return _property.Name; }
            set { _property.Name = value; }
        }

        /// <summary>
        /// Gets or sets the value of the property to the specified variant.
        /// </summary>
        public object Value
        {
            get { return _property.Value; }
            set 
            {
                // A DataObject is stored as its native object, so the getter returns that native
                // object, not the DataObject that was assigned.
                if (value is DataObject)
                    value = ((DataObject) value).InternalObject;

                _property.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets an indication if the property can be read.
        /// </summary>
        public bool CanRead
        {
            get { return _property.CanRead; }
            set { _property.CanRead = value; }
        }

        /// <summary>
        /// Gets or sets an indication if the property can be written.
        /// </summary>
        public bool CanWrite
        {
            get { return _property.CanWrite; }
            set { _property.CanWrite = value; }
        }

        /// <summary>
        /// Releases any resources used by this property
        /// </summary>
        public void Dispose()
        {
            // Safe to call more than once, but after Dispose any other member throws because
            // _property is null.
            if (_property != null)
            {
                _property.Dispose();
                _property = null;
            }
        }

        /// <summary>
        /// Gets or sets optional user defined data
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        internal Interfaces.IProperty InternalObject
        {
            get { return _property; }
        }

        #region Event handling
        
        /// <summary>
        /// Handles the ValueChanged and raises the event 
        /// </summary>
        protected virtual void OnValueChanged(EventArgs args)
        {
            if (ValueChanged != null)
                ValueChanged(this, args);
        }

        #endregion

        #region Classes
        /// <summary>
        /// The type is searched for by name and namespace in the assembly loaded from this
        /// assembly's folder, and an InvalidOperationException is thrown when it is absent.
        /// </summary>
        private Interfaces.IProperty newProperty()
        {
            var assemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            const string qtDllName = "Melviren.UI.Toolkit.QT.dll";

            var qtAssembly = Assembly.LoadFile(Path.Combine(assemblyPath, qtDllName));
            var types = qtAssembly.GetTypes();

            Type type = null;
            foreach (var t in types)
            {
                if (t.Name.Equals("Property") && t.Namespace.Equals("Melmedex.UI.Toolkit.QT.WebBrowser"))
                {
                    type = t;
                    break;
                }
            }

            if (type != null)
            {
                // A type that does not implement IProperty gives null here, and the constructor
                // then throws when it sets Tag.
                return Activator.CreateInstance(type) as Interfaces.IProperty;
            }

            throw new InvalidOperationException("Failed to instantiate WebBrowser.Property");
        }

        private class Callback : Interfaces.IPropertyCallback
        {
            private Property _callback = null;

            internal Callback(Property callback)
            {
                _callback = callback;
            }

            public void OnValueChanged(System.EventArgs args)
            {
                // ValueChanged is raised on the toolkit Property, with the Property as sender.
                _callback.OnValueChanged(args as EventArgs ?? new EventArgs());
            }
        }
        #endregion
    }
}
