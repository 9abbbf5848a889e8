using System;
using System.Collections.Generic;
using WF = System.Windows.Forms;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.SWF
{
	/// <summary>
	/// Scrolls one child control inside a 2x2 table: content at cell (0,0), vertical bar in column
	/// 1, horizontal bar in row 1. It moves the child by negative offsets rather than using
	/// built-in autoscroll.
	/// </summary>
	public class PGScrollArea : System.Windows.Forms.Control
	{
		#region Scroll Area Data Members
        /// <summary>
        /// Stays true while the constructor runs, so the table added to Controls is not taken as
        /// the scrolled child.
        /// </summary>
        private bool _inConstructor;

        private WF.Panel _controlPanel;
        private WF.TableLayoutPanel _tableLayout;
        //Vertical Scrollbar
        private System.Windows.Forms.VScrollBar _vScrollControl;
        private ScrollBarPolicy _vScrollPolicy;
        private bool _vScrollVisible;	
        private bool _vScrollEnabled;	
        private int _vOffset;
        private StretchPolicy _vStretchPolicy;
        private int _vMaxCompression;
        private int _vMaxStretch;

        //HorizontalScroll Bar
        private System.Windows.Forms.HScrollBar _hScrollControl;
        private ScrollBarPolicy _hScrollPolicy;
        private bool _hScrollVisible;
        private bool _hScrollEnabled;		
        private int _hOffset;
        private StretchPolicy _hStretchPolicy;
        private int _hMaxCompression;
        private int _hMaxStretch;
		



        private System.Windows.Forms.Control _childControl;

        /// <summary>
        /// Width of the fixed scrollbar column and the height of the fixed scrollbar row, in
        /// pixels.
        /// </summary>
        private const int _scrollbarWidth = 16;				
		#endregion Scroll Area Data Members

#region Constructors
		public PGScrollArea()
            : base()
        {
            _inConstructor = true;

            // create the tablelayout
            _tableLayout = new WF.TableLayoutPanel();
            _tableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            // Adding the table fires OnControlAdded; _inConstructor stops it being treated as the
            // child.
            this.Controls.Add(_tableLayout);
            _tableLayout.ColumnCount = 2;

            // configure the columns
            _tableLayout.ColumnStyles.Add(new WF.ColumnStyle(WF.SizeType.Percent, 100));
            // The first column takes all remaining width; the second is reserved for the vertical
            // bar.
            _tableLayout.ColumnStyles.Add(new WF.ColumnStyle(WF.SizeType.Absolute, _scrollbarWidth));

            _tableLayout.RowCount = 2;

            // configure the rows
            _tableLayout.RowStyles.Add(new WF.RowStyle(WF.SizeType.Percent, 100));
            // The first row takes all remaining height; the second is reserved for the horizontal
            // bar.
            _tableLayout.RowStyles.Add(new WF.RowStyle(WF.SizeType.Absolute, _scrollbarWidth));

            // create the scrollbars
            _vScrollControl = new WF.VScrollBar();
            _vScrollControl.Scroll += new WF.ScrollEventHandler(_vScrollControl_Scroll);
            _vScrollControl.Dock = System.Windows.Forms.DockStyle.Fill;
            _tableLayout.Controls.Add(_vScrollControl, 1, 0);

            _hScrollControl = new WF.HScrollBar();
            _hScrollControl.Scroll += new WF.ScrollEventHandler(_hScrollControl_Scroll);
            _hScrollControl.Dock = System.Windows.Forms.DockStyle.Fill;
            _tableLayout.Controls.Add(_hScrollControl, 0, 1);

            // add the control panel, this will be for the scrollable control. 
            _controlPanel = new WF.Panel();
            _controlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _controlPanel.Size = new System.Drawing.Size();
            _tableLayout.Controls.Add(_controlPanel, 0, 0);

            _vScrollEnabled = true;
            _hScrollEnabled = true;
            _vScrollVisible = false;
            _hScrollVisible = false;

            // set the scrollbars
            SetScrollbars();
            _inConstructor = false;
        }

        public WF.BorderStyle BorderStyle
        {
            get { return this._tableLayout.BorderStyle; }
            set { this._tableLayout.BorderStyle = value; }
        }

        #endregion

        #region Event Handlers

        void _vScrollControl_Scroll(object sender, WF.ScrollEventArgs e)
        {
            if (_childControl != null)
            {
                // Scrolling down by N moves the child up by N. For example, a value of 40 sets Top
                // to -40.
                SetVOffset(-e.NewValue);
            }
        }

        void _hScrollControl_Scroll(object sender, WF.ScrollEventArgs e)
        {
            if (_childControl != null)
            {
                SetHOffset(-e.NewValue);
            }
        }     
        
        void _childControl_Resize(object sender, System.EventArgs e)
        {
            // whenever we are resized check the scrollbars
            _controlPanel.Size = _childControl.Size;
            CheckScrollBars();
        }

	    void _childControl_DockChanged(object sender, System.EventArgs e)
	    {
		    // the child control needs proper docking determined by the scroll area
		    WF.Control control = sender as WF.Control;
		    if (control == null)
		    {
			    return;
		    }
		    // Any dock set from outside is undone, because Fill would defeat scrolling by fitting
		    // the child to the panel.
		    control.Dock = System.Windows.Forms.DockStyle.None;
	    }

        /// <summary>
        /// Any control added after construction becomes the single scrolled child, and it is moved
        /// into the inner panel.
        /// </summary>
        protected override void OnControlAdded(WF.ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (!_inConstructor)
            {
                // Only one child is kept: the previous one is taken out of the panel first. Its
                // Resize and DockChanged handlers stay attached.
                if (_childControl != null)
                {
                    // we already have a child control
                    _controlPanel.Controls.Remove(_childControl);
                }
                // configure the child control
                _childControl = e.Control;
                _childControl.Dock = System.Windows.Forms.DockStyle.None;
                _childControl.Resize += new EventHandler(_childControl_Resize);
                _childControl.DockChanged += new EventHandler(_childControl_DockChanged);
                _controlPanel.Size = _childControl.Size;
                // Adding the child to the panel moves it out of this control's own Controls
                // collection.
                _controlPanel.Controls.Add(_childControl);

                // check the scrollbars
                CheckScrollBars();
            }
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            CheckScrollBars();
        }
        #endregion

        #region Scrollbar Actions
        // Checks all the scrollbar settings and configures accordingly
        protected virtual void CheckScrollBars()
        {
            // This runs from OnResize, which can fire before the constructor has created the
            // panel.
            if (_controlPanel == null)
            {
                // havent been created yet, just get out of here.
                return;
            }

            if (_childControl == null)
            {
                // no child control yet, just wait
                return;
            }
            
            // the size may have changed and the vertical scroll bar affects the horizontal scroll bar visibility
            bool needsUpdate = false;
            // The non-short-circuit | makes both checks run even when the first one reports a
            // change.
            needsUpdate = this.CheckVScrollBar() | needsUpdate;
            needsUpdate = this.CheckHScrollBar() | needsUpdate;

            // Maximums and offsets are set before the layout update, and are based on panel sizes
            // from before the bars were shown or hidden.
            this.SetScrollBarMaximums();
            CheckOffsets();

            if (needsUpdate)
            {
                SetScrollbars();
            }
        }

        // Handles visibility of the Vertical Scroll bar.
        // return true if visibility changed
        private bool CheckVScrollBar()
        {
            bool visibilityChanged = false;
            if (_vScrollPolicy == ScrollBarPolicy.Auto)
            {

                if (_vStretchPolicy == StretchPolicy.Stretch)
                {
                    // if theres room for stretching then stretch our child.
                    this.CheckVStretch();
                }

                // show the scrollbar as soon as the child is taller than the panel
                int diff = _childControl.Height - _controlPanel.Height;
                // Only the Auto policy changes visibility here; AlwaysOn and AlwaysOff are set by
                // the policy setters.
                if (diff > 0 && !_vScrollVisible)
                {
                    // a change is bigger so the scrollbar has been turned off. Turn it back on.
                    _vScrollVisible = true;
                    visibilityChanged = true;
                }
                else if (diff <= 0 && _vScrollVisible)
                {
                    // the child fits so turn the scrollbar off.
                    _vScrollVisible = false;
                    // The bar is reset to 0 when hidden; CheckOffsets then moves the child back to
                    // Top 0.
                    _vScrollControl.Value = 0;
                    visibilityChanged = true;
                }
            }
            return visibilityChanged;
        }

        // Stretches the child control if the control panel is larger
        private void CheckVStretch()
        {
            int panelHeight = _controlPanel.Height;

            if (panelHeight < _vMaxCompression)
            {
                if (_childControl.Height != _vMaxCompression)
                {
                    // the control is smaller than its max compression so clip.. default is 0
                    _childControl.Height = _vMaxCompression;
                }
            }
            else if (panelHeight > _vMaxStretch && _vMaxStretch != 0)
            {
                if (_childControl.Height != _vMaxStretch)
                {
                    // the scroll area is bigger than its max stretch, clip the
                    // controll is already at max.
                    _childControl.Height = _vMaxStretch;
                }
            }
            else if (panelHeight >= _vMaxCompression)
            {
                // there is room so stretch
                if (_vMaxStretch == 0 || panelHeight <= _vMaxStretch)
                {
                    _childControl.Height = panelHeight;
                }
            }
        }

        // Handles visibility of the Horizontal Scroll bar.
        // return true if visibility changed
        private bool CheckHScrollBar()
        {
            bool visibilityChanged = false;
            if (_hScrollPolicy == ScrollBarPolicy.Auto)
            {
                if (_hStretchPolicy == StretchPolicy.Stretch)
                {
                    // if theres room for stretching then stretch our child.
                    this.CheckHStretch();
                }

                int diff = _childControl.Width - _controlPanel.Width;
                if (diff > 0 && !_hScrollVisible)
                {
                    // a change is bigger so the scrollbar has been turned off. Turn it back on.
                    _hScrollVisible = true;

                    // this will cause the vscrollbar to go on and off
                    if (!_vScrollVisible)
                    {
                        CheckVScrollBar();
                    }
                    visibilityChanged = true;
                }
                else if (diff <= 0 && _hScrollVisible)
                {
                    // the child fits so turn the scrollbar off.
                    _hScrollVisible = false;
                    _hScrollControl.Value = 0;
                    visibilityChanged = true;
                }
            }
            return visibilityChanged;
        }

        // Stretches the child control if the control panel is larger
        private void CheckHStretch()
        {
            int panelWidth = _controlPanel.Width;

            if (panelWidth < _hMaxCompression)
            {
                if (_childControl.Width != _hMaxCompression)
                {
                    // the control is smaller than its max compression so clip.. default is 0
                    _childControl.Width = _hMaxCompression;
                }
            }
            else if (panelWidth > _hMaxStretch && _hMaxStretch != 0)
            {
                if (_childControl.Width != _hMaxStretch)
                {
                    // the scroll area is bigger than its max stretch, clip the
                    // controll is already at max.
                    _childControl.Width = _hMaxStretch;
                }
            }
            else if (panelWidth >= _hMaxCompression)
            {
                // there is room so stretch
                if (_hMaxStretch == 0 || panelWidth <= _hMaxStretch)
                {
                    _childControl.Width = panelWidth;
                }
            }
        }

        // Set the scrollbar maximums
        private void SetScrollBarMaximums()
        {
            if (_vScrollVisible)
            {
                this.SetVScrollBarMaximum();
            }
            if (_hScrollVisible)
            {
                this.SetHScrollBarMaximum();
            }
        }

        // sets the maximum for the Vertical scrollbar and determines the enabled state
        private void SetVScrollBarMaximum()
        {
            int panelHeight = _controlPanel.Height;
            // Maximum is the child height minus 1 and LargeChange is the panel height, so the
            // highest reachable value is child minus panel. For example, child 500 and panel 200
            // give Maximum 499, LargeChange 200 and a highest value of 300.
            int childHeight = _childControl.Height - 1;

            _vScrollControl.SmallChange = 5;
            _vScrollControl.Maximum = childHeight;
            _vScrollControl.LargeChange = panelHeight;

            // The _vScrollEnabled flag avoids setting Enabled again when the state has not
            // changed.
            if (panelHeight > childHeight && _vScrollEnabled)
            {
                _vScrollControl.Enabled = false;
                _vScrollEnabled = false;
            }
            else if (panelHeight <= childHeight && !_vScrollEnabled)
            {
                _vScrollControl.Enabled = true;
                _vScrollEnabled = true;
            }
        }

        // Sets the maximum for the Horizontal scroll bar and determines the enabled state
        private void SetHScrollBarMaximum()
        {
            int panelWidth = _controlPanel.Width;
            int childWidth = _childControl.Width - 1;

            _hScrollControl.SmallChange = 5;
            // LargeChange is set before Maximum here; the vertical method uses the reverse order,
            // with the same end result.
            _hScrollControl.LargeChange = panelWidth;
            _hScrollControl.Maximum = childWidth;

            if (panelWidth > childWidth && _hScrollEnabled)
            {
                _hScrollControl.Enabled = false;
                _hScrollEnabled = false;
            }
            else if (panelWidth <= childWidth && !_hScrollEnabled)
            {
                _hScrollControl.Enabled = true;
                _hScrollEnabled = true;
            }
        }      
        
        private void CheckOffsets()
        {
            // check the vertical offset
            if (_vScrollVisible)
            {
                int diff = _childControl.Height - _controlPanel.Height;
                if (diff > -1 && _vScrollControl.Value > diff)
                {
                    _vScrollControl.Value = diff;
                    SetVOffset(-diff);
                }
            }
            else
            {
                // Without a visible bar the child is pinned back to its origin.
                if (_vOffset != 0)
                {
                    SetVOffset(0);
                }
            }

            // check the horizontal offset
            if (_hScrollVisible) 
            {
                int diff = _childControl.Width - _controlPanel.Width;
                if(diff > -1 && _hScrollControl.Value > diff) 
                {
                        _hScrollControl.Value = diff;
                        SetHOffset(-diff);
                }
            }
            else 
            {
                if(_hOffset != 0) 
                {
                    SetHOffset(0);
                }
            }
        }

        private void SetVOffset(int vOffset)
        {
            // The offset is negative or 0, so the child's top edge sits above the panel.
            _childControl.Top = vOffset;
            _vOffset = vOffset;
        }
        private void SetHOffset(int hOffset)
        {
            _childControl.Left = hOffset;
            _hOffset = hOffset;
        }

        // determines the visibilty of the scroll bars and readjusts the 
        // RowSpan and ColumnSpan of the control panel
        private void SetScrollbars()
        {
            if (_vScrollVisible && _hScrollVisible)
            {
                _vScrollControl.Visible = true;
                _hScrollControl.Visible = true;

                _tableLayout.SetRowSpan(_vScrollControl, 1);
                _tableLayout.SetColumnSpan(_hScrollControl, 1);
                _tableLayout.SetRowSpan(_controlPanel, 1);
                _tableLayout.SetColumnSpan(_controlPanel, 1);
            }
            else if (_vScrollVisible)
            {
                _vScrollControl.Visible = true;
                _hScrollControl.Visible = false;

                _tableLayout.SetRowSpan(_vScrollControl, 2);
                _tableLayout.SetColumnSpan(_controlPanel, 1);
                _tableLayout.SetRowSpan(_controlPanel, 2);
            }
            else if (_hScrollVisible)
            {
                _vScrollControl.Visible = false;
                _hScrollControl.Visible = true;

                _tableLayout.SetColumnSpan(_hScrollControl, 2);
                _tableLayout.SetColumnSpan(_controlPanel, 2);
                _tableLayout.SetRowSpan(_controlPanel, 1);
            }
            else
            {
                _vScrollControl.Visible = false;
                _hScrollControl.Visible = false;

                _tableLayout.SetColumnSpan(_controlPanel, 2);
                _tableLayout.SetRowSpan(_controlPanel, 2);
            }

            // The panel size changes with the spans, so the stretch is applied again.
            if (_vStretchPolicy == StretchPolicy.Stretch)
            {
                // if theres room for stretching then stretch our child.
                this.CheckVStretch();
            }
            if (_hStretchPolicy == StretchPolicy.Stretch)
            {
                // if theres room for stretching then stretch our child.
                this.CheckHStretch();
            }
        }
        #endregion

		#region Properties
		public ScrollBarPolicy VScrollPolicy
        {
            get
            {
                return _vScrollPolicy;
            }
            set
            {
                if (value != _vScrollPolicy)
                {
                    _vScrollPolicy = value;
                    // AlwaysOn and AlwaysOff turn stretching off, because stretching sizes the
                    // child to fit and makes a bar pointless.
                    if (_vScrollPolicy == ScrollBarPolicy.AlwaysOn)
                    {
                        _vScrollVisible = true;
                        _vStretchPolicy = StretchPolicy.NoStretch;
                        this.SetScrollbars();
                    }
                    else if (_vScrollPolicy == ScrollBarPolicy.AlwaysOff)
                    {
                        _vScrollVisible = false;
                        _vStretchPolicy = StretchPolicy.NoStretch;
                        this.SetScrollbars();
                    }
                    // CheckScrollBars changes visibility only under Auto, so under the fixed
                    // policies it updates only maximums and offsets.
                    this.CheckScrollBars();
                }
            }
        }
        public ScrollBarPolicy HScrollPolicy
        {
            get
            {
                return _hScrollPolicy;
            }
            set
            {
                if (value != _hScrollPolicy)
                {
                    _hScrollPolicy = value;
                    if (_hScrollPolicy == ScrollBarPolicy.AlwaysOn)
                    {
                        _hScrollVisible = true;
                        _hStretchPolicy = StretchPolicy.NoStretch;
                        this.SetScrollbars();
                    }
                    else if (_hScrollPolicy == ScrollBarPolicy.AlwaysOff)
                    {
                        _hScrollVisible = false;
                        _hStretchPolicy = StretchPolicy.NoStretch;
                        this.SetScrollbars();
                    }
                    this.CheckScrollBars();
                }
            }
        }
        public StretchPolicy VStretchPolicy
        {
            get
            {
                return _vStretchPolicy;
            }
            set
            {
                if (value != _vStretchPolicy)
                {
                    _vStretchPolicy = value;
                    if (_vStretchPolicy == StretchPolicy.Stretch)
                    {
                        // set the VScrollPolicy back to auto as they conflict
                        _vScrollPolicy = ScrollBarPolicy.Auto;
                    }
                    this.CheckScrollBars();
                }
            }
        }
        public int VMaximumCompression
        {
            get
            {
                return _vMaxCompression;
            }
            set
            {
                if (value != _vMaxCompression)
                {
                    if (value < 0)
                    {
                        // Only the compression limit is validated; 0 means no lower limit.
                        throw new ArgumentOutOfRangeException("VMaximumCompression");
                    }

                    // Compression is kept below stretch. For example, stretch 100 and compression
                    // 150 push stretch to 151.
                    if (_vMaxStretch != 0 && value >= _vMaxStretch)
                    {
                        // it there is a stretch and it is less than what this value would be then move it.
                        this.VMaximumStretch = value + 1;
                    }
                    _vMaxCompression = value;
                    this.CheckScrollBars();
                }
            }
        }
        public int VMaximumStretch
        {
            get
            {
                return _vMaxStretch;
            }
            set
            {
                if (value != _vMaxStretch)
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("VMaximumStretch");
                    }

                    // Stretch is kept above compression by moving compression to value - 1. A
                    // value of 0 means no limit, so compression stays.
                    if (value != 0 && _vMaxCompression != 0 && value <= _vMaxCompression)
                    {
                        // it there is a stretch and it is less than what this value would be then move it.
                        this.VMaximumCompression = value - 1;
                    }
                    _vMaxStretch = value;
                    this.CheckScrollBars();
                }
            }
        }
        public StretchPolicy HStretchPolicy
        {
            get
            {
                return _hStretchPolicy;
            }
            set
            {
                if (value != _hStretchPolicy)
                {
                    _hStretchPolicy = value;
                    if (_hStretchPolicy == StretchPolicy.Stretch)
                    {
                        // set the HScrollPolicy back to auto as they conflict
                        _hScrollPolicy = ScrollBarPolicy.Auto;
                    }
                    this.CheckScrollBars();
                }
            }
        }
        public int HMaximumCompression
        {
            get
            {
                return _hMaxCompression;
            }
            set
            {
                if (value != _hMaxCompression)
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("HMaximumCompression");
                    }

                    if (_hMaxStretch != 0 && value >= _hMaxStretch)
                    {
                        // it there is a stretch and it is less than what this value would be then move it.
                        this.HMaximumStretch = value + 1;
                    }
                    _hMaxCompression = value;
                    this.CheckScrollBars();
                }
            }
        }
        public int HMaximumStretch
        {
            get
            {
                return _hMaxStretch;
            }
            set
            {
                if (value != _hMaxStretch)
                {
                    if (value < 0)
                    {
                        throw new ArgumentOutOfRangeException("HMaximumStretch");
                    }
                    if (value != 0 && _hMaxCompression != 0 && value <= _hMaxCompression)
                    {
                        // it there is a stretch and it is less than what this value would be then move it.
                        this.HMaximumCompression = value - 1;
                    }
                    _hMaxStretch = value;
                    this.CheckScrollBars();
                }
            }
        }
        #endregion

    }
}
