namespace Melmedex.UI
{
    using Melmedex.Core.DataSpecs;
    using Melmedex.UI.Toolkit;

    /// <summary>
    /// The icon specification.
    /// </summary>
    public class IconSpec : GenericDataSpec<Image>
    {
        /// <summary>
        /// Initializes a new instance of the IconSpec class.
        /// </summary>
        internal IconSpec()
        {
            // The icon is exposed read-only, with a null default.
            Access = SpecAccess.Read;
        }

        /// <summary>
        /// Gets the default value for the data spec
        /// </summary>
        protected override object GetDataDefault()
        {
            return null;
        }
    }
}
