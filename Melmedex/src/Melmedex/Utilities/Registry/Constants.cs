/*
 * Holds size limits for registry names and file paths; the file path limit is picked from the
 * platform on first read.
 */
namespace Melmedex.Utilities.Registry
{
    public class Constants
    {
        public const int MAX_KEY_STRING = 128;
        public const int MAX_KEY_DEPTH = 12;

        private static int _MAX_FILE_PATH = 0;
        public static int MAX_FILE_PATH
        {
            get
            {
                // Zero means not yet picked: on Unix the first read stores 1024, and later reads
                // return the cached value.
                if (_MAX_FILE_PATH == 0)
                {
                    if (ApplicationConfiguration.DefaultConfiguration.IsUnix)
                        _MAX_FILE_PATH = 1024;
                    else
                        _MAX_FILE_PATH = 260;
                }
                return _MAX_FILE_PATH;
            }
        }
    }
}
