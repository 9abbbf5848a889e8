namespace LormeLix.Registry
{
    /// <summary>
    /// Certain constants that are serialized out of Windows, and that are used to simulate Windows on other platforms.
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// The names mirror Windows registry limits, so that other platforms can simulate them.
        /// </summary>
        public const int MAX_KEY_STRING = 0x80; /* 128 Chars.*/
        public const int MAX_KEY_DEPTH = 12;

        private static int _MAX_FILE_PATH;
        public static int MAX_FILE_PATH
        {
            get
            {
                // Zero means not yet computed. Concurrent first reads just compute the same value
                // twice, which is harmless.
                if (_MAX_FILE_PATH == 0)
                {
                    // POSIX has per-file-system limits, pathconf(3), but:
                    // "Tip: Whenever you open a file, you can use the argument file name string to deduce information about the file system that the file is stored on."
                    // so there's not much point trying to optimize this hardcoded value.
                    if (AppConfig.Default.IsUnix)
                    {
                        _MAX_FILE_PATH = 1024;
                    }
                    else
                    {
                        _MAX_FILE_PATH = 260;  /* 260 Chars. */
                    }
                }
                return _MAX_FILE_PATH;
            }
        }
    }
}
