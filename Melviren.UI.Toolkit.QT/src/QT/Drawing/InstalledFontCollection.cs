/*
 * Lists installed font family names by asking the native layer for a string array and converting
 * it with the StringArray marshaler.
 */
using System;

using Melmedex.UI.Toolkit.QT;

using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;

namespace Melmedex.UI.Toolkit.QT.Drawing
{
    public class InstalledFontCollection : Melmedex.UI.Toolkit.Interfaces.Drawing.IInstalledFontCollection
    {
        public string[] Families
        {
            get
            {
                IntPtr pStrings = QTC.Drawing.InstalledFontCollection.melviren_qt_InstalledFontCollection_getFamilyNames();
                string[] fontFamilies = Melmedex.UI.Toolkit.QT.CustomMarshalers.StringArray.MarshalNativeToManaged(pStrings) as string[];
                // The native array is released right after conversion, so each read of Families
                // makes a fresh native call and returns a new array. A conversion failure yields
                // an empty array.
                Melmedex.UI.Toolkit.QT.CustomMarshalers.StringArray.CleanUpNativeData(pStrings);
                return fontFamilies;
            }
        }
    }
}
