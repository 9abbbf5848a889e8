using System;
using Melmedex.Core.DataSpecs;

namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// Helper class for Presentation of Datamodel specs
    /// </summary>
    public class SpecPresentationHelper
    {
        /// <summary>
        /// Display type slider
        /// </summary>
        public const string Slider = "Slider";
        /// <summary>
        /// Display type spin
        /// </summary>
        public const string Spin = "Spin";
        /// <summary>
        /// Display type progress
        /// </summary>
        public const string Progress = "Progress";

        /// <summary>
        /// Gets the display presentation for given DataSpec object
        /// </summary>
        /// <param name="spec"></param> <DataSpec>DataSpec object</DataSpec>
        /// <returns>SpecPresentation object</returns>
        public static SpecPresentation GetDisplayPresentation(DataSpec spec)
        {
            // A presentation has the form "Display:Edit"; the display part is the text before the
            // first colon.
            string serializedString = spec.Presentation;
            if (string.IsNullOrEmpty(serializedString))
                return GetDefaultDisplayPresentation(spec);

            int i = serializedString.IndexOf(":");
            // A colon at index 0 leaves the whole string, so Enum.Parse sees the leading colon and
            // throws.
            if (i > 0)
                serializedString = serializedString.Substring(0, i);

            // Enum.Parse is case-sensitive here and throws on an unknown name.
            return (SpecPresentation)Enum.Parse(typeof(SpecPresentation), serializedString);
        }
        
        /// <summary>
        /// Gets the default display presentation for given DataSpec object
        /// </summary>
        /// <param name="spec"></param> <DataSpec>DataSpec object</DataSpec>
        /// <returns>SpecPresentation object</returns>
        internal static SpecPresentation GetDefaultDisplayPresentation(DataSpec spec)
        {
            // Every spec type currently maps to Text; the StringSpec branch yields the same
            // result.
            if (spec is StringSpec)
                return SpecPresentation.Text;

            return SpecPresentation.Text;
        }

        /// <summary>
        /// Gets the edit presentation for given DataSpec object
        /// </summary>
        /// <param name="spec"></param> <DataSpec>DataSpec Object</DataSpec>
        /// <returns>SpecPresentation object</returns>
        public static SpecPresentation GetEditPresentation(DataSpec spec)
        {
            string serializedString = spec.Presentation;
            if (string.IsNullOrEmpty(serializedString))
                return GetDefaultDisplayPresentation(spec);

            // Without a colon the whole string is used, so "Slider" serves both display and edit.
            int i = serializedString.IndexOf(":");
            if (i > 0)
                serializedString = serializedString.Substring(i + 1);

            // "Slider:" has an empty edit part and falls back to the display part, here Slider.
            if (string.IsNullOrEmpty(serializedString))
                return GetDisplayPresentation(spec);

            return (SpecPresentation)Enum.Parse(typeof(SpecPresentation), serializedString);
        }
    }
}
