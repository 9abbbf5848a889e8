/*
 * Bridges the toolkit clipboard interface to the native clipboard. GetDataObject wraps the native
 * clipboard contents in a new DataObject on every call. SetDataObject hands over the native object
 * of a DataObject from this toolkit.
 */
using System;
using Melmedex.UI.Toolkit.QT;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// QT's implementation of IClipboard.
    /// </summary>
    public class Clipboard : IClipboard
    {
        #region Constructors
        public Clipboard()
        {
        }
        #endregion

        #region IClipboard Interface
        public IDataObject GetDataObject()
        {
            return new DataObject(Melmedex.UI.Toolkit.QTC.Clipboard.melviren_qt_Clipboard_GetDataObject());
        }
        public void SetDataObject(IDataObject value)
        {
            DataObject qtDataObject = value as DataObject;
            // An is-check is false for null, so null throws ArgumentException here as well.
            if (!(value is DataObject))
                throw new ArgumentException("Type mismatch. Incorrect DataObject type.");
            QTC.Clipboard.melviren_qt_Clipboard_SetDataObject(qtDataObject.InternalObject);
        }
        #endregion
    }
}
