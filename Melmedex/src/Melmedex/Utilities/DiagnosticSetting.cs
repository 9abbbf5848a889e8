namespace Melmedex.Utilities
{
    using System;

    /// <summary>
    /// <para>Represents a diagnostic variable that can turn on or off expensive
    /// optional instrumentation code.</para>
    ///
    /// <para>Such variables support the namespacing model, so their properties
    /// <see cref="DiagnosticSetting.Namespace"/>,
    /// <see cref="DiagnosticSetting.Name"/> and
    /// <see cref="DiagnosticSetting.FullName"/> report on their parentage.</para>
    ///
    /// <para>This class also manages the provision of support for human guidance
    /// on how to turn the instrumentation on, since that is one of the framework-wide
    /// uniform requirements for such variables.</para>
    /// </summary>
    public class DiagnosticSetting
    {
        private bool _enabled;

        /// <summary>
        /// Prevent others from constructing a diagnostic setting
        /// </summary>
        [Obsolete("Diagnostic setting objects should only come from the SimpleDiagnosticsManager")]
        public DiagnosticSetting()
        {
        }

        /// <summary>
        /// This is the only constructor that assigns names. FullName is computed once here; for
        /// example ("Utilities", "Logging") gives "Utilities.Logging". A null namespace formats as
        /// empty, giving ".Logging".
        /// </summary>
        internal DiagnosticSetting(string ns, string name)
        {
            this.Namespace = ns;
            this.Name = name;
            this.FullName = string.Format("{0}.{1}", ns, name);
        }

        /// <summary>
        /// Whether the diagnostic behavior is currently enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }

            // The setter is internal, so only this assembly can switch a setting; other callers
            // see it read-only.
            internal set
            {
                _enabled = value;
            }
        }

        /// <summary>
        /// The namespace under which such an instrumentation has been
        /// declared. May be null where a "plain value" overload was
        /// used in the declaration.
        /// </summary>
        public string Namespace { get; private set; }

        /// <summary>
        /// The name under which such an instrumentation has been declared.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// <para>The full name of such an instrumentation for purposes of
        /// local storage and reporting.</para>
        ///
        /// <para>This is given by the expression
        /// <code>string.Format("{0}.{1}", Namespace, Name)</code>
        /// </para>
        /// </summary>
        public string FullName { get; private set; }

        /// <summary>
        /// Human-readable guidance on how to turn the instrumentation on
        /// (supposing it is not already on).
        /// </summary>
        public string InstructionsForEnabling
        {
            get
            {
                // FullName fills both the -Z and the environment-variable forms. Namespace and
                // Name fill the command form, for example EnableDiagnostic("Utilities",
                // "Logging").
                return string.Format(
                    "starting with -Z {0}, " +
                    "setting MELMEDEX_FRAMEWORK_DIAGS={0}, " +
                    "or giving the command EnableDiagnostic(\"{1}\", \"{2}\")",
                    this.FullName, this.Namespace, this.Name
                    );
            }
        }
    }
}
