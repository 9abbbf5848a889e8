using System;
using System.Collections.Generic;
using System.Security.Permissions;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.InPlaceEditing;
using System.Linq;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Displays a diagram composed of block-like structures and their associated links.
    /// </summary>
    public class Diagram : ScrollableControl, IHasWorld
    {
        private SizeF _diagramSize;
        private DiagramBlockCollection _blocks;
        private DiagramRowCollection _rows;
        private DiagramColumnCollection _columns;
        private DiagramBlock _focusedBlock;
        private DiagramLinkCollection _links;
        private DiagramLinkPathCollection _linkPaths;
        private DiagramOverlayCollection _overlays;

        private DiagramControlState _defaultCtrlState;
        private DiagramControlState _curCtrlState;
        private IDiagramLinkLayoutEngine _curLinkLayoutEngine;

        private SelectedDiagramBlockCollection _selectedBlocks;
        private SelectedDiagramLinkCollection _selectedLinks;

        private DiagramBlock[] _selectedBlocksFromLastSelectionChangedEvent;
        private DiagramLink[] _selectedLinksFromLastSelectionChangedEvent;

        private List<DiagramPreview> _associatedPreviews;

        private bool _multiselect;
        private IDiagramEditableItem _itemBeingEdited;
        private bool _showWhatsThisTriangles;
        private bool _setChildCtrlSizeAfterUpdate;
        private bool _preventEnsuringItemsAreInVisibleRegion;

        /// <summary>
        /// Occurs after the set of selected DiagramBlock objects has changed.
        /// </summary>
        public event DiagramBlockSelectionChangedEventDelegate BlockSelectionChanged;
        /// <summary>
        /// Occurs after the set of selected DiagramLink objects has changed.
        /// </summary>
        public event DiagramLinkSelectionChangedEventDelegate LinkSelectionChanged;
        /// <summary>
        /// Occurs when the mouse cursor is dragged over a block in this diagram.
        /// </summary>
        public event DiagramDragEventDelegate DragEnterBlock;
        /// <summary>
        /// Occurs when the mouse cursor is dragged away from a block in this diagram.
        /// </summary>
        public event DiagramDragEventDelegate DragLeaveBlock;
        /// <summary>
        /// Occurs before an item is edited by the end user.
        /// </summary>
        public event DiagramItemEditEventDelegate BeforeItemEdit;
        /// <summary>
        /// Occurs after an item has been edited by the end user.
        /// </summary>
        public event DiagramItemEditEventDelegate AfterItemEdit;
        /// <summary>
        /// Occurs before the context menu for this diagram is about to be displayed.
        /// </summary>
        public event DiagramContextMenuEventDelegate BeforeShowContextMenu;
        /// <summary>
        /// Occurs when the user has requested that block(s) be copied.
        /// </summary>
        public event DiagramCopyRequestedEventDelegate CopyRequested;
        /// <summary>
        /// Occurs when the user has requested that block(s) be pasted into the diagram.
        /// </summary>
        public event DiagramPasteRequestedEventDelegate PasteRequested;

        /// <summary>
        /// Initializes a new instance of the Diagram class.
        /// </summary>
        public Diagram()
        {
            CurrentMouseWheelBehavior = MouseWheelBehavior.Zoom;
            BackColor = Melmedex.Utilities.Palette.White;
            Font = Theme.ControlFont;

            _blocks = new DiagramBlockCollection(this);
            _rows = new DiagramRowCollection(this);
            _columns = new DiagramColumnCollection(this);
            _links = new DiagramLinkCollection(this);
            _linkPaths = new DiagramLinkPathCollection(this);
            _overlays = new DiagramOverlayCollection(this);

            // The default state is kept separately so the control can always revert to it.
            _curCtrlState = _defaultCtrlState = new DiagramDefaultState(this);

            _selectedBlocks = new SelectedDiagramBlockCollection(this);
            _selectedLinks = new SelectedDiagramLinkCollection(this);

            _selectedBlocksFromLastSelectionChangedEvent = new DiagramBlock[0];
            _selectedLinksFromLastSelectionChangedEvent = new DiagramLink[0];

            _associatedPreviews = new List<DiagramPreview>();

            _curLinkLayoutEngine = new ProjectSchematicDiagramLinkLayoutEngine(this);

            _showWhatsThisTriangles = true;
            // Both zoom limits start at 1. The minimum is lowered by CheckMinimumZoomFactor once
            // the diagram has a size.
            MaximumZoomFactor = 1.0f;
            MinimumZoomFactor = 1.0f;
        }

        /// <summary>
        /// Gets and sets a value indicating if this Diagram support the selection of multiple items.
        /// </summary>
        public bool MultiSelect
        {
            get { return _multiselect; }
            set
            {
                // Only the flag is stored. Nothing already selected is changed.
                if (value != MultiSelect)
                {
                    _multiselect = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if this Diagram will bundle any links managed by this Diagram.
        /// </summary>
        public bool DisableAllBundling
        {
            get { return _curLinkLayoutEngine.DisableAllBundling; }
            set { _curLinkLayoutEngine.DisableAllBundling = value; }
        }

        /// <summary>
        /// Gets the collection of DiagramBlock objects belonging to this Diagram.
        /// </summary>
        public DiagramBlockCollection Blocks
        {
            get { return _blocks; }
        }

        /// <summary>
        /// Gets the collection of DiagramLink objects belonging to this Diagram.
        /// </summary>
        public DiagramLinkCollection Links
        {
            get { return _links; }
        }

        internal DiagramLinkPathCollection LinkPaths
        {
            get { return _linkPaths; }
        }

        /// <summary>
        /// Gets the collection of DiagramOverlay objects belonging to this Diagram.
        /// </summary>
        public DiagramOverlayCollection Overlays
        {
            get { return _overlays; }
        }

        /// <summary>
        /// Gets the vertical <see cref="DiagramRow"/>s that compose this Diagram.
        /// </summary>
        public DiagramRowCollection Rows
        {
            get { return _rows; }
        }

        /// <summary>
        /// Gets the horizontal <see cref="DiagramColumn"/>s that compose this Diagram.
        /// </summary>
        public DiagramColumnCollection Columns
        {
            get { return _columns; }
        }

        /// <summary>
        /// Gets the collection of currently selected blocks.
        /// </summary>
        public SelectedDiagramBlockCollection SelectedBlocks
        {
            get { return _selectedBlocks; }
        }

        /// <summary>
        /// Gets the item that has been focused within this Diagram.
        /// </summary>
        public IDiagramItem FocusedItem
        {
            get
            {
                if (FocusedBlock == null) return null;
                return FocusedBlock.FocusedItem;
            }
        }

        /// <summary>
        /// Gets and sets the block that has been focused within this Diagram.
        /// </summary>
        public DiagramBlock FocusedBlock
        {
            get { return _focusedBlock; }
            set
            {
                // The old block is unfocused before the new one is focused, so at most one block
                // is marked focused. Setting null only unfocuses.
                if (!ReferenceEquals(value, FocusedBlock))
                {
                    if (_focusedBlock != null)
                    {
                        _focusedBlock.InternalSetFocused(false);
                    }
                    _focusedBlock = value;
                    if (_focusedBlock != null)
                    {
                        _focusedBlock.InternalSetFocused(true);
                        // A newly focused block is scrolled into view, unless the prevent flag is
                        // set.
                        EnsureItemIsInVisibleRegion(_focusedBlock);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the collection of currently selected links in this Diagram.
        /// </summary>
        public SelectedDiagramLinkCollection SelectedLinks
        {
            get { return _selectedLinks; }
        }

        /// <summary>
        /// Gets a bool indicating if there are any DiagramPreview objects associated with this Diagram. 
        /// </summary>
        public bool HasPreview
        {
            get { return _associatedPreviews.Count > 0; }
        }

        /// <summary>
        /// Gets or sets a bool indicating if this Diagram draws the triangles in each block to indicate the item supports What's This. 
        /// </summary>
        public bool ShowWhatsThisTriangles
        {
            get { return _showWhatsThisTriangles; }
            set
            {
                if (value != ShowWhatsThisTriangles)
                {
                    _showWhatsThisTriangles = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets the preferred size of this Diagram.
        /// </summary>
        public override Size PreferredSize
        {
            get { return Size.Truncate(DiagramSize); }
        }

        /// <summary>
        /// Gets the preferred height for the specified width of this Diagram.
        /// </summary>
        /// <param name="width">The width to calculate the preferred height.</param>
        /// <returns>The preferred height.</returns>
        public override int GetPreferredHeightForWidth(int width)
        {
            // -1 means no preferred height is reported for a given width.
            return -1;
        }

        /// <summary>
        /// Clear all rows, columns, blocks, and links from this Diagram.
        /// </summary>
        public void Clear()
        {
            // Selections are cleared before their blocks and links are removed, so the selected
            // lists never refer to items no longer in the diagram.
            ClearPreview();
            SelectedBlocks.Clear();
            Blocks.Clear();
            SelectedLinks.Clear();
            Links.Clear();
            Overlays.Clear();
        }

        /// <summary>
        /// Releases all of the resources held by this Diagram.
        /// </summary>
        public override void Dispose()
        {
            // The base control is disposed first, then the blocks, link paths and links it owned.
            // Null blocks are skipped.
            base.Dispose();
            foreach (var block in _blocks)
            {
                if (block != null)
                {
                    block.Dispose();
                }
            }
            foreach (var linkPath in _linkPaths)
            {
                linkPath.Dispose();
            }
            foreach (var link in _links)
            {
                link.Dispose();
            }
        }

        /// <summary>
        /// Hide any DiagramPreview objects associated with this Diagram. 
        /// </summary>
        public void ClearPreview()
        {
            // An active in-place edit is ended before the previews are hidden.
            if (ItemBeingEdited != null)
            {
                ItemBeingEdited.EndEdit();
            }
            // Previews are hidden in reverse order of addition, then the list is emptied.
            for (int i = _associatedPreviews.Count - 1; i > -1; i--)
            {
                _associatedPreviews[i].HidePreview();
            }
            _associatedPreviews.Clear();
        }

        /// <summary>
        /// Add a new row to the bottom of this Diagram.
        /// </summary>
        /// <returns>The newly added row.</returns>
        public DiagramRow AddRow()
        {
            return _blocks.AddRow();
        }

        /// <summary>
        /// Add a new column to the right side of this Diagram.
        /// </summary>
        /// <returns>The newly added column.</returns>
        public DiagramColumn AddColumn()
        {
            return _blocks.AddColumn();
        }

        /// <summary>
        /// Insert a new row at the specified index into this Diagram.
        /// </summary>
        /// <param name="index">The index of the new row.</param>
        /// <returns>The newly added row.</returns>
        public DiagramRow InsertRow(int index)
        {
            return _blocks.InsertRow(index);
        }

        /// <summary>
        /// Insert a new column at the specified index into this Diagram.
        /// </summary>
        /// <param name="index">The index of the new column.</param>
        /// <returns>The newly added column.</returns>
        public DiagramColumn InsertColumn(int index)
        {
            return _blocks.InsertColumn(index);
        }

        /// <summary>
        /// Remove a row at the given index.
        /// </summary>
        /// <param name="index">The index of the row to remove.</param>
        public void RemoveRowAt(int index)
        {
            _blocks.RemoveRowAt(index);
        }

        /// <summary>
        /// Remove a column at the given index.
        /// </summary>
        /// <param name="index">The index of the column to remove.</param>
        public void RemoveColumnAt(int index)
        {
            _blocks.RemoveColumnAt(index);
        }

        /// <summary>
        /// Retrieves the DiagramBlock at the specified point.
        /// </summary>
        /// <param name="pt">The point to check.</param>
        /// <param name="fuzzy">True to return any block in the Diagram; false to return only the block at the exact point location.</param>
        /// <returns>The appropriate DiagramBlock object, if one is found; null otherwise.</returns>
        public DiagramBlock GetBlockAtPoint(Point pt, bool fuzzy)
        {
            PointF diagPt = WorldConverter.TransformToWorldPoint(pt);
            return Blocks.GetBlockAtPoint(diagPt, fuzzy);
        }

        /// <summary>
        /// Retrieves the DiagramItem at the specified point.
        /// </summary>
        /// <param name="pt">The point to check.</param>
        /// <returns>The appropriate DiagramItem object, if one is found; null otherwise.</returns>
        public IDiagramItem GetItemAtPoint(Point pt)
        {
            // Returns the child item under the point, or the block itself when no child is hit.
            DiagramBlock block = GetBlockAtPoint(pt, false);
            if (block == null) return null;

            PointF diagPt = WorldConverter.TransformToWorldPoint(pt);
            IDiagramItem item = block.GetChildDiagramItemAtPoint(diagPt);

            return item == null ? block : item;
        }

        /// <summary>
        /// Retrieves the DiagramLinkPath at the specified point.
        /// </summary>
        /// <param name="pt">The point to check.</param>
        /// <returns>The appropriate DiagramLinkPath object, if one is found; null otherwise.</returns>
        public DiagramLinkPath GetLinkPathAtPoint(Point pt)
        {
            PointF diagPt = WorldConverter.TransformToWorldPoint(pt);
            return LinkPaths.GetLinkPathAtPoint(diagPt);
        }

        /// <summary>
        /// Retrieves the DiagramRow at the specified point.
        /// </summary>
        /// <param name="pt">The point to check.</param>
        /// <returns>The appropriate DiagramRow object, if one is found; null otherwise.</returns>
        public DiagramRow GetRowAtPoint(Point pt)
        {
            PointF diagPt = WorldConverter.TransformToWorldPoint(pt);
            return _rows.GetRowAtPoint(diagPt);
        }

        /// <summary>
        /// Retrieves the DiagramColumn at the specified point.
        /// </summary>
        /// <param name="pt">The point to check.</param>
        /// <returns>The appropriate DiagramColumn object, if one is found; null otherwise.</returns>
        public DiagramColumn GetColumnAtPoint(Point pt)
        {
            PointF diagPt = WorldConverter.TransformToWorldPoint(pt);
            return _columns.GetColumnAtPoint(diagPt);
        }
        /// <summary>
        /// Retrieves the DiagramOverlay at the specified point.
        /// </summary>
        /// <param name="pt">The point to check.</param>
        /// <returns>The appropriate DiagramOverlay object, if one is found; null otherwise.</returns>
        public DiagramOverlay GetOverlayAtPoint(Point pt)
        {
            PointF diagPt = WorldConverter.TransformToWorldPoint(pt);
            return _overlays.GetOverlayAtPoint(diagPt);
        }

        /// <summary>
        /// Puts this Diagram in the normal state. 
        /// This generally means that the end user can select blocks and links in this control and that the cursor is an arrow.
        /// </summary>
        public void EnterNormalState()
        {
            Cursor = Cursors.Arrow;
            RevertToDefaultState();
        }

        /// <summary>
        /// Puts this Diagram into a pan state which means that the end user can only pan around the working area.
        /// No other interaction is allowed when this control is in the pan state.
        /// </summary>
        public void EnterPanState()
        {
            Cursor = Cursors.SizeAll;
            _curCtrlState = new DiagramPanState(this);
        }

        /// <summary>
        /// Puts this Diagram into a zoom state which means that the end user can only zoom through vertical mouse movement.
        /// No other interaction is allowed when this control is in the zoom state.
        /// </summary>
        public void EnterZoomState()
        {
            Cursor = Cursors.SizeVertical;
            _curCtrlState = new DiagramZoomState(this);
        }

        /// <summary>
        /// Puts this Diagram into a box zoom state which means that the end user can zoom in by creating a rectangle which will
        /// be fit to the current viewport.
        /// </summary>
        public void EnterBoxZoomState()
        {
            Cursor = Cursors.Cross;
            _curCtrlState = new DiagramBoxZoomState(this);
        }

        /// <summary>
        /// Renders the contents of this control to a Image with default high quality anti-aliasing applied.
        /// </summary>
        /// <returns>An Image containing the rendered Diagram.</returns>
        public Image RenderToImage()
        {
            // A scale of 10 is used as the default high-quality rendering.
            return RenderToImage(RenderingQuality.High);
        }

        /// <summary>
        /// Renders the contents of this diagram to an Image with the specified anti-aliasing quality applied.
        /// </summary>
        /// <param name="quality">The rendering quality to be applied to the various elements that will be drawn to the image.</param>
        /// <returns>An Image containing the rendered Diagram.</returns>
        public Image RenderToImage(RenderingQuality quality)
        {
            // The quality enum value is used directly as the scale factor.
            return RenderToImage((float)quality);
        }

        /// <summary>
        /// Renders the contents of this diagram to an Image scaled by the specified value.
        /// Note: The more this diagram is scaled up, the larger memory impact.
        /// </summary>
        /// <param name="scale">The scale value to reizing the diagram drawing to.</param>
        /// <returns>An Image containing the rendered diagram.</returns>
        public Image RenderToImage(float scale)
        {
            // The image size is the diagram size times the scale, truncated. Example: a 1000x500
            // diagram at scale 10 gives a 10000x5000 image.
            SizeF diagramSize = DiagramSize;
            var imageSize = new Size((int)(diagramSize.Width * scale), (int)(diagramSize.Height * scale));
            var image = new Image(imageSize);
            using (Graphics g = Graphics.FromImage(image))
            {
                using (Brush backBrush = new SolidBrush(BackColor))
                {
                    g.FillRectangle(backBrush, new Rectangle(0, 0, imageSize.Width, imageSize.Height));
                }
                var args = new PaintEventArgs(g, new Rectangle(new Point(0, 0), Size.Truncate(diagramSize)));
                // Painting runs in unscaled diagram coordinates, and this transform enlarges it to
                // the image size.
                args.Graphics.Transform = new Matrix(scale, 0, 0, scale, 0, 0);
                // The current state paints, so an active pan or zoom state decides what the image
                // contains.
                _curCtrlState.OnPaint(args);
            }
            return image;
        }

        /// <summary>
        /// Scrolls down to the provided DiagramItem. The DiagramItem must be a child of one of the blocks in the
        /// collection.  If the item can wholly fit within the visible space of this Diagram, then it will be wholly
        /// visible after a call to this method.  Otherwise, the appropriate edge of the item will be flush with
        /// the visible region of the Diagram. The first preference for how the diagram is adjusted is to first
        /// center horizontally and then center vertically.
        /// </summary>
        /// <param name="item">The item to ensure is in visible view.</param>
        public void EnsureItemIsInVisibleRegion(IDiagramItem item)
        {
            // The flag lets callers move many items without the view jumping after each one.
            if (_preventEnsuringItemsAreInVisibleRegion)
                return;

            RectangleF curVisibleRect = VisibleBounds;
            // Only one horizontal and one vertical adjustment is made. When the item overflows on
            // the right, the left edge is not checked.
            if (item.Bounds.Right > curVisibleRect.Right)
            {
                // This value is negative, and subtracting it scrolls right. Example: visible right
                // is 500 and item right is 520, so deltaX is -30 and the scroll value grows by 30,
                // leaving 10 units of padding.
                float deltaX = curVisibleRect.Right - item.Bounds.Right - 10; // This additional delta is extra padding.

                //If moving the diagram over by this extra padding puts the left edge of the item off the view(porthole),
                //then just let the right edge be cut off the view(porthole) instead.
                if (item.Bounds.Left + deltaX > curVisibleRect.Left)
                {
                    // Add a bit of extra room to the right to have the block slightly off center if possible.
                    HorizontalScrollBarValue = Diagram.Clamp((HorizontalScrollBarValue - (int)deltaX),
                                                             HorizontalScrollBarMinimum, HorizontalScrollBarMaximum);
                }
            }
            else if (item.Bounds.Left < curVisibleRect.Left)
            {
                // The padding of 4 is used only in the fit test below. The scroll itself moves by
                // the bare overlap, so the left edge lands flush with the view.
                float deltaX = curVisibleRect.Left - item.Bounds.Left + 4; // This additional delta is extra padding.

                //If moving the diagram over by this extra padding puts the right edge of the item off the view(porthole),
                //then just let the left edge be cut off the view(porthole) instead.
                if (item.Bounds.Right + deltaX < curVisibleRect.Right)
                {
                    HorizontalScrollBarValue = Diagram.Clamp(
                        (HorizontalScrollBarValue - (int)(curVisibleRect.Left - item.Bounds.Left)),
                        HorizontalScrollBarMinimum, HorizontalScrollBarMaximum);
                }
            }
            // The vertical direction has no fit test. Bottom overflow scrolls down with 10 units
            // of padding. Top overflow scrolls so the top edge is flush.
            if (item.Bounds.Bottom > curVisibleRect.Bottom)
            {
                VerticalScrollBarValue = Diagram.Clamp(
                        (VerticalScrollBarValue - (int)(curVisibleRect.Bottom - item.Bounds.Bottom - 10)),
                        VerticalScrollBarMinimum, VerticalScrollBarMaximum);
            }
            else if (item.Bounds.Top < curVisibleRect.Top)
            {
                VerticalScrollBarValue = Diagram.Clamp(
                        (VerticalScrollBarValue - (int)(curVisibleRect.Top - item.Bounds.Top)),
                        VerticalScrollBarMinimum, VerticalScrollBarMaximum);
            }
        }

        /// <summary>
        /// Clamps the given value between the minimum and maximum inclusively.
        /// </summary>
        /// <param name="value">The actual value to clamp within bounds.</param>
        /// <param name="min">The minimum to clamp to.</param>
        /// <param name="max">The maximum to clamp to.</param>
        /// <returns>The value clamped between the minimum and maximum inclusively.</returns>
        public static int Clamp(int value, int min, int max)
        {
            // If min exceeds max, the result is min.
            value = value > max ? max : value;
            return value < min ? min : value;
        }

        internal SizeF DiagramSize
        {
            get { return _diagramSize; }
            // The control size is pushed to the base class immediately, unless an update is in
            // progress. In that case it is deferred to EndUpdate.
            set
            {
                if (value != DiagramSize)
                {
                    _diagramSize = value;

                    if (!IsUpdating)
                    {
                        DerivedControlSize = (Size)DiagramSize;
                    }
                    else
                    {
                        _setChildCtrlSizeAfterUpdate = true;
                    }
                    // The minimum zoom factor depends on the diagram size, so it is recomputed on
                    // every size change.
                    CheckMinimumZoomFactor();
                }
            }
        }

        /// <summary>
        /// Resumes painting and recalculate bounds of child elements for this control.
        /// </summary>
        public override void EndUpdate()
        {
            // The base call must run first so that IsUpdating reflects the end of this update.
            // With nested updates, the deferred size is applied only when the outermost update
            // ends.
            base.EndUpdate();
            if (_setChildCtrlSizeAfterUpdate)
            {
                if (!IsUpdating)
                {
                    _setChildCtrlSizeAfterUpdate = false;
                    DerivedControlSize = (Size)DiagramSize;
                }
            }
        }

        internal Matrix Matrix
        {
            get { return base.Matrix; }
        }

        /// <summary>
        /// Gets the world converter used to convert between view and world coordinates
        /// </summary>
        public WorldConverter WorldConverter
        {
            get { return base.WorldConverter; }
        }

        internal DiagramControlState CurrentControlState
        {
            set
            {
                if (value != _curCtrlState)
                {
                    _curCtrlState = value;
                }
            }
        }

        internal IDiagramLinkLayoutEngine LinkLayoutEngine
        {
            get { return _curLinkLayoutEngine; }
        }

        internal bool IsItemBeingEdited
        {
            get { return _itemBeingEdited != null; }
        }

        internal IDiagramEditableItem ItemBeingEdited
        {
            get { return _itemBeingEdited; }
        }

        /// <summary>
        /// This method uses the WorldConverter to find the RectangleF that will be painted on the View
        /// of this control. 
        /// </summary>
        private RectangleF VisibleBounds
        {
            get
            {
                var viewRect = new RectangleF(PointF.Empty, PortholeSize);
                return WorldConverter.TransformToWorldRect(viewRect);
            }
        }

        /// <summary>
        /// Scrolls so the given world point sits at the centre of the view, along each axis that
        /// has a visible scroll bar.
        /// </summary>
        private void CenterOnToWorldPt(PointF centerPt_WorldCoord)
        {
            float[] elems = Matrix.Elements;
            // Keeps scale and rotation but drops the translation. The point is then mapped into
            // unscrolled content coordinates, which is what the scroll bar values measure.
            Matrix mat = new Matrix(elems[0], elems[1], elems[2], elems[3], 0, 0);

            WorldConverter converterCopy = new WorldConverter(this, mat);
            PointF destPt = converterCopy.TransformFromWorldPoint(centerPt_WorldCoord);

            if (IsHorizontalScrollBarVisible)
            {
                // Example: a point mapping to x=800 in a 600-wide porthole gives a scroll value of
                // 800 - 300 = 500.
                HorizontalScrollBarValue = (int)(System.Math.Round(destPt.X - PortholeSize.Width / 2f, 0));
            }
            if (IsVerticalScrollBarVisible)
            {
                VerticalScrollBarValue = (int)(System.Math.Round(destPt.Y - PortholeSize.Height / 2f, 0));
            }
        }

        /// <summary>
        /// Lets the user zoom out until the whole diagram fits the control, but never beyond 0.5
        /// from below. An empty diagram has no zoom-out range.
        /// </summary>
        private void CheckMinimumZoomFactor()
        {
            if (Rows.Count == 0 && Columns.Count == 0) 
            {
                MinimumZoomFactor = 1;
                return;
            }
            SizeF diagramSize = DiagramSize;
            Size curSize = Size;
            // The control size is integer, but the division is floating point because the diagram
            // size is float. A zero diagram dimension gives infinity, and the cap below turns that
            // into 0.5.
            float widthRatio = curSize.Width / diagramSize.Width;
            float heightRatio = curSize.Height / diagramSize.Height;
            // The smaller ratio is the one that fits both dimensions. Example: a 400x300 control
            // and a 1000x500 diagram give 0.4 and 0.6, so the result is 0.4.
            float minFactor = widthRatio < heightRatio ? widthRatio : heightRatio;
            // Diagrams smaller than the control still allow zooming out to 0.5.
            if (minFactor > 0.5f)
            {
                minFactor = 0.5f;
            }
            if (minFactor != MinimumZoomFactor)
            {
                MinimumZoomFactor = minFactor;
            }
        }

        internal void RevertToDefaultState()
        {
            _curCtrlState = _defaultCtrlState;
        }

        /// <summary>
        /// The region is ignored and the whole control is invalidated.
        /// </summary>
        internal void RefreshRegion(RectangleF region)
        {
            Invalidate();
        }

        /// <summary>
        /// Syncs the selected list with the block's Selected flag. A null block skips the sync and
        /// only raises the event when requested.
        /// </summary>
        internal void UpdateSelectedBlockList(DiagramBlock block, bool fireSelectionChangedEvent)
        {
            if (block != null)
            {
                if (block.Selected)
                {
                    _selectedBlocks.InternalAdd(block);
                }
                else
                {
                    _selectedBlocks.InternalRemove(block);
                }
            }
            if (fireSelectionChangedEvent)
            {
                InternalRaiseBlockSelectionChangedEvent();
            }

        }

        /// <summary>
        /// Syncs the selected list with the link's Selected flag. A null link skips the sync and
        /// only raises the event when requested.
        /// </summary>
        internal void UpdateSelectedLinkList(DiagramLink link, bool fireSelectionChangedEvent)
        {
            if (link != null)
            {
                if (link.Selected)
                {
                    _selectedLinks.InternalAdd(link);
                }
                else
                {
                    _selectedLinks.InternalRemove(link);
                }
            }
            if (fireSelectionChangedEvent)
            {
                InternalRaiseLinkSelectionChangedEvent();
            }
        }

        /// <summary>
        /// Offers the selected blocks to CopyRequested handlers. Returns true only if a handler set
        /// Handled.
        /// </summary>
        internal bool ProcessCopyRequested()
        {
            var e = new DiagramCopyRequestedEventArgs(Array.ConvertAll(SelectedBlocks.SelectedBlockArray(), block => (IDiagramItem)block));
            OnCopyRequested(e);
            return e.Handled;
        }

        /// <summary>
        /// Offers the selected blocks to PasteRequested handlers. Returns true only if a handler
        /// set Handled.
        /// </summary>
        internal bool ProcessPasteRequested()
        {
            var e = new DiagramPasteRequestedEventArgs(Array.ConvertAll(SelectedBlocks.SelectedBlockArray(), block => (IDiagramItem)block));
            OnPasteRequested(e);
            return e.Handled;
        }

        internal void ProcessDragEnterBlock(DiagramBlock block, WorldDragEventArgs origArgs)
        {
            OnDragEnterBlock(new DiagramDragEventArgs(block, origArgs.DragEventArgs));
        }

        internal void ProcessDragLeaveBlock(DiagramBlock block, WorldDragEventArgs origArgs)
        {
            OnDragLeaveBlock(new DiagramDragEventArgs(block, origArgs.DragEventArgs));
        }

        /// <summary>
        /// The item is scrolled into view before handlers run, so it is visible even if the edit is
        /// then cancelled.
        /// </summary>
        internal void ProcessBeginItemEdit(DiagramItemEditEventArgs args)
        {
            EnsureItemIsInVisibleRegion(args.Item);

            OnBeforeItemEdit(args);
            // A cancelled edit leaves any earlier edited item in place. Whatever item is current
            // is then marked dirty.
            if (!args.CancelEdit)
            {
                _itemBeingEdited = args.Item;
            }
            if (_itemBeingEdited != null)
            {
                _itemBeingEdited.MarkDirty();
            }
        }

        /// <summary>
        /// Handlers run while the item is still recorded as being edited. It is cleared only
        /// afterwards, after being marked dirty for repaint.
        /// </summary>
        internal void ProcessAfterItemEdit(DiagramItemEditEventArgs args)
        {
            OnAfterItemEdit(args);
            if (_itemBeingEdited != null)
            {
                _itemBeingEdited.MarkDirty();
            }
            _itemBeingEdited = null;
        }
        
        internal void InternalRaiseBeforeShowContextMenu(Point clientPt)
        {
            Point screenPt;
            // A point of (-1,-1) carries no location, so the current cursor position is used
            // instead and converted back to client coordinates.
            if (clientPt.X == -1 && clientPt.Y == -1)
            {
                screenPt = Melmedex.UI.Toolkit.Cursor.Position;
                clientPt = PointToClient(screenPt);
            }
            else
            {
                screenPt = PointToGlobal(clientPt);
            }
            DiagramContextMenuEventArgs args = new DiagramContextMenuEventArgs(_selectedBlocks.SelectedBlockArray(),
                                                                           _selectedLinks.SelectedLinkArray(), clientPt,
                                                                           screenPt);
            OnBeforeShowContextMenu(args);
        }

        /// <summary>
        /// Raises BlockSelectionChanged only when the selection really differs from the snapshot
        /// taken at the last raised event. The snapshot advances only when the event is actually
        /// raised.
        /// </summary>
        internal void InternalRaiseBlockSelectionChangedEvent()
        {
            int numSelectedBlocks = _selectedBlocks.Count;
            int numPreviouslySelectedBlocks = _selectedBlocksFromLastSelectionChangedEvent.Length;

            if (numSelectedBlocks == 0 && numPreviouslySelectedBlocks == 0)
            {
                // Nothing was selected before and nothing is selected now, so we're done
                return;
            }

            DiagramBlock[] curSelBlocks = _selectedBlocks.SelectedBlockArray();
            // Start from the previous snapshot and remove every block that is still selected. What
            // remains are the blocks that have been deselected. Example: previous {A,B} and
            // current {B,C} leave {A}.
            List<DiagramBlock> diagBlocksChanged =
                new List<DiagramBlock>(_selectedBlocksFromLastSelectionChangedEvent);

            // Generate the list of previously selected blocks that are no longer selected
            foreach (DiagramBlock curSelBlock in curSelBlocks)
            {
                if (diagBlocksChanged.Contains(curSelBlock))
                {
                    diagBlocksChanged.Remove(curSelBlock);
                }
            }

            // Ensure that we are actually changing the selection. There are
            // cases where a block could be deselected and then selected in the same
            // mouse operation  
            if (diagBlocksChanged.Count == 0 && (numPreviouslySelectedBlocks == numSelectedBlocks))
            {
                // The list of selected blocks hasn't changed something, so we're done.
                return;
            }

            OnBlockSelectionChanged(new DiagramBlockSelectionChangedEventArgs(diagBlocksChanged.ToArray(), curSelBlocks));
            // The snapshot is the array handed to the handlers, so it must not be changed
            // afterwards.
            _selectedBlocksFromLastSelectionChangedEvent = curSelBlocks;
        }
        /// <summary>
        /// Same rule as the block version: raise only when the link selection differs from the
        /// snapshot from the last raised event.
        /// </summary>
        internal void InternalRaiseLinkSelectionChangedEvent()
        {
            int numSelectedLinks = _selectedLinks.Count;
            int numPreviouslySelectedLinks = _selectedLinksFromLastSelectionChangedEvent.Length;

            if (numSelectedLinks == 0 && numPreviouslySelectedLinks == 0)
            {
                // Nothing was selected before and nothing is selected now, so we're done
                return;
            }

            DiagramLink[] curSelLinks = _selectedLinks.SelectedLinkArray();
            // Start from the previous snapshot and remove the links that are still selected, which
            // leaves the deselected ones.
            List<DiagramLink> diagLinksChanged = new List<DiagramLink>(_selectedLinksFromLastSelectionChangedEvent);

            // Generate the list of links that were selected the last time we raised the
            // LinkSelectionChanged event and are no longer selected.
            foreach (DiagramLink curSelLink in curSelLinks)
            {
                if (diagLinksChanged.Contains(curSelLink))
                {
                    diagLinksChanged.Remove(curSelLink);
                }
            }

            // Ensure that we are actually changing the selection. There are
            // cases where a link could be deselected and then selected in the same
            // mouse operation  
            if (diagLinksChanged.Count == 0 && (numPreviouslySelectedLinks == numSelectedLinks))
            {
                // The list of selected links hasn't changed something, so we're done.
                return;
            }

            OnLinkSelectionChanged(new DiagramLinkSelectionChangedEventArgs(diagLinksChanged.ToArray(), curSelLinks));
            // The snapshot only advances when the event is actually raised.
            _selectedLinksFromLastSelectionChangedEvent = curSelLinks;
        }

        internal void AddPreview(DiagramPreview preview)
        {
            _associatedPreviews.Add(preview);
        }

        /// <summary>
        /// Deselects every selected block without raising events, then raises at most one
        /// BlockSelectionChanged. No event is raised when nothing was selected.
        /// </summary>
        internal void ClearPreviouslySelectedBlocks(bool fireSelectionChangedEventAtEnd)
        {
            bool blockSelectionChanged = false;
            // Deselect all the previously selected blocks, but do not raise the SelectionChanged event.
            foreach (var previouslySelectedBlock in SelectedBlocks.SelectedBlockArray())
            {
                previouslySelectedBlock.InternalSetSelected(false, false);
                blockSelectionChanged = true;
            }

            if (fireSelectionChangedEventAtEnd & blockSelectionChanged)
            {
                // Finally raise the BlockSelectionChanged event.
                UpdateSelectedBlockList(null, true);
            }
        }

        internal void SetPreventEnsuringItemsAreInVisibleRegionFlag(bool value)
        {
            _preventEnsuringItemsAreInVisibleRegion = value;
        }

        /// <summary>
        /// Occurs when the control is redrawn.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnPaint(PaintEventArgs args)
        {
            base.OnPaint(args);
            _curCtrlState.OnPaint(args);

            // The scroll bar corner is filled after the state paints, so diagram content cannot
            // show through it.
            FillScrollBarIntersection(args);
        }

        /// <summary>
        /// Occurs when the mouse enters the control.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnMouseEnter(EventArgs args)
        {
            base.OnMouseEnter(args);
            _curCtrlState.OnMouseEnter(args);
        }

        /// <summary>
        /// Occurs when the mouse leaves the control.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnMouseLeave(EventArgs args)
        {
            base.OnMouseLeave(args);
            _curCtrlState.OnMouseLeave(args);
        }

        /// <summary>
        /// Occurs when a mouse button is pressed while the pointer is over the control.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnMouseDown(MouseEventArgs args)
        {
            base.OnMouseDown(args);
            // States receive mouse input in world coordinates, not view coordinates.
            _curCtrlState.OnMouseDown(WorldConverter.ConvertToWorldMouseEventArgs(args));
        }

        /// <summary>
        /// Occurs when a mouse button is released while the pointer is over the control.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnMouseUp(MouseEventArgs args)
        {
            base.OnMouseUp(args);
            _curCtrlState.OnMouseUp(WorldConverter.ConvertToWorldMouseEventArgs(args));
        }

        /// <summary>
        /// Occurs when the mouse is double clicked over the control.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnMouseDoubleClick(MouseEventArgs args)
        {
            base.OnMouseDoubleClick(args);
            _curCtrlState.OnMouseDoubleClick(WorldConverter.ConvertToWorldMouseEventArgs(args));
        }

        /// <summary>
        /// Occurs when the mouse moves over the control.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnMouseMove(MouseEventArgs args)
        {
            base.OnMouseMove(args);
            _curCtrlState.OnMouseMove(WorldConverter.ConvertToWorldMouseEventArgs(args));
        }

        /// <summary>
        /// Occurs when a key is pressed while the control has focus.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);
            _curCtrlState.OnKeyDown(args);
        }

        /// <summary>
        /// Occurs when a key is pressed while the control has the focus.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnKeyPress(KeyPressEventArgs args)
        {
            base.OnKeyPress(args);
            _curCtrlState.OnKeyPress(args);
        }

        /// <summary>
        /// Occurs when a key is released while the control has focus.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnKeyUp(KeyEventArgs args)
        {
            base.OnKeyUp(args);
            _curCtrlState.OnKeyUp(args);
        }

        /// <summary>
        /// Occurs when an object is dragged into the control's bounds.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnDragEnter(DragEventArgs args)
        {
            // Any drag entering the control replaces the current state with a drag state.
            base.OnDragEnter(args);
            _curCtrlState = new DiagramDragState(this);
        }

        /// <summary>
        /// Occurs when an object is dragged out of the control's bounds.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnDragLeave(EventArgs args)
        {
            base.OnDragLeave(args);
            // Leaving the drag always returns to the default state, not to a pan or zoom state
            // that was active before.
            RevertToDefaultState();
        }

        /// <summary>
        /// Occurs when the mouse is moved when dragging into, over, the control's bounds.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnDragMove(DragEventArgs args)
        {
            base.OnDragMove(args);
            _curCtrlState.OnDragMove(WorldConverter.ConvertToWorldDragEventArgs(args));
        }

        /// <summary>
        /// Occurs when a drag-and-drop operation is completed.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnDragDrop(DragEventArgs args)
        {
            base.OnDragDrop(args);
            _curCtrlState.OnDragDrop(WorldConverter.ConvertToWorldDragEventArgs(args));
        }

        /// <summary>
        /// Any zoom ends an in-place edit in progress.
        /// </summary>
        protected override void OnZoomed(ZoomedEventArgs args)
        {
            base.OnZoomed(args);
            if (IsItemBeingEdited)
            {
                ItemBeingEdited.EndEdit();
            }
        }

        /// <summary>
        /// Raises the <see cref="ScrollableControl.Scrolled"/> event.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnScrolled(ScrollableControlScrolledEventArgs args)
        {
            base.OnScrolled(args);
            if (IsItemBeingEdited)
            {
                ItemBeingEdited.EndEdit();
            }
        }

        /// <summary>
        /// Raises the BlockSelectionChanged event. 
        /// </summary>
        /// <param name="args">The event data.</param>
        protected virtual void OnBlockSelectionChanged(DiagramBlockSelectionChangedEventArgs args)
        {
            var handler = BlockSelectionChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Raises the LinkSelectionChanged event. 
        /// </summary>
        /// <param name="args">The event data.</param>
        protected virtual void OnLinkSelectionChanged(DiagramLinkSelectionChangedEventArgs args)
        {
            var handler = LinkSelectionChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Raises the DragEnterBlock event.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected virtual void OnDragEnterBlock(DiagramDragEventArgs args)
        {
            var handler = DragEnterBlock;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Raises the DragLeaveBlock event.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected virtual void OnDragLeaveBlock(DiagramDragEventArgs args)
        {
            DiagramDragEventDelegate handler = DragLeaveBlock;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Raises the CopyRequested event
        /// </summary>
        /// <param name="args">The event data</param>
        protected virtual void OnCopyRequested(DiagramCopyRequestedEventArgs args)
        {
            var handler = CopyRequested;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Raises the PasteRequested event
        /// </summary>
        /// <param name="args">The event data</param>
        protected virtual void OnPasteRequested(DiagramPasteRequestedEventArgs args)
        {
            var handler = PasteRequested;
            if (handler != null)
            { 
                handler(this, args);
            }
        }

        /// <summary>
        /// Raises the BeforeItemEdit event.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected virtual void OnBeforeItemEdit(DiagramItemEditEventArgs args)
        {
            var handler = BeforeItemEdit;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Raises the AfterItemEdit event.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected virtual void OnAfterItemEdit(DiagramItemEditEventArgs args)
        {
            var handler = AfterItemEdit;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Raises the BeforeShowContextMenu event.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected virtual void OnBeforeShowContextMenu(DiagramContextMenuEventArgs args)
        {
            var handler = BeforeShowContextMenu;
            if (handler != null)
            {
                handler(this, args);
            }
        }
        /// <summary>
        /// Raises the <see cref="E:Control.LostFocus" /> event.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnLostFocus(EventArgs args)
        {
            base.OnLostFocus(args);
            Invalidate();
        }
        /// <summary>
        /// Raises the <see cref="E:Control.GotFocus" /> event.
        /// </summary>
        /// <param name="args">The event data.</param>
        protected override void OnGotFocus(EventArgs args)
        {
            base.OnGotFocus(args);
            Invalidate();
        }

        /// <summary>
        /// Represents the collection of currently selected DiagramBlock objects
        /// </summary>
        public class SelectedDiagramBlockCollection : IEnumerable<DiagramBlock>
        {
            private List<DiagramBlock> _blocks;
            private Diagram _diagram;

            internal SelectedDiagramBlockCollection(Diagram diagram)
            {
                _blocks = new List<DiagramBlock>();
                _diagram = diagram;
            }

            /// <summary>
            /// Returns true since this collection is read-only.
            /// </summary>
            public bool IsReadOnly
            {
                get { return true; }
            }

            /// <summary>
            /// Number of blocks currently stored.
            /// </summary>
            public int Count
            {
                get { return _blocks.Count; }
            }

            /// <summary>
            /// Search for the specified block and returns the zero-based index of the first occurrence in
            /// this collection.
            /// </summary>
            /// <param name="block">The block to locate in this collection.</param>
            /// <returns>The zero-based index of the first occurrence of block within
            /// the entire collection, if found; otherwise, –1.</returns>
            public int IndexOf(DiagramBlock block)
            {
                return _blocks.IndexOf(block);
            }

            /// <summary>
            /// Returns a bool indicating if the specified block is stored in this collection.
            /// </summary>
            /// <param name="block">The block to locate in this collection.</param>
            /// <returns>true if the specified block is found, false otherwise.</returns>
            public bool Contains(DiagramBlock block)
            {
                return _blocks.Contains(block);
            }

            /// <summary>
            /// Remove all the blocks currently stored in this collection.
            /// </summary>
            public void Clear()
            {
                // Iterates a copy, because deselecting may remove entries from this list.
                foreach (var block in _blocks.ToArray())
                {
                    block.Selected = false;
                }
            }

            /// <summary>
            /// Copies the elements of this collection to an array, starting at a particular array index.
            /// </summary>
            /// <param name="array">The destination array.</param>
            /// <param name="arrayIndex">The zero-based array index at which copying begins.</param>
            public void CopyTo(DiagramBlock[] array, int arrayIndex)
            {
                _blocks.CopyTo(array, arrayIndex);
            }

            /// <summary>
            /// Copies the selected DiagramBlocks to an array and returns it.
            /// </summary>
            /// <returns>A collection of selected diagram blocks represented in array form</returns>
            public DiagramBlock[] SelectedBlockArray()
            {
                return _blocks.ToArray();
            }

            /// <summary>
            /// Gets the block at the specified index in this collection.
            /// </summary>
            /// <param name="index">The zero-based index of the block to get.</param>
            /// <returns>The selected block at given index.</returns>
            public DiagramBlock this[int index]
            {
                get { return _blocks[index]; }
                // Writing through the indexer replaces the entry without changing any block's
                // Selected flag.
                set { _blocks[index] = value; }
            }

            /// <summary>
            /// Returns an enumerator that iterates through the collection.
            /// </summary>
            /// <returns>An enumerator that can be used to iterate through the collection.</returns>
            public IEnumerator<DiagramBlock> GetEnumerator()
            {
                return _blocks.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            internal void InternalAdd(DiagramBlock block)
            {
                _blocks.Add(block);
            }

            internal bool InternalRemove(DiagramBlock block)
            {
                return _blocks.Remove(block);
            }
        }

        /// <summary>
        /// Represents the collection of currently selected DiagramLink objects
        /// </summary>
        public class SelectedDiagramLinkCollection : System.Collections.Generic.IEnumerable<DiagramLink>
        {
            private System.Collections.Generic.List<DiagramLink> _links;
            private Diagram _diagram;

            internal SelectedDiagramLinkCollection(Melmedex.UI.Toolkit.Diagram diagram)
            {
                this._links = new System.Collections.Generic.List<DiagramLink>();
                this._diagram = diagram;
            }

            /// <summary>
            /// Returns true since this collection is read-only.
            /// </summary>
            public bool IsReadOnly
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Number of links currently stored.
            /// </summary>
            public int Count
            {
                get
                {
                    return this._links.Count;
                }
            }

            /// <summary>
            /// Search for the specified link and returns the zero-based index of the first occurrence in
            /// this collection.
            /// </summary>
            /// <param name="link">The link to locate in this collection.</param>
            /// <returns>The zero-based index of the first occurrence of link within
            /// the entire collection, if found; otherwise, –1.</returns>
            public int IndexOf(DiagramLink link)
            {
                return this._links.IndexOf(link);
            }

            /// <summary>
            /// Returns a bool indicating if the specified link is stored in this collection.
            /// </summary>
            /// <param name="link">The link to locate in this collection.</param>
            /// <returns>true if the specified link is found, false otherwise.</returns>
            public bool Contains(DiagramLink link)
            {
                return this._links.Contains(link);
            }

            /// <summary>
            /// Remove all the links currently stored in this collection.
            /// </summary>
            public void Clear()
            {
                // Iterates a copy, because deselecting may remove entries from this list.
                foreach (DiagramLink link in this._links.ToArray())
                {
                    link.Selected = false;
                }
            }

            /// <summary>
            /// Copies the elements of this collection to an array, starting at a particular array index.
            /// </summary>
            /// <param name="array">The destination array.</param>
            /// <param name="arrayIndex">The zero-based array index at which copying begins.</param>
            public void CopyTo(DiagramLink[] array, int arrayIndex)
            {
                this._links.CopyTo(array, arrayIndex);
            }

            /// <summary>
            /// Copies the selected DiagramLinks to an array and returns it.
            /// </summary>
            /// <returns>A collection of selected diagram links represented in array form.</returns>
            public DiagramLink[] SelectedLinkArray()
            {
                return this._links.ToArray();
            }

            /// <summary>
            /// Gets the link at the specified index in this collection.
            /// </summary>
            /// <param name="index">The zero-based index of the link to get.</param>
            /// <returns>The selected link at given index.</returns>
            public DiagramLink this[int index]
            {
                get
                {
                    return this._links[index];
                }
                set
                {
                    // Writing through the indexer replaces the entry without changing any link's
                    // Selected flag.
                    this._links[index] = value;
                }
            }

            /// <summary>
            /// Returns an enumerator that iterates through the collection.
            /// </summary>
            /// <returns>An enumerator that can be used to iterate through the collection.</returns>
            public System.Collections.Generic.IEnumerator<DiagramLink> GetEnumerator()
            {
                return this._links.GetEnumerator();
            }
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }
            internal void InternalAdd(DiagramLink link)
            {
                this._links.Add(link);
            }
            internal bool InternalRemove(DiagramLink link)
            {
                return this._links.Remove(link);
            }
        }

        #region IHasWorld Members

        Matrix IHasWorld.Matrix
        {
            get { return Matrix; }
        }

        WorldConverter IHasWorld.WorldConverter
        {
            get { return WorldConverter;}
        }

        #endregion
    }
}
