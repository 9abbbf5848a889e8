/*
 * Holds a property filter mode and a license mode; both constructors take the license mode from
 * OptionsHelper.PropertyLicenseMode.
 */
using Melmedex.Core.DataSpecs;
using Melmedex.Utilities;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Lets you specify the filter mode and Licensimg Mode
    /// </summary>
    public class PropertyLoaderFilterOptions
    {
        /// <summary>
        /// Filter is not set here, so it keeps the default value of PropertyFilterMode.
        /// </summary>
        public PropertyLoaderFilterOptions()
        {
            this.License = OptionsHelper.PropertyLicenseMode;
        }

        /// <summary>
        /// Use this constructor when the caller picks the filter mode.
        /// </summary>
        public PropertyLoaderFilterOptions(PropertyFilterMode filter)
        {
            this.Filter = filter;
            this.License = OptionsHelper.PropertyLicenseMode;
        }
        public PropertyFilterMode Filter { get; set; }
        public LicenseMode License { get; set; }
    }
}
