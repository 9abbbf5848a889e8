/*
 * Holds one process-wide set of archive settings: file-dialog filter strings, localized labels,
 * and on/off options keyed by DPFiles, ExternalFiles and UserFiles. The single instance is built
 * by a static field initializer. Its constructor builds the filters first, then the labels, then
 * loads saved options from the "ArchiveOptions" registry subkey, and finally fills in defaults for
 * any key the registry did not supply. SaveToRegistry writes the three known options back to the
 * same subkey. IsArchiveFilename checks a path against the known archive extensions.
 */
using System;
using System.Collections.Generic;
using Melmedex.Core.Locale;
using Melmedex.Utilities;
using Melmedex.Utilities.Registry;
using Melmedex.Utilities.Sdk;
namespace Melmedex.UI
{
    /// <summary>
    /// A compilation of settings related to archiving
    /// </summary>
    [Published(SupportLevel.BC)]
    public sealed class ArchiveSettings
    {
        #region Private

        /// <summary>
        /// Option flags by key. After construction all three known keys are present, from the
        /// registry or from the defaults; SetArchiveOption can add any other key.
        /// </summary>
        private Dictionary<string, bool> _archiveOptions = 
            new Dictionary<string, bool>();

        /// <summary>
        /// Holds labels for the three known keys only, so GetArchiveLabel returns null for any
        /// other name.
        /// </summary>
        private Dictionary<string, string> _archiveLabels =
            new Dictionary<string, string>();

        /// <summary>
        /// Extensions are stored without a leading dot; IsArchiveFilename adds the dot and matches
        /// the multi-part "tar.gz" as a suffix.
        /// </summary>
        private HashSet<string> _archiveExtensions =
            new HashSet<string> {"wbpz", "tar.gz", "zip"};

        private string _filter;
        private string _mixedFilter;
        private string _standardFilter;

        private ArchiveSettings()
        {
            // Each filter is a sequence of display text and pattern separated by '|'. The default
            // offers wbpz and tar.gz.
            _filter = Message.Format("Archive Files") +
                      " (*.wbpz)|*.wbpz" +
                      "|Tar File (*.tar.gz)|*.tar.gz";
            _standardFilter = Message.Format("Archive Files") +
                              " (*.wbpz)|*.wbpz";

            // platform check - show zip on Windows
            PlatformID platform = Environment.OSVersion.Platform;
            // On any Windows-family platform ID, the tar.gz entry is replaced by a zip entry, so
            // Filter never offers both.
            if (platform == PlatformID.Win32S ||
                platform == PlatformID.Win32Windows ||
                platform == PlatformID.Win32NT ||
                platform == PlatformID.WinCE)
            {
                _filter = Message.Format("Archive Files") +
                      " (*.wbpz)|*.wbpz" +
                      "|Zip File (*.zip)|*.zip";
            }

            // One entry that matches all three extensions at once, built the same way on every
            // platform.
            _mixedFilter =
                Message.Format("Archive Files") +
                " (*.wbpz;*.zip;*.tar.gz)|*.wbpz;*.zip;*.tar.gz";

            // initialize labels
            _archiveLabels[DPFiles] = Message.Format("Result/solution and retained design point files");
            _archiveLabels[ExternalFiles] = Message.Format("Imported files external to project directory");
            _archiveLabels[UserFiles] = Message.Format("Items in the User_files folder");

            // must be done after the filer strings are populated
            LoadFromRegistry();

            // in case some options don't exist in the registry
            if (!_archiveOptions.ContainsKey(DPFiles))
            {
                // Defaults when the registry has no value: DP files and user files are included,
                // and external files are excluded.
                _archiveOptions[DPFiles] = true;
            }

            if (!_archiveOptions.ContainsKey(ExternalFiles))
            {
                _archiveOptions[ExternalFiles] = false;
            }

            if (!_archiveOptions.ContainsKey(UserFiles))
            {
                _archiveOptions[UserFiles] = true;
            }
        }

        internal string Filter
        {
            get
            {
                return _filter;
            }
        }

        internal string StandardFilter
        {
            get
            {
                return _standardFilter;
            }
        }

        internal string MixedFilter
        {
            get
            {
                return _mixedFilter;
            }
        }

        #endregion

        #region Publics

        /// <summary>
        /// Constant fir the DP archive option key
        /// </summary>
        public const string DPFiles = "DPFiles";

