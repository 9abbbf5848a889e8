using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;
using System;

namespace Melmedex.UI.Toolkit.PodsAndExplorers
{
    /// <summary>
    /// <para>
    /// Represents the <b>ToolBar</b> control.  ToolBar represents an area on an Melmedex UI Toolkit pod
    /// that contains tool bar buttons, which represent actions that the end user can initiate.
    /// The ToolBar is can be instantiated standalone or via a Pod.
    /// </para>
    /// </summary>
    public class ToolBar : UserControl
    {
        /// <summary>
        /// Layout and hit-testing walk this collection in index order, so a lower index always sits
        /// further left.
        /// </summary>
        private ToolBarButtonCollection _buttons;

        private ToolBarControlState _defaultControlState;
        private ToolBarControlState _currentControlState;

        //==============
        // CONSTRUCTORS
        //==============

        internal ToolBar()
            : base()
        {
            _buttons = new ToolBarButtonCollection(this);
            // Both fields start on the same state object; RevertToDefaultControlState returns to
            // it after another state has taken over mediation.
            _defaultControlState = _currentControlState = new PodToolBarDefaultState(this);
        }

        //============
        // PROPERTIES
        //============

        /// <summary>
        /// Gets the buttons contained in the tool bar.
        /// </summary>
        public ToolBarButtonCollection Buttons
        {
            get { return _buttons; }
        }

        /// <summary>
        /// Returns the <c>ToolBarButton</c> object corresponding to a specified point.
        /// </summary>
        /// <param name="pt">Point to get the button for.</param>
        /// <returns>The tool bar button at the location denoted by <paramref name="pt"/>; otherwise <b>null</b>
        /// is returned if no tool bar button is found at the specified location.</returns>
        public ToolBarButtonBase GetButtonAtPoint(Point pt)
        {
            // The first match in collection order wins; buttons that are not visible sit at
            // -100,-100 with a size that still counts, so a point there could return one.
            foreach (ToolBarButtonBase button in this.Buttons)
            {
                if (button.Bounds.Contains(pt))
                    return button;
            }
            return null;
        }

        #region IControl Implementation

        /// <summary>
        /// Gets the preferred size of the tool bar.  The preferred size will be the minimum
        /// exact width and height needed to contain the ToolBar contents.
        /// </summary>
        public override Melmedex.UI.Toolkit.Drawing.Size PreferredSize
        {
            get
            {
                Melmedex.UI.Toolkit.Drawing.Size prefSize = Melmedex.UI.Toolkit.Drawing.Size.Empty;
                int prefHeight = 0, prefWidth = 0;

                foreach (ToolBarButtonBase button in this.Buttons)
                {
                    // Height is taken from every button, visible or not, so a hidden button with
                    // tall text still raises the tool bar's preferred height.
                    Melmedex.UI.Toolkit.Drawing.Size buttonSize = button.GetPreferredSize(ToolBarDisplayMode.ImageAndText);

                    if (button.Visible)
                        prefWidth += buttonSize.Width;

                    if (buttonSize.Height > prefHeight)
                        prefHeight = buttonSize.Height;
                }

                // An empty tool bar, or one with only hidden buttons, still reports 22 pixels so
                // it never collapses to zero width.
                if (prefWidth != 0)
                    prefSize.Width = prefWidth;
                else
                    prefSize.Width = 22;

                if (prefHeight != 0)
                    prefSize.Height = prefHeight;
                else
                    prefSize.Height = 22;

                // Two extra pixels of height are added after the fallback, so an empty tool bar
                // reports 22 by 24.
                prefSize.Height += 2;

                return prefSize;
            }
        }

        #endregion

        #region IToolBar Implementation

