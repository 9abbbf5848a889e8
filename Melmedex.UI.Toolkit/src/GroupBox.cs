/*
 * Provides a titled frame around child controls and computes its preferred size from the children
 * plus the caption text. When placed directly in a ScrollArea, it resizes itself to those
 * preferred dimensions in each direction the scroll area does not grow and shrink, whenever its
 * parent changes or a child is resized. Child tracking relies on OnControlAdded and
 * OnControlRemoved subscribing and unsubscribing each child's SizeChanged, and a flag stops
 * CheckSize from re-entering through those notifications.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [PublishedAttribute]
    public class GroupBox : Control
    {
        #region Private Members
        private class Callback : Control.ControlCallback, IGroupBoxCallback
        {
            private GroupBox _callback;
            internal Callback(GroupBox callback)
                : base(callback)
            {
                _callback = callback;
            }
        }

        private IGroupBox _groupBox;
        /// <summary>
        /// True only while OnChildControlSizeChanged runs CheckSize, so child size notifications
        /// raised during that resize are ignored.
        /// </summary>
        private bool _inOnChildControlSizeChanged;
        #endregion Private Members

        [PublishedAttribute]
        public GroupBox()
        {
            _groupBox = UIFactory.newGroupBox();
            _groupBox.SetCallbackObject( new Callback(this) );
            InitializeControl();
        }

        [PublishedAttribute]
        public GroupBox(string text)
            : this()
        {
            _groupBox.Text = text;
        }

        [PublishedAttribute]
        public string Text
        {
            get { return _groupBox.Text; }
            set { _groupBox.Text = value; }
        }

        /// <summary>
        /// Children's bounding box plus 2 in each direction; a caption adds its measured height
        /// plus 4 and widens the box to its measured width plus 20 if that is larger. Example:
        /// children reaching 100 by 50 give 102 by 52, and a 60 by 14 caption makes it 102 by 70,
        /// since 80 is under 102.
        /// </summary>
        [PublishedAttribute]
        public override Size PreferredSize
        {
            get
            {
                Size preferredSize = GetPreferredSizeForChildren();
                preferredSize.Width += 2;
                preferredSize.Height += 2;
                if (Text.Length != 0)
                {
                    FontMetrics fontMetrics = new FontMetrics(this);
                    SizeF measuredSize = fontMetrics.MeasureString(Text, Font);
                    fontMetrics.Dispose();
                    preferredSize.Height += (int)measuredSize.Height + 4;
                    if ((measuredSize.Width + 20) > preferredSize.Width)
                    {
                        preferredSize.Width = (int)measuredSize.Width + 20;
                    }
                    
                }
                return preferredSize;
            }
        }

        /// <summary>
        /// Same idea as PreferredSize for a given width, but only half the caption height is added,
        /// truncated to an int before halving. Example: children 50 high give 52, and a 14.6-high
        /// caption adds 14/2 + 4 = 11, giving 63.
        /// </summary>
        [PublishedAttribute]
        public override int GetPreferredHeightForWidth(int width)
        {
            int height = GetPreferredHeightForChildrenForCurrentWidth(width);
            height += 2;
            if (Text.Length != 0)
            {
                FontMetrics fontMetrics = new FontMetrics(this);
                SizeF measuredSize = fontMetrics.MeasureString(Text, Font);
                fontMetrics.Dispose();
                height += (int)measuredSize.Height/2 + 4;
            }
            return height;
        }

        [PublishedAttribute]
        public virtual void SetControl( Control control)
        {
            _groupBox.SetControl(control.InternalControl);
        }

        internal override IControl InternalControl
        {
            get { return _groupBox; }
        }

        /// <summary>
        /// Acts only when the parent is a ScrollArea. In each direction where the scroll area grows
        /// and shrinks its content, the current size is kept; otherwise the preferred width is
        /// used, and the height comes from GetPreferredHeightForWidth at the current width, falling
        /// back to PreferredSize.Height when that is below 1.
        /// </summary>
        private  void CheckSize()
        {
            if (this.Parent is ScrollArea)
            {
                ScrollArea scroll = (ScrollArea)this.Parent;
                int newWidth = 0;
                int newHeight = 0;
                Size prefSize = this.PreferredSize;
                if (scroll.HStretchPolicy == StretchPolicy.GrowAndShrink)
                {
                    newWidth = this.Width;
                }
                else
                {
                    newWidth = prefSize.Width;
                }

                if (scroll.VStretchPolicy == StretchPolicy.GrowAndShrink)
                {
                    newHeight = this.Height;
                }
                else
                {
                    newHeight = this.GetPreferredHeightForWidth(this.Width);
                    if (newHeight < 1)
                    {
                        newHeight = prefSize.Height;
                    }
                }

                this.Size = new Size(newWidth, newHeight);
            }
        }

        [PublishedAttribute]
        protected override void OnParentChanged(EventArgs args)
        {
            base.OnParentChanged( args );
            this.CheckSize();
        }

        [PublishedAttribute]
        protected override void OnControlAdded(ControlEventArgs args)
        {
            base.OnControlAdded(args);
            // Subscribing here lets any child's resize trigger CheckSize; OnControlRemoved
            // detaches the same handler.
            args.Control.SizeChanged += OnChildControlSizeChanged;
        }

        [PublishedAttribute]
        protected override void OnControlRemoved(ControlEventArgs args)
        {
            base.OnControlRemoved(args);
            args.Control.SizeChanged -= OnChildControlSizeChanged;
        }

        private void OnChildControlSizeChanged(object sender, SizeChangedEventArgs args)
        {
            //Avoid infinite loop!
            if (_inOnChildControlSizeChanged)
            {
                return;
            }
            _inOnChildControlSizeChanged = true;
            this.CheckSize();
            _inOnChildControlSizeChanged = false;
        }
        
        /// <summary>
        /// Measures from the origin to the farthest right and bottom edge of any child at its
        /// preferred size; with no children the result is 0 by 0.
        /// </summary>
        private Size GetPreferredSizeForChildren()
        {
            int maxWidth = 0;
            int maxHeight = 0;
            foreach (Control control in this.Controls)
            {
                Size preferredSize = control.PreferredSize;
                Point p = control.Location;
                int width = p.X + preferredSize.Width;
                int height = p.Y + preferredSize.Height;
                if (width > maxWidth)
                {
                    maxWidth = width;
                }
                if (height > maxHeight)
                {
                    maxHeight = height;
                }

            }
            return new Size(maxWidth, maxHeight);
        }
        
        /// <summary>
        /// Asks each child for its height at the given width, using its preferred height when the
        /// answer is below 1, and returns the lowest bottom edge. Y values above 2 are pulled back
        /// by 3, so a child at Y 10 with height 30 counts as 37, while one at Y 2 counts as 32.
        /// </summary>
        private int GetPreferredHeightForChildrenForCurrentWidth(int width)
        {
            int maxHeight = 0;
            foreach (Control control in this.Controls)
            {
                int height = control.GetPreferredHeightForWidth(width);
                if (height < 1)
                {
                    height = control.PreferredSize.Height;
                }
                Point p = control.Location;                
                if (p.X > 2)
                {
                    p.X -= 3;
                }
                if (p.Y > 2)
                {
                    p.Y -= 3;
                }
                
                int h = p.Y + height;
                if (h > maxHeight)
                {
                    maxHeight = h;
                }
            }
            return maxHeight;
        }

        /// <summary>
        /// Like GetPreferredSizeForChildren but uses each child's current size, then adds 30 to the
        /// width and 20 to the height.
        /// </summary>
        private Size GetSizeForChildren()
        {
            int maxWidth = 0;
            int maxHeight = 0;
            foreach (Control control in this.Controls)
            {
                Size size = control.Size;
                Point p = control.Location;
                int width = p.X + size.Width;
                int height = p.Y + size.Height;
                if (width > maxWidth)
                {
                    maxWidth = width;
                }
                if (height > maxHeight)
                {
                    maxHeight = height;
                }
            }

            return new Size(maxWidth + 30, maxHeight + 20);
        }
    } // class GroupBox
} // namespace Melmedex.UI.Toolkit
