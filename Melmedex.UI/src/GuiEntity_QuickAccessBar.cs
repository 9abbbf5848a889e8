/*
 * Adds actions the same way as the base actions bar, then gives each resulting action button the
 * standard toolbar button style.
 */
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.Utilities;
using Melmedex.Core.Locale;

namespace Melmedex.UI
{
    internal class GuiEntity_QuickAccessBar : GuiEntity_ActionsBar
    {
        public GuiEntity_QuickAccessBar() : base()
        {
        }

        protected override GuiEntity DoAddAction(GuiOperationMetaData metaData)
        {
            GuiEntity guiEntity = base.DoAddAction(metaData);
            // The base method may return an entity that is already listed, and that entity need
            // not be a button, so the type check guards the cast.
            if (guiEntity is GuiEntity_ActionButton)
            {
                (guiEntity as GuiEntity_ActionButton).ButtonStyle = ToolBarButtonStyle.Standard;
            }
            return guiEntity;
        }
    }
}
