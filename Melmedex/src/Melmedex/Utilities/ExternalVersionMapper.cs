/*
 * Maps an internal version to a display string. Versions below 19.3 give Major.Minor; 19.4 gives
 * 2019 R2; 21.1 gives 2021 R1.
 */
using System;

namespace Melmedex.Utilities
{
    public static class ExternalVersionMapper
    {
        public static string ToExternal(Version version)
        {
            // A missing build (-1) would make 19.3 compare below 19.3.0, so it is set to 0 first.
            if (version.Build < 0)
                version = new Version(version.Major, version.Minor, 0);

            if (version < new Version(19, 3, 0))
                return version.ToString(2);
            else if (new Version(19, 3, 0) <= version && version < new Version(20, 0, 0))
                return String.Format("2019 R{0}", version.Minor - 2);
            else
                return String.Format("20{0} R{1}", version.Major, version.Minor);
        }
    }
}
