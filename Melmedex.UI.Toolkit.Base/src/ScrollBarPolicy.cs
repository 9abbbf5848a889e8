using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Defines the 3 possible states for a scroll bar policy.
    /// This correponds exactly to Qt::ScrollBarPolicy.
    /// </summary>
    public enum ScrollBarPolicy
    {
        //! shows or hides the scroll bar according to the size of the viewport.
        AsNeeded,

        //! the scroll bar is always on
        AlwaysOn,

        //! the scoll bar is never shown
        AlwaysOff,

        //! same as AsNeeded
        Auto = AsNeeded,

        //! the names the Qt backend uses for the same policies
        ScrollBarAsNeeded = AsNeeded,
        ScrollBarAlwaysOn = AlwaysOn,
        ScrollBarOff = AlwaysOff
    }
}
