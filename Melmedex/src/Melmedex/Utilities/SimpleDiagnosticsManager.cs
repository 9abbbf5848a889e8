namespace Melmedex.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Low level management of diagnostic strings. 
    /// Only handles diagnostics with namespace starting with letter, and can have any combination of letter/nums after. 
    /// Spaces not allowed in namespace or name components.
    /// The fully qualified diagnostic must have format of &lt;namespace&gt;.&lt;name&gt; i.e. CTA.AnalysisSetup, CTA.AllAnalyses.
    /// The full string must be delimited by "."
    /// </summary>
    public static class SimpleDiagnosticsManager
    {
        /// <summary>
        /// The collection of settingsd
        /// </summary>
        private static Dictionary<string, DiagnosticSetting> _settings
            = new Dictionary<string, DiagnosticSetting>();

        /// <summary>
        /// This guards _settings. Dictionary is not thread-safe, so every call to getSetting_l must
        /// hold this lock.
        /// </summary>
        private static object _settings_lock = new object();

        /// <summary>
        /// Enabled setting
        /// </summary>
        public static readonly DiagnosticSetting Enabled 
            = new DiagnosticSetting("Utilities", "Enabled") { Enabled = true };

        /// <summary>
        /// Disabled setting
        /// </summary>
        public static readonly DiagnosticSetting Disabled 
            = new DiagnosticSetting("Utilities", "Disabled") { Enabled = false };

        /// <summary>
        /// Initializes the <see cref="SimpleDiagnosticsManager"/> class.
        /// </summary>
        static SimpleDiagnosticsManager()
        {
            // Only SecurityException is tolerated here. Any other exception escaping the static
            // constructor makes the whole class unusable.
            try
            {
                SetEnabledFromEnvironmentVariable("MELMEDEX_FRAMEWORK_DIAGS");
            }
            catch (System.Security.SecurityException ex)
            {
                TraceWriter.WriteLine("Skipping initialisation of diagnostics manager due to security exception {0}", ex.Message);                
            }
        }

        // some rules for diag names and namespaces
        private static Regex nameRE = new Regex("^[A-Za-z][A-Za-z0-9]*$", RegexOptions.Compiled);

        /// <summary>
        /// Enables from comma delimted text.
        /// </summary>
        /// <param name="envvar">The envvar.</param>
        public static bool EnableFromUserList(string envvar)
        {
            bool successful = true;
            // some are wrapped with quotes :(
            envvar = envvar.Replace("\"", String.Empty);
            // A bad entry is logged and skipped, and the rest are still enabled. An empty entry,
            // such as one after a trailing comma, counts as bad.
            foreach (string diag in envvar.Split(','))
            {
                string[] namePair = diag.Trim().Split('.');
                // Only "ns.name" is accepted. "CTA" and "CTA.A.B" are rejected.
                if (namePair.Length != 2)
                {
                    TraceWriter.WriteLine("Bad diagnostic {0}", diag);
                    successful = false;
                    continue;
                }

                try
                {
                    // This creates the setting if it does not exist yet, so names can be enabled
                    // before any code asks for them.
                    SetEnabled(namePair[0], namePair[1], true);
                }
                catch (InvalidOperationException)
                {
                    TraceWriter.WriteLine("Bad diagnostic {0}", diag);
                    successful = false;
                }
            }

            return successful;
        }

        /// <summary>
        /// Gets the setting from namespace and name.
        /// </summary>
        /// <param name="ns">The namespace.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public static DiagnosticSetting GetSetting(string ns, string name)
        {
            DiagnosticSetting setting;
            lock (_settings_lock)
                setting = getSetting_l(ns, name);
            return setting;
        }

        /// <summary>
        /// Sets the setting enable/disabled state directly.
        /// </summary>
        /// <param name="ns">The namespace.</param>
        /// <param name="name">The name.</param>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        public static void SetEnabled(string ns, string name, bool enabled)
        {
            lock (_settings_lock)
                getSetting_l(ns, name).Enabled = enabled;
        }

        /// <summary>
        /// Sets the enabled state upon creation of an <see cref="System.IDisposable"/>, then reverses upon dispose.
        /// </summary>
        /// <param name="ns">The namespace.</param>
        /// <param name="name">The name.</param>
        /// <param name="enabled">if set to <c>true</c> [enabled].</param>
        /// <returns></returns>
        public static IDisposable ScopedSetEnabled(string ns, string name, bool enabled)
        {
            bool previousSetting;
            lock (_settings_lock)
            {
                DiagnosticSetting setting = getSetting_l(ns, name);
                previousSetting = setting.Enabled;
                setting.Enabled = enabled;
            }

            // This restores the value seen when the scope began and overwrites any change made in
            // between. Nested scopes on one setting must be disposed in reverse order to end at
            // the original value.
            return new ScopedOperation(delegate { SetEnabled(ns, name, previousSetting); });
        }

        /// <summary>
        /// Sets enabled state from environment variable.
        /// </summary>
        /// <param name="variable">The variable.</param>
        public static void SetEnabledFromEnvironmentVariable(string variable)
        {
            string variableValue = System.Environment.GetEnvironmentVariable(variable);

            if (!string.IsNullOrEmpty(variableValue))
                EnableFromUserList(variableValue);
        }

        /// <summary>
        /// Gets the enabled settings list. (Comma delimited format)
        /// </summary>
        /// <returns></returns>
        public static string GetEnabledSettingsList()
        {
            lock (_settings_lock)
            {
                StringBuilder sb = new StringBuilder();
                // Dictionary enumeration order is unspecified, so the list order is too.
                foreach (DiagnosticSetting setting in _settings.Values)
                {
                    if (setting.Enabled)
                    {
                        sb.Append(setting.FullName);
                        sb.Append(",");
                    }
                }

                // This drops the trailing comma. When nothing is enabled the result is an empty
                // string.
                if (sb.Length > 1)
                    sb.Length -= 1;

                return sb.ToString();
            }
        }

        /// <summary>
        /// Gets the setting (inlock version)
        /// </summary>
        /// <param name="ns">The namespace.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        private static DiagnosticSetting getSetting_l(string ns, string name)
        {
            // The key is lower-cased, so lookups ignore case: "CTA","AnalysisSetup" and
            // "cta","analysissetup" both map to "cta:analysissetup" and share one setting, which
            // keeps the casing of the first call.
            string normalName = makeName(ns, name);
            DiagnosticSetting setting;
            if (!_settings.TryGetValue(normalName, out setting))
            {
                // Names are checked only when a setting is first created. An invalid name throws
                // before Add, so nothing is registered.
                validateName(ns);
                validateName(name);
                setting = new DiagnosticSetting(ns, name);
                _settings.Add(normalName, setting);
            }

            return setting;
        }

        /// <summary>
        /// Makes the name. no whitespace suppported.
        /// </summary>
        /// <param name="ns">The namespace.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        private static string makeName(string ns, string name)
        {
            // Validated parts contain only letters and digits, so the colon cannot make two
            // different pairs collide.
            return String.Format("{0}:{1}", ns.ToLowerInvariant(), name.ToLowerInvariant());
        }

        /// <summary>
        /// Validates the name of the namespace or setting.
        /// </summary>
        /// <param name="name">The name.</param>
        private static void validateName(string name)
        {
            // A name must start with a letter, followed only by letters or digits. Empty strings,
            // spaces, dots and underscores fail.
            if (!nameRE.IsMatch(name))
                throw new InvalidOperationException("Invalid diagnostic setting name " + name);
        }
    }
}
