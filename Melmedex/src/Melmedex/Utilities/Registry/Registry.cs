using System;
using System.Text;

namespace Melmedex.Utilities.Registry
{
    /// <summary>
    /// Provides methods and properties to construct and access the Framework Registry.
    /// Instances of this class cannot be created.
    /// </summary>
    [Sdk.Published]
    public static class Registry
    {
        /// <summary>
        /// Loads a registry file.
        /// </summary>
        /// <param name="registryFilePath">The path to the registry file.</param>
        /// <param name="userAccess">If this is RegistryObjectType.correct_only, unmodifiable keys cannot be overwritten.</param>
        /// <returns>None</returns>
        [Sdk.Published]
        public static void Load(string registryFilePath, RegistryObjectType userAccess)
        {
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegLoadPath(registryFilePath, userAccess);

            // These registry files are used by about everyone, log it as such.
            LogService.Log(LogLevel.INFO, "Loaded registry result ={0} ...", rr);
            // The result is logged before the check so that failed loads also appear in the log.
            if (!Succeeded(rr))
                throw new RegistryException(rr);
        }

        /// <summary>
        /// Saves your changes in the framework registry.
        /// Note that your changes will not take effect until you save them!
        /// </summary>
        /// <returns>None</returns>
        [Sdk.Published]
        public static void Save()
        {
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegSave();
            if (!Succeeded(rr))
                throw new RegistryException(rr);
        }

        /// <summary>
        /// Opens an existing registry key in the registry.
        /// </summary>
        /// <param name="keyPath">Case insensitive path of the key to open.</param>
        /// <returns>The open RegistryKey.</returns>
        [Sdk.Published]
        public static RegistryKey OpenKey(string keyPath)
        {
            var ptr = IntPtr.Zero;
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegOpenKey(IntPtr.Zero, keyPath, out ptr);
            // A success with a null handle returns null rather than throwing, so callers must
            // check the result.
            if (Succeeded(rr))
                return ((ptr == IntPtr.Zero) ? null : new RegistryKey(ptr));
            throw new RegistryException(rr);
        }

        /// <summary>
        /// Creates a new key in the registry.
        /// If the key already exists, just returns that key.
        /// </summary>
        /// <param name="keyPath">Case insensitive path of the key to create.</param>
        /// <returns>The created key or, if the key already existed, that key.</returns>
        [Sdk.Published]
        public static RegistryKey CreateKey(string keyPath)
        {
            var ptr = IntPtr.Zero;
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegCreateKey(IntPtr.Zero, keyPath, out ptr);
            if (Succeeded(rr))
                return ((ptr == IntPtr.Zero) ? null : new RegistryKey(ptr));
            throw new RegistryException(rr);
        }

        /// <summary>
        /// Deletes a key from the registry (but does not save the change).
        /// </summary>
        /// <param name="keyPath">Case insensitive path of the key to create.</param>
        /// <returns>None</returns>
        [Sdk.Published]
        public static void DeleteKey(string keyPath)
        {
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegDeleteKey(IntPtr.Zero, keyPath);
            if (!Succeeded(rr))
                throw new RegistryException(rr);
        }

        /// <summary>
        /// Recursively deletes a key and all of its values and subkeys from the registry (but does not save the change).
        /// If any keys or values within the given key are unmodifiable, this call will fail but partially deleted data
        /// might still exist in the registry.  This is ok because unmodifiable values within the key should be treated
        /// as questionable content anyway.
        /// </summary>
        /// <param name="keyPath">Case insensitive path of the key to delete.</param>
        /// <returns>None</returns>
        [Sdk.Published]
        public static void DeleteKeyRecursive(string keyPath)
        {
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegDeleteKeyRecursive(IntPtr.Zero, keyPath);
            if (!Succeeded(rr))
                throw new RegistryException(rr);
        }

