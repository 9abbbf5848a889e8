// Stands in for Tao.Platform.Windows.User (device contexts of windows). A window's device context
// is its handle here; releasing it only checks that it is that window's.
using System;

namespace Tao.Platform.Windows
{
    public static class User
    {
        public static IntPtr GetDC(IntPtr windowHandle)
        {
            return windowHandle;
        }

        public static bool ReleaseDC(IntPtr windowHandle, IntPtr deviceContext)
        {
            return windowHandle != IntPtr.Zero && deviceContext == windowHandle;
        }
    }
}
