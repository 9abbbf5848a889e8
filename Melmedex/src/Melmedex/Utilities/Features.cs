using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Melmedex.Utilities.Collections;

namespace Melmedex.Utilities
{
    /// <summary>
    /// This structure manages "features" which are piece of layout, plumbing, or other
    /// meta characteristics, exclusive of business logic. The expected use case is that business logic exists
    /// behind these gates, while a gateway to that logic (a button on either a toolbar or a menu, for example)
    /// is disabled, effectively preventing the feature from running.
    /// </summary>
    /// <remarks>
    /// <para>You can add new features at any time (at static init time), although access to the Current property requires another
    /// thread to sync with the LoadFeaturesFromAssembly() calls.
    /// </para>
    /// </remarks>
    public static class Features
    {
        // By default, no features are enabled - but at some point if we see the nunit DLL loaded into the AppDomain, we assume
        // that we're running inside a unit test framework, and all features are then enabled
        private static IFeatureStatus _current = getDefaultFeatureStatus();

        /// <summary>
        /// This allows letters, digits and '.' only. The empty name is rejected before this check,
        /// since the pattern would also match "".
        /// </summary>
        private static readonly Regex _featureNameRegex = new Regex("^[a-zA-Z0-9.]*$", RegexOptions.Compiled);
        /// <summary>
        /// Invalid names are cached as null, so a repeated bad name fails without running the regex
        /// again. Access to the dictionary is locked on the dictionary itself.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, string> _cachedNormalizedFeatures =
            new System.Collections.Generic.Dictionary<string, string>();

        /// <summary>
        /// An injectable feature state manager. By default, this is by default FeatureStatus - legacy code!
        /// </summary>
        /// <remarks>
        /// <para>This API can be used to globally enable/disable features. However, this is to be discouraged - ideally,
        /// you should check the particular feature status. A reason, one code block that contains many features might specifically
        /// be changing its behavior from feature to feature. That codebase should be refactored to be thinner, I know, but we have limited resources.</para>
        /// <para>Note that GetFeatureState has side effects! Before the list of features is loaded, it will effectively
        /// register that you are 'enabling' a feature - which means, if the list is updated to disable
        /// a feature which you're dependent on, the UI will not provide the user with a correct UI for checking that the feature's not enabled for their version.
        /// You will be on your own to disable that feature.</para>
        /// </remarks>
        public static IFeatureStatus Current
        {
            get
            {
                return _current;
            }
            set
            {
                _current = value;
            }
        }


        /// <summary>
        /// Returns a lazy wrapper for a feature state lookup. Lazy wrapping allows FeatureState objects to be
        /// preregistered in static initializers without causing a feature state lookup (which can impose significant
        /// performance impacts at up to a few seconds).
        /// </summary>
        public static Lazy<FeatureState> GetLazyFeatureState(string feature)
        {
            // true makes the Lazy thread-safe, so the lookup runs at most once. Current is read on
            // first access, not when the wrapper is created.
            return new Lazy<FeatureState>(
                () => { return Current.GetFeatureState(feature); },
                true);
        }


        /// <summary>
        /// Moved out from a static field initializer so that it would be a little easier to exclude the unit-test contingent code from coverage.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private static IFeatureStatus getDefaultFeatureStatus()
        {
            // The check runs once, during static initialisation, so only assemblies loaded before
            // the first use of Features are considered.
            return new DefaultFeatureStatus(
              AppDomain.CurrentDomain.GetAssemblies().Any(
                assembly => (
                  assembly.GetName().Name == "nunit.core" ||
                  assembly.GetName().Name == "nunit.framework")));
        }

