/*
 * The members of an option spec that OptionSpec implements: options and their labels (both
 * settable here), the choice flags, actions with labels and icons, and per-option feature, filter
 * and licence flags; Default and IsReadOnly come from DataSpec.
 */
namespace Melmedex.Core.DataSpecs
{
    public interface IOptionSpecProperties
    {
        string[] Options { get; set; }
        string[] OptionLabels { get; set; }
        bool ShouldTranslateOptionLabels { get; }
        bool IsMultiSelect { get; }
        bool AllowArbitraryInput { get; }
        string[] Actions { get; }
        string[] ActionLabels { get; }
        string[] ActionIcons { get; }
        string[] FlagElementOptionLabels { get; }
        string[] OptionFeatureFlags { get; }
        PropertyFilterMode[] OptionFilterFlags { get; }
        LicenseMode[] OptionLicenseFlags { get; }
        object Default { get; }
        bool IsReadOnly { get; }
    }
}
