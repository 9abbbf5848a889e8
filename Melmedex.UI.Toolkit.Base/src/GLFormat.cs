using System;
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// The pixel format asked of an OpenGL control. A buffer size or sample count of -1 keeps the
    /// backend's default.
    /// </summary>
    public class GLFormat
    {
        [Flags]
        public enum NamedBuffers
        {
            None = 0,
            Accum = 0x1,
            Alpha = 0x2,
            Depth = 0x4,
            Double = 0x8,
            Sample = 0x10,
            Stencil = 0x20,
            Stereo = 0x40,

            // The names the Windows Forms backend uses for the same buffers.
            BUF_ACCUM = Accum,
            BUF_ALPHA = Alpha,
            BUF_DEPTH = Depth,
            BUF_SWAP = Double,
            BUF_MULTISAMPLE = Sample,
            BUF_STENCIL = Stencil,
            BUF_STEREO = Stereo
        }

        private readonly Dictionary<NamedBuffers, int> _bufferSizes = new Dictionary<NamedBuffers, int>();

        public bool RGBA { get; set; }

        public bool DirectRendering { get; set; }

        public NamedBuffers Buffers { get; set; }

        public int SamplesPerPixel { get; set; } = -1;

        public int GetBufferSize(NamedBuffers buffer)
        {
            int size;
            return _bufferSizes.TryGetValue(buffer, out size) ? size : -1;
        }

        public void SetBufferSize(NamedBuffers buffer, int size)
        {
            _bufferSizes[buffer] = size;
        }

        /// <summary>
        /// RGBA, direct rendering, double-buffered with depth and stencil buffers.
        /// </summary>
        public static GLFormat DefaultFormat()
        {
            GLFormat format = new GLFormat();
            format.RGBA = true;
            format.DirectRendering = true;
            format.Buffers = NamedBuffers.Double | NamedBuffers.Depth | NamedBuffers.Stencil;
            return format;
        }
    }
}
