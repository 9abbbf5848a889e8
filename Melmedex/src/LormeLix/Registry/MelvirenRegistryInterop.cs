/*
 * Declares managed entry points into a native settings library so the rest of LormeLix can load,
 * navigate, read, write, export and import a key/value store. Each method binds to one exported
 * function by its entry-point name, passes strings as UTF-16 pointers and bools as single bytes,
 * and gets back a MelvirenRegResult status. Keys travel as raw IntPtr handles: one obtained from
 * MelvirenRegOpenKey or MelvirenRegCreateKey is passed as the registryKey or startingRegistryKey
 * argument of the other calls until MelvirenRegCloseKey is called on it. String results come back
 * through caller-supplied StringBuilder buffers whose size is passed by reference. The class keeps
 * no state of its own, so nothing here checks call order or whether a handle is still open.
 */
namespace LormeLix.Registry
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// Thin P/Invoke layer over the native settings store. Every call returns a MelvirenRegResult
    /// that callers must check; nothing here throws on a native failure or frees keys
    /// automatically.
    /// </summary>
    internal static class MelvirenRegistryInterop
    {
        /// <summary>
        /// Every import below reads this one constant, so changing it changes the convention for
        /// all of them at once. With Cdecl the caller pops the arguments, and a mismatch with how
        /// the native exports were built would corrupt the stack on 32-bit x86.
        /// </summary>
        private const CallingConvention MelvirenRegistryCallingConvention = CallingConvention.Cdecl;
        /// <summary>
        /// DllImport resolves the library lazily, on the first call to any method here, so a
        /// missing or misnamed DLL shows up at that first call as DllNotFoundException, and a
        /// missing export as EntryPointNotFoundException, rather than when the program starts.
        /// </summary>
        private const string ComponentSystemDllName = "ComponentSystem.121.dll";

        /// <summary>
        /// The managed name omits the UTF16 suffix of the entry point. The enum argument is
        /// marshaled as its underlying integer, so renumbering MelvirenRegObjectType changes the
        /// value the native side receives.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegLoadPathUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegLoadPath([MarshalAs(UnmanagedType.LPWStr)] string registryFilePath, MelvirenRegObjectType userAccess);

        /// <summary>
        /// U1 marshals the bool as one byte. Without it the default bool marshaling is a four-byte
        /// value, which would not match a one-byte native parameter.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "_SetDoNotDefaultLoad", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult _SetDoNotDefaultLoad([MarshalAs(UnmanagedType.U1)] bool doNotDefaultLoad);

        /// <summary>
        /// Both bool and enum arguments follow the same marshaling rules as in the imports above:
        /// one byte for isAppend and the underlying integer for userAccess.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "_ResumeUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult _Resume([MarshalAs(UnmanagedType.LPWStr)] string registryFilePath, MelvirenRegObjectType userAccess, [MarshalAs(UnmanagedType.U1)] bool isAppend);

        /// <summary>
        /// Takes the same path and access pair as MelvirenRegLoadPath, but binds to a separate
        /// export, so the two are not interchangeable at the call site.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "_SetPathOnlyUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult _SetPathOnly([MarshalAs(UnmanagedType.LPWStr)] string registryFilePath, MelvirenRegObjectType userAccess);

        /// <summary>
        /// Takes no handle or path, so it works on whatever state the native library currently
        /// holds rather than on a key passed in.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegSave", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegSave();

        /// <summary>
        /// On success the out handle is a native key that must later be released with
        /// MelvirenRegCloseKey; IntPtr gives no automatic cleanup if the caller forgets.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegOpenKeyUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegOpenKey(IntPtr startingRegistryKey, [MarshalAs(UnmanagedType.LPWStr)] string subKeyPath, out IntPtr openedRegistryKey);

        /// <summary>
        /// Handles from MelvirenRegCreateKey arrive the same way as from MelvirenRegOpenKey, as a
        /// bare IntPtr with no finalizer, so any handle a caller chooses to release must be passed
        /// here explicitly.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegCloseKey", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegCloseKey(IntPtr registryKey);

        /// <summary>
        /// startingRegistryKey is the handle the subKeyPath is resolved against, and the new handle
        /// comes back through the out parameter.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegCreateKeyUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegCreateKey(IntPtr startingRegistryKey, [MarshalAs(UnmanagedType.LPWStr)] string subKeyPath, out IntPtr createdRegistryKey);

        /// <summary>
        /// Addresses the target as a starting handle plus a subkey path rather than a handle to the
        /// key itself, like MelvirenRegCreateKey.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegRevertKeyUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegRevertKey(IntPtr startingRegistryKey, [MarshalAs(UnmanagedType.LPWStr)] string subKeyPath);

        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegRevertValueUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegRevertValue(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName);

        /// <summary>
        /// The count comes back through the out int; the returned status shows whether that number
        /// was written by a successful call.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegGetNumKeys", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegGetNumKeys(IntPtr registryKey, out int numberOfKeys);

        /// <summary>
        /// Like MelvirenRegRevertKey, this names the target by a path under the given handle
        /// instead of taking an already opened key.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegUnloadKeyUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegUnloadKey(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string subKeyPath);

        /// <summary>
        /// keyIndex is an int in the same type as the count from MelvirenRegGetNumKeys. The
        /// StringBuilder capacity is counted in UTF-16 chars of two bytes each while the size
        /// travels by reference, so a buffer of 128 chars spans 256 bytes. The native side can
        /// write a size back through the ref.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegGetSubKeyNameUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegGetSubKeyName(IntPtr registryKey, int keyIndex, StringBuilder keyNameBuffer, ref int inOutBufferByteSize);

        /// <summary>
        /// Reports a count for a single handle through the out int, without changing it.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "_MelvirenRegGetKeyRefCount", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult _MelvirenRegGetKeyRefCount(IntPtr registryKey, out int refCount);

        /// <summary>
        /// Uses the same buffer-and-size-by-reference pattern as MelvirenRegGetSubKeyName, indexed
        /// against the count from MelvirenRegGetNumValues.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegGetValueNameUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegGetValueName(IntPtr registryKey, int valueIndex, StringBuilder valueNameBuffer, ref int inOutBufferByteSize);

        /// <summary>
        /// Looks the value up by name on an open key and writes the text into the caller's
        /// StringBuilder. The ref size lets the native side report a size back to the caller.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegGetStringValueUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegGetStringValue(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, StringBuilder stringValueBuffer, ref int inOutBufferByteSize);

        /// <summary>
        /// Same shape as MelvirenRegGetNumKeys, but counts values rather than subkeys.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegGetNumValues", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegGetNumValues(IntPtr registryKey, out int numberOfValues);

        /// <summary>
        /// Same signature as MelvirenRegGetStringValue but a separate export, so a caller wanting
        /// the expanded text must call this one rather than the plain getter.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegExpandStringValueUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegExpandStringValue(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, StringBuilder stringValueBuffer, ref int inOutBufferByteSize);

        /// <summary>
        /// double is blittable, so the eight bytes the native side writes reach the out parameter
        /// without any conversion.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegGetDoubleValueUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegGetDoubleValue(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, out double doubleValue);

        /// <summary>
        /// C# int is always 32 bits, matching the Int32 in the entry-point name on every platform.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegGetInt32ValueUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegGetInt32Value(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, out int int32Value);

        /// <summary>
        /// C# long is always 64 bits, so this signature does not change between 32-bit and 64-bit
        /// processes.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegGetInt64ValueUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegGetInt64Value(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, out long int64Value);

        /// <summary>
        /// The out bool is read back as a single byte, with zero mapping to false and any nonzero
        /// byte to true.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegGetBoolValueUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegGetBoolValue(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, [MarshalAs(UnmanagedType.U1)] out bool boolValue);

        /// <summary>
        /// Here the value is an input string, not a StringBuilder, so nothing flows back. The
        /// marshaled pointer is only valid for the duration of the call, so the native side must
        /// not keep it.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegSetStringValueUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegSetStringValue(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, [MarshalAs(UnmanagedType.LPWStr)] string stringValueBuffer);

        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegSetDoubleValueUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegSetDoubleValue(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, double doubleValue);

        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegSetInt32ValueUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegSetInt32Value(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, int int32Value);

        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegSetInt64ValueUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegSetInt64Value(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, long int64Value);

        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegSetBoolValueUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegSetBoolValue(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, [MarshalAs(UnmanagedType.U1)] bool boolValue);

        /// <summary>
        /// The value type is returned as an integer and read as MelvirenRegValueType, so the enum's
        /// numbers have to match the native ones.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegGetValueTypeUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegGetValueType(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, out MelvirenRegValueType valueType);

        /// <summary>
        /// Takes a subkey name under the given handle. For removing a whole subtree,
        /// MelvirenRegDeleteKeyRecursive is the separate entry point.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegDeleteKeyUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegDeleteKey(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string subKeyName);

        /// <summary>
        /// Unlike MelvirenRegDeleteKey, this removes the subkey together with everything beneath
        /// it.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegDeleteKeyRecursiveUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegDeleteKeyRecursive(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string subKeyName);

        /// <summary>
        /// Removes a named value from the open key, leaving the key and its other values in place.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegDeleteValueUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegDeleteValue(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName);

        /// <summary>
        /// The old name comes first, then the new one. Both are plain strings, so swapping them
        /// still compiles.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegRenameKeyUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegRenameKey(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string oldKeyName, [MarshalAs(UnmanagedType.LPWStr)] string newKeyName);

        /// <summary>
        /// Same argument order as MelvirenRegRenameKey, old name before new name, applied to values
        /// instead of subkeys.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegRenameValueUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult MelvirenRegRenameValue(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string oldValueName, [MarshalAs(UnmanagedType.LPWStr)] string newValueName);

        /// <summary>
        /// Takes no arguments, so any paths involved are decided by the native side or by earlier
        /// calls.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "_loadDefaultRegistry", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult _loadDefaultRegistry();

        /// <summary>
        /// Also argument-free, so its only output is the returned status.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "_loadAdminForEdit", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult _loadAdminForEdit();

        /// <summary>
        /// Writes from the given key to filePath; success or failure is reported only through the
        /// returned status.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "_exportKeyUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult _exportKey(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string filePath);

        /// <summary>
        /// Narrows the export to one named value on the key, with the value name coming before the
        /// file path.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "_exportValueUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult _exportValue(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, [MarshalAs(UnmanagedType.LPWStr)] string filePath);

        /// <summary>
        /// Takes only a file path and no key handle, so the target location is not chosen by the
        /// caller here.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "_importUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult _import([MarshalAs(UnmanagedType.LPWStr)] string filePath);

        /// <summary>
        /// Passes a single string to the native side, with the result again only in the returned
        /// status.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "_testPutEnv", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult _testPutEnv([MarshalAs(UnmanagedType.LPWStr)] string value);

        /// <summary>
        /// The value comes before the name in this signature. Because both are strings, reversed
        /// arguments compile silently and send the wrong text.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "_testSetEnv", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult _testSetEnv([MarshalAs(UnmanagedType.LPWStr)] string value, [MarshalAs(UnmanagedType.LPWStr)] string name);

        /// <summary>
        /// The admin path comes first and the user path second; a reversed call still compiles,
        /// since both parameters have the same type.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "_LoadPathsUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult _LoadPaths([MarshalAs(UnmanagedType.LPWStr)] string adminRegistryFilePath, [MarshalAs(UnmanagedType.LPWStr)] string userRegistryFilePath);

        /// <summary>
        /// This is the only import whose managed name drops the MelvirenReg prefix of its entry
        /// point, so searching callers by the export name will not find it. It fills the caller's
        /// StringBuilder using the same size-by-reference pattern as the other string getters.
        /// </summary>
        [DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, EntryPoint = "MelvirenRegGetUserFileFolderUTF16", CallingConvention = MelvirenRegistryCallingConvention)]
        internal static extern MelvirenRegResult GetUserFileFolder(StringBuilder stringValueBuffer, ref int inOutBufferByteSize);
    }
}
