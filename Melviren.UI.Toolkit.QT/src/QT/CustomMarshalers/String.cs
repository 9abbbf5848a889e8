/*
 * Reads a null-terminated UTF-16 string returned by native code into a managed string, and
 * releases the native string through the library's delete export. There is no managed-to-native
 * direction.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QT.CustomMarshalers
{
    internal class String
    {   
        static String _instance = null;

        [DllImport("Melviren.QT.dll", EntryPoint = "delete_melviren_qt_String")]
        static extern void delete_melviren_qt_String(IntPtr pStr);

        public static String GetInstance(string cookie)
        {
            if (_instance == null)
            {
                _instance = new String();
            }

            return _instance;
        }

        public static void CleanUpManagedData(object ManagedObj)
        {

            // Nothing to do
        }

        public static void CleanUpNativeData(IntPtr pNativeData)
        {
            // Unlike the array marshalers, this checks no header or ownership flag and passes the
            // pointer straight to the native delete export.
            delete_melviren_qt_String(pNativeData);
        }
        public static object MarshalNativeToManaged(IntPtr pNativeData)
        {
            // A null pointer gives null here, which, like an empty string, is returned as
            // string.Empty, so callers never receive null.
            string ret = Marshal.PtrToStringUni(pNativeData);
            if (ret != null && ret.Length > 0)
                return ret;
            return string.Empty;
        }
    }
}
