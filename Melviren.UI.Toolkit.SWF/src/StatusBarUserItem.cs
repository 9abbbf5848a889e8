/*
 * Turns a custom strip item into a toolkit user item whose painting and mouse handling are left to
 * a callback object. The constructor subscribes to the internal item's mouse, double-click and
 * paint events. Each handler converts the event data to toolkit types and forwards it to the
 * callback set by SetCallbackObject, and does nothing while no callback is set. Size, font and
 * colour properties forward to the internal item. Invalidate triggers a repaint that reaches the
 * callback's OnPaint.
 */
namespace Melmedex.UI.Toolkit.SWF
{
    using A = Melmedex.UI.Toolkit.Interfaces;
    using B = Melmedex.UI.Toolkit.Drawing;
    using S = System.Windows.Forms;
    using SD = System.Drawing;
    using T = Melmedex.UI.Toolkit.SD.UtilityFunctions;
    using U = Melmedex.UI.Toolkit.SWF.UtilityFunctions;

    public class StatusBarUserItem : StatusBarItem, A.IStatusBarUserItem
    {
        /// <summary>
        /// The Tag points back to this wrapper so StatusBarItemCollection can return it for the
        /// strip item.
        /// </summary>
        private InternalStatusBarUserItem _statusBarUserItem;
        /// <summary>
        /// Stays null until SetCallbackObject is called. Each handler checks it on every event, so
        /// it can be set, replaced or cleared with null at any time.
        /// </summary>
        private A.IStatusBarUserItemCallback _callbackObj;

        public StatusBarUserItem()
        {
            this._statusBarUserItem = new InternalStatusBarUserItem();
            this._statusBarUserItem.Tag = this;

            // The handlers are subscribed once here and never removed; they are virtual, so a
            // subclass can change the forwarding.
            this._statusBarUserItem.MouseEnter += new System.EventHandler(OnMouseEnter);
            this._statusBarUserItem.MouseLeave += new System.EventHandler(OnMouseLeave);
            this._statusBarUserItem.MouseDown += new S.MouseEventHandler(OnMouseDown);
            this._statusBarUserItem.MouseUp += new S.MouseEventHandler(OnMouseUp);
            this._statusBarUserItem.MouseMove += new S.MouseEventHandler(OnMouseMove);
            this._statusBarUserItem.DoubleClick += new System.EventHandler(OnDoubleClick);
            this._statusBarUserItem.Paint += new S.PaintEventHandler(OnPaint);
        }

        #region IStatusBarUserItem Members

        public int Width
        {
            get { return this._statusBarUserItem.Width; }
            set { this._statusBarUserItem.Width = value; }
        }

        public int Height
        {
            get { return this._statusBarUserItem.Height; }
            set { this._statusBarUserItem.Height = value; }
        }

        public B.Size Size
        {
            get
            {
                return T.DrawingFunctions.ConvertSDSize(this._statusBarUserItem.Size);
            }
            set
            {
                this._statusBarUserItem.Size = T.DrawingFunctions.ConvertMelvirenSize(value);
            }
        }

        public A.Drawing.IFont Font
        {
            get
            {
                return new Melmedex.UI.Toolkit.SD.Font(this._statusBarUserItem.Font);
            }
            set
            {
                // Only the System.Drawing-backed toolkit Font is accepted; null also fails the
                // cast and throws ArgumentException.
                Melmedex.UI.Toolkit.SD.Font sdFont = value as Melmedex.UI.Toolkit.SD.Font;
                if (sdFont == null)
                {
                    throw new System.ArgumentException("Type mismatch. Incorrect Font type.");
                }
                this._statusBarUserItem.Font = sdFont.InternalObject;
            }
        }

        public Melmedex.Utilities.Color BackColor
        {
            get
            {
                SD.Color color = this._statusBarUserItem.BackColor;
                // Channels are passed as red, green, blue, alpha, while the setters give FromArgb
                // alpha first.
                return new Melmedex.Utilities.Color(color.R, color.G, color.B, color.A);
            }

            set
            {
                this._statusBarUserItem.BackColor = SD.Color.FromArgb(value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        public Melmedex.Utilities.Color ForeColor
        {
            get
            {
                SD.Color color = this._statusBarUserItem.ForeColor;
                return new Melmedex.Utilities.Color(color.R, color.G, color.B, color.A);
            }

            set
            {
                this._statusBarUserItem.ForeColor = SD.Color.FromArgb(value.Alpha, value.Red, value.Green, value.Blue);
            }
        }

        public void Invalidate()
        {
            // The repaint raises Paint on the internal item, which OnPaint below passes to the
            // callback.
            this._statusBarUserItem.Invalidate();
        }

        public bool Spring
        {
            get { return this._statusBarUserItem.Spring; }
            set 
            { 
                this._statusBarUserItem.Spring = value;
                // Turning Spring on also turns AutoSize on, while turning it off leaves AutoSize
                // as it was.
                if (this.Spring)
                {
                    this._statusBarUserItem.AutoSize = true;
                }
            }
        }

        public void SetCallbackObject(A.IStatusBarUserItemCallback obj)
        {
            this._callbackObj = obj;
        }

        #endregion

        #region Event Handlers

        protected virtual void OnMouseEnter(object sender, System.EventArgs e)
        {
            if (this._callbackObj != null)
            {
                // The callback gets a fresh EventArgs that carries nothing from the original
                // event.
                this._callbackObj.OnMouseEnter(new EventArgs());
            }
        }

        protected virtual void OnMouseLeave(object sender, System.EventArgs e)
        {
            if (this._callbackObj != null)
            {
                this._callbackObj.OnMouseLeave(new EventArgs());
            }
        }

        protected virtual void OnMouseDown(object sender, S.MouseEventArgs e)
        {
            if (this._callbackObj != null)
            {
                // Mouse data is converted to the toolkit's form before it reaches the callback;
                // the same is done for up and move.
                this._callbackObj.OnMouseDown(U.MouseFunctions.ConvertSWFMouseEvent(e));
            }
        }

        protected virtual void OnMouseUp(object sender, S.MouseEventArgs e)
        {
            if (this._callbackObj != null)
            {
                this._callbackObj.OnMouseUp(U.MouseFunctions.ConvertSWFMouseEvent(e));
            }
        }

        protected virtual void OnMouseMove(object sender, S.MouseEventArgs e)
        {
            if (this._callbackObj != null)
            {
                this._callbackObj.OnMouseMove(U.MouseFunctions.ConvertSWFMouseEvent(e));
            }
        }

        protected virtual void OnDoubleClick(object sender, System.EventArgs e)
        {
            if (this._callbackObj != null)
            {
                this._callbackObj.OnDoubleClick(new EventArgs());
            }
        }

        protected virtual void OnPaint(object sender, S.PaintEventArgs e)
        {
            if (this._callbackObj != null)
            {
                // Without a callback, this handler draws nothing for the item.
                this._callbackObj.OnPaint(U.MiscFunctions.ConvertSWFPaintEventArgs(e));
            }
        }

        #endregion

        /// <summary>
        /// Returned as the ToolStripItem base type, so callers cannot reach members specific to
        /// InternalStatusBarUserItem through it.
        /// </summary>
        public S.ToolStripItem InternalObject
        {
            get { return this._statusBarUserItem; }
        }

        internal override S.ToolStripItem InternalToolStripItem
        {
            get { return this._statusBarUserItem; }
        }
    }
}