        /// <summary>
        /// Validates the syntax for a feature name, then returns its normalized name.
        /// </summary>
        public static string CheckAndNormalizeFeatureNameSyntax(string featureName)
        {
            // A null name passes this check and reaches TryGetValue, which throws
            // ArgumentNullException.
            if (featureName == "")
                throw new ArgumentException("Encountered empty feature name");
            string normalizedName = null;
            lock (_cachedNormalizedFeatures)
            if (!_cachedNormalizedFeatures.TryGetValue(featureName, out normalizedName))
            {
                if (!_featureNameRegex.IsMatch(featureName))
                {
                    normalizedName = null;
                }
                else
                {
                    // Normalising with the invariant culture makes names case-insensitive
                    // regardless of the user's locale.
                    normalizedName = featureName.ToLowerInvariant();
                }
                _cachedNormalizedFeatures.Add(featureName, normalizedName);
            }

            if (normalizedName == null)
                throw new ArgumentException(
                    $"Invalid feature name \"{featureName}\": Feature names may only contain letters, numbers and the period (\".\") character");
            return normalizedName;
        }

        /// <summary>
        /// Gets the feature level as a string.
        /// </summary>
        /// <param name="featureLevel">Feature level.</param>
        /// <returns>Feature level as a string.</returns>
        public static string GetFeatureLevelString(FeatureLevel featureLevel)
        {
            switch (featureLevel)
            {
                case FeatureLevel.Beta:
                    return "(Beta)";
                case FeatureLevel.Development:
                    return "(Dev)";
                default:
                    return string.Empty;
            }
        }

        /// <summary>Internal test-only API</summary>
        /// <remarks>Clears the registered feature states</remarks>
        [ExcludeFromCodeCoverage]
        static internal void Reset()
        {
            // Use the injected feature status
            if (_current is FeatureStatus)
                (_current as FeatureStatus).Clear();
        }
    }

    /// <summary>
    /// State of features
    /// </summary>
    public class FeatureState
    {
        /// <summary>
        /// Creates <see cref="FeatureState"/>.
        /// </summary>
        /// <param name="level">Feature level.</param>
        public FeatureState(FeatureLevel level)
        {
            Level = level;
            GetFeatureStateHasBeenCalled = false;
        }

        /// <summary>
        /// Gets a value indicating whether this feature is enabled
        /// </summary>
        public bool IsEnabled { get; internal set; }

        /// <summary>
        /// Gets the feature level.
        /// </summary>
        public FeatureLevel Level { get; internal set; }

        /// <summary>
        /// Gets the logical separation of feature. For use in UI only.
        /// </summary>
        public string Category { get; internal set; }

        /// <summary>
        /// Gets the logical separation of feature. For use in UI only.
        /// </summary>
        public string SubCategory { get; set; }

        /// <summary>
        /// Gets the user visible description of the feature.
        /// </summary>
        public string DisplayText { get; internal set; }

        /// <summary>
        /// Gets the context for translations.
        /// </summary>
        public string TranslationContext { get; internal set; }

        // ------
        // Internal properties
        // ------

        internal bool DirectlyEnabled { get; set; }

        internal bool DirectlyDisabled { get; set; }

        internal bool UserControllable { get; set; }

        internal bool DisabledByDefaultIfUserControllable { get; set; }

        /// <summary>Gets the current user setting for this feature (whether it's expected to be enabled or disabled).</summary>
        /// <remarks>This value is only relevant for a UserControllable feature. A value of null indicates that there is no user setting,
        /// and the feature is enabled/disabled based on its default value.</remarks>
        internal bool? UserControlSetting { get; set; }

        /// <summary>Gets whether GetFeatureState has been called</summary>
        /// <remarks>This can be used to determine how a feature is consumed, as the feature
        /// is pre-registered at program load.</remarks>
        internal bool GetFeatureStateHasBeenCalled { get; set; }
    }

    /// <summary>
    /// An object that can be return from the Enable/Disable calls, so that
    /// they can be restored by using the "using" construct. {  using (Features.Disable("FrobisystalPlumbing")) { ... } }
    /// </summary>
    internal class DisposableFeatureState : IDisposable
    {
        /// <summary>
        /// This holds the state whose IsEnabled value is restored on Dispose.
        /// </summary>
        FeatureState _featureState;
        bool _isEnabled;

