using System;
using System.Reflection;
using System.Diagnostics;


namespace LormeLix
{
    /// <summary>
    /// Provides accessor functions to the build information related to the LormeLix library.
    /// </summary>
    public class VersionInfo
    {
        /// <summary>
        /// Only created within this library.
        /// </summary>
        internal VersionInfo()
        {
            // Reads the file version resource of this library's assembly, not of the calling
            // application.
            _fileVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
        }

        /// <summary>
        /// Returns the major version of the framework build.
        /// </summary>
        public int MajorVersion
        {
            get
            {
                return _fileVersionInfo.FileMajorPart;
            }
        }

        /// <summary>
        /// Returns the minor version of the framework build.
        /// </summary>
        public int MinorVersion
        {
            get
            {
                return _fileVersionInfo.FileMinorPart;
            }
        }

        /// <summary>
        /// Returns the product build part of the framework version.
        /// </summary>
        public int BuildVersion
        {
            // Build and private parts come from the product version, while major and minor come
            // from the file version.
            get
            {
                return _fileVersionInfo.ProductBuildPart;
            }
        }


        public int PrivateVersion
        {
            get
            {
                return _fileVersionInfo.ProductPrivatePart;
            }
        }

        public string DirectoryString
        {
            get
            {
                // The parts are not padded. For example, 1.12 and 11.2 both give "v112".
                return String.Format("v{0}{1}", _fileVersionInfo.FileMajorPart, _fileVersionInfo.FileMinorPart);
            }
        }

        /// <summary>
        /// Represent the information {major}{minor}
        /// </summary>
        public string VersionString
        {
            get
            {
                // Has the same ambiguity as DirectoryString. Use DottedVersionString when the
                // parts must be separable.
                return String.Format("{0}{1}", _fileVersionInfo.FileMajorPart, _fileVersionInfo.FileMinorPart);
            }
        }

        /// <summary>
        /// Represent the information {major}
        /// </summary>
        public string MajorVersionString
        {
            get
            {
                return String.Format("{0}", _fileVersionInfo.FileMajorPart);
            }
        }
        public string DottedVersionString
        {
            get
            {
                return String.Format("{0}.{1}", _fileVersionInfo.FileMajorPart, _fileVersionInfo.FileMinorPart);
            }

        }
        /// <summary>
        /// Represent the information in {major.minor.frameworkbuild.0} form
        /// </summary>
        public Version FrameworkBuildVersion
        {
            get
            {
                // The third component is the fixed field below, not the file's build number.
                Version v = new Version(this.MajorVersion, this.MinorVersion, _frameworkBuildVersion, 0);
                return v;
            }
        }

        FileVersionInfo _fileVersionInfo;

        int _frameworkBuildVersion = 172;
    }
}
