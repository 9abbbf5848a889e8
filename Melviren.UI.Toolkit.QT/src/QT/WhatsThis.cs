/*
 * Shows and hides Qt What's This help text and toggles What's This mode through static native
 * calls; an instance only carries a tag and a callback for link clicks. HTML comments are stripped
 * from the text before it is displayed.
 */
using System;
using System.Text.RegularExpressions;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using static Melmedex.UI.Toolkit.QTC.WhatsThis;

namespace Melmedex.UI.Toolkit.QT
{
    public class WhatsThis : IWhatsThis
    {
        private IWhatsThisCallback _callbackObj;
        private object _tag;

        public WhatsThis()
        {
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// The parent must be a toolkit Control, since its native handle is passed along; a null
        /// parent or any other type throws ArgumentException.
        /// </summary>
        public void Show(string text, IControl parent, Point pt)
        {
            text = StripComments(text);
            Control parentControl = parent as Control;
            if (parentControl == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect Control type.");
            }

            melviren_qt_WhatsThis_showText(pt, text, parentControl.InternalQtControl);
        }

        public void Hide()
        {
            melviren_qt_WhatsThis_hideText();
        }

        public void EnterWhatsThisMode()
        {
            melviren_qt_WhatsThis_enterWhatsThisMode();
        }

        public void LeaveWhatsThisMode()
        {
            melviren_qt_WhatsThis_leaveWhatsThisMode();
        }

        public void SetCallbackObject(IWhatsThisCallback obj)
        {
            _callbackObj = obj;
        }

        protected virtual void OnLinkClicked(string url)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnLinkClicked(new WhatsThisLinkClickedEventArgs(url));
            }
        }

        /// <summary>
        /// The non-greedy match removes each comment separately, so
        /// "a&lt;!--x--&gt;b&lt;!--y--&gt;c" becomes "abc" rather than "ac". Because '.' does not
        /// match line breaks here, only comments that sit on a single line are removed.
        /// </summary>
        private static string StripComments(string text)
        {
            text = Regex.Replace(text, "<!--.*?-->", string.Empty);
            text = text.Trim();
            return text;
        }
    }
}
