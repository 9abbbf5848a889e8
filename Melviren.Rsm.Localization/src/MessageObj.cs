using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml;

namespace Melviren.Rsm.Localization {

    /// <summary>
    /// MessageObj class used to retrieve translated content from database.
    /// </summary>
    public sealed class MessageObj {
        public delegate void MissingTranslationHandler(string message, string context);
        public event MissingTranslationHandler MissingTranslation;

        private ITranslationProvider _db;
        private ITranslationHelper _translationHelper;
        private string _language;

        private List<string> _loadedTranslationFiles = new List<string>();
        private List<string> _loadedTranslationModuleSets = new List<string>();
        private List<string> _loadedTranslationModules = new List<string>();

        private int _loadingInBackground = 0;
        private object _loadingInBackgroundLock = new object();

        public bool MarkMissingTranslations = false;

        // This is a minimalistic MessageObj implementation intended to be usable within multiple "independent" product parts
        // (see ITranslationHelper for the "independence" concept).
        public MessageObj(string lang, ITranslationHelper translationHelper) {
            _language = lang;
            if (translationHelper == null)
                throw new ArgumentNullException("translationHelper");
            _translationHelper = translationHelper;
            SetTranslationProvider(new NullTranslationProvider());
        }

        /// <summary>
        /// The message object language.
        /// </summary>
        public string Language {
            get {
                return _language;
            }
        }

        public ITranslationHelper TranslationHelper {
            get {
                return _translationHelper;
            }
        }

        /// <summary>
        /// Sets translation provider.
        /// </summary>
        public void SetTranslationProvider(ITranslationProvider provider) {
            // The previous provider is disposed only if it implements IDisposable. The new
            // provider is then immediately filled with everything loaded so far.
            var disp = _db as IDisposable;
            if (disp != null)
                disp.Dispose();
            _db = provider;
            Reload();
        }

        /// <summary>
        /// Sets message object current language.
        /// </summary>
        /// <param name="language">Language code.</param>
        public void SetLanguage(string language) {
            if (_language == language) return;
            _language = language;
            Reload();
        }

        private void Reload() {
            // Reload rebuilds from the recorded lists in a fixed order: module sets, then explicit
            // files, then single modules. Paths are resolved again with the current Language, so a
            // language switch picks up the matching files.
            _db.Clear();
            foreach (string module in _loadedTranslationModuleSets)
                DoReadModuleSetTranslations(module, false);
            foreach (string translation in _loadedTranslationFiles)
                _db.AddTranslationFile(translation);
            foreach (string module in _loadedTranslationModules)
                _db.AddTranslationFile(_translationHelper.GetTranslationFilePath(module, Language));
        }
        
        /// <summary>
        /// Reads translations from translations file.
        /// </summary>
        /// <param name="translationFile">Translation file.</param>
        public void ReadTranslations(string translationFile) {
            // Explicit files are deduplicated, but modules and module sets are not; reading the
            // same module twice adds its file twice and records it twice for Reload.
            if (_loadedTranslationFiles.Contains(translationFile)) return;
            _db.AddTranslationFile(translationFile);
            _loadedTranslationFiles.Add(translationFile);
        }

        /// <summary>
        /// Reads module translations in the language this message object was created with.
        /// </summary>
        /// <param name="module"></param>
        public void ReadModuleTranslations(string module) {
            _loadedTranslationModules.Add(module);
            _db.AddTranslationFile(_translationHelper.GetTranslationFilePath(module, Language));
        }

        /// <summary>
        /// Loads translations from all modules of specified 'translation set' - if the set exists.
        /// </summary>
        /// <param name="moduleSet">The name of the module set to load.</param>
        /// <param name="inBackground">If <c>true</c>, then loading is done in the background; lookups wait for it when needed.</param>
        /// <returns>The list of modules defined in this translation set. The list is empty if the set name is unknown.</returns>
        public List<string> ReadModuleSetTranslationsIfExisting(string moduleSet, bool inBackground) {
            var modules = GetModules(moduleSet);
            if (modules.Count > 0) {
                _loadedTranslationModuleSets.Add(moduleSet);
                DoReadModuleSetTranslations(moduleSet, inBackground);
            }
            return modules;
        }

        private void DoReadModuleSetTranslations(string moduleSet, bool inBackground) {
            if (inBackground) {
                lock (_loadingInBackgroundLock) {
                    _loadingInBackground++;
                }
                // The pending counter is raised before queuing, so a lookup that misses
                // immediately afterwards already sees the load as pending and waits for it.
                ThreadPool.QueueUserWorkItem(_ => {
                    try {
                        _db.AddTranslationFile(_translationHelper.GetTranslationSetFilePath(moduleSet, Language));
                    } finally {
                        lock (_loadingInBackgroundLock) {
                            _loadingInBackground--;
                            Monitor.PulseAll(_loadingInBackgroundLock);
                        }
                    }
                });
            } else
                _db.AddTranslationFile(_translationHelper.GetTranslationSetFilePath(moduleSet, Language));
        }

