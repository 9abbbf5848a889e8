using System;
using System.Text;

namespace Melmedex.Utilities.Registry
{
    /// <summary>
    /// Represents a registry key and provides methods to query the contents over all
    /// of the root key structures.
    /// </summary>
    [Sdk.Published]
    public class RegistryKey
    {
        /// <summary>
        /// The native handle is held as is and is released only through Close; nothing frees it
        /// when this object is collected.
        /// </summary>
        private IntPtr _registryKey;

        internal RegistryKey(IntPtr registryKey)
        {
            _registryKey = registryKey;
        }

        /// <summary>
        /// Opens an existing registry key under this key.
        /// </summary>
        /// <param name="subKeyPath">Case insensitive path of the subkey to open relative to the Registry Root key</param>
        /// <returns>The open subkey.</returns>
        [Sdk.Published]
        public RegistryKey OpenSubKey(string subKeyPath)
        {
            var ptr = IntPtr.Zero;
            // The open is relative to this key's handle rather than the registry root.
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegOpenKey(_registryKey, subKeyPath, out ptr);
            if (Succeeded(rr))
                return ((ptr == IntPtr.Zero) ? null : new RegistryKey(ptr));
            throw new RegistryException(rr);
        }

        /// <summary>
        /// Closes this registry key.
        /// Note: This does not save anything in the registry.
        /// </summary>
        /// <returns>None</returns>
        [Sdk.Published]
        public void Close()
        {
            // After Close the handle is still stored, so any later call on this instance passes a
            // closed handle to the native side.
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegCloseKey(_registryKey);
            if (!Succeeded(rr))
                throw new RegistryException(rr);
        }

        /// <summary>
        /// Creates a new key under this key.
        /// If the key already exists, just returns that key.
        /// </summary>
        /// <param name="subKeyPath">Case insensitive (relative) path of the key to create.</param>
        /// <returns>The created key or, if the key already existed, that key.</returns>
        [Sdk.Published]
        public RegistryKey CreateSubKey(string subKeyPath)
        {
            var ptr = IntPtr.Zero;
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegCreateKey(_registryKey, subKeyPath, out ptr);
            if (Succeeded(rr))
                return (ptr == IntPtr.Zero) ? null : new RegistryKey(ptr);
            throw new RegistryException(rr);
        }

        /// <summary>Indicates the number of subkeys in this key.</summary>
        [Sdk.Published]
        public int SubKeyCount
        {
            get
            {
                int n = 0;
                RegistryResult rr = MelvirenRegistryInterop.MelvirenRegGetNumKeys(_registryKey, out n);
                if (!Succeeded(rr))
                    throw new RegistryException(rr);
                return n;
            }
        }

        /// <summary>
        /// Returns the name of the key at a particular index (which will be
        /// in the range [0,GetSubKeyCount()-1], inclusive).
        /// </summary>
        /// <param name="index">Index of the subkey</param>
        /// <returns>The key name.</returns>
        [Sdk.Published]
        public string GetSubKeyNameAtIndex(int index)
        {
            var sb = new StringBuilder(Constants.MAX_KEY_STRING, Constants.MAX_KEY_STRING);
            int outSize = Constants.MAX_KEY_STRING;

            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegGetSubKeyName(_registryKey, index, sb, ref outSize);
            if (rr == RegistryResult.BufferTooSmall)
            {
                // try again.
                sb = new StringBuilder(outSize, outSize);
                rr = MelvirenRegistryInterop.MelvirenRegGetSubKeyName(_registryKey, index, sb, ref outSize);
            }
            if (!Succeeded(rr))
                throw new RegistryException(rr);

            return sb.ToString();
        }

        /// <summary>
        /// Returns the name of a value at a particular index (which will be
        /// in the range [0,GetNumberOfValues()-1], inclusive).
        /// Always returns the names in the same order for a particular registry state,
        /// but this index is relative to ALL values (modifiable and unmodifiable).
        /// </summary>
        /// <param name="index">0-based index of the value name to return.</param>
        /// <returns>The value name at value index.</returns>
        [Sdk.Published]
        public string GetValueName(int index)
        {
            var sb = new StringBuilder(Constants.MAX_KEY_STRING, Constants.MAX_KEY_STRING);
            int outSize = Constants.MAX_KEY_STRING;

            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegGetValueName(_registryKey, index, sb, ref outSize);
            if (rr == RegistryResult.BufferTooSmall)
            {
                // try again.
                sb = new StringBuilder(outSize, outSize);
                rr = MelvirenRegistryInterop.MelvirenRegGetValueName(_registryKey, index, sb, ref outSize);
            }
            if (!Succeeded(rr))
                throw new RegistryException(rr);

            return sb.ToString();
        }

        /// <summary>
        /// Returns the number of values in a registry key.
        /// </summary>
        [Sdk.Published]
        public int NumberOfValues
        {
            get
            {
                int n = 0;
                RegistryResult rr = MelvirenRegistryInterop.MelvirenRegGetNumValues(_registryKey, out n);
                if (!Succeeded(rr))
                    throw new RegistryException(rr);
                return n;
            }
        }