        /// <summary>
        /// Gets the preferred size of the tool bar for a given width.
        /// </summary>
        /// <param name="widthHint">Hint of the width of the pod.  Used to determine what
        /// DisplayModes to use for the tool bar.</param>
        /// <returns>The width needed by the buttons and the tool bar height.</returns>
        public Melmedex.UI.Toolkit.Drawing.Size GetPreferredSize(int widthHint)
        {
            // This is only a measuring pass; passing false leaves every button's display mode as
            // it is.
            int prefWidth = CheckDisplayModes(widthHint, false);
            // Height here is the fixed 24 from ToolBarHeight, not the tallest button as in
            // PreferredSize.
            int prefHeight = this.ToolBarHeight;

            return new Melmedex.UI.Toolkit.Drawing.Size(prefWidth, prefHeight);
        }


        #endregion
        
        internal int ToolBarHeight
        {
            get { return 24; }
        }

        internal void ProcessButtonAdded(EventArgs args)
        {
            this.OnButtonAdded(args);
        }

        internal void ProcessButtonRemoved(EventArgs args)
        {
            this.OnButtonRemoved(args);   
        }
        
        protected override void OnSizeChanged(SizeChangedEventArgs args)
        {
            base.OnSizeChanged(args);

            // Every resize recomputes display modes against the new width, so buttons drop or
            // regain their text as the tool bar narrows or widens.
            LayoutButtons();    
        }

        protected override void OnPaint(Melmedex.UI.Toolkit.Drawing.PaintEventArgs args)
        {
            base.OnPaint(args);
            
            // Painting and all input below are forwarded to whichever control state is current, so
            // swapping CurrentControlState changes how the whole tool bar responds.
            this.CurrentControlState.OnPaint(args);
        }

        protected override void OnMouseEnter(EventArgs args)
        {
            // Mouse events reach the current state before the base handlers and their public
            // events run.
            this.CurrentControlState.OnMouseEnter(args);

            base.OnMouseEnter(args);
        }

        protected override void OnMouseLeave(EventArgs args)
        {
            this.CurrentControlState.OnMouseLeave(args);

            base.OnMouseLeave(args);
        }

        protected override void OnMouseDown(MouseEventArgs args)
        {
            this.CurrentControlState.OnMouseDown(args);

            base.OnMouseDown(args);
        }

        protected override void OnMouseUp(MouseEventArgs args)
        {
            this.CurrentControlState.OnMouseUp(args);

            base.OnMouseUp(args);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs args)
        {
            this.CurrentControlState.OnMouseDoubleClick(args);

            base.OnMouseDoubleClick(args);
        }

        protected override void OnMouseMove(MouseEventArgs args)
        {
            this.CurrentControlState.OnMouseMove(args);

            base.OnMouseMove(args);
        }

        protected override void OnKeyDown(KeyEventArgs args)
        {
            // Key events run the base handler first so a subscriber can set SuppressKeyPress or
            // Handled and keep the key from the current state.
            base.OnKeyDown(args);

            if (!args.SuppressKeyPress)
                this.CurrentControlState.OnKeyDown(args);
        }

        protected override void OnKeyPress(KeyPressEventArgs args)
        {
            base.OnKeyPress(args);

            if (!args.Handled)
                this.CurrentControlState.OnKeyPress(args);
        }

        protected override void OnKeyUp(KeyEventArgs args)
        {
            base.OnKeyUp(args);

            if (!args.SuppressKeyPress)
                this.CurrentControlState.OnKeyUp(args);
        }

        protected override void OnGotFocus(EventArgs args)
        {
            this.CurrentControlState.OnGotFocus(args);

            base.OnGotFocus(args);
        }

        protected override void OnLostFocus(EventArgs args)
        {
            this.CurrentControlState.OnLostFocus(args);

            base.OnLostFocus(args);
        }

        protected override void OnDragEnter(DragEventArgs args)
        {
            // Drag enter is not forwarded to the control state, unlike leave, move and drop.
            base.OnDragEnter(args);
        }

        protected override void OnDragLeave(EventArgs args)
        {
            // Drag events reach the current state only after the base handlers have run.
            base.OnDragLeave(args);

            this.CurrentControlState.OnDragLeave(args);
        }

