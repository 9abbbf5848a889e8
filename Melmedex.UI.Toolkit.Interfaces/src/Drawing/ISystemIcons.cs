/*
 * Declares read-only access to nine stock icons, each returned as an IIcon, plus a Tag slot for
 * caller data.
 */
namespace Melmedex.UI.Toolkit.Interfaces.Drawing
{
    public interface ISystemIcons
    {
        // Properties
        IIcon Application
        {
            get;
        }

        IIcon Asterisk
        {
            get;
        }

        IIcon Error
        {
            get;
        }

        IIcon Exclamation
        {
            get;
        }

        IIcon Hand
        {
            get;
        }

        IIcon Information
        {
            get;
        }

        IIcon Question
        {
            get;
        }

        IIcon Warning
        {
            get;
        }

        IIcon WinLogo
        {
            get;
        }

        /// <summary>
        /// Tag is the only writable property here; every icon property has a getter alone.
        /// </summary>
        object Tag
        {
            get;
            set;
        }
    }
}
