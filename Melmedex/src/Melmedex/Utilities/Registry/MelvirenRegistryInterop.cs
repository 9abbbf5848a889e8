/*
 * Declares the native entry points through which managed code reaches a registry library: loading
 * and saving registry files, opening, creating, enumerating, reading, writing, reverting, deleting
 * and renaming keys and values, plus import, export, environment and folder helpers. Every import
 * uses the same library name, the Cdecl convention and Unicode marshalling, and every one returns
 * a RegistryResult status instead of throwing. Keys travel as IntPtr handles that the open or
 * create calls hand back and the other key calls take as their first argument, so a key must be
 * opened or created before it is read or written. Strings go out as null-terminated UTF-16, and
 * text comes back through caller-supplied StringBuilder buffers paired with a ref size.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Melmedex.Utilities.Registry
{
	/// <summary>
	/// Holds only extern declarations, so no state is kept on the managed side; all registry state
	/// lives in the native library between calls.
	/// </summary>
	internal static class MelvirenRegistryInterop
	{
		#region PROJECT CONSTANT

		/// <summary>
		/// Cdecl means the caller pops the arguments, so the native exports must be cdecl as well;
		/// a mismatch corrupts the stack, and because every import reads this constant, changing it
		/// changes all of them at once.
		/// </summary>
		private const CallingConvention MelvirenRegistryCallingConvention = CallingConvention.Cdecl;
		/// <summary>
		/// Every DllImport below names this library, so it is resolved by this exact file name on
		/// the first call; if it cannot be found, that call throws DllNotFoundException rather than
		/// returning a RegistryResult.
		/// </summary>
		private const string ComponentSystemDllName = "ComponentSystem.222.dll";

		#endregion

		#region Load Save Registries

		/// <summary>
		/// The managed name differs from the export, so EntryPoint binds the UTF16 variant; the
		/// path goes out as a null-terminated UTF-16 string and userAccess as the int underlying
		/// RegistryObjectType.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegLoadPathUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegLoadPath([MarshalAs(UnmanagedType.LPWStr)] string registryFilePath, RegistryObjectType userAccess);

		/// <summary>
		/// With no EntryPoint the export is looked up by the method name itself. U1 marshals the
		/// bool as a single byte instead of the four-byte default.
		/// </summary>
		[DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult _SetDoNotDefaultLoad([MarshalAs(UnmanagedType.U1)] bool doNotDefaultLoad);

		/// <summary>
		/// Takes the same path and access mode as MelvirenRegLoadPath, plus an isAppend flag that
		/// is also sent as a one-byte bool.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "_ResumeUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult _Resume([MarshalAs(UnmanagedType.LPWStr)] string registryFilePath,
														 RegistryObjectType userAccess, [MarshalAs(UnmanagedType.U1)] bool isAppend);

		/// <summary>
		/// Same path and access-mode arguments as _Resume, without the append flag.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "_SetPathOnlyUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult _SetPathOnly([MarshalAs(UnmanagedType.LPWStr)] string registryFilePath,
															  RegistryObjectType userAccess);

		/// <summary>
		/// Takes no handle, so it acts on whatever registry state the native library holds from
		/// earlier load calls.
		/// </summary>
		[DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegSave();

		/// <summary>
		/// The opened key comes back as a raw native handle in an IntPtr; the caller owns it and
		/// must release it with MelvirenRegCloseKey, since nothing here closes it automatically.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegOpenKeyUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegOpenKey(IntPtr startingRegistryKey, [MarshalAs(UnmanagedType.LPWStr)] string subKeyPath, out IntPtr openedRegistryKey);

		/// <summary>
		/// Releases a handle returned by the open or create imports; once closed, the IntPtr must
		/// not be passed to any other call here.
		/// </summary>
		[DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegCloseKey(IntPtr registryKey);

		/// <summary>
		/// Like MelvirenRegOpenKey, subKeyPath is taken relative to startingRegistryKey and the new
		/// handle comes back through the out IntPtr, which the caller then owns and closes with
		/// MelvirenRegCloseKey.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegCreateKeyUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegCreateKey(
			IntPtr startingRegistryKey,	[MarshalAs(UnmanagedType.LPWStr)] string subKeyPath, out IntPtr createdRegistryKey);

		/// <summary>
		/// Works on a sub key path under the given handle, whereas MelvirenRegRevertValue below
		/// takes a value name on the key itself.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegRevertKeyUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegRevertKey(
			IntPtr startingRegistryKey,	[MarshalAs(UnmanagedType.LPWStr)] string subKeyPath);

		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegRevertValueUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegRevertValue(
			IntPtr startingRegistryKey,	[MarshalAs(UnmanagedType.LPWStr)] string valueName);

		/// <summary>
		/// The count arrives through the out int and is meaningful only when the result is Success,
		/// since the failure codes are negative.
		/// </summary>
		[DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegGetNumKeys(IntPtr registryKey, out int numberOfKeys);

		/// <summary>
		/// Takes a sub key path under the handle, in the same form as MelvirenRegRevertKey.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegUnloadKeyUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegUnloadKey(
			IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string subKeyPath);

		/// <summary>
		/// Together with MelvirenRegGetNumKeys this gives enumeration, with indexes running from
		/// zero to the count minus one. The marshaller copies the native text back into
		/// keyNameBuffer, and the ref int lets the native side read the offered size and write a
		/// size back, so the StringBuilder must be sized before the call.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegGetSubKeyNameUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegGetSubKeyName(
			IntPtr registryKey, int keyIndex, StringBuilder keyNameBuffer, ref int inOutBufferByteSize);

		/// <summary>
		/// The count is written through the out int for the key behind the handle, with the same
		/// Success rule as the other counters.
		/// </summary>
		[DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult _MelvirenRegGetKeyRefCount(IntPtr registryKey, out int refCount);

		/// <summary>
		/// Pairs with MelvirenRegGetNumValues to enumerate value names by index, under the same
		/// buffer and ref size contract as MelvirenRegGetSubKeyName.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegGetValueNameUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegGetValueName(
			IntPtr registryKey, int valueIndex, StringBuilder valueNameBuffer, ref int inOutBufferByteSize);

		/// <summary>
		/// Reads a named value of the open key and copies its text into stringValueBuffer, with the
		/// ref size handled as in MelvirenRegGetSubKeyName.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegGetStringValueUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegGetStringValue(
			IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName,
			StringBuilder stringValueBuffer, ref int inOutBufferByteSize);

		/// <summary>
		/// The counterpart of MelvirenRegGetNumKeys for values, giving the upper bound for
		/// MelvirenRegGetValueName indexes.
		/// </summary>
		[DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegGetNumValues(IntPtr registryKey, out int numberOfValues);

		/// <summary>
		/// Same sized-buffer contract as MelvirenRegGetStringValue, with the expanded text written
		/// into the buffer.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegExpandStringValueUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegExpandStringValue(
			IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, StringBuilder stringValueBuffer,
			ref int inOutBufferByteSize);

		/// <summary>
		/// The numeric getters return their value through an out parameter, which holds a usable
		/// value only when the result is Success; MelvirenRegGetValueType can check the stored type
		/// first.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegGetDoubleValueUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegGetDoubleValue(
			IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, out double doubleValue);

		/// <summary>
		/// Same pattern as MelvirenRegGetDoubleValue, with a 32-bit int.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegGetInt32ValueUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegGetInt32Value(
			IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, out int int32Value);

		/// <summary>
		/// Same pattern with a 64-bit long.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegGetInt64ValueUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegGetInt64Value(
			IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, out long int64Value);

		/// <summary>
		/// The out bool is marshalled as one byte through U1, matching the setter below.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegGetBoolValueUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegGetBoolValue(
			IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, [MarshalAs(UnmanagedType.U1)] out bool boolValue);

		/// <summary>
		/// Unlike the string getters, setting needs no buffer or size: both the name and the text
		/// go out as null-terminated UTF-16 strings.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegSetStringValueUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegSetStringValue(
			IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName,
			[MarshalAs(UnmanagedType.LPWStr)] string stringValueBuffer);

		/// <summary>
		/// The setters come one per RegistryValueType member except UnknownType: Double, String,
		/// Bool, Int32 and Int64, each named by valueName on the handle.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegSetDoubleValueUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegSetDoubleValue(
			IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, double doubleValue);

		/// <summary>
		/// Same pattern as MelvirenRegSetDoubleValue, passing a 32-bit int by value.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegSetInt32ValueUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegSetInt32Value(
			IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, int int32Value);

		/// <summary>
		/// Same pattern, passing a 64-bit long by value.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegSetInt64ValueUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegSetInt64Value(
			IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, long int64Value);

		/// <summary>
		/// The bool goes out as one byte through U1, matching MelvirenRegGetBoolValue.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegSetBoolValueUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegSetBoolValue(
			IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, [MarshalAs(UnmanagedType.U1)] bool boolValue);

		/// <summary>
		/// The type comes back as the int underlying RegistryValueType, where 1 through 5 map to
		/// Double, String, Bool, Int32 and Int64 and 0 maps to UnknownType.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegGetValueTypeUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegGetValueType(
			IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, out RegistryValueType valueType);


		/// <summary>
		/// Removes the named sub key under the given handle; MelvirenRegDeleteKeyRecursive below is
		/// the variant that also removes its descendants.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegDeleteKeyUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegDeleteKey(
			IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string subKeyName);

		/// <summary>
		/// Unlike MelvirenRegDeleteKey, this also removes everything below the named sub key.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegDeleteKeyRecursiveUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegDeleteKeyRecursive(
			IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string subKeyName);

		/// <summary>
		/// Deletes one value, found by name, from the key behind the handle.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegDeleteValueUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegDeleteValue(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName);

		/// <summary>
		/// Both names are sent as UTF-16 strings and resolved under registryKey.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegRenameKeyUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegRenameKey(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string oldKeyName,
																 [MarshalAs(UnmanagedType.LPWStr)] string newKeyName);

		/// <summary>
		/// Same pattern as MelvirenRegRenameKey, applied to a value name.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegRenameValueUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult MelvirenRegRenameValue(IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string oldValueName,
																   [MarshalAs(UnmanagedType.LPWStr)] string newValueName);


		#endregion

		#region Implementation Methods

		/// <summary>
		/// With no EntryPoint, the export carries this exact lower-case name.
		/// </summary>
		[DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult _loadDefaultRegistry();

		/// <summary>
		/// Takes no arguments, like _loadDefaultRegistry, so it works purely on the native
		/// library's own state.
		/// </summary>
		[DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult _loadAdminForEdit();

		/// <summary>
		/// Writes the key behind the handle to filePath; _exportValue does the same for one named
		/// value.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "_exportKeyUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult _exportKey(
			IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string filePath);

		/// <summary>
		/// Adds a value name between the handle and the file path, otherwise matching _exportKey.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "_exportValueUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult _exportValue(
			IntPtr registryKey, [MarshalAs(UnmanagedType.LPWStr)] string valueName, [MarshalAs(UnmanagedType.LPWStr)] string filePath);

		/// <summary>
		/// Takes only a file path and no key handle, unlike the two export calls.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "_importUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult _import([MarshalAs(UnmanagedType.LPWStr)] string filePath);

		/// <summary>
		/// The single string goes out as UTF-16 to the export of the same name.
		/// </summary>
		[DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult _testPutEnv([MarshalAs(UnmanagedType.LPWStr)] string value);

		/// <summary>
		/// The value comes before the name in the argument order, so the two strings must not be
		/// swapped at call sites.
		/// </summary>
		[DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult _testSetEnv([MarshalAs(UnmanagedType.LPWStr)] string value,
															 [MarshalAs(UnmanagedType.LPWStr)] string name);

		/// <summary>
		/// Takes both file paths in one call, the admin path first and the user path second, one
		/// per access mode named in RegistryObjectType.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "_LoadPathsUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult _LoadPaths([MarshalAs(UnmanagedType.LPWStr)] string adminRegistryFilePath,
															[MarshalAs(UnmanagedType.LPWStr)] string userRegistryFilePath);

		/// <summary>
		/// The managed name differs from the UTF16 export it binds to; the folder text returns
		/// through the StringBuilder with the ref size, as in the other buffer calls.
		/// </summary>
		[DllImport(ComponentSystemDllName, EntryPoint = "MelvirenRegGetUserFileFolderUTF16", CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult GetUserFileFolder(StringBuilder stringValueBuffer, ref int inOutBufferByteSize);

		/// <summary>
		/// No EntryPoint is given, so the export is named exactly like the method; referenceDir
		/// goes out as UTF-16 and the folder name comes back through the buffer.
		/// </summary>
		[DllImport(ComponentSystemDllName, CharSet = CharSet.Unicode, CallingConvention = MelvirenRegistryCallingConvention)]
		internal static extern RegistryResult GetUserRegFiles_FolderName([MarshalAs(UnmanagedType.LPWStr)] string referenceDir, StringBuilder stringFolderNameBuffer, ref int inOutBufferByteSize);


		#endregion
	}
}
