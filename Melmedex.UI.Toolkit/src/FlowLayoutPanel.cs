/*
 * Wraps a native flow-layout control from UIFactory so toolkit Controls can be placed one after
 * another in a chosen direction. The constructor creates the native object, sets left-to-right
 * flow, attaches a callback and only then calls InitializeControl. Children are added by handing
 * over their InternalControl rather than the toolkit object itself.
 */
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    public class FlowLayoutPanel : Control
    {
        #region Private Members
        /// <summary>
        /// Adds no handlers of its own; it offers the base control callback under the flow-layout
        /// callback interface.
        /// </summary>
        private class Callback : Control.ControlCallback, IFlowLayoutPanelCallback
        {
            private FlowLayoutPanel _callback;
            internal Callback(FlowLayoutPanel callback)
                : base(callback)
            {
                _callback = callback;
            }
        }

        private IFlowLayoutPanel _flowLayout;
        #endregion Private Members

        public FlowLayoutPanel()
        {
            _flowLayout = UIFactory.newFlowLayoutPanel();
            FlowDirection = FlowDirection.LeftToRight;
            _flowLayout.SetCallbackObject( new Callback(this) );
            InitializeControl();
        }
        
        public FlowDirection FlowDirection
        {
            get { return _flowLayout.FlowDirection; }
            set { _flowLayout.FlowDirection = value; }
        }

        public void addControl(Control ctrl)
        {
            _flowLayout.addControl(ctrl.InternalControl);
        }

        public override void Dispose()
        {
            _flowLayout.Dispose();
        }

        #region Internals
        internal override IControl InternalControl
        {
            get { return _flowLayout; }
        }
        #endregion Internals
    } // class FlowLayoutPanel
} // namespace Melmedex.UI.Toolkit
