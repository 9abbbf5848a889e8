/*
 * A pod is a 200 by 150, non-resizable dialog. Its content is a table layout holding a header, an
 * optional one-button header toolbar, the pod toolbar and the main control. Adding a pod through
 * PodCollection gives it a PodManager. Until that happens, changes that would need a relayout (a
 * new main control, expanding or collapsing, the main control's preferred size changing) skip the
 * manager call. The toolbar row is hidden while the pod toolbar has no buttons and auto-sizes once
 * it has one.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.PodsAndExplorers
{
    /// <summary>Represents a pod that can display containing other user controls for Melmedex' user interface.</summary>
    public class Pod : PodExplorerBase
    {
        #region Member Variables

        private PodManager              _parentPodManager;

        /// <summary>
        /// The cell positions are row then column, matching the Controls.Add calls below.
        /// </summary>
        private TableLayoutPanel        _tableLayout; // [0,0]--Header; [0,1]--HeaderToolBar; [1,0]--PodToolBar; [2,0]--MainControl
        
        private PodHeader               _podHeader;
        private ToolBar                 _podHeaderToolBar;
        private ToolBar                 _podToolBar;

        #endregion

        #region Constructors, destructor, and finalizer methods

        public Pod() : base()
        {
            Size = new Size(200, 150);
            Resizable = ResizeDirections.None;

            // Column 1 and row 1 start at absolute 0, so they take no space until a header button
            // or a toolbar button exists. Row 2 takes the remaining height for the main control.
            _tableLayout = new TableLayoutPanel();
            _tableLayout.Columns.Add(TableLayoutSizeType.Percent, 100);
            _tableLayout.Columns.Add(TableLayoutSizeType.Absolute, 0);
            _tableLayout.Rows.Add(TableLayoutSizeType.AutoSize, 0);
            _tableLayout.Rows.Add(TableLayoutSizeType.Absolute, 0);
            _tableLayout.Rows.Add(TableLayoutSizeType.Percent, 100);
            SetControl(_tableLayout);

            _podHeader = new PodHeader(this);
            _tableLayout.Controls.Add(_podHeader, 0, 0);

            _podToolBar = new ToolBar();
            _tableLayout.Controls.Add(_podToolBar, 1, 0, 1, 2);
            // These handlers switch row 1 between hidden and auto-sized as buttons come and go.
            _podToolBar.ButtonAdded += new EventDelegate(_podToolBar_ButtonAdded);
            _podToolBar.ButtonRemoved += new EventDelegate(_podToolBar_ButtonRemoved);
        }

        /// <summary>
        /// The title is forwarded through the base Text property to the header, which measures and
        /// repaints it.
        /// </summary>
        public Pod(string text) : this()
        {
            Text = text;
        }        

        #endregion

        #region Public members

        public override ToolBar ToolBar
        {
            get { return _podToolBar; }
        }

        public PodManager ParentPodManager
        {
            get { return _parentPodManager; }
        }

        public override Control MainControl
        {
            set
            {
                if (value != MainControl)
                {
                    // Detaching must happen before base.MainControl changes, because
                    // DetachHandlersToMainControl reads MainControl. Doing it afterwards would
                    // leave the old control's handler attached.
                    DetachHandlersToMainControl();

                    base.MainControl = value;
                    _tableLayout.Controls.Add(value, 2, 0, 1, 2);

                    // The pod may not have been added to a pod manager yet, so we need to check for null before invoking a method on the pod manager.
                    if (_parentPodManager != null)
                        _parentPodManager.InvalidateLayout();

                    // Runs after the base setter so the handler attaches to the new control.
                    AttachHandlersToMainControl();
                }
            }
        }

        /// <summary>
        /// Through a Pod reference this always throws. Content goes in through MainControl, ToolBar
        /// or HeaderButton instead.
        /// </summary>
        public new ControlCollection Controls
        {
            get { throw new System.NotSupportedException(); }
        }

        public ToolBarButtonBase HeaderButton
        {
            get
            {
                // Cell [0,1] is empty until a header button has been set. When it is filled, the
                // header toolbar's first button is the header button.
                if (_tableLayout.Controls[0, 1] == null)
                    return null;
                else
                    return ((ToolBar)_tableLayout.Controls[0, 1]).Buttons[0];
            }
            set
            {
                // Setting the current value again, including null when there is no header toolbar,
                // does nothing.
                if (value != HeaderButton)
                {
                    if (value == null)
                    {
                        // If the header button is being set to null, there's no point in keeping the header toolbar around.
                        _tableLayout.Controls.Remove(_podHeaderToolBar);
                        // Collapsing column 1 and row 0 to 0 gives their space back to the header.
                        _tableLayout.Columns[1].Value = 0;
                        _tableLayout.Rows[0].Value = 0;
                        _podHeaderToolBar.Dispose();
                        _podHeaderToolBar = null;
                    }
                    else
                    {
                        // The header toolbar is created on first use. Column 1 becomes 48 pixels
                        // wide, and row 0 takes the toolbar's height.
                        if (_podHeaderToolBar == null)
                        {
                            _podHeaderToolBar = new ToolBar();
                            _tableLayout.Columns[1].Value = 48;
                            _tableLayout.Rows[0].Value = _podHeaderToolBar.ToolBarHeight;
                            _tableLayout.Controls.Add(_podHeaderToolBar, 0, 1);
                        }
                        
                        // We need to update the button itself.
                        if (_podHeaderToolBar.Buttons.Count > 0)
                            _podHeaderToolBar.Buttons.Clear();
                        // Clearing first keeps exactly one button, so the getter's Buttons[0] is
                        // always the current header button.
                        _podHeaderToolBar.Buttons.Add(value);
                    }
                }
            }
        }

        public override Size PreferredSize
        {
            get
            {
                // Eight pixels are added to each side. For example, a 180 by 120 table gives 188
                // by 128. PodManager then caps the width at 300.
                Size result = _tableLayout.PreferredSize;
                result.Width += 8;
                result.Height += 8;
                return result;
            }
        }

        #endregion

        #region Internal members

        /// <summary>
        /// PodCollection sets this on add and clears it to null on remove.
        /// </summary>
        internal void InternalSetParentPodManager(PodManager parentPodManager)
        {
            _parentPodManager = parentPodManager;
        }

        #endregion

        #region Protected members

        protected override PodExplorerHeaderBase Header
        {
            get { return _podHeader; }
        }

        protected override TableLayoutPanel MainTableLayout
        {
            get { return _tableLayout; }
        }

        #endregion

        #region Private and event handler members

        protected override void OnExpanded(EventArgs args)
        {
            // The base call first sets Height to the cached expanded height. The relayout then
            // restacks the pods below.
            base.OnExpanded(args);

            if (_parentPodManager != null)
                _parentPodManager.InvalidateLayout();
        }

        protected override void OnCollapsed(EventArgs args)
        {
            // The base call first sets Height to the collapsed height, so the relayout sees the
            // smaller pod.
            base.OnCollapsed(args);

            if (_parentPodManager != null)
                _parentPodManager.InvalidateLayout();
        }

        /// <summary>
        /// Only a ScrollableControl main control reports preferred-size changes. Any other control
        /// does not trigger a relayout when its content changes.
        /// </summary>
        private void AttachHandlersToMainControl()
        {
            // Pod controls are always laid out with a pod manager.
            if (MainControl != null && MainControl is ScrollableControl)
                ((ScrollableControl)MainControl).PreferredSizeChanged += new System.EventHandler(MainControl_PreferredSizeChanged);
        }

        private void DetachHandlersToMainControl()
        {
            // Pod controls are always laid out with a pod manager.
            if (MainControl != null && MainControl is ScrollableControl)
                ((ScrollableControl)MainControl).PreferredSizeChanged -= new System.EventHandler(MainControl_PreferredSizeChanged);
        }

        private void MainControl_PreferredSizeChanged(object sender, System.EventArgs e)
        {
            // Pod controls are always laid out with a pod manager.
            if (_parentPodManager != null)
                _parentPodManager.InvalidateLayout();
        }

        private void _podToolBar_ButtonRemoved(object sender, EventArgs args)
        {
            // Row 1 goes back to absolute size only when the last button is removed.
            if (_podToolBar.Buttons.Count == 0)
            {
                _tableLayout.Rows[1].SizeType = TableLayoutSizeType.Absolute;
            }
        }

        private void _podToolBar_ButtonAdded(object sender, EventArgs args)
        {
            _tableLayout.Rows[1].SizeType = TableLayoutSizeType.AutoSize;
        }

        #endregion
    }
}
