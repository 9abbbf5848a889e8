/*
 * Holds the string keys of two feature flags for lookups elsewhere.
 */
#pragma warning disable 1591

namespace Melmedex.UI
{
    public class FeatureFlags
    {
        public const string PropertyRecordFactoryForCasl = "UI.CASL.PropertyRecordFactory";
        public const string ShowProgressOnScriptRun = "Framework.ShowProgressOnScriptRun";
    }
}