        internal DisposableFeatureState(FeatureState featureState)
        {
            _featureState = featureState;
            // This captures the value from before the Enable or Disable call. It must be read
            // before the caller changes IsEnabled.
            _isEnabled = featureState.IsEnabled;
        }
        public void Dispose()
        {
            _featureState.IsEnabled = _isEnabled;
        }
    }

    /// <summary>
    /// Feature status.
    /// </summary>
    public abstract class FeatureStatus : Melmedex.Utilities.IFeatureStatus
    {
        /// <summary>
        /// This is set but never reset; Clear does not change it.
        /// </summary>
        private bool hasGetFeatureStateBeenCalled;

        private System.Collections.Generic.Dictionary<string, Utilities.FeatureState> _featuresDict =
            new System.Collections.Generic.Dictionary<string, Utilities.FeatureState>();

        private object featuresDict_l = new object();

        /// <summary>
        /// Constructs <see cref="FeatureStatus"/>.
        /// </summary>
        protected FeatureStatus()
        {
        }

        /// <summary>
        /// Create a default featute state
        /// </summary>
        /// <returns>Default feature state</returns>
        protected abstract FeatureState CreateDefaultFeatureState();

        /// <summary>
        /// Gets a value indicating whether Workbench is in beta mode.
        /// </summary>
        public abstract bool InBetaMode { get; set; }

        /// <summary>
        /// Gets a value indicating whether GetFeatureState has been called at least once.
        /// This can be used to determine how a feature is consumed, as some features are pre-registered at program load.
        /// </summary>
        protected bool HasGetFeatureStateBeenCalled => hasGetFeatureStateBeenCalled;

        /// <summary>
        /// Gets the list of <see cref="FeatureState"/>.
        /// </summary>
        protected System.Collections.Generic.IEnumerable<Melmedex.Utilities.FeatureState> FeatureStates
        {
            get
            {
                lock (featuresDict_l)
                {
                    // The values are captured inside the lock so callers can enumerate them while
                    // other threads change the dictionary.
                    return _featuresDict.Values.Capture();
                }
            }
        }

        /// <summary>
        /// Gets or sets the feature state.
        /// </summary>
        /// <param name="featureName">Feature name.</param>
        /// <param name="createNewFeatureState">Create new feature state.</param>
        /// <returns>Feature state.</returns>
        protected FeatureState GetOrSetFeatureState(string featureName, Func<FeatureState> createNewFeatureState)
        {
            // Validation runs outside the lock. Invalid names throw before anything is registered.
            var normalizedName = Utilities.Features.CheckAndNormalizeFeatureNameSyntax(featureName);
            FeatureState state;
            lock (featuresDict_l)
            {
                if (!_featuresDict.TryGetValue(normalizedName, out state))
                {
                    // The factory runs while the lock is held, so it must not call back into this
                    // instance on another thread.
                    state = createNewFeatureState();
                    _featuresDict.Add(normalizedName, state);
                }
            }

            return state;
        }

        /// <summary>
        /// Gets the feature state associated with a feature name. This may have the side effect
        /// of registering the feature as currently in use.
        /// </summary>
        /// <param name="featureName">The name of the feature; e.g. AppName.ExtendedFeature.SubFeature.DontUseThisFeature </param>
        /// <returns>Feature state, specific instance data about a feature. </returns>
        public Utilities.FeatureState GetFeatureState(string featureName)
        {
            hasGetFeatureStateBeenCalled = true;

            // Asking for an unknown name registers it with the default state, so every query adds
            // an entry.
            Utilities.FeatureState state = GetOrSetFeatureState(featureName, () => { return CreateDefaultFeatureState(); });
            state.GetFeatureStateHasBeenCalled = true;
            return state;
        }

