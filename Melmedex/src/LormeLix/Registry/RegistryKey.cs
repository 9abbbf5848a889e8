using System;

namespace LormeLix.Registry
{
	/// <summary>
	/// Datatype for a registry key handle.
	/// </summary>
	public class RegistryKey
	{
		/// <summary>
		/// This is a native handle owned by this instance. It is released only through CloseKey,
		/// since there is no finalizer or Dispose.
		/// </summary>
		private IntPtr _registryKey;

		internal RegistryKey(IntPtr registryKey)
		{
			_registryKey = registryKey;
		}

		/// <summary>
		/// Opens a sub key at the subKeyPath from this key.
		/// </summary>
		/// <param name="subKeyPath">A '/' separated path from this key to the sub key.</param>
		/// <returns></returns>
		public RegistryKey OpenSubKey(string subKeyPath)
		{
			IntPtr keyHandle = IntPtr.Zero;
			// This path is relative to this key's handle, unlike the static Registry methods,
			// which start from the root.
			var res = MelvirenRegistryInterop.MelvirenRegOpenKey(_registryKey, subKeyPath, out keyHandle);
			if (Succeeded(res))
				return (keyHandle != IntPtr.Zero) ? new RegistryKey(keyHandle) : null;
			throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Closes this key.
		/// </summary>
		public void CloseKey()
		{
			// After this call the handle is not cleared, so later calls on this instance still
			// pass the closed handle.
			var res = MelvirenRegistryInterop.MelvirenRegCloseKey(_registryKey);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Creates a key at the subkeyPath
		/// </summary>
		/// <param name="subKeyPath"></param>
		/// <returns></returns>
		public RegistryKey CreateSubKey(string subKeyPath)
		{
			IntPtr keyHandle = IntPtr.Zero;
			var res = MelvirenRegistryInterop.MelvirenRegCreateKey(_registryKey, subKeyPath, out keyHandle);
			if (Succeeded(res))
				return (keyHandle != IntPtr.Zero) ? new RegistryKey(keyHandle) : null;
			throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Number of subkeys.
		/// </summary>
		public int SubKeyCount
		{
			get
			{
				var num = 0;
				var res = MelvirenRegistryInterop.MelvirenRegGetNumKeys(_registryKey, out num);
				if (!Succeeded(res)) throw new MelvirenRegistryException(res);
				return num;
			}
		}

		/// <summary>
		/// Gets the name of the subkey at the index.
		/// </summary>
		/// <param name="index">The index of the subkey.</param>
		/// <returns>The name of the subkey at the index.</returns>
		public string GetSubKeyNameAtIndex(int index)
		{
			// Same two-step sizing as the root version: try 128 characters first, then retry once
			// at the size the native call reports.
			var buffer = new System.Text.StringBuilder(128, 128);
			var bufferSize = buffer.Capacity;
			var res = MelvirenRegistryInterop.MelvirenRegGetSubKeyName(_registryKey, index, buffer, ref bufferSize);
			if (res == MelvirenRegResult.BufferTooSmall)
			{
				buffer = new System.Text.StringBuilder(bufferSize, bufferSize);
				res = MelvirenRegistryInterop.MelvirenRegGetSubKeyName(_registryKey, index, buffer, ref bufferSize);
			}
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
			return buffer.ToString();
		}

		/// <summary>
		/// Gets the name of registry value at the index.
		/// </summary>
		/// <param name="index">The index of the registry values.</param>
		/// <returns>the name of the value at the index</returns>
		public string GetValueName(int index)
		{
			var buffer = new System.Text.StringBuilder(128, 128);
			var bufferSize = buffer.Capacity;
			var res = MelvirenRegistryInterop.MelvirenRegGetValueName(_registryKey, index, buffer, ref bufferSize);
			if (res == MelvirenRegResult.BufferTooSmall)
			{
				buffer = new System.Text.StringBuilder(bufferSize, bufferSize);
				res = MelvirenRegistryInterop.MelvirenRegGetValueName(_registryKey, index, buffer, ref bufferSize);
			}
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
			return buffer.ToString();
		}

		/// <summary>
		/// Number of Registry Values
		/// </summary>
		public int NumberOfValues
		{
			get
			{
				var num = 0;
				var res = MelvirenRegistryInterop.MelvirenRegGetNumValues(_registryKey, out num);
				if (!Succeeded(res)) throw new MelvirenRegistryException(res);
				return num;
			}
		}

		/// <summary>
		/// Gets the registry value at the valueName.
		/// </summary>
		/// <param name="valueName">Name of the value.</param>
		/// <returns>The registry value found at the value name. Null if does not exist.</returns>
		public object GetValue(string valueName)
		{
			// This costs two native calls. A missing value makes GetValueType throw, so this
			// overload never returns null for an absent name.
			var valueType = GetValueType(valueName);
			return GetValue(valueName, valueType);
		}

		/// <summary>
		/// Gets the registry value at the valueName.
		/// </summary>
		/// <param name="valueName">Name of the value.</param>
		/// <param name="valueType">The <see cref="MelvirenRegValueType"/> of the value.</param>
		/// <returns>The registry value found at the value name. Null if does not exist.</returns>
		public object GetValue(string valueName, MelvirenRegValueType valueType)
		{
			// UnknownType, or any unlisted type, falls through and returns null without reading
			// the value.
			switch(valueType)
			{
				case MelvirenRegValueType.String:
					return GetStringValue(valueName);
				case MelvirenRegValueType.Double:
					return GetDoubleValue(valueName);
				case MelvirenRegValueType.Int32:
					return GetInt32Value(valueName);
				case MelvirenRegValueType.Int64:
					return GetInt64Value(valueName);
				case MelvirenRegValueType.Bool:
					return GetBoolValue(valueName);
			}
			return null;
		}

		/// <summary>
		/// Gets the value of the string at the value name.
		/// </summary>
		/// <param name="valueName"></param>
		/// <returns></returns>
		public string GetStringValue(string valueName)
		{
			var buffer = new System.Text.StringBuilder(128, 128);
			var bufferSize = buffer.Capacity;
			// A string value longer than 128 characters takes the second call, sized from the
			// bufferSize the first call wrote back.
			var res = MelvirenRegistryInterop.MelvirenRegGetStringValue(_registryKey, valueName, buffer, ref bufferSize);
			if (res == MelvirenRegResult.BufferTooSmall)
			{
				buffer = new System.Text.StringBuilder(bufferSize, bufferSize);
				res = MelvirenRegistryInterop.MelvirenRegGetStringValue(_registryKey, valueName, buffer, ref bufferSize);
			}
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
			return buffer.ToString();
		}

		/// <summary>
		/// Gets the value of the double at the valueName.
		/// </summary>
		/// <param name="valueName"></param>
		/// <returns></returns>
		public double GetDoubleValue(string valueName)
		{
			var value = 0.0;
			var res = MelvirenRegistryInterop.MelvirenRegGetDoubleValue(_registryKey, valueName, out value);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
			return value;
		}

		/// <summary>
		/// Gets the value of the int32 at the value name.
		/// </summary>
		/// <param name="valueName"></param>
		/// <returns></returns>
		public int GetInt32Value(string valueName)
		{
			var value = 0;
			var res = MelvirenRegistryInterop.MelvirenRegGetInt32Value(_registryKey, valueName, out value);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
			return value;
		}

		/// <summary>
		/// Gets the value of the int64 at the value name.
		/// </summary>
		/// <param name="valueName"></param>
		/// <returns></returns>
		public long GetInt64Value(string valueName)
		{
			var value = 0L;
			var res = MelvirenRegistryInterop.MelvirenRegGetInt64Value(_registryKey, valueName, out value);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
			return value;
		}

		/// <summary>
		/// Gets the value of the bool at the value name.
		/// </summary>
		/// <param name="valueName"></param>
		/// <returns></returns>
		public bool GetBoolValue(string valueName)
		{
			// A False (1) result counts as success, so the out value is returned as the native
			// side left it.
			var value = false;
			var res = MelvirenRegistryInterop.MelvirenRegGetBoolValue(_registryKey, valueName, out value);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
			return value;
		}

		/// <summary>
		/// Sets the registry value at the value name. If the value does not exist, it will be created.
		/// </summary>
		/// <param name="valueName"></param>
		/// <param name="value"></param>
		public void SetValue(string valueName, object value)
		{
			// A null value throws NullReferenceException here, before any native call is made.
			var t = value.GetType();
			// The match is on the exact runtime type name. Types such as float, short or decimal
			// are not widened and end up at the Failed exception.
			switch(t.ToString())
			{
				case "System.String":
					// The casts pick the typed overloads at compile time, so this never loops back
					// into the object overload.
					SetValue(valueName, (string)value);
					return;
				case "System.Double":
					SetValue(valueName, (double)value);
					return;
				case "System.Int32":
					SetValue(valueName, (int)value);
					return;
				case "System.Int64":
					SetValue(valueName, (long)value);
					return;
				case "System.Boolean":
					SetValue(valueName, (bool)value);
					return;
			}
			// An unsupported type is reported as a generic Failed code, not InvalidParameter.
			throw new MelvirenRegistryException(MelvirenRegResult.Failed);
		}

		/// <summary>
		/// Sets the string value at the value name.
		/// </summary>
		/// <param name="valueName"></param>
		/// <param name="value"></param>
		public void SetValue(string valueName, string value)
		{
			var res = MelvirenRegistryInterop.MelvirenRegSetStringValue(_registryKey, valueName, value);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Sets the double value at the value name.
		/// </summary>
		/// <param name="valueName"></param>
		/// <param name="value"></param>
		public void SetValue(string valueName, double value)
		{
			var res = MelvirenRegistryInterop.MelvirenRegSetDoubleValue(_registryKey, valueName, value);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Sets the int32 at the value name.
		/// </summary>
		/// <param name="valueName"></param>
		/// <param name="value"></param>
		public void SetValue(string valueName, int value)
		{
			var res = MelvirenRegistryInterop.MelvirenRegSetInt32Value(_registryKey, valueName, value);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Sets the int64 at the value name.
		/// </summary>
		/// <param name="valueName"></param>
		/// <param name="value"></param>
		public void SetValue(string valueName, long value)
		{
			var res = MelvirenRegistryInterop.MelvirenRegSetInt64Value(_registryKey, valueName, value);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Sets the bool at the value name.
		/// </summary>
		/// <param name="valueName"></param>
		/// <param name="value"></param>
		public void SetValue(string valueName, bool value)
		{
			var res = MelvirenRegistryInterop.MelvirenRegSetBoolValue(_registryKey, valueName, value);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
		}
		
		/// <summary>
		/// Gets the value type of the value at valueName.
		/// </summary>
		/// <param name="valueName">Name of the value.</param>
		/// <returns>The type of the value. UnknownType if does not exist.</returns>
		public MelvirenRegValueType GetValueType(string valueName)
		{
			var type = MelvirenRegValueType.UnknownType;
			// This throws for a value that does not exist, so UnknownType is returned only if the
			// native side itself reports it.
			var res = MelvirenRegistryInterop.MelvirenRegGetValueType(_registryKey, valueName, out type);
			if(!Succeeded(res)) throw new MelvirenRegistryException(res);
			return type;
		}

		/// <summary>
		/// Deletes the subkey at the valueName. If the key is not empty, this operation fails.
		/// </summary>
		/// <param name="subKeyName"></param>
		public void DeleteSubKey(string subKeyName)
		{
			var res = MelvirenRegistryInterop.MelvirenRegDeleteKey(_registryKey, subKeyName);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Deletes the subkey at the valueName recursively.
		/// </summary>
		/// <param name="subKeyName"></param>
		public void DeleteSubKeyRecursive(string subKeyName)
		{
			var res = MelvirenRegistryInterop.MelvirenRegDeleteKeyRecursive(_registryKey, subKeyName);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Deletes the value at the valueName.
		/// </summary>
		/// <param name="valueName"></param>
		public void DeleteValue(string valueName)
		{
			var res = MelvirenRegistryInterop.MelvirenRegDeleteValue(_registryKey, valueName);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Renames the value. If the new name already exists, they will be combined.
		/// </summary>
		/// <param name="oldValueName"></param>
		/// <param name="newValueName"></param>
		public void RenameValue(string oldValueName, string newValueName)
		{
			var res = MelvirenRegistryInterop.MelvirenRegRenameValue(_registryKey, oldValueName, newValueName);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Renames a subkey, within the current key, recursively.
		/// If a non empty subkey already exists, this operation will fail.
		/// </summary>
		/// <param name="existingKeyName"></param>
		/// <param name="newKeyName"></param>
		public void RenameSubKey(string existingKeyName, string newKeyName)
		{
			var res = MelvirenRegistryInterop.MelvirenRegRenameKey(_registryKey, existingKeyName, newKeyName);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Reverts a subkey, within the current key, to its previously saved state.
		/// </summary>
		/// <param name="subKeyPath"></param>
		public void RevertSubKey(string subKeyPath)
		{
			var res = MelvirenRegistryInterop.MelvirenRegRevertKey(_registryKey, subKeyPath);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Reverts a value within the current key, to its previous version.
		/// </summary>
		/// <param name="valueName"></param>
		public void RevertValue(string valueName)
		{
			var res = MelvirenRegistryInterop.MelvirenRegRevertValue(_registryKey, valueName);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Whether a function return MelvirenRegResult code successfully performed the action.
		/// </summary>
		/// <param name="res"></param>
		/// <returns></returns>
		private static bool Succeeded(MelvirenRegResult res)
		{
			// This duplicates Registry.Succeeded: any code >= 0, including False, counts as
			// success.
			return (res >= 0);
		}

		/// <summary>
		/// Exports this key to the file at the filePath.
		/// </summary>
		internal void _export(string filePath)
		{
			var res = MelvirenRegistryInterop._exportKey(_registryKey, filePath);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
		}
		internal void _exportValue(string valueName, string filePath)
		{
			var res = MelvirenRegistryInterop._exportValue(_registryKey, valueName, filePath);
			if (!Succeeded(res)) throw new MelvirenRegistryException(res);
		}

		/// <summary>
		/// Attempts to open the key at the subKeyPath
		/// </summary>
		/// <param name="subKeyPath"></param>
		/// <returns>RegistryKey instance if succeeds, null otherwise.</returns>
		public RegistryKey TryOpenSubKey(string subKeyPath)
		{
			IntPtr keyHandle = IntPtr.Zero;
			var res = MelvirenRegistryInterop.MelvirenRegOpenKey(_registryKey, subKeyPath, out keyHandle);
			// Any failure code gives null, unlike OpenSubKey, which throws for failure codes.
			return (Succeeded(res) && keyHandle != IntPtr.Zero) ? new RegistryKey(keyHandle) : null;
		}
	}
}
