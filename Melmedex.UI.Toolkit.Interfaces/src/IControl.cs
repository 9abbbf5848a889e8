/*
 * Base contract for the control interfaces here, such as buttons, dialogs, lists and grids. It
 * covers the native handle, parent and children, visibility and enablement, cursor, font and
 * colors, geometry and size limits, tooltip and what's-this text, focus, painting, drag and drop,
 * and cross-thread invocation. Each derived control interface adds its own members and usually a
 * SetCallbackObject method that takes a receiver derived from IControlCallback. Geometry appears
 * both as separate values (Left, Top, Width, Height) and as combined ones (Location, Size,
 * Bounds), so changing one set affects what the other reports.
 */
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IControl : System.IDisposable, ITag
    {
        System.IntPtr Handle { get; }

        /// <summary>
        /// Pairs with Invoke, BeginInvoke and EndInvoke at the end of this interface, which take a
        /// delegate with its argument array. EndInvoke takes the IAsyncResult that BeginInvoke
        /// returned.
        /// </summary>
        bool InvokeRequired { get; }

        IControl Parent
        {
            get;
            set;
        }

        bool OwnerDrawn
        {
            get;
            set;
        }

        bool Enabled
        {
            get;
            set;
        }

        bool Visible
        {
            get;
            set;
        }

        bool ExplicitVisible
        {
            get;
        }

        ICursor Cursor
        {
            get;
            set;
        }

        /// <summary>
        /// Children are reached through IControlCollection, which adds an Owner, a Tag, indexed
        /// read access and SetChildIndex to reorder children.
        /// </summary>
        IControlCollection Controls
        {
            get;
        }

        IFont Font
        {
            get;
            set;
        }

        Utilities.Color BackColor
        {
            get;
            set;
        }

        Utilities.Color ForeColor
        {
            get;
            set;
        }

        bool Focused
        {
            get;
        }

        bool AllowDrop
        {
            get;
            set;
        }

        bool CaptureMouse
        {
            get;
            set;
        }

        int Width
        {
            get;
            set;
        }

        int Height
        {
            get;
            set;
        }

        /// <summary>
        /// Size, Location and Bounds combine Width, Height, Left and Top. Bounds holds position and
        /// size in one Rectangle.
        /// </summary>
        Size Size
        {
            get;
            set;
        }

        int Left
        {
            get;
            set;
        }

        int Top
        {
            get;
            set;
        }

        Point Location
        {
            get;
            set;
        }

        Rectangle Bounds
        {
            get;
            set;
        }

        Padding Margins
        {
            get;
            set;
        }

        /// <summary>
        /// PreferredSize is read-only, while MinimumSize and MaximumSize are settable limits.
        /// GetPreferredHeightForWidth below asks for a height at a given width.
        /// </summary>
        Size PreferredSize
        {
            get;
        }

        Size MinimumSize
        {
            get;
            set;
        }

        Size MaximumSize
        {
            get;
            set;
        }

        string Name
        {
            get;
            set;
        }

        string ToolTipText
        {
            get;
            set;
        }

        string WhatsThisText
        {
            get;
            set;
        }

        bool IsDisposed
        {
            get;
        }

        /// <summary>
        /// These convert a Point between this control's coordinates and global coordinates. Global
        /// coordinates appear in DragEventArgs.GlobalLocation and in the GlobalX and GlobalY values
        /// of the list and tree event data.
        /// </summary>
        Point PointToClient(Point point);
        Point PointToGlobal(Point point);
        void Focus();
        bool FocusNextControl(bool forward);
        void SendToBack();
        void BringToFront();
        void Show();
        void Hide();
        int GetPreferredHeightForWidth(int width);
        IGraphics CreateGraphics();
        /// <summary>
        /// Invalidate and Refresh each come in a whole-control form and a form that takes a
        /// Rectangle region of the control.
        /// </summary>
        void Invalidate();
        void Invalidate(Rectangle rect);
        void Update();
        void Refresh();
        void Refresh(Rectangle rect);
        /// <summary>
        /// Takes an IDataObject and the allowed DragDropEffects and returns a DragDropEffects
        /// value. On the receiving side the same kinds of values arrive in DragEventArgs.
        /// </summary>
        DragDropEffects DoDragDrop(IDataObject data, DragDropEffects allowedEffects);
        System.Object Invoke(System.Delegate method, object[] args);
        System.IAsyncResult BeginInvoke(System.Delegate method, object[] args);
        System.Object EndInvoke(System.IAsyncResult res);
    }
}