        private List<string> GetModules(string moduleSet) {
            var res = new List<string>();
            // The module list comes from a sibling file whose path is the set path with "l"
            // appended; for example "app.ts" becomes "app.tsl". If that file does not exist, the
            // list is empty and the set is neither recorded nor loaded.
            var filePath = _translationHelper.GetTranslationSetFilePath(moduleSet, Language) + "l"; // .tsl file
            if (File.Exists(filePath)) {
                var doc = new XmlDocument();
                // Setting XmlResolver to null stops the document from resolving external entities
                // or DTDs while loading.
                doc.XmlResolver = null;
                doc.Load(filePath);
                foreach (XmlNode mod in doc.SelectNodes("/TSL/module")) {
                    string name = null;
                    foreach (XmlNode node in mod.ChildNodes) {
                        // Only the first "name" child of each module counts, and modules without
                        // one are skipped.
                        if (node.Name == "name") {
                            name = node.InnerText;
                            break;
                        }
                    }
                    if (name != null)
                        res.Add(name);
                }
            }
            return res;
        }

        /// <summary>
        /// Formats the given String with the content of the calling assembly.
        /// </summary>
        /// <param name="message">The message to translate.</param>
        /// <param name="args">The format arguments.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Format(string message, params object[] args) {
            return FormatWithContext(Assembly.GetCallingAssembly(), message, args);
        }

        /// <summary>
        /// Translates a message. If no translation is found, then the message itself is returned.
        /// </summary>
        /// <param name="contextAssembly">The assembly in which to search the message.</param>
        /// <param name="message">The message to translate.</param>
        /// <param name="args">The format parameters to pass.</param>
        public string FormatWithContext(Assembly contextAssembly, string message, params object[] args) {
            return FormatWithContext(contextFromAssembly(contextAssembly), message, args);    
        }

        /// <summary>
        /// Translates a message from several possible assemblies. Expects to find a specific message in as
        /// few assemblies as possible.
        /// </summary>
        /// <param name="contextAssemblies">The list of assemblies to search, in order of decreasing likelihood of the message being present.</param>
        /// <param name="message">The message to translate.</param>
        /// <param name="args">The format paramters to pass.</param>
        public string FormatWithContexts(IEnumerable<Assembly> contextAssemblies, string message, params object[] args) {
            // Missing translations are reported against the first assembly, which is the most
            // likely one, rather than the last one tried.
            string firstContext = null;
            string formatted = null;
            foreach (var assembly in contextAssemblies) {
                var context = contextFromAssembly(assembly);
                if (firstContext == null)
                    firstContext = context;
                formatted = FormatWithContext_p(context, message);
                if (formatted != null) break;
            }
            if (formatted == null)
                formatted = HandleMissingTranslation(message, firstContext);
            // The fallback text is formatted too, so braces in an untranslated message must still
            // be valid format syntax. With MarkMissingTranslations set, "Save {0}" becomes "[Save
            // x]".
            return string.Format(formatted, args);
        }

        /// <summary>
        /// Translates a message. If no translation is found, then the message itself is returned.
        /// </summary>
        /// <param name="context">The assembly in which to search the message. Must be the desired assembly's name.</param>
        /// <param name="message">The message to translate.</param>
        /// <param name="args">The format paramters to pass.</param>
        public string FormatWithContext(String context, string message, params object[] args) {
            string formatted = FormatWithContext_p(context, message);
            if (formatted == null)
                formatted = HandleMissingTranslation(message, context);
            return string.Format(formatted, args);
        }

        private string FormatWithContext_p(string context, string message) {
            var formatted = _db.Translate(message, context);
            if (formatted == null) {
                lock (_loadingInBackgroundLock) {
                    // A miss can be caused by background loading not having finished yet, so the
                    // lookup waits and retries after each pulse from a finished loader. It stops
                    // once a translation appears or no loads are pending, and only then counts as
                    // missing.
                    while (formatted == null && _loadingInBackground > 0) {
                        Monitor.Wait(_loadingInBackgroundLock);
                        formatted = _db.Translate(message, context);
                    }
                }
            }
            return formatted;
        }

        private string HandleMissingTranslation(string message, string context) {
            string formatted = message;
            if (MarkMissingTranslations)
                formatted = "[" + formatted + "]";
            // The event is copied to a local first, so a listener unsubscribing on another thread
            // cannot null it between the check and the call.
            var handler = MissingTranslation;
            if (handler != null)
                handler(message, context);
            return formatted;
        }

        private string contextFromAssembly(Assembly assembly) {
            return assembly.GetName().Name;
        }
    }
}
