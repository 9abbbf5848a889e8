using System.IO;

namespace Melmedex.Utilities
{
    /// <summary>
    /// DriveDetails contains information regarding a particular DriveInfo on a system.
    /// </summary>
    /// <seealso cref="DriveInfo"/>
    [Sdk.Published]
    public class DriveDetails
    {
        private DriveInfo _drvInfo;
        private bool _driveIsReady;

        /// <summary>
        /// Readiness is captured once by the caller and stored, so it can differ from the live
        /// DriveInfo.IsReady if the drive changes state later.
        /// </summary>
        internal DriveDetails(DriveInfo info, bool isReady)
        {
            _drvInfo = info;
            _driveIsReady = isReady;
        }

        /// <summary>
        /// Gets the DriveInfo associated with a drive path.
        /// </summary>
        /// <seealso cref="DriveInfo"/>
        [Sdk.Published]
        public DriveInfo Information
        {
            get { return _drvInfo; }
        }

        /// <summary>
        /// Gets a value indicating whether a drive is ready.
        /// </summary>
        /// <seealso cref="DriveInfo.IsReady"/>
        [Sdk.Published]
        public bool IsDriveReady
        {
            // This is the value captured at construction and is never re-queried.
            get { return _driveIsReady; }
        }
    }
}
