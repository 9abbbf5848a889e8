/*
 * Managed wrapper around a native QML property that has an id, a name, a typed value and
 * read/write flags. The constructor creates the native object and registers a value-changed
 * delegate, so native changes reach OnValueChanged and from there the IPropertyCallback given to
 * SetCallbackObject. Value is typed on both sides: the getter switches on a type code reported by
 * the native side, and the setter picks a native setter from the boxed value's runtime type.
 * Dispose deletes the native object behind an IsDisposed guard, and Tag stays managed.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces.WebBrowser;
using Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.QTC.Qml;

namespace Melmedex.UI.Toolkit.QT.WebBrowser
{
    public class Property : DisposableObject, IProperty
    {
        private IntPtr _pProperty = IntPtr.Zero;
        private object _tag = null;
        private IPropertyCallback _callbackObj = null;
        /// <summary>
        /// Kept as a field so the delegate handed to native code stays referenced as long as this
        /// wrapper does. A local would be collectable while native code still holds it.
        /// </summary>
        private Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_valueChangedEvent _valueChangedEventDel;

        public Property()
        {
            _pProperty = Melmedex.UI.Toolkit.QTC.Qml.Property.new_melviren_qt_QmlProperty(_deletedDel);

            _valueChangedEventDel = new Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_valueChangedEvent(this.OnValueChanged);
            Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_setValueChangedEventCallback(_pProperty, _valueChangedEventDel);

            // Runs after _pProperty is set, because InternalQtDisposableObject returns that
            // pointer to the base class.
            InitializeDisposableObject();
        }

        ~Property()
        {
            Dispose(false);
        }

        public object Tag
        {
            get
            {
                return this._tag;
            }

            set
            {
                this._tag = value;
            }
        }

        public string Id
        {
            get
            {
                CheckDisposed();

                IntPtr pString = Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_getId(_pProperty);
                // Copies the native string and then releases the native buffer; pString is not
                // used afterwards.
                string id = Melmedex.UI.Toolkit.QT.CustomMarshalers.String.MarshalNativeToManaged(pString) as string;
                CustomMarshalers.String.CleanUpNativeData(pString);

                return id;
            }
        }

        public string Name
        {
            get
            {
                CheckDisposed();

                IntPtr pString = Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_getName(_pProperty);
                string name = Melmedex.UI.Toolkit.QT.CustomMarshalers.String.MarshalNativeToManaged(pString) as string;
                CustomMarshalers.String.CleanUpNativeData(pString);

                return name;
            }

            set
            {
                CheckDisposed();
                Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_setName(_pProperty, value);
            }
        }

        public object Value
        {
            get
            {
                CheckDisposed();

                int valueType = Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_getValueType(_pProperty);
                // Each case reads through the matching typed native getter, and value types come
                // back boxed as object.
                switch (valueType)
                {
                    case 10: // string
                        {
                            IntPtr pString = Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_getValue_string(_pProperty);
                            string value = Melmedex.UI.Toolkit.QT.CustomMarshalers.String.MarshalNativeToManaged(pString) as string;
                            CustomMarshalers.String.CleanUpNativeData(pString);

                            return value;
                        }

                    case 11: // string list
                        {
                            IntPtr pStringArray = Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_getValue_stringArray(_pProperty);
                            // The native array is copied into a managed string[] before its native
                            // data is released.
                            string[] value = Melmedex.UI.Toolkit.QT.CustomMarshalers.StringArray.MarshalNativeToManaged(pStringArray) as string[];
                            CustomMarshalers.StringArray.CleanUpNativeData(pStringArray);

                            return value;
                        }

                    case 2: // int
                        return Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_getValue_int(_pProperty);

                    case 135: // float
                        return Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_getValue_float(_pProperty);

                    case 6: // double
                        return Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_getValue_double(_pProperty);

                    case 1: // bool
                        return Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_getValue_bool(_pProperty);

                    case 128: // DataObject
                        // Returns the wrapper DisposableObject.FromPtr finds for the native
                        // pointer, or null if that wrapper is not a DataObject.
                        return DataObject.FromPtr(Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_getValue_DataObject(_pProperty));

                    default:
                        // Any other type code throws, with the code included in the message.
                        throw new Exception(string.Format("Unhandled value type. QVariant::Type={0}", valueType));
                }
            }

            set
            {
                CheckDisposed();

                // The boxed value must match a type exactly. For example, 5 goes to setValue_int,
                // 5.0f goes to setValue_float rather than the double setter, and 5L or (short)5
                // matches no branch and throws. A null value also matches no branch and then
                // throws NullReferenceException from value.GetType().
                if (value is string)
                {
                    Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_setValue_string(_pProperty, value as string);
                }
                else if (value is string[])
                {
                    // The string[] is marshalled to native form before the call.
                    Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_setValue_stringArray(_pProperty, Melmedex.UI.Toolkit.QT.CustomMarshalers.StringArray.MarshalManagedToNative(value));
                }
                else if (value is int)
                {
                    Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_setValue_int(_pProperty, (int)value);
                }
                else if (value is float)
                {
                    Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_setValue_float(_pProperty, (float)value);
                }
                else if (value is double)
                {
                    Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_setValue_double(_pProperty, (double)value);
                }
                else if (value is bool)
                {
                    Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_setValue_bool(_pProperty, (bool)value);
                }
                else if (value is DataObject)
                {
                    // InternalObject runs the passed DataObject's CheckDisposed before its pointer
                    // is handed over.
                    Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_setValue_DataObject(_pProperty, (value as DataObject).InternalObject);
                }
                else
                    throw new Exception(string.Format("Unhandled value type. {0}", value.GetType().ToString()));
            }
        }

        public bool CanRead
        {
            get
            {
                // These flag accessors skip CheckDisposed. After disposal _pProperty is
                // IntPtr.Zero, and that is the pointer the native call receives.
                return Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_getCanRead(_pProperty);
            }

            set
            {
                Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_setCanRead(_pProperty, value);
            }
        }

        public bool CanWrite
        {
            get
            {
                return Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_getCanWrite(_pProperty);
            }

            set
            {
                Melmedex.UI.Toolkit.QTC.Qml.Property.melviren_qt_QmlProperty_setCanWrite(_pProperty, value);
            }
        }

        public void SetCallbackObject(IPropertyCallback obj)
        {
            _callbackObj = obj;
        }

        #region Code specific to managed implementation of Property

        internal IntPtr InternalObject
        {
            get
            {
                CheckDisposed();
                return _pProperty;
            }
        }

        protected override IntPtr InternalQtDisposableObject
        {
            get { return _pProperty; }
        }

        protected override void MarkDisposed()
        {
            _pProperty = IntPtr.Zero;
        }

        protected override void Dispose(bool explicitCall)
        {
            // Returns early on a repeat call so the native delete below runs only once per
            // wrapper.
            if (IsDisposed)
                return;

            // Deletes the native object using the pointer as it stands before base.Dispose runs.
            QTC.Qml.Property.delete_melviren_qt_QmlProperty(_pProperty);

            base.Dispose(explicitCall);
        }

        protected virtual void OnValueChanged()
        {
            if (_callbackObj != null)
            {
                // Called from native code through _valueChangedEventDel. A new EventArgs is passed
                // on each call, and nothing happens when no callback is set.
                _callbackObj.OnValueChanged(new EventArgs());
            }
        }

        #endregion Code specific to managed implementation of Property
    }
}