        /// <summary>Indicates the number of root keys in the registry.</summary>
        [Sdk.Published]
        public static int RootKeyCount
        {
            get
            {
                int keyCount = 0;
                RegistryResult rr = MelvirenRegistryInterop.MelvirenRegGetNumKeys(IntPtr.Zero, out keyCount);
                if (!Succeeded(rr))
                    throw new RegistryException(rr);
                return keyCount;
            }
        }

        /// <summary>
        /// Unloads all current registry key storage.
        /// This is mostly used in the regression tests to reset the registry.
        /// </summary>
        /// <returns>None.</returns>
        [Sdk.Published]
        public static void Unload()
        {
            // The root handle with an empty path addresses all loaded storage at once.
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegUnloadKey(IntPtr.Zero, string.Empty);
            if (!Succeeded(rr))
                throw new RegistryException(rr);
        }

        /// <summary>
        /// Returns the name of the root key at a particular index (which will be
        /// in the range [0,RootKeyCount-1], inclusive).
        /// </summary>
        /// <param name="index">Index of the root key.</param>
        /// <returns>The key name.</returns>
        [Sdk.Published]
        public static string GetRootKeyNameAtIndex(int index)
        {
            var sb = new StringBuilder(Constants.MAX_KEY_STRING, Constants.MAX_KEY_STRING);
            int outSize = Constants.MAX_KEY_STRING;

            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegGetSubKeyName(IntPtr.Zero, index, sb, ref outSize);
            // Only one retry is made: the first call reports the needed size in outSize and the
            // buffer is rebuilt to exactly that size.
            if (rr == RegistryResult.BufferTooSmall)
            {
                // try again.
                sb = new StringBuilder(outSize, outSize);
                rr = MelvirenRegistryInterop.MelvirenRegGetSubKeyName(IntPtr.Zero, index, sb, ref outSize);
            }
            if (!Succeeded(rr))
                throw new RegistryException(rr);

            return sb.ToString();
        }

        /// <summary>
        /// Reverts a registry key to its factory default settings
        /// (Used primarily for testing)
        /// </summary>
        /// <param name="keyPath">path of the key.</param>
        [Sdk.Published]
        public static void RevertKey(string keyPath)
        {
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegRevertKey(IntPtr.Zero, keyPath);
            if (!Succeeded(rr))
                throw new RegistryException(rr);
        }

        private static bool Succeeded(RegistryResult res)
        {
            // Zero and positive results count as success; every negative result is a failure.
            return ((int)res > -1);
        }

        internal static void _import(string filePath)
        {
            RegistryResult rr = MelvirenRegistryInterop._import(filePath);
            if (!Succeeded(rr))
                throw new RegistryException(rr);
        }

        [Sdk.Published]
        public static RegistryKey TryOpenKey(string keyPath)
        {
            var ptr = IntPtr.Zero;
            RegistryResult rr = MelvirenRegistryInterop.MelvirenRegOpenKey(IntPtr.Zero, keyPath, out ptr);
            // Unlike OpenKey, any failure or null handle yields null instead of an exception.
            if (Succeeded(rr) && ptr != IntPtr.Zero)
                return new RegistryKey(ptr);
            return null;
        }

        public static string UserFileFolder
        {
            get
            {
                // The buffer starts at the platform path limit, e.g. 260 on Windows, and grows
                // once if the native side asks for more.
                int outSize = Constants.MAX_FILE_PATH;
                var sb = new StringBuilder(outSize, outSize);

                RegistryResult rr = MelvirenRegistryInterop.GetUserFileFolder(sb, ref outSize);
                if (rr == RegistryResult.BufferTooSmall)
                {
                    // try again.
                    sb = new StringBuilder(outSize, outSize);
                    rr = MelvirenRegistryInterop.GetUserFileFolder(sb, ref outSize);
                }
                if (!Succeeded(rr))
                    throw new RegistryException(rr);

                return sb.ToString();
            }
        }
    }
}
