/*
 * Holds feature name constants for APIP and its debug mode.
 */
namespace Melmedex.Utilities
{
    internal class FeatureStrings
    {
        internal const string ApipDebugMode = "Framework.APIP.DebugMode";
        internal const string Apip = "Framework.APIP";
    }
}
