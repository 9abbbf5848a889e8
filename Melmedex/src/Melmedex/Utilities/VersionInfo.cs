using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities
{
   /// <summary>
   /// Class containing read-only framework version identification information.
   /// </summary>
   /// <remarks>
   /// Version information may come from multiple sources. 
   /// </remarks>

    [Published]
    public class VersionInfo
    {
       #region Implementation

        // If changing any information in this class, please update the Framework SDK Help for VersionInfo class/object
        internal VersionInfo()
        {
            // The informational version is preferred over the file version. new Version throws on
            // text that is not two to four numeric parts, and nothing here catches it, so the
            // fallback applies only when an attribute is missing. With neither attribute the
            // version is 0.0, whose Build and Revision are -1.
            bool success = false;
            object[] versionAttributeHolders
            = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
            if (versionAttributeHolders.Length > 0)
            {
                _versionInfo = new Version((versionAttributeHolders[0] as AssemblyInformationalVersionAttribute).InformationalVersion);
                success = true;
            }

            // If version information is not found, fetch from file attribute as earlier
            if (!success)
            {
                versionAttributeHolders
                    = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
                if (versionAttributeHolders.Length > 0)
                {
                    _versionInfo = new Version((versionAttributeHolders[0] as AssemblyFileVersionAttribute).Version);		
                    success = true;
                }
            }


            // put a reasonable default value here
            if (!success)
                _versionInfo = new Version();
        }

        /// <summary>
        /// Major version of product (for example 10)
        /// </summary>
        [Published]
        public Int32 MajorVersion
        {
            get
            {
                return _versionInfo.Major;
            }
        }

        /// <summary>
        /// Minor version of product (typically 0 or 1)
        /// </summary>
        [Published]
        public Int32 MinorVersion
        {
            get
            {
                return _versionInfo.Minor;
            }
        }

        /// <summary>
        /// The build version of the product 
        /// </summary>
        [Published]
        public Int32 BuildVersion
        {
            get
            {
                // -1 when the stored version has fewer than three parts.
                return _versionInfo.Build;
            }
        }


        /// <summary>
        /// Private build version (the revision part of the version)
        /// </summary>
        [Published]
        public Int32 PrivateVersion
        {
            get
            {
                // -1 when the stored version has fewer than four parts.
                return _versionInfo.Revision;
            }
        }

        /// <summary>
        /// Directory naming - v100 (as of 2009.08.05) 
        /// </summary>
        /// <remarks>
        /// Direcotory naming convention used for root directory of install.
        /// </remarks>
        [Published]
        public string DirectoryString
        {
            get
            {
                // Major and minor are joined with no separator: 22.2 gives "v222".
                return 
                    String.Format("v{0}{1}",
                    _versionInfo.Major, _versionInfo.Minor);
            }
        }

        /// <summary>
        /// Version string (100 for Melmedex 10.0 as of 2009.08.05)
        /// </summary>
        [Published]
        public string VersionString
        {
            get
            {
                // Same digits without the 'v'. This string is the key into
                // _startingBuildNumberByRelease.
                return 
                    String.Format("{0}{1}",
                    _versionInfo.Major, _versionInfo.Minor);
            }
        }

        /// <summary>
        /// Major version string e.g. "10"
        /// </summary>
        [Published]
        public string MajorVersionString
        {
            get
            {
                return
                    String.Format("{0}", _versionInfo.Major);

            }
        }

        /// <summary>
        /// Dotted version string e.g. "10.0"
        /// </summary>
        [Published]
        public string DottedVersionString
        {
            get
            {
                return
                   String.Format("{0}.{1}",
                        _versionInfo.Major,
                        _versionInfo.Minor);
            }
        }

        /// <summary>
        /// Version string e.g. "10.0.198.0" for Framevork deliveries or
        /// "10.0.1013.0" for Melmedex deliveries
        /// </summary>
        public string DottedFullFrameworkVersionString
        {
            get
            {
                // Parts that are missing show as -1, e.g. "0.0.-1.-1" for the default version.
                return
                   String.Format("{0}.{1}.{2}.{3}",
                      _versionInfo.Major,
                      _versionInfo.Minor,
                      _versionInfo.Build,
                      _versionInfo.Revision);
            }
        }

        /// <summary>
        ///  Independent framework version, as opposed to the Mechanical release build.
        /// </summary>
        /// <remarks>
        /// Mechanical version 10.0 may be at framework version 11.0. Client code for framework applications
        /// Should be increasingly aware of the distinction.
        /// As of Version 10.0 this should be the same as MechanicalReleaseBuildVersion  
        /// The build versions hard coded here map to MELMEDEX releases (the framework may have talked to tmm under
        /// official channels with these version, but there is not a direct mapping between framework and Mechanical Version "track"
        /// </remarks>
        [Published]
        public Version FrameworkBuildVersion
        {
            get
            {
                // The third part is the release-relative build from _releaseBuildVersion, not the
                // assembly's own build number, and the last part is always 0.
                return
                   new Version(
                        MajorVersion,
                        MinorVersion,
                        _releaseBuildVersion,
                        0);
            }
        }
        /// <summary>
        /// Dotted Major-Minor-Build version string e.g. "10.0.166"
        /// </summary>
        public string Dotted3PartVersionString
        {
            get
            {
                // Like FrameworkBuildVersion, this throws KeyNotFoundException for a release that
                // is not in the table.
                return
                   String.Format("{0}.{1}.{2}",
                        MajorVersion,
                        MinorVersion,
                        _releaseBuildVersion);
            }
        }


        /// <summary>
        /// Build date
        /// </summary>
        public DateTime FrameworkBuildDate
        {
            get
            {
                // This is the last write time of the assembly file in local time, so it changes
                // whenever that file is rewritten.
                FileInfo fi = new FileInfo(Assembly.GetExecutingAssembly().Location);
                return fi.LastWriteTime;
            }
        }

        // If changing any information in this class, please update the Framework SDK Help for VersionInfo class/object
        /// <summary>
        /// Gets a user readable version string.
        /// </summary>
        public string UserReadableString
        {
            get
            {
                return ExternalVersionMapper.ToExternal(_versionInfo);
            }
        }

        /// <summary>
        /// Build Version in current releases starting with 10.0
        /// </summary>
        /// <remarks>
        /// The version tags found in the Internal Framework are 5 decimal places 
        /// (these correlate to TMM Release numbers for official deliveries).
        /// Due to historical inconsitency, some subprojects continue
        /// to use a customized VERSION.txt file to hold the more stable 5 decimal place
        /// version, and manipulate these to create the necessary 3 decimal place
        /// that is used in the actual executable version information tags.
        /// 
        /// This implementation places in a constant specific to each release cycle.  
        /// Therefore, the number returned are stable regardless of 
        /// whether the product is build in Internal profile, or under test (TMM) 
        /// profile.  The Value needs to be incremented at each release!
        /// </remarks>
        private int _releaseBuildVersion
        {
            get
            {
                // Current build number minus the starting build of this release: for "222", 1282 -
                // 1090 = 192. A VersionString missing from the table throws KeyNotFoundException,
                // and that includes "00" from the 0.0 default.
                return
                    _frameworkBuildVersion -
                     _startingBuildNumberByRelease[VersionString];
            }
        }
        #endregion Implementation

        /// <summary>
        /// Number holds the SubProject BuildNo at which Mechanical RTM occurred for each release cycle
        /// </summary>
        private static Dictionary<string, int> _startingBuildNumberByRelease =
        new Dictionary<string, int>
             {
               { "194"   , 0},
               { "195"   , 156},
               { "201"   , 211},
               { "202"   , 336},
               {"211"    , 513 },
               {"212"    , 709 },
               {"221"    , 885 },
			   {"222"	 , 1090}
             };

        /// <summary>
        /// Number holds the latest SubProject build number for current release development
        /// </summary>
       private int _frameworkBuildVersion = 1282;
       /// <summary>
       /// Stored Version information.
       /// </summary>
        private Version _versionInfo;
    }
}
