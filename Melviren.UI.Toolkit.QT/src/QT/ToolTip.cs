/*
 * Shows and hides a tooltip at a point through static native calls; only the Tag is kept per
 * instance.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
    public class ToolTip : Melmedex.UI.Toolkit.Interfaces.IToolTip
    {
        public ToolTip()
        {
        }

        #region IToolTip Members

        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        public void Show(string text, IControl parent, Point pt)
        {
            // Any IControl other than this toolkit's Control, including null, throws
            // ArgumentException.
            var ctrl = parent as Control;
            if (ctrl == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect Control type.");
            }
            // The text first goes through Control.VerifyToolTipText with the target control, and
            // the native call shows the result.
            text = Control.VerifyToolTipText(text, ctrl);
            QTC.ToolTip.melviren_qt_ToolTip_showText(pt, text, ctrl.InternalQtControl);
        }

        public void Hide()
        {
            // Hides through a static native call that uses neither this instance nor the control
            // given to Show.
            QTC.ToolTip.melviren_qt_ToolTip_hideText();
        }
        #endregion

        #region User Variable Storage
        private object _tag;
        #endregion
    }
}