        /// <summary>
        /// Constant fir the external archive option key
        /// </summary>
        public const string ExternalFiles = "ExternalFiles";

        /// <summary>
        /// Constant for the user files archive option key
        /// </summary>
        public const string UserFiles = "UserFiles";

        /// <summary>
        /// Because this is a static initializer, the constructor and its registry read run once, no
        /// later than the first access to Instance.
        /// </summary>
        private static ArchiveSettings _instance =
            new ArchiveSettings();

        /// <summary>
        /// Singleton
        /// </summary>
        [Published(SupportLevel.BC)]
        public static ArchiveSettings Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Returns the field itself, so changes made through it alter what GetArchiveOption returns
        /// and what SaveToRegistry writes.
        /// </summary>
        internal Dictionary<string, bool> ArchiveOptions
        {
            get { return _archiveOptions; }
        }

        /// <summary>
        /// Gets a segment of archive settings
        /// </summary>
        /// <param name="name">the segment name.  Must be one of those</param>
        /// <returns></returns>
        [Published(SupportLevel.BC)]
        public bool GetArchiveOption(string name)
        {
            bool value;
            if (_archiveOptions.TryGetValue(name, out value))
            {
                return value;
            }

            // Unknown keys read as true; for example, GetArchiveOption("Other") is true until it
            // is set.
            return true;
        }

        /// <summary>
        /// Setter for archive options
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        [Published(SupportLevel.BC)]
        public void SetArchiveOption(string name, bool value)
        {
            // Accepts any key and adds it if new, but only DPFiles, ExternalFiles and UserFiles
            // are persisted by SaveToRegistry.
            _archiveOptions[name] = value;
        }

        /// <summary>
        /// Archive labels - part of info in the archive dialog
        /// </summary>
        /// <param name="name"></param>
        /// <returns>label e.g, Result/solutions files</returns>
        [Published(SupportLevel.BC)]
        public string GetArchiveLabel(string name)
        {
            string label;
            if (_archiveLabels.TryGetValue(name, out label))
            {
                return label;
            }

            return null;
        }

        /// <summary>
        /// Checks if user files exist
        /// </summary>
        /// <returns></returns>
        [Published(SupportLevel.BC)]
        public static bool AreUserFilesAvailable()
        {
            // Finds the user files directory through the current project of UIManager.Instance and
            // reports whether that directory contains files.
            if (Utilities.FileSystem.DoesDirectoryContainFiles(
                    UIManager.Instance.Kernel.Project.FileManager.GetUserFilesDirectoryPath()))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes the three known options under the ArchiveOptions subkey of the UI root key and
        /// then closes both keys. Any other keys in _archiveOptions are not saved.
        /// </summary>
        internal void SaveToRegistry()
        {
            var root = UIRegistry.GetRootKey();
            var key = root.CreateSubKey("ArchiveOptions");
            key.SetValue(DPFiles, GetArchiveOption(DPFiles));
            key.SetValue(ExternalFiles, GetArchiveOption(ExternalFiles));
            key.SetValue(UserFiles, GetArchiveOption(UserFiles));
            key.Close();
            root.Close();
        }

        internal void LoadFromRegistry()
        {
            var root = UIRegistry.GetRootKey();
            var key = root.CreateSubKey("ArchiveOptions");

            // Each value is read separately, so a value that fails to load leaves the others
            // loaded.
            QueryRegistryBoolValueSilently(key, DPFiles);
            QueryRegistryBoolValueSilently(key, ExternalFiles);
            QueryRegistryBoolValueSilently(key, UserFiles);

            key.Close();
            root.Close();
        }

        private void QueryRegistryBoolValueSilently(RegistryKey key,
            string name)
        {
            try
            {
                // Any exception is swallowed before SetArchiveOption runs, which leaves the key
                // absent so that the constructor's default applies.
                var value = key.GetBoolValue(name);
                SetArchiveOption(name, value);
            }
            catch
            {
                // if the key is missing, don't worry about it
            }
        }

        /// <summary>
        /// The check ignores case and looks only at the ending: "Model.TAR.GZ" matches ".tar.gz",
        /// but "notwbpz" does not, because the dot is part of the required suffix. filePath must
        /// not be null.
        /// </summary>
        internal bool IsArchiveFilename(string filePath)
        {
            foreach (var extension in _archiveExtensions)
            {
                if (filePath.ToLowerInvariant().EndsWith("." +
                    extension.ToLowerInvariant()))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
