/*
 * Turns UTF-16 string pointers returned by native code into managed strings, then releases the
 * native buffer through the native library's FreeString export. The runtime gets the marshaler
 * from GetInstance, converts with MarshalNativeToManaged and then calls CleanUpNativeData on the
 * same pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace Melviren.Rsm.Localization {
    internal class MarshaledString : ICustomMarshaler {
        private static MarshaledString _instance;

        /// <summary>
        /// The cookie is ignored; one lazily created instance is shared by every caller.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie) {
            if (_instance == null) {
                _instance = new MarshaledString();
            }
            return _instance;
        }

        /// <summary>
        /// Language.RLString引数を渡すときに使うメソッド
        /// </summary>
        public object MarshalNativeToManaged(IntPtr pNativeData) {
            string text = Marshal.PtrToStringUni(pNativeData);
            // A null pointer makes PtrToStringUni return null, so null and zero-length text both
            // become string.Empty and callers never receive null.
            return (text != null) && text.Length > 0 ? text : string.Empty;
        }

        /// <summary>
        /// 文字列を開放するメソッド
        /// </summary>
        /// <param name="pStr">The native string pointer.</param>
        [DllImport("Localization.Base.dll", EntryPoint = "FreeString", CharSet = CharSet.Unicode)]
        private static extern void FreeString(IntPtr pStr);

        /// <summary>
        /// Does Nothing
        /// </summary>
        public void CleanUpManagedData(object ManagedObj) { }


        /// <summary>
        /// Language.RLStringを 開放するメソッド
        /// </summary>
        public void CleanUpNativeData(IntPtr pNativeData) {
            // The buffer is freed only after conversion has copied its text into a managed string.
            FreeString(pNativeData);
        }

        /// <summary>
        /// Unused
        /// </summary>
        public int GetNativeDataSize() {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Unused
        /// </summary>
        public IntPtr MarshalManagedToNative(object ManagedObj) {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
