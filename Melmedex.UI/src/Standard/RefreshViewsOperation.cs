/*
 * Refreshes views from F5 or the View menu. It also reloads the web UI view when beta options are
 * shown and the web UI is loaded.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.Commands.Standard;
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;

namespace Melmedex.UI.Standard {
    [GuiOperation("Refresh", ShortcutKeys = Keys.F5, IsNestableOperation = true)]
    [MenuEntry("View", Priority = 9f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
    public class RefreshViewsOperation : GuiOperation {
        public RefreshViewsOperation() {
        }

        public override void Invoke(GuiOperationContext context) {

            ViewHelper.RefreshView(string.Empty);

            if (OptionsHelper.ShowBetaOptions && OptionsHelper.IsWebUILoaded)
            {
                // The as cast gives null when the view is missing or is not an HtmlView, and then
                // no reload happens.
                HtmlView webUI = UIManager.Instance.GetActiveWorkspace().GetView("WebUIView") as HtmlView;
                if (webUI != null)
                {
                    webUI.WebBrowser.Reload();
                }
            }
        }

        public override void GuiItemCallBack(GuiInformationContext context) {
            // Only visibility is set here; the enabled state is left unchanged.
            context.Visible = true;
        }
    }
}
