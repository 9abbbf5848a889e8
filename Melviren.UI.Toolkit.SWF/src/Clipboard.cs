/*
 * Moves data between the system clipboard and the toolkit's DataObject wrapper, accepting and
 * returning only the WinForms-backed DataObject type.
 */
using Melmedex.UI.Toolkit.Interfaces;
using System;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Provides methods to place data on and retrieve data from the system clipboard.
    /// </summary>
    public class Clipboard : Interfaces.IClipboard
    {

        #region Constructor
        public Clipboard()
        {
        }

        #endregion
        #region IClipboard Members

        public Melmedex.UI.Toolkit.Interfaces.IDataObject GetDataObject()
        {
            // An empty clipboard yields null, which is replaced by a new empty DataObject so
            // callers never receive null.
            return new SWF.DataObject((System.Windows.Forms.DataObject)System.Windows.Forms.Clipboard.GetDataObject() ?? new System.Windows.Forms.DataObject());
        }

        public void SetDataObject(Melmedex.UI.Toolkit.Interfaces.IDataObject value)
        {
            SWF.DataObject dataObject = value as DataObject;
            // Any IDataObject other than SWF.DataObject, including null, throws before the
            // clipboard is touched.
            if (!(value is SWF.DataObject))
                    throw new ArgumentException("Type mismatch. Incorrect DataObject type.");
            System.Windows.Forms.Clipboard.SetDataObject(dataObject.InternalObject);
        }

        #endregion

    }
}
