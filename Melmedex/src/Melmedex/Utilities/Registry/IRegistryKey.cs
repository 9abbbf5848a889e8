using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Registry
{
	/// <summary>An interface abstracting a generic registry key.</summary>
	/// <remarks>This interface has registry keys as children.
	/// The leaf objects of a registry key are the registry values.</remarks>
	public interface IRegistryKey
	{
		/// <summary>Creates a new registry key with the specified path.</summary>
		/// <param name="subKeyPath">The sub key path of this key.</param>
		/// <returns>The created registry key.</returns>
		IRegistryKey CreateSubKey(string subKeyPath);

		/// <summary>Opens an existing registry key.</summary>
		/// <param name="subKeyPath">The sub key path of this key.</param>
		/// <returns>The opened registry key.</returns>
		/// <remarks>If the key does not exist return nothing.</remarks>
		IRegistryKey OpenSubKey(string subKeyPath);

		/// <summary>Sets a value for a given registry key.</summary>
		/// <param name="valueName">The name of the registry value.</param>
		/// <param name="value">The value of the registry entry.</param>
		void SetValue(string valueName, object value);

		/// <summary>Gets the name of the value at the specified index.</summary>
		/// <param name="index">The zero-based index of the value to find.</param>
		/// <returns>The name of the value at the specified index.</returns>
		string GetValueName(int index);

		/// <summary>Gets a string value associated with the specified name.</summary>
		/// <param name="valueName">The string value name of the registry value.</param>
		/// <returns>The string value associated with the specific name.</returns>
		string GetStringValue(string valueName);

		/// <summary>Gets a double value associated with the specified name.</summary>
		/// <param name="valueName">The double value name of the registry value.</param>
		/// <returns>The double value associated with the specific name.</returns>
		double GetDoubleValue(string valueName);

		/// <summary>Gets an integer value associated with the specified name.</summary>
		/// <param name="valueName">The integer value name of the registry value.</param>
		/// <returns>The integer value associated with the specific name.</returns>
		int GetInt32Value(string valueName);

		/// <summary>Gets an extended integer value associated with the specified name.</summary>
		/// <param name="valueName">The long value name of the registry value.</param>
		/// <returns>The long value associated with the specific name.</returns>
		long GetInt64Value(string valueName);

		/// <summary>Gets a boolean value associated with the specified name.</summary>
		/// <param name="valueName">The boolean value name of the registry value.</param>
		/// <returns>The boolean value associated with the specific name.</returns>
		bool GetBoolValue(string valueName);

		/// <summary>Gets the type of the current value.</summary>
		/// <param name="valueName">The name of the registry value.</param>
		/// <returns>The ValueType of the value.</returns>
		RegistryValueType GetValueType(string valueName);

		/// <summary>Gets the number of values associated with the current registry key.</summary>
		int NumberOfValues
		{
			// Can be used with GetValueName(index) to go through every value of this key, using
			// indexes from zero up to NumberOfValues minus one.
			get;
		}

		/// <summary>Gets the key at the specified index from current level of registry.</summary>
		/// <param name="index">The zero-based index of the registry key to find.</param>
		/// <returns>The name of the registry key at the specified index.</returns>
		string GetSubKeyNameAtIndex(int index);

		/// <summary>Gets the number of sub keys directly under current level of registry.</summary>
		int SubKeyCount
		{
			// Counts only the direct children of this key, and sets the index range for
			// GetSubKeyNameAtIndex.
			get;
		}

		/// <summary>Closes an open registry key.</summary>
		void Close();

		/// <summary>Reset a registry parameter to default level.</summary>
		void RevertValue(string valueName);
	}
}
