/*
 * Wraps a Windows Forms FlowLayoutPanel behind the toolkit's IFlowLayoutPanel interface, so
 * toolkit controls can be flowed inside it. The base Control class reaches the inner panel through
 * InternalSWFControl and the callback object through ControlCallbackObj. Child controls are added
 * by unwrapping each one to its own Windows Forms control. FlowDirection translates between the
 * toolkit enum and the Windows Forms enum.
 */
#region Using directives

using System;
using Melmedex.UI.Toolkit.Interfaces;

#endregion

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// This is the FlowLayoutPanel API implementation for the Windows.Forms control toolkit.
    /// </summary>
    public class FlowLayoutPanel: Control, IFlowLayoutPanel
    {
        #region Private members

        private System.Windows.Forms.FlowLayoutPanel _flowLayout;
        private IFlowLayoutPanelCallback _callbackObj;
        #endregion

        public FlowLayoutPanel()
        {
            // The panel is created before base.InitializeControl runs, so InternalSWFControl
            // already returns a real panel during that call.
            _flowLayout = new System.Windows.Forms.FlowLayoutPanel();
            base.InitializeControl();
        }

        #region Public methods/properties

        /// <summary>
        /// Retrieves or sets the flow direction value of FlowLayoutPanel.
        /// </summary>
        public FlowDirection FlowDirection
        {
            get
            {
                // Only three values are matched explicitly; LeftToRight and any other value fall
                // through to LeftToRight.
                switch (_flowLayout.FlowDirection)
                {
                    case System.Windows.Forms.FlowDirection.BottomUp:
                        return FlowDirection.BottomUp;

                    case System.Windows.Forms.FlowDirection.TopDown:
                        return FlowDirection.TopDown;

                    case System.Windows.Forms.FlowDirection.RightToLeft:
                        return FlowDirection.RightToLeft;
                }
                return FlowDirection.LeftToRight;
            }
            set
            {
                // Any toolkit value other than the three listed cases, including LeftToRight, sets
                // LeftToRight.
                switch (value)
                {
                    case FlowDirection.BottomUp:
                        _flowLayout.FlowDirection = System.Windows.Forms.FlowDirection.BottomUp;
                        break;

                    case FlowDirection.TopDown:
                        _flowLayout.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
                        break;

                    case FlowDirection.RightToLeft:
                        _flowLayout.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
                        break;

                    default:
                        _flowLayout.FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight;
                        break;
                }
            }
        }


      /// <summary>
        /// Adds a control to the FlowLayoutPanel container.
        /// </summary>
        /// <param name="ctrl"></param>
        public void addControl (IControl ctrl)
        {
            System.Windows.Forms.Control swfControl = null;
            // The cast throws InvalidCastException if ctrl is not this toolkit's Control. A null
            // ctrl casts to null and then fails with NullReferenceException when
            // InternalSWFControl is read.
            swfControl = (( Control) ctrl).InternalSWFControl;
                _flowLayout.Controls.Add( swfControl );
        }
        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            // Only the inner panel is disposed; in Windows Forms this also disposes the controls
            // added to its Controls collection.
            _flowLayout.Dispose();
        }

        #endregion

        #region IFlowLayoutPanelCallback Members

        /// <summary>
        /// Sets the object to which all the control callbacks should refer to.
        /// </summary>
        /// <param name="obj"> The object to which all the call backs should refer to. </param>
        public void SetCallbackObject(IFlowLayoutPanelCallback obj)
        {
            // Stays null until set, and the base class reads it through ControlCallbackObj as an
            // IControlCallback.
            _callbackObj = obj;
        }

        #endregion

        #region Base class (Control) Overrides

        internal override System.Windows.Forms.Control InternalSWFControl 
        {
            get
            {
                return _flowLayout;
            }
        }

        protected override IControlCallback ControlCallbackObj
        {
            get
            {
                return _callbackObj;
            }
        }
        #endregion

    }
}
