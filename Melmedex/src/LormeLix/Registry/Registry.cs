using System;

namespace LormeLix.Registry
{
	/// <summary>
	/// Access to the registry loaded from a registry file.
	/// </summary>
	public static class Registry
	{
		/// <summary>
		/// Loads the registry from the file into the memory.
		/// </summary>
		/// <param name="registryFilePath">The absolute file path of the registry file.</param>
		/// <param name="userAccess">Specifies whether admin or user access.</param>
		public static void Load(string registryFilePath, MelvirenRegObjectType userAccess)
		{
			// A zero key handle passed with a path addresses the key from the root of the loaded
			// registry, the same convention every static member here uses.
			var res = MelvirenRegistryInterop.MelvirenRegLoadPath(registryFilePath, userAccess);
			// Any negative result code is a failure and is turned into an exception carrying that
			// code.
			if(!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Saves the registry after having loaded it from the file.
		/// </summary>
		public static void Save()
		{
			var res = MelvirenRegistryInterop.MelvirenRegSave();
			if(!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Opens the key at the keyPath.
		/// </summary>
		/// <param name="keyPath">A '/' separated path from root to the key.</param>
		/// <returns>RegistryKey representing the key opened</returns>
		public static RegistryKey OpenKey(string keyPath)
		{
			IntPtr keyHandle = IntPtr.Zero;
			// A success result can still come back with a zero handle, so callers of OpenKey must
			// handle a null return as well as the exception.
			var res = MelvirenRegistryInterop.MelvirenRegOpenKey(IntPtr.Zero, keyPath, out keyHandle);
			if(Succeeded(res))
				return  (keyHandle != IntPtr.Zero) ? new RegistryKey(keyHandle) : null;
			throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Creates the key at the keyPath.
		/// </summary>
		/// <param name="keyPath">A '/' separated path from root to the key.</param>
		/// <returns>RegistryKey representing the key created</returns>
		public static RegistryKey CreateKey(string keyPath)
		{
			IntPtr keyHandle = IntPtr.Zero;
			var res = MelvirenRegistryInterop.MelvirenRegCreateKey(IntPtr.Zero, keyPath, out keyHandle);
			if(Succeeded(res))
				return (keyHandle != IntPtr.Zero) ? new RegistryKey(keyHandle) : null;
			throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Deletes the key at the keyPath.
		/// Will fail if key is not empty.
		/// </summary>
		/// <param name="keyPath">A '/' separated path from root to the key.</param>
		public static void DeleteKey(string keyPath)
		{
			var res = MelvirenRegistryInterop.MelvirenRegDeleteKey(IntPtr.Zero, keyPath);
			if(!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Deletes the key and all its subkeys and values recursively.
		/// </summary>
		/// <param name="keyPath">A '/' separated path from root to the key.</param>
		public static void DeleteKeyRecursive(string keyPath)
		{
			var res = MelvirenRegistryInterop.MelvirenRegDeleteKeyRecursive(IntPtr.Zero, keyPath);
			if(!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Number of keys at the root.
		/// </summary>
		public static int RootKeyCount
		{
			get
			{
				var num = 0;
				var res = MelvirenRegistryInterop.MelvirenRegGetNumKeys(IntPtr.Zero, out num);
				if(!Succeeded(res)) throw new MelvirenRegistryException(res);
				return num;
			}
		}

		/// <summary>
		/// Unloads the registry.
		/// </summary>
		public static void Unload()
		{
			// A zero handle with an empty path targets the whole loaded registry rather than a
			// single key.
			var res = MelvirenRegistryInterop.MelvirenRegUnloadKey(IntPtr.Zero, string.Empty);
			if(!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Gets the name of subkey at the index of root.
		/// </summary>
		/// <param name="index">The index of the rootkey.</param>
		/// <returns>The name of the root key at the index.</returns>
		public static string GetRootKeyNameAtIndex(int index)
		{
			// The buffer is capped at 128 characters; if the name is longer, the native call
			// reports BufferTooSmall and writes the required size back into bufferSize.
			var buffer = new System.Text.StringBuilder(128, 128);
			var bufferSize = buffer.Capacity;
			var res = MelvirenRegistryInterop.MelvirenRegGetSubKeyName(IntPtr.Zero, index, buffer, ref bufferSize);
			if(res == MelvirenRegResult.BufferTooSmall)
			{
				// The retry allocates exactly the size reported by the first call. If the second
				// call still fails, that result is thrown rather than retried again.
				buffer = new System.Text.StringBuilder(bufferSize, bufferSize);
				res = MelvirenRegistryInterop.MelvirenRegGetSubKeyName(IntPtr.Zero, index, buffer, ref bufferSize);
			}
			if(!Succeeded(res)) throw new MelvirenRegistryException(res);
			return buffer.ToString();
		}

		/// <summary>
		/// Reverts changes made to the registry at the key.
		/// </summary>
		/// <param name="keyPath">A '/' separated path from root to the key.</param>
		public static void RevertKey(string keyPath)
		{
			var res = MelvirenRegistryInterop.MelvirenRegRevertKey(IntPtr.Zero, keyPath);
			if(!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Whether a function return MelvirenRegResult code successfully performed the action.
		/// </summary>
		/// <param name="res"></param>
		/// <returns></returns>
		private static bool Succeeded(MelvirenRegResult res)
		{
			// Both Success (0) and False (1) count as success, so a False result returns normally
			// with whatever the output arguments hold.
			return (res >= 0);
		}

		/// <summary>
		/// Imports from the file at the filePath.
		/// </summary>
		/// <param name="filePath">The path of the file to import.</param>
		internal static void _import(string filePath)
		{
			var res = MelvirenRegistryInterop._import(filePath);
			if(!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Attempts to open the key at keyPath
		/// </summary>
		/// <param name="keyPath">A '/' separated path from root to the key.</param>
		/// <returns>RegistryKey representation of the key if opened, null otherwise.</returns>
		public static RegistryKey TryOpenKey(string keyPath)
		{
			IntPtr keyHandle = IntPtr.Zero;
			var res = MelvirenRegistryInterop.MelvirenRegOpenKey(IntPtr.Zero, keyPath, out keyHandle);
			// Unlike OpenKey, every failure code, including KeyNotFound, yields null instead of an
			// exception.
			return (Succeeded(res) && keyHandle != IntPtr.Zero) ? new RegistryKey(keyHandle) : null;
		}

		/// <summary>
		/// Gets the folder of the user files.
		/// </summary>
		public static string UserFileFolder
		{
			get
			{
				// The first attempt starts at Constants.MAX_FILE_PATH characters and grows only
				// when the native side reports BufferTooSmall.
				int charArrayLen = Constants.MAX_FILE_PATH;
				var charArray = new System.Text.StringBuilder(charArrayLen, charArrayLen);
				var res = MelvirenRegistryInterop.GetUserFileFolder(charArray, ref charArrayLen);
				if (res == MelvirenRegResult.BufferTooSmall)
				{
					charArray = new System.Text.StringBuilder(charArrayLen, charArrayLen);
					res = MelvirenRegistryInterop.GetUserFileFolder(charArray, ref charArrayLen);
				}
				if (!Succeeded(res)) throw new MelvirenRegistryException(res);
				return charArray.ToString();
			}
		}
	}

	/// <summary>
	/// Access type used when loading the registry.
	/// </summary>
	public enum MelvirenRegObjectType
	{
		/// <summary>
		/// The numeric values are passed straight to the native loader, so they must not be
		/// renumbered.
		/// </summary>
		UnknownAccess = -1,
		Admin = 0,
		User = 1
	}

	/// <summary>
	/// Result codes of the registry functions. Negative values are failures.
	/// </summary>
	public enum MelvirenRegResult
	{
		/// <summary>
		/// These codes come from the native side. Success is tested as value &gt;= 0, so any new
		/// failure code must be negative.
		/// </summary>
		NotImpl = -10,
		KeyHasExternalRef = -9,
		KeyAlreadyExists = -8,
		KeyNotFound = -7,
		ValueNotFound = -6,
		ValueAlreadyExists = -5,
		BufferTooSmall = -4,
		InvalidParameter = -3,
		KeyNotOpen = -2,
		Failed = -1,
		Success = 0,
		False = 1
	}

	/// <summary>
	/// Types of values stored in the registry.
	/// </summary>
	public enum MelvirenRegValueType
	{
		/// <summary>
		/// The numbers must match the type codes that the native GetValueType writes out.
		/// </summary>
		UnknownType = 0,
		Double = 1,
		String = 2,
		Bool = 3,
		Int32 = 4,
		Int64 = 5
	}
}
