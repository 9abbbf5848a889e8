/*
 * Hyperlink cell version of the action widget: a link click or InvokeOperation runs the edit
 * action, and disconnecting the cell unhooks the click and ends any open async edit.
 */
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
    internal class HyperLinkActionCellWidget : ActionWidget,  IActionWidget
    {
        public HyperLinkActionCellWidget(Melmedex.Core.DataSpecs.StringSpec spec, GuiOperationMetaData guiOpMetaData, GridViewHyperlinkCell uiObject) : base(spec, guiOpMetaData, uiObject)
        {
            // An empty link is labelled with the operation's display text.
            if (string.IsNullOrEmpty(uiObject.Text))
            {
                UIObject.Text = GuiOpMetaData.DisplayText;
            }
            uiObject.LinkClicked += uiObject_LinkClicked;
            uiObject.Tag = this;            
        }
        public override void InvokeOperation()
        {
            // Runs the same path as a click, with null event args.
            uiObject_LinkClicked(UIObject, null);
        }

        void uiObject_LinkClicked(object sender, EventArgs args)
        {
            ProcessEditAction();
        }
        internal override void SetValue(string displayText)
        {
            UIObject.Text = displayText;
        }
        public override bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
                // Enabled links are drawn blue and disabled ones light gray.
                UIObject.ForeColor = value ? Utilities.Palette.Blue : Utilities.Palette.LightGray;
            }
        }

        protected internal override void DisconnectCell()
        {
            base.DisconnectCell();
            (UIObject as GridViewHyperlinkCell).LinkClicked -= uiObject_LinkClicked;
            // The mediator turns Unknown into commit or cancel depending on AutoCommit.
            AsyncProcessActionCallback(PropertyEditActionArgs.TerminateAsyncProcessRequest.Unknown, null);
        }
    }
}
