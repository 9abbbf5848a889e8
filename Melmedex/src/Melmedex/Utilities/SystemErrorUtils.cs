namespace Melmedex.Utilities
{
    using System;
    using System.IO;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Delegate the work of determining platform-specific system errors to the .NET framework.
    /// <para>
    /// In C#, you get IOException from system error conditions that cause failures of file I/O operations,	
    /// such as opening a file or writing to disk.  Those exceptions have a Message property that describes the error, 
    /// so you can log or display that message if you wish.	
    /// </para>
    /// <para>
    /// To find out precisely what kind of error has occurred, you can interrogate one of its Win32 properties. 
    /// Although <see cref="IOException"/> has a Win32 property that can tell you the HRESULT value, 
    /// you will not always have direct access to it, especially if the exception occurs during file I/O that is being handled by some framework code you did not write.
    /// In those cases, you can call Marshal.GetHRForException to get the same HRESULT value, 
    /// and compare it to the more than 9000 defined Win32 error codes declared in the WinError.h header file.	
    /// This has the same limitations as working with raw Win32 error codes, so if at all possible, use the managed framework tools instead.
    /// </para>
    /// </summary>
    internal static class SystemErrorUtils
    {
        /// <summary>System error codes for which we want to try again.</summary>
        public const int ERROR_SHARING_VIOLATION = 32;
        /// <summary>
        /// Win32 codes, compared against the low 16 bits that GetSystemErrorCode keeps from an
        /// exception's HRESULT.
        /// </summary>
        public const int ERROR_LOCK_VIOLATION = 33;
        public const int ERROR_ACCESS_DENIED = 5;
        public const int ERROR_DISK_FULL = 112;
        public const int ERROR_HANDLE_DISK_FULL = 39;

        /// <summary> Gets the platform & locale independent system error code. </summary>
        public static int GetSystemErrorCode(Exception e)
        {
            // returned as 0xFFFF0000 where FFFF represents the DLL or subsystem and
            // 0000 represents the error code.  we only want the bottom 4 hex digits
            // or the error code thus 0% FFFF
            return Marshal.GetHRForException(e) & 0xFFFF;
        }

        /// <summary>
        /// True for sharing, lock or access-denied failures, such as a file held open by another
        /// process. For example, HRESULT 0x80070020 masked with 0xFFFF gives 0x20, which is 32, a
        /// sharing violation.
        /// </summary>
        public static bool IsFileAccessError(IOException e)
        {
            int sysErrCode = GetSystemErrorCode(e);
            return
                sysErrCode == ERROR_SHARING_VIOLATION ||
                sysErrCode == ERROR_LOCK_VIOLATION ||
                sysErrCode == ERROR_ACCESS_DENIED;
        }

        /// <summary>
        /// True for either disk-full code, 112 or 39, taken from the same low 16 bits of the
        /// HRESULT.
        /// </summary>
        public static bool IsDiskFull(IOException e)
        {
            int sysErrCode = GetSystemErrorCode(e);
            return
                sysErrCode == ERROR_DISK_FULL ||
                sysErrCode == ERROR_HANDLE_DISK_FULL;
        }
    }
}
