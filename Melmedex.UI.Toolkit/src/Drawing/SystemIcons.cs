/*
 * Exposes the standard system icons as static properties. The static constructor creates one
 * platform icon set through UIFactory, and every property reads the matching icon from that set.
 * Each property wraps that icon in a new Icon on every read, so two reads give two separate
 * wrapper objects over the same platform icon.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.Drawing
{
    public static class SystemIcons
    {
        /// <summary>
        /// Runs once, before the first access to any member of the class. If UIFactory throws here,
        /// the type fails to initialize, and every later access to SystemIcons throws
        /// TypeInitializationException.
        /// </summary>
        static SystemIcons()
        {
            _systemIcons = UIFactory.newSystemIcons();
        }

        public static Icon Application
        {
            get
            {
                // Allocates a new wrapper on each call, so a caller that needs the same Icon
                // repeatedly should keep the returned reference.
                return new Icon(_systemIcons.Application);
            }
        }

        public static Icon Asterisk
        {
            get
            {
                return new Icon(_systemIcons.Asterisk);
            }
        }

        public static Icon Error
        {
            get
            {
                return new Icon(_systemIcons.Error);
            }
        }

        public static Icon Exclamation
        {
            get
            {
                return new Icon(_systemIcons.Exclamation);
            }
        }

        public static Icon Hand
        {
            get
            {
                return new Icon(_systemIcons.Hand);
            }
        }

        public static Icon Information
        {
            get
            {
                return new Icon(_systemIcons.Information);
            }
        }

        public static Icon Question
        {
            get
            {
                return new Icon(_systemIcons.Question);
            }
        }

        public static Icon Warning
        {
            get
            {
                return new Icon(_systemIcons.Warning);
            }
        }

        public static Icon WinLogo
        {
            get
            {
                return new Icon(_systemIcons.WinLogo);
            }
        }

        private static Melmedex.UI.Toolkit.Interfaces.Drawing.ISystemIcons _systemIcons;
    }
}