        /// <summary>
        /// Gets a value associated with the specified value name. 
        /// </summary>
        [Sdk.Published]
        public object GetValue(string valueName)
        {
            // Two native calls are made, so the value's type must not change between them.
            RegistryValueType vt = GetValueType(valueName);
            return GetValue(valueName, vt);
        }

        /// <summary>
        /// Gets a value associated with the specified value name. 
        /// </summary>
        [Sdk.Published]
        public object GetValue(string valueName, RegistryValueType valueType)
        {
            switch (valueType)
            {
                case RegistryValueType.String:
                    return GetStringValue(valueName);
                case RegistryValueType.Double:
                    return GetDoubleValue(valueName);
                case RegistryValueType.Int32:
                    return GetInt32Value(valueName);
                case RegistryValueType.Int64:
                    return GetInt64Value(valueName);
                case RegistryValueType.Bool:
                    return GetBoolValue(valueName);
                // Types not listed here return null instead of throwing.
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Gets the string value of a registry value.
        /// </summary>
        [Sdk.Published]
        public string GetStringValue(string valueName)
        {
            // Strings up to 128 characters fit the first buffer; longer values need one retry
            // sized from outSize.
            var sb = new StringBuilder(Constants.MAX_KEY_STRING, Constants.MAX_KEY_STRING);
            int outSize = Constants.MAX_KEY_STRING;
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegGetStringValue(_registryKey, valueName, sb, ref outSize);
            if (rr == RegistryResult.BufferTooSmall)
            {
                // try again.
                sb = new StringBuilder(outSize, outSize);
                rr = MelvirenRegistryInterop.MelvirenRegGetStringValue(_registryKey, valueName, sb, ref outSize);
            }
            if (!Succeeded(rr)) { throw new RegistryException(rr); }
            return sb.ToString();
        }

        /// <summary>
        /// Gets the double value of a registry value.
        /// </summary>
        [Sdk.Published]
        public double GetDoubleValue(string valueName)
        {
            double outValue = 0.0;
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegGetDoubleValue(_registryKey, valueName, out outValue);
            if (!Succeeded(rr)) { throw new RegistryException(rr); }
            return outValue;
        }

        /// <summary>
        /// Gets the integer (32-bit) value of a registry value.
        /// </summary>
        [Sdk.Published]
        public int GetInt32Value(string valueName)
        {
            int outValue = 0;
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegGetInt32Value(_registryKey, valueName, out outValue);
            if (!Succeeded(rr)) { throw new RegistryException(rr); }
            return outValue;
        }

        /// <summary>
        /// Gets the integer (64-bit) value of a registry value.
        /// </summary>
        [Sdk.Published]
        public Int64 GetInt64Value(string valueName)
        {
            Int64 outValue = 0;
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegGetInt64Value(_registryKey, valueName, out outValue);
            if (!Succeeded(rr)) { throw new RegistryException(rr); }
            return outValue;
        }

        /// <summary>
        /// Gets the boolean value of a registry value.
        /// </summary>
        [Sdk.Published]
        public bool GetBoolValue(string valueName)
        {
            bool outValue = false;
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegGetBoolValue(_registryKey, valueName, out outValue);
            if (!Succeeded(rr)) { throw new RegistryException(rr); }
            return outValue;
        }

        /// <summary>
        /// Sets a generic value in the currently open registry key.
        /// </summary>
        /// <param name="valueName">Name of the value to set.</param>
        /// <param name="value">The value to set.</param>
        /// <returns>None</returns>        
        [Sdk.Published]
        public void SetValue(string valueName, object value)
        {
            // The switch matches the runtime type name exactly, so a null value throws before it
            // is reached and types such as float or short fall to the default case.
            switch (value.GetType().ToString())
            {
                case "System.String":
                    SetValue(valueName, (string)value);
                    break;
                case "System.Double":
                    SetValue(valueName, (double)value);
                    break;
                case "System.Int32":
                    SetValue(valueName, (int)value);
                    break;
                case "System.Int64":
                    SetValue(valueName, (Int64)value);
                    break;
                case "System.Boolean":
                    SetValue(valueName, (bool)value);
                    break;
                default:
                    // Unsupported types are reported as a generic failure result.
                    throw new RegistryException(RegistryResult.Failed);
            }
        }

        /// <summary>
        /// Sets a string value in the currently open registry key.
        /// </summary>
        [Sdk.Published]
        public void SetValue(string valueName, string value)
        {
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegSetStringValue(_registryKey, valueName, value);
            if (!Succeeded(rr)) { throw new RegistryException(rr); }
        }

        /// <summary>
        /// Sets a double value in the currently open registry key.
        /// </summary>
        [Sdk.Published]
        public void SetValue(string valueName, double value)
        {
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegSetDoubleValue(_registryKey, valueName, value);
            if (!Succeeded(rr)) { throw new RegistryException(rr); }
        }

        /// <summary>
        /// Sets an int value in the currently open registry key.
        /// </summary>
        [Sdk.Published]
        public void SetValue(string valueName, int value)
        {
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegSetInt32Value(_registryKey, valueName, value);
            if (!Succeeded(rr)) { throw new RegistryException(rr); }
        }

        /// <summary>
        /// Sets an Int64 value in the currently open registry key.
        /// </summary>
        [Sdk.Published]
        public void SetValue(string valueName, Int64 value)
        {
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegSetInt64Value(_registryKey, valueName, value);
            if (!Succeeded(rr)) { throw new RegistryException(rr); }
        }

        /// <summary>
        /// Sets a boolean value in the currently open registry key.
        /// </summary>
        [Sdk.Published]
        public void SetValue(string valueName, bool value)
        {
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegSetBoolValue(_registryKey, valueName, value);
            if (!Succeeded(rr)) { throw new RegistryException(rr); }
        }

        /// <summary>
        /// Retrieves the type of the value for a specific registry key value.
        /// </summary>
        [Sdk.Published]
        public RegistryValueType GetValueType(string valueName)
        {
            RegistryValueType valType = RegistryValueType.UnknownType;
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegGetValueType(_registryKey, valueName, out valType);
            if (!Succeeded(rr)) { throw new RegistryException(rr); }
            return valType;
        }

        /// <summary>
        /// Deletes a key from the currently open key.
        /// </summary>
        [Sdk.Published]
        public void DeleteSubKey(string subKeyName)
        {
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegDeleteKey(_registryKey, subKeyName);
            if (!Succeeded(rr))
                throw new RegistryException(rr);
        }

        /// <summary>
        /// Recursively deletes a key and all of its values and subkeys from the currently open key.
        /// If any keys or values within the given key are unmodifiable, this call will fail but partially deleted data
        /// might still exist in the registry.  This is ok because unmodifiable values within the key should be treated
        /// as questionable content anyway.
        /// </summary>
        [Sdk.Published]
        public void DeleteSubKeyRecursive(string subKeyName)
        {
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegDeleteKeyRecursive(_registryKey, subKeyName);
            if (!Succeeded(rr))
                throw new RegistryException(rr);
        }

        /// <summary>
        /// Deletes a value from the currently open key.
        /// </summary>
        [Sdk.Published]
        public void DeleteValue(string valueName)
        {
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegDeleteValue(_registryKey, valueName);
            if (!Succeeded(rr))
                throw new RegistryException(rr);
        }

        /// <summary>
        /// Renames a value in the open key to have a new name.
        /// </summary>
        [Sdk.Published]
        public void RenameValue(String oldValueName, String newValueName)
        {
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegRenameValue(_registryKey, oldValueName, newValueName);
            if (!Succeeded(rr))
                throw new RegistryException(rr);
        }

        /// <summary>
        /// Renames a key in the open key to have a new name.
        /// </summary>
        [Sdk.Published]
        public void RenameSubKey(String existingKeyName, String newKeyName)
        {
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegRenameKey(_registryKey, existingKeyName, newKeyName);
            if (!Succeeded(rr))
                throw new RegistryException(rr);
        }

        /// <summary>
        /// Reverts a key in the open key to its factory default settings
        /// (Used primarily for testing)
        /// </summary>     
        /// <param name="subKeyPath">path of the subkey.</param>
        [Sdk.Published]
        public void RevertSubKey(string subKeyPath)
        {
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegRevertKey(_registryKey, subKeyPath);
            if (!Succeeded(rr))
                throw new RegistryException(rr);
        }

        /// <summary>
        /// Reverts a value in the open key referenced by its name to its factory default settings
        /// (Used primarily for testing)
        /// </summary>        
        [Sdk.Published]
        public void RevertValue(string valueName)
        {
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegRevertValue(_registryKey, valueName);
            if (!Succeeded(rr))
                throw new RegistryException(rr);
        }

        private static bool Succeeded(RegistryResult res)
        {
            return ((int)res > -1);
        }

        internal void _export(string filePath)
        {
            RegistryResult rr = MelvirenRegistryInterop._exportKey(_registryKey, filePath);
            if (!Succeeded(rr))
                throw new RegistryException(rr);
        }

        internal void _exportValue(string valueName, string filePath)
        {
            RegistryResult rr = MelvirenRegistryInterop._exportValue(_registryKey, valueName, filePath);
            if (!Succeeded(rr))
                throw new RegistryException(rr);
        }

        [Sdk.Published]
        public RegistryKey TryOpenSubKey(string subKeyPath)
        {
            var ptr = IntPtr.Zero;
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegOpenKey(_registryKey, subKeyPath, out ptr);
            if (Succeeded(rr) && ptr != IntPtr.Zero)
                return new RegistryKey(ptr);
            return null;
        }
    }
}
