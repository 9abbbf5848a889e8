using System;
using swf = System.Windows.Forms;

namespace Melmedex.UI.Toolkit.SWF.UtilityFunctions
{
    /// <summary>
    /// Rich text box that tells of its scroll bars: their positions (in pixels of content), their
    /// ranges and events when they scroll or change value. It also can hold back its drawing
    /// between BeginUpdate and EndUpdate, and take the tab key as input.
    /// </summary>
    internal class ModifiedRichTextBox : swf.RichTextBox
    {
        private int _updateCount;
        private bool _isTabAnInputKey;

        public event EventHandler VScrollBarScroll;
        public event EventHandler HScrollBarScroll;
        public event EventHandler VScrollBarValueChanged;
        public event EventHandler HScrollBarValueChanged;

        public ModifiedRichTextBox()
        {
            VScroll += OnNativeVScroll;
            HScroll += OnNativeHScroll;
        }

        /// <summary>
        /// How far the content is scrolled down: the distance of the first character above the
        /// top of the client area.
        /// </summary>
        public int VScrollBarValue
        {
            get { return Math.Max(0, -GetPositionFromCharIndex(0).Y); }
            set { ScrollToContentPoint(HScrollBarValue, value); }
        }

        /// <summary>
        /// How far the content is scrolled to the right.
        /// </summary>
        public int HScrollBarValue
        {
            get { return Math.Max(0, -GetPositionFromCharIndex(0).X); }
            set { ScrollToContentPoint(value, VScrollBarValue); }
        }

        public int VScrollBarMinimumValue
        {
            get { return 0; }
        }

        public int HScrollBarMinimumValue
        {
            get { return 0; }
        }

        /// <summary>
        /// The content height that lies outside the client area.
        /// </summary>
        public int VScrollBarMaximumValue
        {
            get
            {
                System.Drawing.Point last = GetPositionFromCharIndex(Math.Max(0, TextLength - 1));
                int contentHeight = last.Y + VScrollBarValue + Font.Height;
                return Math.Max(0, contentHeight - ClientSize.Height);
            }
        }

        /// <summary>
        /// The content width that lies outside the client area, measured on the widest line.
        /// </summary>
        public int HScrollBarMaximumValue
        {
            get
            {
                int widest = 0;
                for (int line = 0; line < Lines.Length; line++)
                {
                    int lineEnd = GetFirstCharIndexFromLine(line) + Lines[line].Length;
                    widest = Math.Max(widest, GetPositionFromCharIndex(lineEnd).X + HScrollBarValue);
                }
                return Math.Max(0, widest - ClientSize.Width);
            }
        }

        /// <summary>
        /// Whether the tab key is taken as text input rather than moving the focus.
        /// </summary>
        public bool IsTabAnInputKey
        {
            get { return _isTabAnInputKey; }
            set { _isTabAnInputKey = value; }
        }

        /// <summary>
        /// Holds back drawing until the matching EndUpdate; calls nest.
        /// </summary>
        public void BeginUpdate()
        {
            if (_updateCount++ == 0)
            {
                SuspendLayout();
            }
        }

        /// <summary>
        /// Ends a BeginUpdate; the last one draws the control again.
        /// </summary>
        public void EndUpdate()
        {
            if (_updateCount > 0 && --_updateCount == 0)
            {
                ResumeLayout();
                Invalidate();
            }
        }

        protected override bool IsInputKey(swf.Keys keyData)
        {
            if ((keyData & swf.Keys.KeyCode) == swf.Keys.Tab && _isTabAnInputKey)
            {
                return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void WndProc(ref swf.Message m)
        {
            // WM_PAINT is held back while an update is running.
            const int WM_PAINT = 0x000F;
            if (m.Msg == WM_PAINT && _updateCount > 0)
            {
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Scrolls so that the character at the given content point comes to the top left.
        /// </summary>
        private void ScrollToContentPoint(int x, int y)
        {
            System.Drawing.Point origin = GetPositionFromCharIndex(0);
            int index = GetCharIndexFromPosition(new System.Drawing.Point(origin.X + x, origin.Y + y));
            int selectionStart = SelectionStart;
            int selectionLength = SelectionLength;
            Select(index, 0);
            ScrollToCaret();
            Select(selectionStart, selectionLength);
        }

        private void OnNativeVScroll(object sender, System.EventArgs e)
        {
            if (VScrollBarScroll != null)
                VScrollBarScroll(this, e);
            if (VScrollBarValueChanged != null)
                VScrollBarValueChanged(this, e);
        }

        private void OnNativeHScroll(object sender, System.EventArgs e)
        {
            if (HScrollBarScroll != null)
                HScrollBarScroll(this, e);
            if (HScrollBarValueChanged != null)
                HScrollBarValueChanged(this, e);
        }
    }
}
