using System;
using System.Collections.Generic;
using System.Globalization;

using Melmedex.Utilities.Sdk;
using System.Threading;

namespace Melmedex.Utilities
{
    /// <summary>
    /// Provide utility functions for extracting information about the current culture, such as the
    /// the decimal separator.
    /// </summary>
    [Melmedex.Utilities.Sdk.Published(Melmedex.Utilities.Sdk.SupportLevel.MelmedexInternal)]
    public static class CultureUtilities
    {
        /// <summary>
        /// Get the "default" locale code for a product.  This uses the system's current
        /// culture and checks whether the product provides support for the exact language
        /// (i.e. "de-de" for a German system) or for the the two-letter ISO language
        /// (i.e. "de").  If neither the exact language nor the two-letter ISO language are
        /// found, then use what is currently the product's default language, "en-us".
        ///
        /// The user can always set locale themselves if the default does not work for
        /// them, but that is not the purpose of this function.
        /// </summary>
        /// <param name="candidates">
        /// All language codes the current product supports.
        /// </param>
        [Melmedex.Utilities.Sdk.Published(Melmedex.Utilities.Sdk.SupportLevel.MelmedexInternal)]
        public static string GetDefaultLanguageCode(IEnumerable<string> candidates)
        {
            string code;
            CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
            // The invariant culture has an empty Name and "iv" as its two-letter code, so it falls
            // straight to "en-us".
            if (ci.Equals(CultureInfo.InvariantCulture))
            {
                code = "en-us";
            }
            else
            {
                code = ci.Name;
                // Exact culture name first, e.g. "de-DE" on a German system.
                if (!ListOperations.Contains(code, candidates))
                {
                    // Then the language alone, e.g. "de" from "de-DE".
                    code = ci.TwoLetterISOLanguageName;
                    if (!ListOperations.Contains(code, candidates))
                        code = "en-us";
                }
            }
            // Result is "en-us", the culture's exact name or its two-letter code, depending on
            // which is in candidates.
            return code;
        }

        ///<summary>Gets the decimal point used by the system's current culture.</summary>
        [Melmedex.Utilities.Sdk.Published(Melmedex.Utilities.Sdk.SupportLevel.MelmedexInternal)]
        public static string GetDecimalSeparator(bool useStandard)
        {
            // useStandard selects the invariant culture, whose separator is always "."; otherwise
            // the current thread culture, e.g. "," for de-DE.
            CultureInfo info = useStandard
              ? System.Globalization.CultureInfo.InvariantCulture 
              : System.Threading.Thread.CurrentThread.CurrentCulture;

            return info.NumberFormat.NumberDecimalSeparator;
        }

        // =============================================================
        ///<summary>Gets the character used as the digit group (usually a comma) by the current culture.</summary>
        [Melmedex.Utilities.Sdk.Published(Melmedex.Utilities.Sdk.SupportLevel.MelmedexInternal)]
        public static string GetDigitGroupSeparator(bool useStandard)
        {
            // Invariant culture groups with ","; de-DE uses ".", fr-FR a non-breaking space.
            CultureInfo info = useStandard ?
                System.Globalization.CultureInfo.InvariantCulture :
                System.Threading.Thread.CurrentThread.CurrentCulture;
            return info.NumberFormat.NumberGroupSeparator;
        }
    }
}
