/*
 * Adapts the static Registry class to IRegistry, forwarding each call and wrapping returned keys
 * in StandardRegistryKey.
 */
namespace Melmedex.Utilities.Registry
{
    public class StandardRegistry : IRegistry
    {
        public IRegistryKey CreateKey(string keyPath)
        {
            return new StandardRegistryKey(Registry.CreateKey(keyPath));
        }

        /// <summary>
        /// When Registry.OpenKey returns null, the wrapper is still created around that null key.
        /// </summary>
        public IRegistryKey OpenKey(string keyPath)
        {
            return new StandardRegistryKey(Registry.OpenKey(keyPath));
        }

        public void Save()
        {
            Registry.Save();
        }

        public int RootKeyCount
        {
            get { return Registry.RootKeyCount; }
        }

        public string GetRootKeyNameAtIndex(int index)
        {
            return Registry.GetRootKeyNameAtIndex(index);
        }
    }
}
