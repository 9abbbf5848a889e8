using System.Collections.Generic;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.FlowControl.ControlStates
{
    /// <summary>
    /// Abstract class defining the interface for the state machine for the FlowControl.
    /// </summary>
    abstract class ControlState
    {
        /// <summary>
        /// All states built from one another share this parent, the block and link lists, the
        /// selection lists and the matrix by reference, so a change made in any state stays in
        /// effect after a state switch.
        /// </summary>
        protected FlowControl _parent;
        /// <summary>
        /// List order is the Z-order: later entries are drawn on top and are found first by hit
        /// tests.
        /// </summary>
        protected List<Block> _blocks;
        protected List<Link> _links;
        protected Block _highlightedBlock;
        protected Link _highlightedLink;
        protected List<Block> _selectedBlocks;
        protected List<Link> _selectedLinks;
        /// <summary>
        /// Snapshot of the selection at the last FireSelectionChangedEvent, used to compute what
        /// was added and removed since then.
        /// </summary>
        protected List<Block> _previouslySelectedBlocks;
        protected List<Link> _previouslySelectedLinks;
        /// <summary>
        /// Maps world coordinates to control coordinates; zoom and pan change it in place, so every
        /// state holding it sees the change.
        /// </summary>
        protected Matrix _matrix;

        #region Construction
        /// <summary>
        /// Constructor. Sets up the Flow and Parent parameters.
        /// </summary>
        /// <param name="parentControl">Parent <see cref="FlowControl"/>.</param>
        /// <param name="blocks">List of all the Blocks in the control.</param>
        /// <param name="links">List of all the Links in the control.</param>
        internal ControlState(FlowControl parentControl, List<Block> blocks, List<Link> links)
        {
            _parent = parentControl;

            _blocks = blocks;
            _links = links;

            _selectedBlocks = new List<Block>();
            _selectedLinks = new List<Link>();
            _previouslySelectedBlocks = new List<Block>();
            _previouslySelectedLinks = new List<Link>();

            _matrix = new Matrix();
        }

        /// <summary>
        /// Constructor. Sets up the state machine from an existing state.
        /// </summary>
        /// <param name="currentState">Current state of the state machine.</param>
        protected ControlState(ControlState currentState)
        {
            _parent = currentState._parent;
            _blocks = currentState._blocks;
            _links = currentState._links;
            // The same list instances are passed on rather than copied, so selection survives
            // entering and leaving drag and tooltip states.
            _selectedBlocks = currentState._selectedBlocks;
            _selectedLinks = currentState._selectedLinks;
            _previouslySelectedBlocks = currentState._previouslySelectedBlocks;
            _previouslySelectedLinks = currentState._previouslySelectedLinks;
            _matrix = currentState._matrix;
        }
        #endregion

        #region Internal Properties
        internal Block[] SelectedBlocks
        {
            // Returns a copy, so callers cannot change the internal selection through it.
            get { return _selectedBlocks.ToArray(); }
        }

        internal Link[] SelectedLinks
        {
            get { return _selectedLinks.ToArray(); }
        }

        internal Block HighlightedBlock
        {
            get { return _highlightedBlock; }
        }

        internal Link HighlightedLink
        {
            get { return _highlightedLink; }
        }

        #endregion
        #region Control Message Notifications
        /// <summary>
        /// Handle the control's Paint notification
        /// </summary>
        /// <param name="args">PaintEventArgs object</param>
        internal virtual void OnPaint(PaintEventArgs args)
        {
            //Set the transformation matrix
            args.Graphics.Transform = _matrix;
            args.Graphics.Antialiasing = true;

            //Render the links and blocks in appropriate order
            // to ensure blocks appear on top of links.
            foreach (var link in _links)
            {
                // Links are drawn first so that blocks, drawn afterwards, cover them.
                link.DrawLink(args.Graphics);
            }

            foreach (var block in _blocks)
            {
                block.DrawBlock(args.Graphics);
            }

        }

        /// <summary>
        /// Mouse move notification
        /// </summary>
        /// <param name="e">WorldMouseEventArgs</param>
        internal virtual void OnMouseMove(WorldMouseEventArgs e) { }

        /// <summary>
        /// Mouse down notification
        /// </summary>
        /// <param name="e">WorldMouseEventArgs</param>
        internal virtual void OnMouseDown(WorldMouseEventArgs e) { }

        /// <summary>
        /// Mouse up notification
        /// </summary>
        /// <param name="e">WorldMouseEventArgs</param>
        internal virtual void OnMouseUp(WorldMouseEventArgs e) { }

        internal virtual void OnMouseWheel(WorldMouseEventArgs e)
        {
            // One notch of 120 gives s = 1, so a single notch scales by 1/0.95 (about 1.053) going
            // in and 0.95 going out.
            double s = (1.0 * e.Delta) / 120.0;

            double ScaleFactor = 1.0;
            if(s < 0.0)
            {
                // For |s| > 1 this divides, so two notches out give 0.95 / 2 = 0.475 rather than
                // 0.95 squared; a zero delta leaves the scale at 1.
                ScaleFactor = (s > -1.0) ? System.Math.Pow(0.95, -s) : 0.95 / System.Math.Abs(s);
            }
            else if(s > 0.0)
            {
                ScaleFactor = (s < 1.0) ? System.Math.Pow(1 / 0.95, s) : (1 / 0.95) * s;
            }

            // The world point under the cursor is taken before and after scaling, and the matrix
            // is translated by the difference, so the point under the cursor stays fixed while
            // zooming.
            PointF TranslatePoint1 = this.TransformToWorldPoint(e.OriginalLocation);
           _matrix.Scale((float)ScaleFactor, (float)ScaleFactor);
            PointF TranslatePoint2 = this.TransformToWorldPoint(e.OriginalLocation);
            _matrix.Translate((TranslatePoint2.X - TranslatePoint1.X), (TranslatePoint2.Y - TranslatePoint1.Y));
            _parent.Invalidate();
            
            }


        /// <summary>
        /// Loops through the Blocks to find the topmost Block at a given point
        /// </summary>
        /// <param name="point">The point to search for a block.</param>
        /// <returns>The topmost Block at 'point', or null if there is none.</returns>
        internal Block GetBlockAt(PointF point)
        {
            // Walks from the end of the list because later blocks are drawn on top; the first hit
            // is the topmost block.
            for (int i = _blocks.Count - 1; i > -1; i--)
            {
                var block = _blocks[i];
                if (block.HitDetect(point))
                {
                    return block;
                }
            }
            return null;
        }

        /// <summary>
        /// Loops through the Links to find the topmost Link at a given point
        /// </summary>
        /// <param name="point">The point to search for a link.</param>
        /// <returns>The topmost Link at 'point', or null if there is none.</returns>
        internal Link GetLinkAt(PointF point)
        {
            for (int i = _links.Count - 1; i > -1; i--)
            {
                var link = _links[i];
                if (link.HitDetect(point))
                {
                    return link;
                }
            }
            return null;
        }

        internal virtual void ShowToolTip(Block block) { }

        internal virtual void ShowToolTip(Link link) { }
        #endregion

        #region Selection
        protected void SetHighlightedBlock(Block block)
        {
            // Returning early on no change avoids a redundant repaint.
            if (_highlightedBlock == block)
                return;

            if (_highlightedBlock != null)
            {
                _highlightedBlock.SetHighlighted = false;
            }

            if (block != null)
            {
                // A block and a link are never highlighted together; highlighting one clears the
                // other.
                SetHighlightedLink(null);
                block.SetHighlighted = true;
            }

            _highlightedBlock = block;

            _parent.Invalidate();
        }

        protected void ClearSelectedBlocks(bool refreshControl)
        {
            foreach (var block in _selectedBlocks)
            {
                block.SetSelected = false;
            }

            _selectedBlocks.Clear();

            if (refreshControl)
                _parent.Invalidate();
        }

        /// <summary>
        /// Replaces the whole selection with this one block; selecting a block also clears any
        /// selected links.
        /// </summary>
        protected void SelectBlock(Block block)
        {
            ClearSelectedBlocks(false);
            ClearSelectedLinks(false);

            block.SetSelected = true;
            _selectedBlocks.Add(block);

            _parent.Invalidate();
        }

        protected void SetHighlightedLink(Link link)
        {
            if (_highlightedLink == link)
                return;

            if (_highlightedLink != null)
            {
                _highlightedLink.SetHighlighted = false;
            }

            if (link != null)
            {
                // The two highlight setters call each other only with null, and null is not passed
                // on again, so the mutual recursion stops after one step.
                SetHighlightedBlock(null);
                link.SetHighlighted = true;
            }

            _highlightedLink = link;

            _parent.Invalidate();
        }

        protected void ClearSelectedLinks(bool refreshControl)
        {
            foreach (var link in _selectedLinks)
            {
                link.SetSelected = false;
            }

            _selectedLinks.Clear();

            if (refreshControl)
                _parent.Invalidate();
        }

        /// <summary>
        /// Replaces the whole selection with this one link and clears any selected blocks.
        /// </summary>
        protected void SelectLink(Link link)
        {
            ClearSelectedBlocks(false);
            ClearSelectedLinks(false);

            link.SetSelected = true;
            _selectedLinks.Add(link);

            _parent.Invalidate();
        }

        /// <summary>
        /// Compares the current selection with the snapshot and raises SelectionChanged only when
        /// something was added or removed.
        /// </summary>
        protected void FireSelectionChangedEvent()
        {
            var args = new FlowControlSelectionChangedEventArgs();

            args.SetSelectedBlocks = _selectedBlocks.ToArray();
            args.SetSelectedLinks = _selectedLinks.ToArray();

            var addedBlocks = new List<Block>();
            var addedLinks = new List<Link>();

            foreach (var block in _selectedBlocks)
            {
                // Entries still selected are taken out of the snapshot, so whatever is left in it
                // afterwards is the removed set.
                int index = _previouslySelectedBlocks.IndexOf(block);

                if (index < 0)
                    addedBlocks.Add(block);
                else
                    _previouslySelectedBlocks.RemoveAt(index);
            }
            args.SetAddedBlocks = addedBlocks.ToArray();
            args.SetRemovedBlocks = _previouslySelectedBlocks.ToArray();

            foreach (var link in _selectedLinks)
            {
                int index = _previouslySelectedLinks.IndexOf(link);

                if (index < 0)
                    addedLinks.Add(link);
                else
                    _previouslySelectedLinks.RemoveAt(index);
            }
            args.SetAddedLinks = addedLinks.ToArray();
            args.SetRemovedLinks = _previouslySelectedLinks.ToArray();

            // Clearing an already empty selection, or reselecting the same item, raises no event.
            if (args.AddedBlocks.Length != 0 || args.AddedLinks.Length != 0 || 
                args.RemovedBlocks.Length != 0 || args.RemovedLinks.Length != 0)
            {
                _parent.OnSelectionChanged(args);
            }
            
            // The snapshot is rebuilt whether or not the event fired, so the next call diffs
            // against the selection as it is now.
            _previouslySelectedBlocks.Clear();
            _previouslySelectedBlocks.AddRange(_selectedBlocks);

            _previouslySelectedLinks.Clear();
            _previouslySelectedLinks.AddRange(_selectedLinks);
        }
        #endregion

        #region Coordinate Transformation Matrix

        /// <summary>
        /// Method to transform a PointF in control space to world space.
        /// </summary>
        /// <param name="point">PointF in global coordinates</param>
        /// <returns>Global coordinates of parameter pt.</returns>
        public PointF TransformToWorldPoint(PointF point)
        {
            // Uses only the scale and offset elements, which is enough because this matrix is only
            // ever scaled and translated, never rotated or sheared.
            Matrix mtx = Matrix.Invert(_matrix);

            float x = point.X * mtx.Elements[0] + mtx.Elements[4];
            float y = point.Y * mtx.Elements[3] + mtx.Elements[5];

            return new PointF(x, y);
        }

        /// <summary>
        /// Method to transform a Point in control space to world space.
        /// </summary>
        /// <param name="point">Point in global coordinates</param>
        /// <returns>Global coordinates of parameter Point.</returns>
        public PointF TransformToWorldPoint(Point point)
        {
            return this.TransformToWorldPoint(new PointF((float)point.X, (float)point.Y));
        }

        /// <summary>
        /// Method to transform a PointF in control space to world space.
        /// </summary>
        /// <param name="x">x-coordinate in global coordinates</param>
        /// <param name="y">y-coordinate in global coordinates</param>
        public PointF TransformToWorldPoint(float x, float y)
        {
            return this.TransformToWorldPoint(new PointF(x, y));
        }

        /// <summary>
        /// Transforms a rectangle in control space to world space coordinates.
        /// </summary>
        /// <param name="rect">Rectangle in global coordinates</param>
        /// <returns>Transformed rectangle in world space.</returns>
        public RectangleF TransformToWorldRect(RectangleF rect)
        {
            PointF tl = TransformToWorldPoint(rect.Location);
            // Both corners are transformed and the size is taken from their difference, which
            // holds because the transform has no rotation.
            PointF br = TransformToWorldPoint(rect.BottomRightPoint);

            float w = br.X - tl.X;
            float h = br.Y - tl.Y;

            return new RectangleF(tl.X, tl.Y, w, h);
        }

        /// <summary>
        /// Zooms and centres the view so that every block, plus a 20-unit margin, fits inside the
        /// control.
        /// </summary>
        internal void FitToDrawingArea()
        {
            // With no blocks there are no bounds to fit, so the view is left unchanged.
            if (_blocks.Count == 0)
                return;

            //Find the bounds of the nodes of the diagram
            RectangleF bounds = _blocks[0].Bounds;
            for (int i = 1; i < _blocks.Count; i++)
            {
                bounds = RectangleF.Union(bounds, _blocks[i].Bounds);
            }
            bounds.Inflate(20, 20);

            //Calculate the bounds of the control as a scaled rectangle
            Size controlSize = _parent.Size;
            int width = controlSize.Width;
            int height = controlSize.Height;


            // The visible area in world units is worked out under the current matrix, so the scale
            // factor is relative to the present zoom.
            PointF controlTl = TransformToWorldPoint(0, 0);
            PointF controlBr = TransformToWorldPoint(width, height);

            var viewBounds = new SizeF(controlBr.X - controlTl.X, controlBr.Y - controlTl.Y);

            //Find scale factor
            float scaleFactorX = viewBounds.Width / bounds.Width;
            float scaleFactorY = viewBounds.Height / bounds.Height;
            // The smaller of the two ratios is used so both width and height fit. Example: a view
            // of 800x400 and bounds of 400x400 give ratios 2 and 1, so the scale is 1.
            if (scaleFactorX > scaleFactorY)
                _matrix.Scale(scaleFactorY, scaleFactorY);
            else
                _matrix.Scale(scaleFactorX, scaleFactorX);


            //Find the translation vector
            PointF center = TransformToWorldPoint(width / 2, height / 2);
            // Moves the centre of the bounds onto the centre of the view.
            float offsetX = center.X - (((bounds.BottomRightPoint.X - bounds.X) / 2) + bounds.X);
            float offsetY = center.Y - (((bounds.BottomRightPoint.Y - bounds.Y) / 2) + bounds.Y);
            _matrix.Translate(offsetX, offsetY);

            _parent.Invalidate();
        }

        #endregion

    }
}
