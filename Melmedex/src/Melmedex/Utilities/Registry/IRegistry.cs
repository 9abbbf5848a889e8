using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Registry
{
	/// <summary>An interface abstracting a generic registry.</summary>
	/// <remarks>This interface has registry keys as children.
	/// The leaf object of a registry is the registry value.</remarks>
	public interface IRegistry
	{
		/// <summary>Creates a key at the specified path.</summary>
		/// <param name="keyPath">The registry key path under current registry.</param>
		/// <returns>An IRegistryKey object.</returns>
		IRegistryKey CreateKey(string keyPath);

		/// <summary>Opens a key at the specified path.</summary>
		/// <param name="keyPath">The registry key path under current registry.</param>
		/// <returns>An IRegistryKey object.</returns>
		IRegistryKey OpenKey(string keyPath);

		/// <summary>Saves changes into the physical registry files.</summary>
		void Save();

		/// <summary>Gets the number of child registry keys in this registry.</summary>
		int RootKeyCount
		{
			// Can be used with GetRootKeyNameAtIndex to go through every root key, using indexes
			// from zero up to RootKeyCount minus one.
			get;
		}

		/// <summary>Gets the key at the specified index.</summary>
		/// <param name="index">The zero-based index of the key to find.</param>
		/// <returns>The name of the root key at the specified index.</returns>
		string GetRootKeyNameAtIndex(int index);
	}
}