        protected override void OnDragMove(DragEventArgs args)
        {
            base.OnDragMove(args);
            
            this.CurrentControlState.OnDragMove(args);
        }

        protected override void OnDragDrop(DragEventArgs args)
        {
            base.OnDragDrop(args);

            this.CurrentControlState.OnDragDrop(args);
        }

        /// <summary>
        /// OnButtonAdded event (fires after a button is added to the collection of buttons).
        /// Derived classes that override this method should call the same method in their
        /// base class or the <c>ButtonAdded</c> event will not fire appropriately).
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnButtonAdded(EventArgs args)
        {
            if (ButtonAdded != null)
                ButtonAdded(this, args);
        }

        /// <summary>
        /// OnButtonRemoved event (fires after a button is removed from the collection of buttons).
        /// Derived classes that override this method should call the same method in their
        /// base class or the <c>ButtonRemoved</c> event will not fire appropriately).
        /// </summary>
        /// <param name="args">EventArguments</param>
        protected virtual void OnButtonRemoved(EventArgs args)
        {
            if (ButtonRemoved != null)
                ButtonRemoved(this, args);
        }

        /// <summary>
        /// OnPreferredSizeChanged event (fires after the preferred size of the control changes).
        /// Derived classes that override this method should call the same method in their
        /// base class or the <c>PreferredSizeChanged</c> event will not fire appropriately).
        /// </summary>
        /// <param name="args">Event arguments.</param>
	    protected virtual void OnPreferredSizeChanged(EventArgs args)
        {
            if (PreferredSizeChanged != null)
                PreferredSizeChanged(this, args);
        }
        
        /// <summary>
        /// The current control state (the control state that is currently mediating events).
        /// </summary>
        internal ToolBarControlState CurrentControlState
        {
            get { return _currentControlState; }
            // Nothing here checks for null; a null state would fail on the next paint or input
            // event.
            set { _currentControlState = value; }
        }

        /// <summary>
        /// Reverts the current control state to the pod's default control state
        /// (used when the mediating control state has finished its processing).
        /// </summary>
        internal void RevertToDefaultControlState()
        {
            _currentControlState = _defaultControlState;
        }

        internal void LayoutButtons(bool preferredSizeChanged)
        {
            this.LayoutButtons();

            // Pass true only when a button's measured size may have changed; the event is raised
            // after layout so listeners read the new widths.
            if (preferredSizeChanged)
                OnPreferredSizeChanged(new EventArgs());
        }

        internal void LayoutButtons()
        {
            // Display modes must be set before locations, because each button's width, and so the
            // next button's X, depends on its mode.
            CheckDisplayModes(this.Width, true);
            UpdateButtonLocations();
        }

