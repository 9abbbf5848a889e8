using System;
using System.Linq;
using System.Runtime.InteropServices;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using SDI = System.Drawing;

namespace Melmedex.UI.Toolkit.SD
{
    /// <summary>
    /// Icon class.  This class represents a wrapper to the SD icon.
    /// Please refer to the SD documentation for implementation details.
    /// </summary>
    public class Icon : IIcon, IDisposable
    {
        /// <summary>
        /// Internal SD Icon implementation.
        /// </summary>
        private SDI.Icon _icon;
        /// <summary>
        /// Internal value implementation.
        /// </summary>
        private object _tag;

        /// <summary>
        /// Initializes a new instance of the <see cref="Icon"/> class.
        /// </summary>
        /// <param name="filePath">The image path from where the icon is loaded.</param>
        public Icon(string filePath)
        {
            // GetHicon creates an unmanaged icon handle that Icon.FromHandle does not take
            // ownership of; an owned copy is kept and that handle is destroyed.
            SDI.Bitmap image = new SDI.Bitmap(filePath);
            _icon = CreateOwnedIcon(image.GetHicon());

            // The bitmap can be released once the handle exists, because the handle holds its own
            // copy of the pixels.
            image.Dispose();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Icon"/> class.
        /// </summary>
        /// <param name="image">The source image.</param>
        public Icon(IImage image)
        {
            // Only this adapter's Image is accepted; null or any other implementation throws
            // ArgumentException.
            Image sdImage = image as Image;
            if (sdImage == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect Image type.");
            }

            // The source image stays owned by the caller and is not disposed here.
            _icon = CreateOwnedIcon(sdImage.InternalObject.GetHicon());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Icon"/> class.
        /// </summary>
        /// <param name="icon">The icon.</param>
        public Icon(SDI.Icon icon)
        {
            // The given icon is wrapped rather than copied, so Dispose on this wrapper disposes
            // the caller's instance too.
            _icon = icon;
        }

        private static SDI.Icon CreateOwnedIcon(IntPtr hIcon)
        {
            try
            {
                using (SDI.Icon temp = SDI.Icon.FromHandle(hIcon))
                {
                    return (SDI.Icon)temp.Clone();
                }
            }
            finally
            {
                DestroyIcon(hIcon);
            }
        }

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool DestroyIcon(IntPtr hIcon);

        #region IIcon Members
        /// <summary>
        /// Gets or sets an arbitrary value.
        /// </summary>
        /// <value>The tag.</value>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Releases the resources used by the wrapped icon.
        /// </summary>
        public void Dispose()
        {
            _icon.Dispose();
        }

        /// <summary>
        /// Gets the internal SD icon object.
        /// </summary>
        /// <value>The internal object.</value>
        public SDI.Icon InternalObject
        {
            get { return _icon; }
        }
        #endregion
    }
}
