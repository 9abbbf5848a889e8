/*
 * Declares the installed font family names, exposed as a read-only string array.
 */
namespace Melmedex.UI.Toolkit.Interfaces.Drawing
{
    public interface IInstalledFontCollection
    {
        System.String[] Families
        {
            get;
        }

    }
}
