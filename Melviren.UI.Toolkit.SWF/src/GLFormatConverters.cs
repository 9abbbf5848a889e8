/*
 * Translates between the toolkit's GLFormat and the Win32 PIXELFORMATDESCRIPTOR in both
 * directions. The forward Convert fills a descriptor for drawing to a window with OpenGL support.
 * For each requested buffer it copies the size from the format, or a default constant when
 * GetBufferSize returns -1. The reverse Convert rebuilds a GLFormat from whichever sizes and flags
 * in the descriptor are non-zero. A round trip therefore turns -1 defaults into explicit sizes,
 * and colour depth is fixed at 32 bits whatever the format asks.
 */
using System;
using System.Diagnostics;
using Tao.Platform.Windows;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// GLFormatConverters is an internal class for converting between GLFormat and WinForms'
    /// PIXELFORMATDESCRIPTOR. Because PIXELFORMATDESCRIPTOR is built on a per bit basis while
    /// GLFormat is using byte alignment, there is a definition round trip between the two classes.
    /// The constants in this class describe the desired bit depth of each format.
    /// </summary>
    internal class GLFormatConverters
    {
        /// <summary>
        /// Default sizes in bits, substituted when GetBufferSize reports -1 for a buffer named in
        /// format.Buffers.
        /// </summary>
        private const byte ALPHABITS = 8;
        private const byte ACCUMBITS = 16;
        private const byte COLOURBITS = 32;
        private const byte DEPTHBITS = 32;
        private const byte STENCILBITS = 8;
        private const byte SAMPLESPERPX = 4;

        /// <summary>
        /// Converts a GLFormat structure to WinForms' native format, PIXELFORMATDESCRIPTOR
        /// </summary>
        internal static Gdi.PIXELFORMATDESCRIPTOR Convert(GLFormat format)
        {
            Gdi.PIXELFORMATDESCRIPTOR pfd = new Gdi.PIXELFORMATDESCRIPTOR();
            // nSize must hold the marshalled size of the structure, because the Win32 pixel format
            // calls use it to identify the descriptor layout.
            pfd.nSize = (short) System.Runtime.InteropServices.Marshal.SizeOf(pfd);
            pfd.nVersion = 1;

            pfd.dwFlags = Gdi.PFD_DRAW_TO_WINDOW | Gdi.PFD_SUPPORT_OPENGL;
            // Color-index mode is chosen whenever RGBA is false, yet cColorBits is still set to 32
            // below in both modes.
            pfd.iPixelType = (byte)(format.RGBA ? Gdi.PFD_TYPE_RGBA : Gdi.PFD_TYPE_COLORINDEX);
            pfd.cColorBits = COLOURBITS;
            pfd.iLayerType = (byte)Gdi.PFD_MAIN_PLANE;

            // Without direct rendering the descriptor asks for the generic implementation; the
            // reverse conversion reads this flag back to recover DirectRendering.
            if (!format.DirectRendering)
            {
                pfd.dwFlags |= Gdi.PFD_GENERIC_FORMAT;
            }

            if ((format.Buffers & GLFormat.NamedBuffers.BUF_ALPHA) != 0)
            {
                int size = format.GetBufferSize(GLFormat.NamedBuffers.BUF_ALPHA);
                // Example: alpha requested with size -1 gives cAlphaBits 8, while a size of 4 is
                // copied as 4. Buffers not named in format.Buffers keep their zero default, so the
                // reverse conversion treats them as absent.
                pfd.cAlphaBits = (byte)(size == -1 ? ALPHABITS : size);
            }

            if ((format.Buffers & GLFormat.NamedBuffers.BUF_ACCUM) != 0)
            {
                int size = format.GetBufferSize(GLFormat.NamedBuffers.BUF_ACCUM);
                pfd.cAccumBits = (byte)(size == -1 ? ACCUMBITS : size);
            }

            if ((format.Buffers & GLFormat.NamedBuffers.BUF_DEPTH) != 0)
            {
                int size = format.GetBufferSize(GLFormat.NamedBuffers.BUF_DEPTH);
                pfd.cDepthBits = (byte)(size == -1 ? DEPTHBITS : size);
            }

            // BUF_SWAP carries no size; it only turns on double buffering, which SWFGLControl
            // checks later to decide whether to swap after painting.
            if ((format.Buffers & GLFormat.NamedBuffers.BUF_SWAP) != 0)
            {
                pfd.dwFlags |= Gdi.PFD_DOUBLEBUFFER;
            }

            if ((format.Buffers & GLFormat.NamedBuffers.BUF_STENCIL) != 0)
            {
                int size = format.GetBufferSize(GLFormat.NamedBuffers.BUF_STENCIL);
                pfd.cStencilBits = (byte)(size == -1 ? STENCILBITS : size);
            }

            if ((format.Buffers & GLFormat.NamedBuffers.BUF_STEREO) != 0)
            {
                pfd.dwFlags |= Gdi.PFD_STEREO;
            }

            // Multisampling has no descriptor field here, so a format asking for it is reported
            // through Trace instead of being converted; the descriptor is still returned, without
            // it.
            System.Diagnostics.Trace.Assert((format.Buffers & GLFormat.NamedBuffers.BUF_MULTISAMPLE) == 0,
                "Sample buffer support is not implemented in Melviren.Toolkit.SWF");

            return pfd;
        }

        /// <summary>
        /// Converts a PIXELFORMATDESCRIPTOR structure to Melviren.UI.Toolkit.GLFormat
        /// </summary>
        internal static GLFormat Convert(Gdi.PIXELFORMATDESCRIPTOR pfd)
        {
            GLFormat format = new GLFormat();

            // Determine colour mode
            if (pfd.iPixelType == Gdi.PFD_TYPE_RGBA)
            {
                format.RGBA = true;
            }

            // Determine whether or not rendering is performed directly on hardware
            if ((pfd.dwFlags & Gdi.PFD_GENERIC_ACCELERATED) != 0 || (pfd.dwFlags & Gdi.PFD_GENERIC_FORMAT) == 0)
            {
                // Direct rendering is reported when the driver accelerates a generic format, or
                // when the format is not generic at all. Only an unaccelerated generic format
                // leaves it false. A forward-converted format with DirectRendering false sets
                // PFD_GENERIC_FORMAT without acceleration, so it comes back false.
                format.DirectRendering = true;
            }

            // Each positive bit count becomes both a buffer size and a Buffers flag, and zero
            // counts leave the flag clear. Example: cDepthBits 32 yields BUF_DEPTH with size 32.
            if (pfd.cAlphaBits > 0)
            {
                format.SetBufferSize(GLFormat.NamedBuffers.BUF_ALPHA, pfd.cAlphaBits);
                format.Buffers |= GLFormat.NamedBuffers.BUF_ALPHA;
            }

            if (pfd.cAccumBits > 0)
            {
                format.SetBufferSize(GLFormat.NamedBuffers.BUF_ACCUM, pfd.cAccumBits);
                format.Buffers |= GLFormat.NamedBuffers.BUF_ACCUM;
            }

            if (pfd.cDepthBits > 0)
            {
                format.SetBufferSize(GLFormat.NamedBuffers.BUF_DEPTH, pfd.cDepthBits);
                format.Buffers |= GLFormat.NamedBuffers.BUF_DEPTH;
            }

            if ((pfd.dwFlags & Gdi.PFD_DOUBLEBUFFER) != 0)
            {
                format.Buffers |= GLFormat.NamedBuffers.BUF_SWAP;
            }

            if (pfd.cStencilBits > 0)
            {
                format.SetBufferSize(GLFormat.NamedBuffers.BUF_STENCIL, pfd.cStencilBits);
                format.Buffers |= GLFormat.NamedBuffers.BUF_STENCIL;
            }

            if ((pfd.dwFlags & Gdi.PFD_STEREO) != 0)
            {
                format.Buffers |= GLFormat.NamedBuffers.BUF_STEREO;
            }

            // Colour depth and multisampling are not read back from the descriptor here.
            return format;
        }
    }
}
