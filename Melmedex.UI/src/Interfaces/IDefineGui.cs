#region Using Directives

using Melmedex.Utilities.Sdk;

#endregion

namespace Melmedex.UI.Interfaces
{
    /// <summary>
    /// Interface to be implemented by specialization layer objects that define a customized GUI.
    /// This interface is used to define a GUI with an arbitrary number of menus, menu entries,
    /// toolbars, toolbar buttons, etc.  The methods defined by the IDefineGui interface provide
    /// implementation layer objects with access to the user interface layer in order to create
    /// the GUI stored by the user interface layer.
    /// </summary>
    [Published]
    public interface IDefineGui
    {
        /// <summary>
        /// Gives the IDefineGui implementation access to the guidefinition system.
        /// </summary>
        /// <param name="context">Provides access to the guidefinition system</param>
        [Published]
        void Load(GuiDefineContext context);
    }
}