        /// <summary>
        /// Enables the specified feature, and returns a disposable object that resets the feature to
        /// its original state when disposed.
        /// </summary>
        /// <remarks>Temporary enables/disables are not currently used anywhere, but are supported a method for turning
        /// on experimental behavior in a particular method.</remarks>
        public System.IDisposable Enable(string featureName)
        {
            return createDisposableFeatureState(featureName, true);
        }

        /// <summary>
        /// Disables the specified feature, and returns a disposable object that resets the feature to
        /// its original state when disposed.
        /// </summary>
        /// <remarks>Temporary enables/disables are not currently used anywhere, but are supported a method for turning
        /// on experimental behavior in a particular method.</remarks>
        public System.IDisposable Disable(string featureName)
        {
            return createDisposableFeatureState(featureName, false);
        }

        private System.IDisposable createDisposableFeatureState(string featureName, bool isEnabled)
        {
            Utilities.FeatureState fs = GetFeatureState(featureName);
            // The wrapper captures the old value before it is overwritten. Swapping these two
            // lines would make Dispose restore the new value.
            var result = new Utilities.DisposableFeatureState(fs);
            fs.IsEnabled = isEnabled;
            return result;
        }

        /// <summary>
        /// Loads the state of all features at all known levels from a specialized xml configuration file
        /// </summary>
        /// <param name="assembly">A specific assembly containing the LoadFeaturesFromAssembly.xml resource, or Assembly.GetExecutingAssembly if not - then
        /// the xml file should reside in the same assembly as the GetFeatureStateAvailability call!</param>
        /// <param name="resourceName">
        /// The name of the resource in the assembly containing the LoadFeaturesFromAssembly().
        /// This can be null if the xml file is located in the assembly of the calling code.
        /// </param>
        public abstract void LoadFeaturesFromAssembly(Assembly assembly, string resourceName);

        /// <summary>Computes the beta state for a given feature.</summary>
        /// <returns>An enabled state based on other state in the feature given.</returns>
        protected static bool IsBetaFeatureEnabled(Utilities.FeatureState feature, bool inBetaMode)
        {
            // Outside beta mode, beta features are always off whatever the user chooses. In beta
            // mode they are on unless user controllable.
            bool result = inBetaMode;
            if (inBetaMode && feature.UserControllable)
            {
                // A user controllable feature follows the user's choice if there is one, otherwise
                // its default.
                result = !feature.DisabledByDefaultIfUserControllable;
                if (feature.UserControlSetting.HasValue)
                    result = feature.UserControlSetting.Value;
            }
            return result;
        }

        public ReadOnlyDictionary<string, FeatureState> GetUserControllableBetaFeatures()
        {
            var result = new System.Collections.Generic.Dictionary<string, FeatureState>();
            lock (featuresDict_l)
            {
                foreach (var entry in _featuresDict)
                    if (entry.Value.Level == FeatureLevel.Beta && entry.Value.UserControllable)
                        result[entry.Key] = entry.Value;
            }
            return new ReadOnlyDictionary<string, FeatureState>(result);
        }
        /// <summary>
        /// Gets the state of about all user controllable features. Result is keyed by the string feature name, and contains 
        /// a boolean indicating whether the feature is user expected to be enabled or disabled. By default, a feature that is not enabled by default will
        /// return false, and a feature that is enabled by default will return true.
        /// </summary>
        /// <returns>A list of all user controllable features, where the current user setting is expected to be.</returns>
        protected System.Collections.Generic.Dictionary<string, bool?> GetUserControlSettings(System.Collections.Generic.IEnumerable<string> includeTheseIfDefault)
        {
            System.Collections.Generic.Dictionary<string, bool?> result = new System.Collections.Generic.Dictionary<string, bool?>();
            lock (featuresDict_l)
            {
                foreach (var entry in _featuresDict)
                {
                    if (entry.Value.UserControllable)
                    {
                        if (entry.Value.UserControlSetting.HasValue)
                            result[entry.Key] = entry.Value.UserControlSetting.Value;
                        else if (includeTheseIfDefault != null && includeTheseIfDefault.Contains(entry.Key))
                            result[entry.Key] = null;
                    }
                }
            }
            return result;
        }

