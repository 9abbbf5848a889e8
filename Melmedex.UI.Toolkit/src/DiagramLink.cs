using System;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Represents a link between diagram blocks
    /// </summary>
    public class DiagramLink : IDisposable, IDiagramPreviewable
    {
        /// <summary>
        /// Owning diagram, set by DiagramLinkCollection.Add and cleared by Remove and Clear; null
        /// while the link is not in any diagram, and every refresh below is skipped then.
        /// </summary>
        private Diagram _owner;

        // Assorted display and formatting parameters
        private object _tag;
        private bool _selected;
        private bool _selectable;
        private IDiagramLinkable _startObject;
        private IDiagramLinkable _endObject;
        private DiagramLinkStyle _linkStyle;
        private Melmedex.Utilities.Color _linkColor;
        private float _thickness;
        private bool _showAsPreview;
        private bool _highlightPreview;

        #region Events

        /// <summary>
        /// Event invoked when mouse down detected over link object
        /// </summary>
        public event MouseEventDelegate MouseDown;
        /// <summary>
        /// Event invoked when mouse up detected over link object
        /// </summary>
        public event MouseEventDelegate MouseUp;
        /// <summary>
        /// Event invoked when double click detected over link object
        /// </summary>
        public event MouseEventDelegate MouseDoubleClick;
        /// <summary>
        /// Event invoked when mouse enters link object bounds
        /// </summary>
        public event EventDelegate MouseEnter;
        /// <summary>
        /// Event invoked when mouse leaves link object bounds
        /// </summary>
        public event EventDelegate MouseLeave;
        /// <summary>
        /// Event invoked when mouse moves over link object
        /// </summary>
        public event MouseEventDelegate MouseMove;
        /// <summary>
        /// Event invoked when drag enters link object bounds
        /// </summary>
        public event DragEventDelegate DragEnter;
        /// <summary>
        /// Event invoked when drag exits link object bounds
        /// </summary>
        public event EventDelegate DragLeave;
        /// <summary>
        /// Event invoked when drag moves on the link
        /// </summary>
        public event DragEventDelegate DragMove;
        /// <summary>
        /// Event invoked when drop detected on the link object
        /// </summary>
        public event DragEventDelegate DragDrop;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Constructs a new DiagramLink
        /// </summary>
        /// <param name="startObject">DiagramBlock where link begins</param>
        /// <param name="endObject">DiagramBlock where link ends</param>
        public DiagramLink(IDiagramLinkable startObject, IDiagramLinkable endObject)
        {
            // Endpoints are fixed for the life of the link; neither has a setter, so relinking
            // means building a new DiagramLink.
            _startObject = startObject;
            _endObject = endObject;

            // Defaults for a new link: black, one unit thick, selectable. LinkStyle keeps the
            // enum's default value.
            _linkColor = Utilities.Palette.Black;
            _thickness = 1.0f;
            _selectable = true;
        }

        #endregion

        #region Public interface

        /// <summary>
        /// Gets and set generic user data about the link
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }
        /// <summary>
        /// Gets and sets whether link is selected
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                // Early return on no change keeps InternalSetSelected from throwing on a
                // non-selectable link when the value already matches, such as setting false on a
                // link that was never selected.
                if (value != this.Selected)
                {
                    // Setting through the property always fires the diagram's selection-changed
                    // notification; internal callers that must stay quiet call InternalSetSelected
                    // with false instead.
                    this.InternalSetSelected(value, true);
                }
            }
        }
        /// <summary>
        /// Gets and sets whether link is selectable
        /// </summary>
        public bool Selectable
        {
            get { return _selectable; }
            set
            {
                if (value != this.Selectable)
                {
                    // Turning this off does not deselect a link that is already selected, and a
                    // later Selected change on it will throw.
                    _selectable = value;
                }
            }
        }
        /// <summary>
        /// Returns source entity
        /// </summary>
        public IDiagramLinkable StartObject
        {
            get { return _startObject; }
        }
        /// <summary>
        /// Returns target entity
        /// </summary>
        public IDiagramLinkable EndObject
        {
            get { return _endObject; }
        }
        /// <summary>
        /// Gets and sets color of link display
        /// </summary>
        public Melmedex.Utilities.Color Color
        {
            get { return _linkColor; }
            set
            {
                // Color, LinkStyle and Thickness refresh the owner only when the value really
                // changes, so assigning the same value repeatedly causes no redraw.
                if (value != _linkColor)
                {
                    _linkColor = value;
                    if (_owner != null)
                    {
                        _owner.Refresh();
                    }
                }
            }
        }
        /// <summary>
        /// Gets and sets display mode for link
        /// </summary>
        public DiagramLinkStyle LinkStyle
        {
            get { return _linkStyle; }
            set
            {
                if (value != this.LinkStyle)
                {
                    _linkStyle = value;
                    if (_owner != null)
                    {
                        _owner.Refresh();
                    }
                }
            }
        }
        /// <summary>
        /// Gets and sets display thickness of link
        /// </summary>
        public float Thickness
        {
            get { return _thickness; }
            set
            {
                // Exact float comparison; a value that differs only by rounding still counts as a
                // change and triggers a refresh.
                if (value != this.Thickness)
                {
                    _thickness = value;
                    if (_owner != null)
                    {
                        _owner.Refresh();
                    }
                }
            }
        }
        /// <summary>
        /// Dispose of link
        /// </summary>
        public void Dispose()
        {
            // Do nothing, base implementation
        }
        /// <summary>
        /// Select link, wipes away other selections
        /// </summary>
        public void Select()
        {
            this.Select(true);
        }
        /// <summary>
        /// Select link
        /// </summary>
        /// <param name="clearSelectionFirst">Will deselect all links and blocks beforehand</param>
        public void Select(bool clearSelectionFirst)
        {
            // Blocks are always deselected, even when clearSelectionFirst is false; only the
            // clearing of other links depends on the flag.
            if (this.ParentDiagram != null)
            {
                this.ParentDiagram.SelectedBlocks.Clear();
            }
            if (clearSelectionFirst && this.ParentDiagram != null)
            {
                this.ParentDiagram.SelectedLinks.Clear();
            }
            // Throws InvalidOperationException when the link is not selectable, after the block
            // and link selections have already been cleared.
            this.Selected = true;
        }
        /// <summary>
        /// Mark link for redisplay
        /// </summary>
        public void MarkLinkDirty()
        {
            if (this.ParentDiagram != null)
            {
                // Unlike the property setters, this invalidates rather than refreshes the diagram,
                // and does nothing while the link has no owner.
                this.ParentDiagram.Invalidate();
            }
        }

        #endregion

        #region Internal methods

        internal Diagram ParentDiagram
        {
            get { return _owner; }
            set { _owner = value; }
        }
        internal bool IsSelectable
        {
            get { return _selectable; }
        }
        internal bool ShowAsPreview
        {
            get { return _showAsPreview; }
        }
        /// <summary>
        /// Preview flags are writable only through IDiagramPreviewable; inside the assembly they
        /// are read-only, so only code holding the interface can toggle preview display.
        /// </summary>
        bool IDiagramPreviewable.ShowAsPreview
        {
            get { return this.ShowAsPreview; }
            set
            {
                if (_showAsPreview != value)
                {
                    _showAsPreview = value;
                    this.MarkLinkDirty();
                }
            }
        }
        internal bool HighlightPreview
        {
            get { return _highlightPreview; }
        }
        bool IDiagramPreviewable.HighlightPreview
        {
            get { return this.HighlightPreview; }
            set
            {
                if (_highlightPreview != value)
                {
                    _highlightPreview = value;
                    this.MarkLinkDirty();
                }
            }
        }
        /// <summary>
        /// Selection rule: a non-selectable link throws even when asked to deselect, unless the
        /// value already matches; callers must check IsSelectable or rely on the no-change early
        /// return.
        /// </summary>
        internal void InternalSetSelected(bool value, bool fireSelectionChangedEvent)
        {
            // Error checking!
            if (!this.IsSelectable)
            {
                throw new InvalidOperationException("Selection isn't allowed here.");
            }
            // Check for change!
            if (value == this.Selected)
            {
                return;
            }
            // Ok!
            _selected = value;
            // The diagram's selected-link list is updated before the OnSelectionChanged hook runs,
            // so an override sees the diagram already in its new state.
            if (this.ParentDiagram != null)
            {
                this.ParentDiagram.UpdateSelectedLinkList(this, fireSelectionChangedEvent);
            }
            this.OnSelectionChanged(value);
            // Redraw comes last so the drawing sees both the new flag and any changes made by the
            // hook.
            this.MarkLinkDirty();
        }
        /// <summary>
        /// The Process methods are the entry points used by DiagramLinkPath, which forwards each
        /// event to every link sharing a path; they only relay to the overridable On methods.
        /// </summary>
        internal void ProcessMouseEnter(EventArgs args)
        {
            this.OnMouseEnter(args);
        }
        internal void ProcessMouseLeave(EventArgs args)
        {
            this.OnMouseLeave(args);
        }
        /// <summary>
        /// The bool from OnMouseMove is dropped here, so a redraw request from a mouse-move
        /// override has no effect.
        /// </summary>
        internal void ProcessMouseMove(WorldMouseEventArgs args)
        {
            this.OnMouseMove(args);
        }
        internal bool ProcessMouseDown(WorldMouseEventArgs args)
        {
            return this.OnMouseDown(args);
        }
        internal bool ProcessMouseUp(WorldMouseEventArgs args)
        {
            return this.OnMouseUp(args);
        }
        internal bool ProcessMouseDoubleClick(WorldMouseEventArgs args)
        {
            return this.OnMouseDoubleClick(args);
        }
        internal void ProcessDragEnter(WorldDragEventArgs args)
        {
            this.OnDragEnter(args);
        }
        internal void ProcessDragLeave(WorldDragEventArgs args)
        {
            this.OnDragLeave(args);
        }
        internal void ProcessDragMove(WorldDragEventArgs args)
        {
            this.OnDragMove(args);
        }
        internal void ProcessDragDrop(WorldDragEventArgs args)
        {
            this.OnDragDrop(args);
        }

        #endregion

        #region Event processing methods

        /// <summary>
        /// Handles mouse entering link bounds
        /// </summary>
        /// <param name="args">EventArgs</param>
        protected virtual void OnMouseEnter(EventArgs args)
        {
            if (this.MouseEnter != null)
            {
                this.MouseEnter(this, args);
            }
        }
        /// <summary>
        /// Handles mouse leaving link bounds
        /// </summary>
        /// <param name="args">EventArgs</param>
        protected virtual void OnMouseLeave(EventArgs args)
        {
            if (this.MouseLeave != null)
            {
                this.MouseLeave(this, args);
            }
        }
        /// <summary>
        /// Handles mouse moving around link bounds
        /// </summary>
        /// <param name="args">WorldMouseEventArgs</param>
        /// <returns>Returns true to request an entire diagram redraw</returns>
        protected virtual bool OnMouseMove(WorldMouseEventArgs args)
        {
            // Subscribers receive the inner MouseEventArgs, not the world-coordinate wrapper.
            if (this.MouseMove != null)
            {
                this.MouseMove(this, args.MouseEventArgs);
            }
            return false;
        }
        /// <summary>
        /// Handles mouse down over link bounds -- override as needed
        /// </summary>
        /// <param name="args">WorldMouseEventArgs</param>
        /// <returns>Returns true to request an entire diagram redraw</returns>
        protected virtual bool OnMouseDown(WorldMouseEventArgs args)
        {
            if (this.MouseDown != null)
            {
                this.MouseDown(this, args.MouseEventArgs);
            }
            return false;
        }
        /// <summary>
        /// Handles mouse up over link bounds -- override as needed
        /// </summary>
        /// <param name="args">WorldMouseEventArgs</param>
        /// <returns>Returns true to request an entire diagram redraw</returns>
        protected virtual bool OnMouseUp(WorldMouseEventArgs args)
        {
            if (this.MouseUp != null)
            {
                this.MouseUp(this, args.MouseEventArgs);
            }
            return false;
        }
        /// <summary>
        /// Handles mouse double-click over link
        /// </summary>
        /// <param name="args">WorldMouseEventArgs</param>
        /// <returns>Returns true to request an entire diagram redraw</returns>
        protected virtual bool OnMouseDoubleClick(WorldMouseEventArgs args)
        {
            if (this.MouseDoubleClick != null)
            {
                this.MouseDoubleClick(this, args.MouseEventArgs);
            }
            return false;
        }
        /// <summary>
        /// Handles drag entering link bounds
        /// </summary>
        /// <param name="args">WorldDragEventArgs</param>
        protected virtual void OnDragEnter(WorldDragEventArgs args)
        {
            if (this.DragEnter != null)
            {
                this.DragEnter(this, args.DragEventArgs);
            }
        }
        /// <summary>
        /// Handles drag leaving link bounds
        /// </summary>
        /// <param name="args">WorldDragEventArgs</param>
        protected virtual void OnDragLeave(WorldDragEventArgs args)
        {
            if (this.DragLeave != null)
            {
                // Drag-leave subscribers get fresh empty EventArgs; the drag data in args is not
                // passed on.
                this.DragLeave(this, new EventArgs());
            }
        }
        /// <summary>
        /// Handles drag moving around link bounds
        /// </summary>
        /// <param name="args">WorldDragEventArgs</param>
        protected virtual void OnDragMove(WorldDragEventArgs args)
        {
            if (this.DragMove != null)
            {
                this.DragMove(this, args.DragEventArgs);
            }
        }
        /// <summary>
        /// Handles drop over link bounds
        /// </summary>
        /// <param name="args">WorldDragEventArgs</param>
        protected virtual void OnDragDrop(WorldDragEventArgs args)
        {
            if (this.DragDrop != null)
            {
                this.DragDrop(this, args.DragEventArgs);
            }
        }
        /// <summary>
        /// Event processed when link is selected or de-selected
        /// </summary>
        /// <param name="selected">status of the selection process</param>
        protected virtual void OnSelectionChanged(bool selected)
        {
        }

        #endregion
    }
}
