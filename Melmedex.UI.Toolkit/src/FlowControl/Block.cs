/*
 * Defines the shared base for flowchart shapes on a FlowControl. Each block holds its bounds, text
 * and colors, plus the links that enter and leave it. Subclasses supply the drawing and may
 * override hit testing and the side anchors. The owning FlowControl creates blocks, assigns their
 * IDs and registers links through AddLink, and the block calls back into it to repaint when Bounds
 * changes and to show a tooltip. Highlighting swaps in a brighter color pair and starts a
 * one-second timer whose first tick shows the tooltip and stops the timer; selecting the block
 * stops that timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.MathUtilities;
using Melmedex.Math;

namespace Melmedex.UI.Toolkit.FlowControl
{
    /// <summary>
    /// Being abstract with only private and internal constructors, it can be subclassed only inside
    /// this assembly.
    /// </summary>
    public abstract class Block : IDisposable
    {
        private Block()
        {
        }

        /// <summary>
        /// Every block starts at 75 by 40 at the given location, whatever its text length.
        /// </summary>
        internal Block(FlowControl parent, PointF location, String text)
        {
            this._parent = parent;
            this._bounds = new RectangleF(location, new SizeF(75, 40));
            this._text = text;
            this._font = Theme.ControlFont;

            // Assigning through the Color property rather than the field also derives the bottom
            // and highlighted colors. With this default the regular pair is (80,130,255) over
            // (38,57,101), and the highlighted pair is (99,165,255) over (46,70,101).
            this.Color = new Color(80, 130, 255, 255);
            this._textColor = _outlineColor = Utilities.Palette.Black;
            this._inLinks = new List<Link>();
            this._outLinks = new List<Link>();

            // Interval is 1000 ms; the timer is created stopped, and only SetHighlighted starts
            // it.
            this._hoverTimer = new System.Timers.Timer(1000);
            this._hoverTimer.Elapsed += new System.Timers.ElapsedEventHandler(_hoverTimer_Elapsed);
        }

        #region Properties

        #region Visual Properties

        public String Text
        {
            get
            {
                return this._text;
            }
            set
            {
                this._text = value;
            }
        }

        public String ToolTipText
        {
            get
            {
                return this._toolTipText;
            }
            set
            {
                this._toolTipText = value;
            }
        }

        /// <summary>
        /// Returns the regular top color; the other stored colors are derived from it by
        /// SetNewColor each time it is set.
        /// </summary>
        public Color Color
        {
            get
            {
                return this._regTopColor;
            }

            set
            {
                this.SetNewColor(value);
            }
        }

        /// <summary>
        /// Derives a darker bottom color and a brighter highlighted pair from the top color,
        /// keeping alpha throughout. It then resets the current colors to the regular pair, so a
        /// block recolored while highlighted shows unhighlighted colors until SetHighlighted is set
        /// true again.
        /// </summary>
        protected void SetNewColor(Color newColor)
        {
            // Regular top
            this._regTopColor = newColor;

            // Regular bottom
            this._regBottomColor = new Color(this.DarkenValue(this._regTopColor.Red),
                                             this.DarkenValue(this._regTopColor.Green),
                                             this.DarkenValue(this._regTopColor.Blue),
                                             this._regTopColor.Alpha);

            // Hilighted top
            this._hilightedTopColor = new Color(this.BrightenValue(this._regTopColor.Red),
                                                this.BrightenValue(this._regTopColor.Green),
                                                this.BrightenValue(this._regTopColor.Blue),
                                                this._regTopColor.Alpha);

            // Hilighted bottom
            this._hilightedBottomColor = new Color(this.DarkenValue(this._hilightedTopColor.Red),
                                                   this.DarkenValue(this._hilightedTopColor.Green),
                                                   this.DarkenValue(this._hilightedTopColor.Blue),
                                                   this._hilightedTopColor.Alpha);

            // Initial current colors
            this._curTopColor = this._regTopColor;
            this._curBottomColor = this._regBottomColor;
        }

        /// <summary>
        /// Raises a channel to the power 1.05 and clamps it at 255, so 100 becomes 125 while 200
        /// gives about 260.6 and clamps to 255. Values 0 and 1 stay unchanged, and the cast
        /// truncates rather than rounds.
        /// </summary>
        private byte BrightenValue(byte origParam)
        {
            double d = System.Math.Pow(origParam, 1.05);
            if (d > byte.MaxValue)
                return byte.MaxValue;

            return (byte)d;
        }

        /// <summary>
        /// Raises a channel to the power 0.83333, which lowers every value above 1; for example 255
        /// becomes 101 and 80 becomes 38. The result never exceeds the input, so no clamp is
        /// needed.
        /// </summary>
        private byte DarkenValue(byte origParam)
        {
            return (byte)System.Math.Pow(origParam, 0.83333);
        }
        #endregion

        #region Behavioral properties

        /// <summary>
        /// Write-only and internal; FlowControl sets it from the value its ID map returns from
        /// AddItem.
        /// </summary>
        internal int SetID
        {
            set
            {
                this._id = value;
            }
        }

        public int ID
        {
            get
            {
                return this._id;
            }
        }


        /// <summary>
        /// The setter repaints the parent only when some coordinate actually changes, so
        /// reassigning the same rectangle causes no redraw.
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                return this._bounds;
            }
            set
            {
                if (this._bounds.X != value.X ||
                    this._bounds.Y != value.Y ||
                    this._bounds.Width != value.Width ||
                    this._bounds.Height != value.Height)
                {
                    this._bounds = value;
                    this._parent.Invalidate();
                }
            }
        }

        /// <summary>
        /// Lies half the height above CenterPoint on the same vertical line, which is 20 units for
        /// the default 75 by 40 block.
        /// </summary>
        internal PointF TopAnchor
        {
            get
            {
                return PointF.Offset(this._bounds.CenterPoint, 0, -1 * (this._bounds.Height / 2f));
            }
        }

        /// <summary>
        /// Mirror of TopAnchor: half the height below CenterPoint.
        /// </summary>
        internal PointF BottomAnchor
        {
            get
            {
                return PointF.Offset(this._bounds.CenterPoint, 0, (this._bounds.Height / 2f));
            }
        }

        /// <summary>
        /// Virtual, unlike the top and bottom anchors, so a subclass can move the side connection
        /// points. The base puts them half the width from CenterPoint, which is 37.5 units for the
        /// default size.
        /// </summary>
        internal virtual PointF LeftAnchor
        {
            get
            {
                return PointF.Offset(this._bounds.CenterPoint, -1 * (this._bounds.Width / 2f), 0);
            }
        }
        internal virtual PointF RightAnchor
        {
            get
            {
                return PointF.Offset(this._bounds.CenterPoint, (this._bounds.Width / 2f), 0);
            }
        }

        /// <summary>
        /// Switches the current colors between the regular and highlighted pairs and starts or
        /// stops the hover timer. A tooltip therefore appears only after the block has stayed
        /// highlighted for a full second.
        /// </summary>
        internal bool SetHighlighted
        {
            set
            {
                if (value)
                {
                    this._curTopColor = this._hilightedTopColor;
                    this._curBottomColor = this._hilightedBottomColor;
                    this._hoverTimer.Start();
                }
                else
                {
                    this._curTopColor = this._regTopColor;
                    this._curBottomColor = this._regBottomColor;
                    this._hoverTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Selecting a block stops a pending tooltip; clearing the selection does not restart the
        /// timer.
        /// </summary>
        internal bool SetSelected
        {
            set
            {
                this._selected = value;
                if (this._selected)
                {
                    this._hoverTimer.Stop();
                }
            }
        }

        #endregion

        #region Child blocks

        /// <summary>
        /// Concatenates copies of both lists with in-links first. A link from a block to itself is
        /// in both lists, so it appears twice.
        /// </summary>
        public Link[] Links
        {
            get
            {
                List<Link> list = new List<Link>(this._inLinks.Count + this._outLinks.Count);
                list.AddRange(this._inLinks);
                list.AddRange(this._outLinks);

                return list.ToArray();
            }
        }

        /// <summary>
        /// Returns a snapshot, so a caller can iterate it while links are being removed, as
        /// FlowControl.RemoveBlock does.
        /// </summary>
        public Link[] InLinks
        {
            get
            {
                return this._inLinks.ToArray();
            }
        }

        public Link[] OutLinks
        {
            get
            {
                return this._outLinks.ToArray();
            }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Called by FlowControl.AddLink, which registers the link as an out-link of its start
        /// block and an in-link of its end block.
        /// </summary>
        internal void AddLink(Link link, bool isInLink)
        {
            if (isInLink)
                this._inLinks.Add(link);
            else
                this._outLinks.Add(link);
        }

        /// <summary>
        /// Removes from both lists because the caller does not say which side the link is on.
        /// List.Remove ignores an absent link and drops only one occurrence per list.
        /// </summary>
        internal void RemoveLink(Link link)
        {
            this._inLinks.Remove(link);
            this._outLinks.Remove(link);
        }

        /// <summary>
        /// Shifts the location only, leaving the size unchanged, and requests no repaint; a zero
        /// shift returns at once.
        /// </summary>
        internal virtual void MoveBlock(float xShift, float yShift)
        {
            if (xShift == 0 && yShift == 0)
                return;

            this._bounds.X += xShift;
            this._bounds.Y += yShift;
        }

        /// <summary>
        /// Compares the integer arguments with float fields, so fractional bounds always count as a
        /// change. Unlike the Bounds setter, repainting here is optional.
        /// </summary>
        public void SetRectangle(int x, int y, int width, int height, bool invalidateControl)
        {
            if (this._bounds.X == x &&
                this._bounds.Y == y &&
                this._bounds.Width == width &&
                this._bounds.Height == height)
                return;

            RectangleF rectangle = new RectangleF(x, y, width, height);

            // Resets the bounding rectangle
            this._bounds = rectangle;

            // Invalidate the control
            if (invalidateControl)
                this._parent.Invalidate();
        }

        #region Drawing methods
        /// <summary>
        /// Draws nothing in the base; subclasses override it to render their shape.
        /// </summary>
        internal virtual void DrawBlock(Graphics graphics) { }

        /// <summary>
        /// Tests strict containment between Location and BottomRightPoint, so a point exactly on an
        /// edge counts as a miss. Virtual so that non-rectangular shapes can use their own test.
        /// </summary>
        internal virtual bool HitDetect(PointF point)
        {
            if (point.X > this._bounds.Location.X &&
                point.X < this._bounds.BottomRightPoint.X &&
                point.Y > this._bounds.Location.Y &&
                point.Y < this._bounds.BottomRightPoint.Y)
                return true;
            else
                return false;
        }
        #endregion

        /// <summary>
        /// Fires once per highlight. It asks the parent to show a tooltip only when ToolTipText is
        /// non-null, then stops the timer whether or not one was shown.
        /// </summary>
        private void _hoverTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (this._toolTipText != null)
                this._parent.ShowToolTip(this);

            this._hoverTimer.Stop();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region Members

        /// <summary>
        /// Owner used for repainting and tooltips; it is set once, in the constructor.
        /// </summary>
        private FlowControl _parent;
        protected RectangleF _bounds;
        private int _id;

        // Labels
        protected String _text;
        protected String _toolTipText;
        protected Font _font;

        // Colors
        protected Color _regTopColor;
        protected Color _regBottomColor;
        protected Color _hilightedTopColor;
        protected Color _hilightedBottomColor;
        /// <summary>
        /// Colors meant for drawing; SetNewColor and SetHighlighted keep them pointing at either
        /// the regular pair or the highlighted pair.
        /// </summary>
        protected Color _curTopColor;
        protected Color _curBottomColor;
        protected Color _outlineColor;
        protected Color _textColor;

        // Selected properties
        protected bool _selected;

        // Links
        private List<Link> _inLinks;
        private List<Link> _outLinks;

        // Tooltip
        private System.Timers.Timer _hoverTimer;
        #endregion
    }
}