        public virtual void SetUserChoices(System.Collections.Generic.Dictionary<string, bool> newValues)
        {
            foreach (var entry in newValues)
            {
                var state = GetFeatureState(entry.Key);
                if (state.UserControllable)
                {
                    bool? current = entry.Value;
                    // A choice equal to the default is stored as null, so only real departures
                    // from the default are kept.
                    if (byte.Equals(current, !state.DisabledByDefaultIfUserControllable))
                        current = null;
                    state.UserControlSetting = current;
                    // Only beta features are re-evaluated here. For other levels the stored choice
                    // does not change IsEnabled.
                    if (state.Level == FeatureLevel.Beta)
                        state.IsEnabled = IsBetaFeatureEnabled(state, InBetaMode);
                }
            }
        }

        /// <summary>
        /// Gets a copy of the currently enabled/disabled state of all features currently queried from  the static feature list.
        /// </summary>
        /// <returns>A copy of the enabled/disabled state of all features currently registered.</returns>
        /// <remarks>
        /// This information is primarily intended for diagnosing failing test cases in situations where we cannot
        /// easily capture specific state.
        /// </remarks>
        public ReadOnlyDictionary<string, string> GetFeatureDiagnostics()
        {
            System.Collections.Generic.Dictionary<string, string> result = new System.Collections.Generic.Dictionary<string, string>();
            lock (featuresDict_l)
            {
                foreach (var entry in _featuresDict)
                {
                    result.Add(entry.Key, entry.Value.Level.ToString() + ", " + entry.Value.IsEnabled.ToString());
                }
            }
            //This is a read only dictionary, so return a new instance of it.
            return new ReadOnlyDictionary<string, string>(result);
        }

        public System.Collections.Generic.List<string> GetChangedFeatureDiagnostics()
        {
            System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
            lock (featuresDict_l)
            {
                foreach (var entry in _featuresDict)
                {
                    bool enabled = entry.Value.IsEnabled;
                    bool enabledByDefault = !entry.Value.DisabledByDefaultIfUserControllable;
                    bool userControllable = entry.Value.UserControllable;
                    // Lists features whose state differs from what their level normally gives.
                    // Disabled features are listed with the "=off" suffix.
                    if (enabled)
                    {
                        if (entry.Value.Level == FeatureLevel.Beta)
                        {
                            if (!InBetaMode || (InBetaMode && userControllable && !enabledByDefault))
                                result.Add(entry.Key);
                        }
                        else if (entry.Value.Level != FeatureLevel.Release)
                            result.Add(entry.Key);
                    }
                    else
                    {
                        if (entry.Value.Level == FeatureLevel.Beta)
                        {
                            if (InBetaMode && (!userControllable || enabledByDefault))
                                result.Add(entry.Key + "=off");
                        }
                        else if (entry.Value.Level != FeatureLevel.Off && entry.Value.Level != FeatureLevel.Development)
                        {
                            result.Add(entry.Key + "=off");
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Gets the current enabled state of the specified feature.
        /// </summary>
        /// <param name="featureName">The case-insensitive name of the feature.</param>
        /// <returns>The enabled state of the specified feature.</returns>
        /// <remarks>
        /// This information is intended for logging in search of failures.
        /// </remarks>
        public string GetFeatureDiagnostics(string featureName)
        {
            lock (featuresDict_l)
            {
                // GetFeatureState takes the same lock again. The lock is re-entrant on one thread,
                // but this call also registers an unknown name.
                Utilities.FeatureState state = GetFeatureState(featureName);
                return state.Level.ToString() + ", " + state.IsEnabled.ToString();
            }
        }

        public virtual bool IsAllOnForUnitTests { get { return false; } }

        internal void Clear()
        {
            lock (featuresDict_l)
            {
                // Only the registered states are removed; later queries register the features
                // again with default states.
                _featuresDict.Clear();
            }
        }
    }
}
