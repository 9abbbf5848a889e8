using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Archives
{
    /// <summary>
    /// Enumeration of types of compression for tar files.
    /// </summary>
    [Published(SupportLevel.MelmedexInternal)]
    public enum TarCompressionType
    {
        /// <summary>
        /// Do not compress the resulting .tar file.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        None,
        
        /// <summary>
        /// Use conventional LZ1 compression to compress the resulting .tar file.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        Compress,
        
        /// <summary>
        /// Use GZip compression to compress the resulting .tar file.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        GZip,
        
        /// <summary>
        /// Use BZip2 compression to compress the resulting .tar file.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        BZip2
    }
}
