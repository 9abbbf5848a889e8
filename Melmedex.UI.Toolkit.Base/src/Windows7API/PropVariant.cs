using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.Windows7API
{
    [StructLayout(LayoutKind.Explicit)]
    class PropVariant
    {
        [FieldOffset(0)]
        private ushort _valueType; //this is actually a VarEnum value, but stored as ushort

        /// <summary>
        /// Offset 8 places the pointer after the type field and the reserved words, as in the
        /// native PROPVARIANT layout.
        /// </summary>
        [FieldOffset(8)]
        private IntPtr _ptr; //could be LPArray, LPStr, LPWStr, etc...

        /// <summary>
        /// Constructor from string parameter
        /// </summary>
        /// <param name="value"></param>
        public PropVariant(string value)
        {
            _valueType = (ushort)VarEnum.VT_LPWSTR;
            // The string is copied into COM task memory as UTF-16, and the matching VT_LPWSTR tag
            // tells readers to treat the pointer as a wide string.
            _ptr = Marshal.StringToCoTaskMemUni(value);
        }
    }
}
