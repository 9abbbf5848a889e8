/*
 * Exposes a PGScrollArea through the toolkit's scroll area interface. Every policy and limit
 * property is passed straight to the inner PGScrollArea, which rechecks its scrollbars when a
 * value changes, and BorderStyle is translated between the toolkit and Windows Forms enums.
 * SetControl puts a toolkit control's inner Windows Forms control into the scroll area, where it
 * becomes the single scrolled child.
 */
using System;
using WF = System.Windows.Forms;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
    public class ScrollArea : Control, IScrollArea
    {
        PGScrollArea _scrollArea;
        IScrollAreaCallback _callbackObj;

        public ScrollArea()
        {
            _scrollArea = new PGScrollArea();
            InitializeControl();
        }

        #region IScrollArea Members

        public ScrollBarPolicy VScrollPolicy
        {
            get
            {
                return _scrollArea.VScrollPolicy;
            }
            set
            {
                // Setting AlwaysOn or AlwaysOff also resets the inner vertical stretch policy to
                // NoStretch.
                _scrollArea.VScrollPolicy = value;
            }
        }
        public ScrollBarPolicy HScrollPolicy
        {
            get
            {
                return _scrollArea.HScrollPolicy;
            }
            set
            {
                _scrollArea.HScrollPolicy = value;
            }
        }
        public StretchPolicy VStretchPolicy
        {
            get
            {
                return _scrollArea.VStretchPolicy;
            }
            set
            {
                // Choosing Stretch also puts the vertical scroll policy back to Auto.
                _scrollArea.VStretchPolicy = value;
            }
        }
        public int VMaximumCompression
        {
            get
            {
                return _scrollArea.VMaximumCompression;
            }
            set
            {
                // Negative values throw ArgumentOutOfRangeException. A value at or above a nonzero
                // stretch limit pushes that limit up: with stretch 100, setting 150 makes the
                // stretch 151.
                _scrollArea.VMaximumCompression = value;
            }
        }
        public int VMaximumStretch
        {
            get
            {
                return _scrollArea.VMaximumStretch;
            }
            set
            {
                // Zero means no upper limit. A nonzero value at or below a nonzero compression
                // pulls compression down: with compression 80, setting 50 makes compression 49.
                _scrollArea.VMaximumStretch = value;
            }
        }
        public StretchPolicy HStretchPolicy
        {
            get
            {
                return _scrollArea.HStretchPolicy;
            }
            set
            {
                _scrollArea.HStretchPolicy = value;
            }
        }
        public int HMaximumCompression
        {
            get
            {
                return _scrollArea.HMaximumCompression;
            }
            set
            {
                // Same rules as VMaximumCompression, applied to width.
                _scrollArea.HMaximumCompression = value;
            }
        }
        public int HMaximumStretch
        {
            get
            {
                return _scrollArea.HMaximumStretch;
            }
            set
            {
                _scrollArea.HMaximumStretch = value;
            }
        }

        public BorderStyle BorderStyle
        {
            get
            {
                // Fixed3D and any unknown value both map to Fixed3D.
                switch (_scrollArea.BorderStyle)
                {
                    case WF.BorderStyle.None:
                        return BorderStyle.None;
                    case WF.BorderStyle.FixedSingle:
                        return BorderStyle.FixedSingle;
                    case WF.BorderStyle.Fixed3D:
                    default:
                        return BorderStyle.Fixed3D;
                }
            }
            set
            {
                switch (value)
                {
                    case BorderStyle.None:
                        _scrollArea.BorderStyle = WF.BorderStyle.None;
                        break;
                    case BorderStyle.FixedSingle:
                        _scrollArea.BorderStyle = WF.BorderStyle.FixedSingle;
                        break;
                    case BorderStyle.Fixed3D:
                    default:
                        _scrollArea.BorderStyle = WF.BorderStyle.Fixed3D;
                        break;
                }
            }
        }

        public void SetControl(IControl ctrl)
        {
            Control control = ctrl as Control;
            // Only controls from this toolkit's Control class carry an inner Windows Forms
            // control, so other IControl implementations are rejected.
            if (control == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect Control type.");
            }
            // Adding to the inner area's Controls makes it take this control as its child, set its
            // Dock to None and resize its panel to fit; a later call replaces the earlier child.
            _scrollArea.Controls.Add(control.InternalSWFControl);
        }

        public void SetCallbackObject(IScrollAreaCallback obj)
        {
            _callbackObj = obj;
        }
        #endregion

        #region Conceptual Control Members

        internal override WF.Control InternalSWFControl
        {
            get { return _scrollArea; }
        }

        protected override Melmedex.UI.Toolkit.Interfaces.IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }
        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            _scrollArea.Dispose();
        }
        #endregion
    }
}
