namespace Melmedex.UI
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using Melmedex.Core;
    using Melmedex.UI.Interfaces;
    using Melmedex.Core.Commands;
    using Melmedex.Core.Locale;

    /// <summary>
    /// Gives access to help resources in the system.
    /// </summary>
    public static class Help
    {

        /// <summary>
        ///  Dictionary to store help provider types and their instances
        /// </summary>
        private static Dictionary<HelpProviderType, IHelpProvider> _helpProviders = new Dictionary<HelpProviderType, IHelpProvider>();
  
        /// <summary>
        /// The active help provider 
        /// </summary>
        private static IHelpProvider _activeHelpProvider;
        /// <summary>
        /// The active help provider type
        /// </summary>
        private static HelpProviderType _activeHelpProviderType;

        /// <summary>
        /// Store default tutorial location as const
        /// </summary>
        private const string _tutorialLocation = "http://support.example/training";

        /// <summary>
        /// Check if given help type already exists. If not add it
        /// </summary>
        /// <param name="providerType"></param>
        /// <param name="helpProvider"></param>
        private static void AddHelpProviderIfNonExistant(HelpProviderType providerType, IHelpProvider helpProvider)
        {
            // "if not exists" instead of "add" to eliminate error for duplicate registration of help providers
            if(!_helpProviders.ContainsKey(providerType))
            {
                // Only the first provider registered for a type is kept; later ones for that type
                // are dropped.
                _helpProviders.Add(providerType, helpProvider); 
            }
        }
        
        /// <summary>
        /// Registers the help provider.
        /// </summary>
        /// <param name="helpProvider">The help provider.</param>
        public static void RegisterHelpProvider(IHelpProvider helpProvider)
        {
            Help.RegisterHelpProvider(helpProvider, HelpProviderType.defaultHelpProvider);
        }

        /// <summary>
        /// Registers a specific help provider
        /// </summary>
        /// <param name="helpProvider"></param>
        /// <param name="providerType"></param>
        public static void RegisterHelpProvider(IHelpProvider helpProvider, HelpProviderType providerType)
        {
            AddHelpProviderIfNonExistant(providerType, helpProvider);
            // The first provider registered becomes active; later registrations do not replace it,
            // only SetActiveHelpProvider does.
            if (_activeHelpProvider == null)
            {
                _activeHelpProvider = helpProvider;
                _activeHelpProviderType = providerType;
            }
        }
        /// <summary>
        /// Gets the help provider
        /// </summary>
        /// <param name="providerType"></param>
        /// <returns></returns>
        public static IHelpProvider GetHelpProvider(HelpProviderType providerType = HelpProviderType.defaultHelpProvider)
        {
            if (_helpProviders.ContainsKey(providerType))
            {
                return _helpProviders[providerType];
            }
            return null;
        }

        /// <summary>
        /// Gets the current help provider type
        /// </summary>
        /// <returns></returns>
        public static HelpProviderType GetHelpProviderType()
        {
            return _activeHelpProviderType;
        }

        /// <summary>
        /// Gets the tooltip for the current context.
        /// </summary>
        /// <param name="helpId">Id with which to look up a help string</param>
        /// <returns>The tooltip</returns>
        public static string GetTooltip(string helpId)
        {
            // With no provider registered, lookups return empty text and actions do nothing, so
            // the client can start without help.
            if (_activeHelpProvider == null)
            {
                return string.Empty; // this should not be an exception, because this prevents to startup client without results reader etc.
            }

            return _activeHelpProvider.GetTooltip(helpId);
        }

        /// <summary>
        /// Gets the sidebar help associated with the current execution context.
        /// </summary>
        /// <returns>The sidebar help.</returns>
        public static string GetSidebarHelp(string helpId)
        {
            if (_activeHelpProvider == null)
            {
                return string.Empty; // this should not be an exception, because this prevents to startup client without results reader etc.
            }

            return _activeHelpProvider.GetSidebarHelp(helpId);
        }

        /// <summary>
        /// Invokes the context-appropriate help.
        /// </summary>
        public static void ShowHelp(string helpId)
        {
            if (_activeHelpProvider == null)
            {
                return;
            }

            _activeHelpProvider.ShowHelp(helpId);
        }

        /// <summary>
        /// Shows sidebar help for the given execution context.
        /// </summary>
        public static void ShowSidebarHelp(IExecutionContext context, string content,
                                                 bool isContentHelpId)
        {
            if (_activeHelpProvider == null)
            {
                return;
            }

            _activeHelpProvider.ShowSidebarHelp(context, content, isContentHelpId);
        }

        /// <summary>
        /// Opens the context sensitive help.
        /// </summary>
        public static bool OpenContextSensitiveHelp()
        {
            return OpenContextSensitiveHelp(false);
        }

        /// <summary>
        /// Open context sensitive help, verbosely
        /// </summary>
        public static bool OpenContextSensitiveHelp(bool verbose)
        {
            if (_activeHelpProvider == null)
            {
                return false;
            }

            return _activeHelpProvider.OpenContextSensitiveHelp(verbose);
        }

        /// <summary>
        /// Closes the context sensitive help window.
        /// </summary>
        /// <returns>Boolean indicates if operation was successful.</returns>
        public static bool CloseContextSensitiveHelp()
        {
            if (_activeHelpProvider == null)
            {
                return false;
            }

            return _activeHelpProvider.CloseContextSensitiveHelp();
        }

        /// <summary>
        /// Gets the context sensitive help.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public static string GetContextSensitiveHelp(string context)
        {
            if (_activeHelpProvider == null)
            {
                return string.Empty; // this should not be an exception, because this prevents to startup client without results reader etc.
            }

            return _activeHelpProvider.GetContextSensitiveHelp(context);
        }

        /// <summary>
        /// Gets the tutorial location
        /// </summary>
        /// <returns>the URL of the default tutorial location</returns>
        public static string DefaultTutorialLocation
        {
            get { return _tutorialLocation; }
        }

        /// <summary>
        /// Sets the active help provider type to provided value
        /// </summary>
        /// <param name="providerType"></param>
        public static void SetActiveHelpProvider(HelpProviderType providerType = HelpProviderType.defaultHelpProvider)
        {
            // An unregistered type leaves the active provider unchanged.
            if (_helpProviders.ContainsKey(providerType))
            {
                _activeHelpProvider = _helpProviders[providerType];
                _activeHelpProviderType = providerType;
            }
        }

        /// <summary>
        /// Gets the tutorial location
        /// </summary>
        /// <returns>the URL of the tutorial location</returns>
        public static string TutorialLocation
        {
            get
            {
                string tutorialLocation = _tutorialLocation;
                string customTutorialPath;
                // customtutorialurl.txt is read from the folder of this assembly; when present and
                // not empty it overrides the default location.
                customTutorialPath = Path.Combine(Path.GetDirectoryName(
                                              Assembly.GetExecutingAssembly().Location), "customtutorialurl.txt");
                if (File.Exists(customTutorialPath))
                {
                    string customTutorialLocation = GetTutorialLocation(customTutorialPath);
                    if (customTutorialLocation != null)
                    {
                        tutorialLocation = customTutorialLocation;
                    }
                }
                return tutorialLocation;
            }
        }

        private static string GetTutorialLocation(string path)
        {
            // An empty or whitespace-only file yields null, and the default location is used.
            StreamReader sr = new StreamReader(path);
            string pathInFile = sr.ReadToEnd().Trim();
            sr.Close();

            if (string.IsNullOrEmpty(pathInFile))
            {
                // No paths in file...
                return null;
            }

            Uri uri;
            // Any absolute URI except file: is returned without further checks.
            if (Uri.TryCreate(pathInFile, UriKind.Absolute, out uri))
            {
                if (uri.Scheme != Uri.UriSchemeFile)
                {
                    // This is a URI that doesn't start with file://
                    return pathInFile;
                }
            }

            // Invalid paths are not allowed. TryCreate('Nonsense') returns a
            // 'relative' URI so that particular case is handled by the
            // following check.
            if (!File.Exists(pathInFile) && !Directory.Exists(pathInFile))
            {
                throw new UserReadableFailureException(Melmedex.Core.Locale.Message.Format("The custom tutorial location {0} specified in {1} refers to an invalid URL or local directory. Update the file to give a valid location or remove it.",
                    pathInFile, path));
            }
            return pathInFile;
        }
    }
}
