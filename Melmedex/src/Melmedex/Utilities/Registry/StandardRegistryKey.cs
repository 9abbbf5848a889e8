/*
 * Adapts a RegistryKey to IRegistryKey by forwarding each call to the wrapped key, so
 * RegistryException from the native registry reaches callers unchanged. Sub-keys it creates or
 * opens come back wrapped in new StandardRegistryKey instances.
 */
namespace Melmedex.Utilities.Registry
{
    public class StandardRegistryKey : IRegistryKey
    {
        private readonly RegistryKey _registryKey;

        public StandardRegistryKey(RegistryKey registryKey)
        {
            _registryKey = registryKey;
        }

        public IRegistryKey CreateSubKey(string subKeyPath)
        {
            return new StandardRegistryKey(_registryKey.CreateSubKey(subKeyPath));
        }

        public IRegistryKey OpenSubKey(string subKeyPath)
        {
            return new StandardRegistryKey(_registryKey.OpenSubKey(subKeyPath));
        }

        /// <summary>
        /// The wrapped key picks a setter from the value's runtime type (string, double, int, long
        /// or bool); any other type throws RegistryException with Failed, and a null value throws
        /// before any setter runs.
        /// </summary>
        public void SetValue(string valueName, object value)
        {
            _registryKey.SetValue(valueName, value);
        }

        /// <summary>
        /// Index runs from 0 to NumberOfValues - 1 and counts modifiable and unmodifiable values
        /// alike.
        /// </summary>
        public string GetValueName(int index)
        {
            return _registryKey.GetValueName(index);
        }

        public RegistryValueType GetValueType(string valueName)
        {
            return _registryKey.GetValueType(valueName);
        }

        public string GetSubKeyNameAtIndex(int index)
        {
            return _registryKey.GetSubKeyNameAtIndex(index);
        }

        public void RevertValue(string valueName)
        {
            _registryKey.RevertValue(valueName);
        }

        public int NumberOfValues
        {
            get { return _registryKey.NumberOfValues; }
        }

        public int SubKeyCount
        {
            get { return _registryKey.SubKeyCount; }
        }

        /// <summary>
        /// Closing does not save; changes persist only after the registry's Save is called.
        /// </summary>
        public void Close()
        {
            _registryKey.Close();
        }

        /// <summary>
        /// Reads into a buffer of MAX_KEY_STRING characters, retrying once with the reported size
        /// on BufferTooSmall.
        /// </summary>
        public string GetStringValue(string valueName)
        {
            return _registryKey.GetStringValue(valueName);
        }

        public double GetDoubleValue(string valueName)
        {
            return _registryKey.GetDoubleValue(valueName);
        }

        public int GetInt32Value(string valueName)
        {
            return _registryKey.GetInt32Value(valueName);
        }

        public long GetInt64Value(string valueName)
        {
            return _registryKey.GetInt64Value(valueName);
        }

        public bool GetBoolValue(string valueName)
        {
            return _registryKey.GetBoolValue(valueName);
        }
    }
}
