using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.SD
{
    /// <summary>
    /// SystemIcons type. This class represents a wrapper to the SD SystemIcons.
    /// Please refer to the SD documentation for implementation details.
    /// </summary>
    public class SystemIcons : ISystemIcons
    {
        /// <summary>
        /// Internal tag value.
        /// </summary>
        private object _tag;

        /// <summary>
        /// Gets the Application iocn.
        /// </summary>
        /// <value>The application.</value>
        public IIcon Application
        {
            // Each read creates a new wrapper around the shared system icon; disposing that
            // wrapper disposes the shared System.Drawing instance, which later reads then return.
            // The same applies to every property below.
            get { return new Icon(System.Drawing.SystemIcons.Application); }
        }

        /// <summary>
        /// Gets the Asterisk icon.
        /// </summary>
        /// <value>The asterisk.</value>
        public IIcon Asterisk
        {
            get { return new Icon(System.Drawing.SystemIcons.Asterisk); }
        }

        /// <summary>
        /// Gets the Error icon.
        /// </summary>
        /// <value>The error.</value>
        public IIcon Error
        {
            get { return new Icon(System.Drawing.SystemIcons.Error); }
        }

        /// <summary>
        /// Gets the Exclamation icon.
        /// </summary>
        /// <value>The exclamation.</value>
        public IIcon Exclamation
        {
            get { return new Icon(System.Drawing.SystemIcons.Exclamation); }
        }

        /// <summary>
        /// Gets the Hand icon.
        /// </summary>
        /// <value>The hand.</value>
        public IIcon Hand
        {
            get { return new Icon(System.Drawing.SystemIcons.Hand); }
        }

        /// <summary>
        /// Gets the Information icon.
        /// </summary>
        /// <value>The information.</value>
        public IIcon Information
        {
            get { return new Icon(System.Drawing.SystemIcons.Information); }
        }

        /// <summary>
        /// Gets the Question icon.
        /// </summary>
        /// <value>The question.</value>
        public IIcon Question
        {
            get { return new Icon(System.Drawing.SystemIcons.Question); }
        }

        /// <summary>
        /// Gets the Warning icon.
        /// </summary>
        /// <value>The warning.</value>
        public IIcon Warning
        {
            get { return new Icon(System.Drawing.SystemIcons.Warning); }
        }

        /// <summary>
        /// Gets the WinLogo icon.
        /// </summary>
        /// <value>The win logo.</value>
        public IIcon WinLogo
        {
            get { return new Icon(System.Drawing.SystemIcons.WinLogo); }
        }

        /// <summary>
        /// Gets or sets the tag.
        /// </summary>
        /// <value>The tag.</value>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }
    }
}
