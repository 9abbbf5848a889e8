using Melmedex.Core.Locale;
using Melmedex.UI.Attributes;
using Melmedex.UI.Dialogs;
using Melmedex.UI.Interfaces;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.UI.Workspaces;
namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Represents the toolbar for the project workspace.
    /// </summary>
    [Toolbar(Priority = 0, ShowInToolBarsMenu = true)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
    [GuiOperation("Project")]
    public class ProjectToolBar : IGuiOperationContainer
    {
        /// <summary>
        /// Creates a new instance of the <see cref="ProjectToolBar"/>.
        /// </summary>
        public ProjectToolBar()
        {
        }
        #region IGuiOperationContainer

        /// <summary>
        /// Sets up the properties of gui items when their visibility/enability/check properties could not be
        /// determined by the <see cref="Melmedex.UI.Attributes.VisibilityAttribute"/> and <see cref="Melmedex.UI.Attributes.EnableAttribute"/>.
        /// </summary>
        public void GuiItemCallBack(GuiInformationContext context)
        {
        }

        #endregion IGuiOperationContainer
    }
}