        /*
         *  It's possible that the supplied maxWidth isn't going to fit all of the buttons,
         *  so some of them will have to be drawn as images only (no text).  Drawing the buttons
         *  as images only will reduce the width of the tool bar down to what is shown on the
         *  screen.  Drawing the buttons as image only will preferably occur for buttons
         *  closest to the right side of the screen.
         *
         *  Parameters:
         *
         *      maxWidth            - maximum width of the tool bar window (used to determine
         *                            if some buttons need to be drawn as image-only
         *
         *      setDisplayModes     - whether or not to actually change the display modes
         *                            of the buttons.  This method is called once to check
         *                            whether or not the controls will fit, and then it
         *                            is called a second time to actually set the display
         *                            modes for the buttons.
         *
         *  Returns: how many pixels wide this tool bar should be (is either
         *  the maximum width, or the collective widths of the buttons, if
         *  expanding the tool bar to maxWidth would create some empty space).
         */
        private int CheckDisplayModes(int maxWidth, bool setDisplayModes)
        {
            // Both arrays are indexed like Buttons; widths are for the mode chosen so far,
            // starting with image and text.
            ToolBarDisplayMode[] displayMode = new ToolBarDisplayMode[this.Buttons.Count];
            int[] displayWidth = new int[this.Buttons.Count];
            int totalWidth = 0;

            for (int i = 0; i < this.Buttons.Count; i++)
            {
                ToolBarButtonBase button = this.Buttons[i];

                displayWidth[i] = button.GetPreferredSize(ToolBar.ToolBarDisplayMode.ImageAndText).Width;
                
                // button that isn't visible will have a width of 0,
                // so it won't contribute to the totalWidth
                if (button.Visible)
                    totalWidth += displayWidth[i];

                // assume that everything needs to be drawn in Image and Text mode initially
                displayMode[i] = ToolBarDisplayMode.ImageAndText;
            }

            // Example: three 60-pixel buttons with a 150-pixel limit total 180; if the image-only
            // width is 24, dropping text from the rightmost gives 144, which fits, so only that
            // one changes.
            if (totalWidth > maxWidth)
            {
                // if the total width is bigger than the width that this tool bar is
                // supposed to be, we will try to draw buttons that are closer to the right
                // as image-only

                for (int i = this.Buttons.Count - 1; i >= 0; i--)
                {
                    ToolBarButtonBase button = this.Buttons[i];

                    // if the button doesn't have an image associated with it, then it can't be drawn
                    // as image only, so we have to draw it in whatever format works

                    // if the button isn't visible, it won't affect the total width,
                    // so although we should iterate over it (for the display modes),
                    // don't bother checking it to see if it should be ImageOnly
                    if ((button.Image != null) && (button.Visible))
                    {
                        totalWidth -= displayWidth[i];

                        // get the width of the display of the button in Image mode only
                        displayWidth[i] = button.GetPreferredSize(ToolBar.ToolBarDisplayMode.Image).Width;

                        totalWidth += displayWidth[i];
                        
                        displayMode[i] = ToolBarDisplayMode.Image;

                        // Stopping at the first fit keeps text on as many left-hand buttons as
                        // possible.
                        if (totalWidth <= maxWidth)
                            break;
                    }
                }
            }

            // Assigning DisplayMode also resets each button's cached size, which
            // UpdateButtonLocations then reads through Bounds.
            if (setDisplayModes)
            {
                for (int i = 0; i < this.Buttons.Count; i++)
                    this.Buttons[i].DisplayMode = displayMode[i];
            }

            // This is the sum of visible widths after shrinking, not maxWidth, so it is smaller
            // when the buttons leave spare room.
            return totalWidth;
        }


        /*
         *  Sets the locations for all the buttons in the collection (presumably
         *  this will occur after the display mode of each button has been set).
         */
        private void UpdateButtonLocations()
        {
            // Buttons start one pixel in from the left edge and sit at the top with no vertical
            // offset.
            int nextX = 1;
            int nextY = 0;

            foreach (ToolBarButtonBase button in this.Buttons)
            {
                // silly to waste time positioning buttons that aren't visible -
                // just set them somewhere off the tool bar, so that no drawing occurs
                // for them when they are suppose to be not visible

                if (!button.Visible)
                {
                    // Hidden buttons keep their size but are parked outside the visible area.
                    button.Location = new Melmedex.UI.Toolkit.Drawing.Point(
                        -100, -100);
                    continue;
                }

                button.Location = new Melmedex.UI.Toolkit.Drawing.Point(nextX, nextY);

                // Each visible button starts where the previous one's width ends, with no gap
                // between them.
                nextX += button.Bounds.Width;
            }
        }

        //========
        // EVENTS
        //========

        /// <summary>
        /// Event that fires when the preferred size of the tool bar changes.
        /// </summary>
        public event System.EventHandler PreferredSizeChanged;

        /// <summary>
        /// Event that fires when a new button is added to the tool bar
        /// </summary>
        public event EventDelegate ButtonAdded;

        /// <summary>
        /// Event that fires when a button is removed from the tool bar
        /// </summary>
        public event EventDelegate ButtonRemoved;

        public enum ToolBarDisplayMode
        {
            Image,
            ImageAndText,
            TextBeside = ImageAndText
        }
    }
}
