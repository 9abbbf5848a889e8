using System;

using Melmedex.UI.Toolkit.SD;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SWF
{
    using SD = System.Drawing;
    using SWF = System.Windows.Forms;

    /// <summary>
    /// A System.Windows.Forms.UserControl that fires additional events.
    /// </summary>
    internal class InternalUserControl : SWF.Control
    {
        #region Fields (4) 

        // Private Fields (4) 

        private bool _isTabAnInputKey;
        private SWF.Layout.LayoutEngine _layoutEngine;
        private bool _inPreferredSizeRequestEventBroadcast;
        private char _mnemonic;

        #endregion Fields 

        #region Constructors (1) 

        // Public Constructors (1) 

        /// <summary>
        /// Constructor.
        /// </summary>
        public InternalUserControl()
            : base()
        {
            // The null character means no mnemonic until SetMnemonic is called.
            _mnemonic = '\0';

            SetStyle(SWF.ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(SWF.ControlStyles.UserPaint, true);
            // Turn on double buffering to avoid flickering with OpenGL

            SetStyle(SWF.ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(SWF.ControlStyles.ResizeRedraw, true);
        }

        #endregion Constructors 

        #region Methods (4) 

        // Public Methods (4) 

        /// <summary>
        /// Turns double buffering off when no graphics are drawn on paint.
        /// </summary>
        /// <param name="noGraphicsOnPaint">True if no graphics are drawn on paint.</param>
        public void setNoGraphicsOnPaint(bool noGraphicsOnPaint)
        {
            // Only the legacy DoubleBuffer style is changed; OptimizedDoubleBuffer keeps whatever
            // value it had.
            SetStyle(SWF.ControlStyles.DoubleBuffer, !noGraphicsOnPaint);
        }

        public void setOpenGLControl(bool openGLControl)
        {
            SetStyle(SWF.ControlStyles.Opaque, openGLControl);
            // OpenGL draws its own frames, so both buffering styles must be off or GDI would paint
            // an offscreen copy over it.
            SetStyle(SWF.ControlStyles.OptimizedDoubleBuffer, !openGLControl);
            SetStyle(SWF.ControlStyles.DoubleBuffer, !openGLControl);
        }

        /// <summary>
        /// Sets the Alt key combination to fire a MnemonicTriggered event.
        /// </summary>
        /// <param name="charCode">The alt key combination.</param>
        public void SetMnemonic(char charCode)
        {
            _mnemonic = charCode;
        }

        /// <summary>
        /// Gets the size of the Control.
        /// </summary>
        /// <param name="proposedSize">Proposed size.</param>
        /// <returns>Returns the computed size.</returns>
        public override SD.Size GetPreferredSize(SD.Size proposedSize)
        {
            if (!_inPreferredSizeRequestEventBroadcast)
            {
                PreferredSizeRequestEventArgs args = new PreferredSizeRequestEventArgs();

                // The guard stops recursion when a handler asks for this control's preferred size
                // again. If a handler throws, the flag stays true and later calls only use the
                // base size.
                _inPreferredSizeRequestEventBroadcast = true;
                // Nothing is raised when nothing has subscribed.
                if (PreferredSizeRequested != null) PreferredSizeRequested(this, args);
                _inPreferredSizeRequestEventBroadcast = false;

                // An empty size from the handlers means no preference, so the base calculation is
                // used.
                if (!args.PreferredSize.IsEmpty)
                {
                    return DrawingFunctions.ConvertMelvirenSize(args.PreferredSize);
                }
            }

            return base.GetPreferredSize(proposedSize);
        }

        #endregion Methods 

        #region Properties (3) 

        // Public Properties (2) 

        /// <summary>
        /// True implies the Tab key will be forwarded to the application, false implies
        /// the Tab key will be used for tab stepping between controls.
        /// </summary>
        public bool IsTabAnInputKey
        {
            get { return _isTabAnInputKey; }
            set { _isTabAnInputKey = value; }
        }

        /// <summary>
        /// Gets the layout engine being used.
        /// </summary>
        public override SWF.Layout.LayoutEngine LayoutEngine
        {
            get
            {
                // A null engine set through SetLayout returns to the default layout.
                if (_layoutEngine != null)
                {
                    return _layoutEngine;
                }
                return base.LayoutEngine;
            }
        }

        // Protected Properties (1) 

        /// <summary>
        ///  Gets the default Size of the control.
        /// </summary>
        protected override SD.Size DefaultSize
        {
            get
            {
                return new SD.Size(150, 150);
            }
        }

        // Internal Methods (1) 

        /// <summary>
        /// Sets the layout engine for this control.
        /// </summary>
        /// <param name="layoutEngine">The new layout engine.</param>
        internal void SetLayout(SWF.Layout.LayoutEngine layoutEngine)
        {
            _layoutEngine = layoutEngine;
        }

        #endregion Properties 

        // Public Events (2) 

        /// <summary>
        /// Event to inform when the control prefers to have a specific size.
        /// </summary>
        public event PreferredSizeRequestEvent PreferredSizeRequested;

        /// <summary>
        /// Event to inform when the control has triggered a mnemonic.
        /// </summary>
        public event EventDelegate MnemonicTriggered;

        // Protected Methods (3) 

        /// <summary>
        /// Tells the form whether the pressed key should be forwarded to the controls.
        /// </summary>
        /// <param name="keyData">A Keys representing the key that was pressed.</param>
        /// <returns>True if the key message should be sent directly to the control, false otherwise.</returns>
        protected override bool IsInputKey(SWF.Keys keyData)
        {
            // The modifier bits are masked off, so Shift+Arrow counts as an input key as well.
            switch (keyData & SWF.Keys.KeyCode)
            {
                case SWF.Keys.Up:       return true;
                case SWF.Keys.Down:     return true;
                case SWF.Keys.Right:    return true;
                case SWF.Keys.Left:     return true;
                // When false, Tab moves focus to the next control instead of reaching this
                // control.
                case SWF.Keys.Tab:      return _isTabAnInputKey;
                default:                return base.IsInputKey(keyData);
            }
        }

        /// <summary>
        /// This control processes mnemonics only if enabled.
        /// </summary>
        /// <param name="charCode">The combination of modifier and regular keyes pressed.</param>
        /// <returns>True if the key has been processed, false otherwise</returns>
        protected override bool ProcessMnemonic(char charCode)
        {
            // Unless the process mnemonic is Alt, don't bother with this code
            if ((SWF.Control.ModifierKeys & SWF.Keys.Alt) == 0)
            {
                // Without Alt held, the key is not handled and the base mnemonic handling is
                // skipped too.
                return false;
            }

            // Sees if the current mnemonic is the one we've configured for
            // this control
            if (char.ToLower(charCode) == char.ToLower(_mnemonic))
            {
                // Nothing is raised if nobody has subscribed. With no mnemonic set, a
                // character that lowers to the null character would also match.
                if (MnemonicTriggered != null) MnemonicTriggered(this, new EventArgs());
                return true;
            }

            // Call up the chain for derivatives
            return base.ProcessMnemonic(charCode);
        }

        /// <summary>
        /// Ensures the control has focus when clicked.  This bypasses the need to
        /// set SWF.ControlStyles.Selectable which leaves the control tab-able even
        /// when clicking on a control is disabled.
        /// </summary>
        /// <param name="e">Mouse Event Args.</param>
        protected override void OnMouseDown(SWF.MouseEventArgs e)
        {
            if (!Focused)
            {
                // Focus is taken before the base handler runs, so MouseDown handlers already see
                // the control focused.
                Focus();
            }

            base.OnMouseDown(e);
        }

    }
}
