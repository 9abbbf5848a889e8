// Stands in for Tao.Platform.Windows.Gdi (the GDI pixel-format calls behind a Windows GL surface).
// There is no Windows GDI here: a device takes the pixel format it is asked for.
using System.Runtime.InteropServices;

namespace Tao.Platform.Windows
{
    public static class Gdi
    {
        public const int PFD_DOUBLEBUFFER = 0x00000001;
        public const int PFD_STEREO = 0x00000002;
        public const int PFD_DRAW_TO_WINDOW = 0x00000004;
        public const int PFD_GENERIC_FORMAT = 0x00000040;
        public const int PFD_SUPPORT_OPENGL = 0x00000020;
        public const int PFD_GENERIC_ACCELERATED = 0x00001000;
        public const int PFD_TYPE_RGBA = 0;
        public const int PFD_TYPE_COLORINDEX = 1;
        public const int PFD_MAIN_PLANE = 0;
        public const int WGL_SWAP_MAIN_PLANE = 0x00000001;

        [StructLayout(LayoutKind.Sequential)]
        public struct PIXELFORMATDESCRIPTOR
        {
            public short nSize;
            public short nVersion;
            public int dwFlags;
            public byte iPixelType;
            public byte cColorBits;
            public byte cAlphaBits;
            public byte cAccumBits;
            public byte cDepthBits;
            public byte cStencilBits;
            public byte iLayerType;
        }

        /// <summary>
        /// Every descriptor is available as asked: it stays unchanged and gets format number 1.
        /// </summary>
        public static int ChoosePixelFormat(System.IntPtr deviceContext, ref PIXELFORMATDESCRIPTOR pixelFormatDescriptor)
        {
            return deviceContext == System.IntPtr.Zero ? 0 : 1;
        }

        public static bool SetPixelFormat(System.IntPtr deviceContext, int pixelFormat, ref PIXELFORMATDESCRIPTOR pixelFormatDescriptor)
        {
            return deviceContext != System.IntPtr.Zero && pixelFormat > 0;
        }
    }
}
