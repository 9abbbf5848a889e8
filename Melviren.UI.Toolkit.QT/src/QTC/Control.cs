/*
 * Binds managed code to a native control object in Melviren.QT.dll, addressed throughout by an
 * IntPtr that is the first argument of almost every import. Calls flow two ways: the DllImport
 * entry points let managed code read or change the native object's state, and the nested Cdecl
 * delegate types define the callbacks that native code invokes to raise events. A handler is
 * connected by passing a delegate instance to the matching set…Callback import, after which the
 * native side calls it as events happen. The class declares no fields, so the lifetimes of the
 * native pointers and of every registered delegate rest entirely with the callers.
 */
using System;
using System.Runtime.InteropServices;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Base;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.QT;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>
    /// Only static imports and nested delegate types live here, so an instance would carry nothing;
    /// the native object is identified solely by the pointer passed to each call.
    /// </summary>
    public class Control
    {
        /// <summary>
        /// Cdecl fixes how the function pointer made from this delegate expects its arguments to be
        /// cleaned up, so the native caller must use the same convention or the stack is corrupted
        /// on 32-bit x86. All callback delegates here use it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_controlAdded(IntPtr pCtrl, IntPtr pAddedControl);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_controlRemoved(IntPtr pCtrl, IntPtr pRemovedControl);

        /// <summary>
        /// The drop position comes as a Point struct by value, so its layout must match the native
        /// struct. allowedEffect is input only, while effect is passed by ref so the value the
        /// handler assigns is copied back for the native side to read after return.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_dragDrop(IntPtr pDataObject, Melmedex.UI.Toolkit.Drawing.Point location, Melmedex.UI.Toolkit.QT.DragDropEffects allowedEffect, ref Melmedex.UI.Toolkit.QT.DragDropEffects effect, int keyboardModifiers);

        /// <summary>
        /// Same signature as the drop and move callbacks, so one handler shape serves all three
        /// drag stages that carry data.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_dragEnter(IntPtr pDataObject, Melmedex.UI.Toolkit.Drawing.Point location, Melmedex.UI.Toolkit.QT.DragDropEffects allowedEffect, ref Melmedex.UI.Toolkit.QT.DragDropEffects effect, int keyboardModifiers);

        /// <summary>
        /// Carries no control pointer or data, so a handler must know its control from the
        /// delegate's own target when it is created.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_dragLeave();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_dragMove(IntPtr pDataObject, Melmedex.UI.Toolkit.Drawing.Point location, Melmedex.UI.Toolkit.QT.DragDropEffects allowedEffect, ref Melmedex.UI.Toolkit.QT.DragDropEffects effect, int keyboardModifiers);

        /// <summary>
        /// Parameterless like the drag-leave callback, so any control context must be captured in
        /// the delegate instance.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_fontChanged();

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_gotFocus(IntPtr pCtrl);

        /// <summary>
        /// Registered through setHandleBeginInvokeCallback and paired with the HandleBeginInvoke
        /// import; it passes no arguments.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_handleBeginInvokeCallback();

        /// <summary>
        /// Registered through setHandleInvokeCallback and paired with the HandleInvoke import; it
        /// passes no arguments.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_handleInvokeCallback();

        /// <summary>
        /// MarshalAs I1 makes suppress a one-byte bool; without it the default bool marshaling is a
        /// four-byte value, which would misread a native one-byte flag. Because it is by ref, the
        /// handler's assignment is copied back to native code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_keyDown(int keyData, int modifiers, [MarshalAs(UnmanagedType.I1)]ref bool suppress);

        /// <summary>
        /// handled is a by-ref one-byte bool, so setting it in the handler is how the result
        /// reaches native code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_keyPress(char character, [MarshalAs(UnmanagedType.I1)]ref bool handled);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_keyUp(int keyData, int modifiers, [MarshalAs(UnmanagedType.I1)]ref bool suppress);

        /// <summary>
        /// Delivers position and size together as four separate ints instead of a Rectangle struct.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_locationChanged(int x, int y, int width, int height);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_lostFocus(IntPtr pCtrl);

        /// <summary>
        /// Coordinates arrive as separate ints, a local pair and a global pair, rather than as
        /// Point structs, and modifiers comes last as a plain int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_mouseDoubleClick(IntPtr pCtrl, int delta, int x, int y, int globalX, int globalY, int modifiers);

        /// <summary>
        /// The mouse down, move and up callbacks share this exact signature, so they differ only in
        /// which set…Callback import registers them.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_mouseDown(IntPtr pCtrl, int button, int x, int y, int globalX, int globalY, int modifiers);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_mouseEnter(IntPtr pCtrl);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_mouseLeave(IntPtr pCtrl);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_mouseMove(IntPtr pCtrl, int button, int x, int y, int globalX, int globalY, int modifiers);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_mouseUp(IntPtr pCtrl, int button, int x, int y, int globalX, int globalY, int modifiers);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_mouseWheel(IntPtr pCtrl, int delta, int x, int y, int globalX, int globalY, int modifiers);

        /// <summary>
        /// handled is a by-ref one-byte bool the handler sets to report back to native code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_qtZOrderChanged(IntPtr pCtrl, [MarshalAs(UnmanagedType.I1)]ref bool handled);

        /// <summary>
        /// The graphics object arrives as a raw pointer and the area as a Rectangle by value, whose
        /// layout must match the native struct.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_paint(IntPtr pGraphics, Melmedex.UI.Toolkit.Drawing.Rectangle bounds);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_parentChanged(IntPtr pCtrl);

        /// <summary>
        /// Gets only the new width and height; position changes come through the separate location
        /// callback.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_sizeChanged(int width, int height);

        /// <summary>
        /// The point comes by value; handled is copied back so native code can see whether the
        /// handler dealt with the request.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_toolTip(Melmedex.UI.Toolkit.Drawing.Point pt, [MarshalAs(UnmanagedType.I1)]ref bool handled);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_visibleChanged(IntPtr pCtrl);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_whatsThis(Melmedex.UI.Toolkit.Drawing.Point pt, [MarshalAs(UnmanagedType.I1)]ref bool handled);

        /// <summary>
        /// The link arrives as a raw pointer, not a marshaled string, so the handler must convert
        /// it itself.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_ControlObject_whatsThisLinkClicked(IntPtr url, [MarshalAs(UnmanagedType.I1)]ref bool handled);

        /// <summary>
        /// No CallingConvention is given, so this and every other import uses the platform default,
        /// unlike the explicitly Cdecl callbacks; on 64-bit the two coincide. The LPWStr string is
        /// passed as null-terminated UTF-16 valid only for the call, so native code must copy it to
        /// keep it.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_ControlObject_setType(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string type);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_ControlObject_getHandle(IntPtr p);

        /// <summary>
        /// Booleans are returned through a one-byte out parameter rather than the return value, a
        /// pattern every bool getter below follows.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getInvokeRequired(IntPtr p, [MarshalAs(UnmanagedType.I1)]out bool value);
        /// <summary>
        /// Returns the parent as a raw pointer; zero is the only way a missing parent could be
        /// reported through this signature.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_ControlObject_getParent(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_ControlObject_getParentFromQWidget(IntPtr p);

        /// <summary>
        /// Takes both objects as raw pointers, so the caller must pass a live native object for
        /// each.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setParent(IntPtr p, IntPtr parent);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getOwnerDrawn(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool value);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setOwnerDrawn(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool value);

        /// <summary>
        /// Reads through a one-byte out bool, matching the one-byte setter below.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getEnabled(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool enabled);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setEnabled(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool enabled);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getVisible(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool visible);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setVisible(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool visible);

        /// <summary>
        /// Separate from getVisible, so the two can report different values; the shown code does
        /// not say how they relate.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getExplicitVisible(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool visible);

        /// <summary>
        /// Cursor and font are exchanged as raw native pointers rather than managed objects, so
        /// wrapping or converting them is left to the caller.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_ControlObject_getCursorAsQCursor(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setCursor(IntPtr p, IntPtr cursor);

        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_ControlObject_getQFont(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setFont(IntPtr p, IntPtr font);

        /// <summary>
        /// The color comes back as four separate int components through out parameters, and the
        /// setter takes the same four in the same a, r, g, b order.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getBackColor(IntPtr p, out int a, out int r, out int g, out int b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setBackColor(IntPtr p, int a, int r, int g, int b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getForeColor(IntPtr p, out int a, out int r, out int g, out int b);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setForeColor(IntPtr p, int a, int r, int g, int b);

        /// <summary>
        /// Reports focus through a one-byte out bool, like the other boolean getters.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getFocused(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool hasFocus);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getVisibleChanged(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool hasVisibleChanged);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getAllowDrop(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool allowDrop);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setAllowDrop(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool allowDrop);

        /// <summary>
        /// Reads the capture state through a one-byte out bool; the setter below takes the same
        /// one-byte form.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getCaptureMouse(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool grab);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setCaptureMouse(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool grab);

        /// <summary>
        /// Width, height and the two coordinates come back as plain int return values, while size,
        /// location and bounds use out structs.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_ControlObject_getWidth(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setWidth(IntPtr p, int width);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_ControlObject_getHeight(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setHeight(IntPtr p, int height);

        /// <summary>
        /// The out struct is filled through a pointer, so Size must have the same field order and
        /// sizes as its native counterpart; the same applies to Point, Rectangle and Padding below.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getSize(IntPtr p, out Melmedex.UI.Toolkit.Drawing.Size size);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setSize(IntPtr p, Melmedex.UI.Toolkit.Drawing.Size size);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_ControlObject_getXCoordinate(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setXCoordinate(IntPtr p, int xcoord);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_ControlObject_getYCoordinate(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setYCoordinate(IntPtr p, int ycoord);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getLocation(IntPtr p, out Melmedex.UI.Toolkit.Drawing.Point loc);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setLocation(IntPtr p, Melmedex.UI.Toolkit.Drawing.Point loc);

        /// <summary>
        /// Bounds cover location and size in one call, so one setBounds replaces a location and a
        /// size call.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getBounds(IntPtr p, out Melmedex.UI.Toolkit.Drawing.Rectangle bounds);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setBounds(IntPtr p, Melmedex.UI.Toolkit.Drawing.Rectangle bounds);

        /// <summary>
        /// Margins travel as a Padding struct, out on read and by value on write.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getMargins(IntPtr p, out Melmedex.UI.Toolkit.Padding margins);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setMargins(IntPtr p, Melmedex.UI.Toolkit.Padding margins);

        /// <summary>
        /// Has no matching setter, unlike minimum and maximum size, so it can only be read.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getPreferredSize(IntPtr p, out Melmedex.UI.Toolkit.Drawing.Size size);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getMinimumSize(IntPtr p, out Melmedex.UI.Toolkit.Drawing.Size size);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setMinimumSize(IntPtr p, Melmedex.UI.Toolkit.Drawing.Size size);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_getMaximumSize(IntPtr p, out Melmedex.UI.Toolkit.Drawing.Size size);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setMaximumSize(IntPtr p, Melmedex.UI.Toolkit.Drawing.Size size);

        /// <summary>
        /// Returns a raw pointer rather than a string, so no marshaling is applied; converting it
        /// and any release of the memory are left to the caller. The setter, by contrast, passes a
        /// UTF-16 string.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_ControlObject_getToolTipText(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setToolTipText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string text);

        /// <summary>
        /// Like the tool tip getter, this returns an unmarshaled pointer that the caller must
        /// convert.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_ControlObject_getWhatsThisText(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setWhatsThisText(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string text);

        /// <summary>
        /// Both point conversions take and return a Point struct by value, so the result needs no
        /// out parameter.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern Melmedex.UI.Toolkit.Drawing.Point melviren_qt_ControlObject_pointToClient(IntPtr p, Melmedex.UI.Toolkit.Drawing.Point point);

        [DllImport("Melviren.QT.dll")]
        public static extern Melmedex.UI.Toolkit.Drawing.Point melviren_qt_ControlObject_pointToGlobal(IntPtr p, Melmedex.UI.Toolkit.Drawing.Point point);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_focus(IntPtr p);

        /// <summary>
        /// forward picks the direction and result reports through a one-byte out bool whether focus
        /// moved.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_focusNextControl(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool forward, [MarshalAs(UnmanagedType.I1)] out bool result);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_sendToBack(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_bringToFront(IntPtr p);

        /// <summary>
        /// show and hide take no arguments, an alternative to setVisible with an explicit flag.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_show(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_hide(IntPtr p);

        /// <summary>
        /// Each query fixes one dimension and returns the preferred value of the other as an int.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_ControlObject_getPreferredHeightForWidth(IntPtr p, int width);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_ControlObject_getPreferredWidthForHeight(IntPtr p, int height);

        /// <summary>
        /// The new graphics object is returned through an out pointer; its lifetime is not managed
        /// by this class.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_createGraphics(IntPtr p, out IntPtr pGraphics);

        /// <summary>
        /// Both invalidate forms take only the target; the region form adds a Rectangle by value.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_invalidate(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_invalidateRegion(IntPtr p, Melmedex.UI.Toolkit.Drawing.Rectangle rect);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_update(IntPtr p);

        /// <summary>
        /// Refresh has a whole-control and a region form, mirroring the two invalidate imports.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_refresh(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_refreshRegion(IntPtr p, Melmedex.UI.Toolkit.Drawing.Rectangle rect);

        /// <summary>
        /// Takes the allowed effects in and returns the resulting effect as the return value, with
        /// the data object passed as a raw pointer.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern Melmedex.UI.Toolkit.QT.DragDropEffects melviren_qt_ControlObject_doDragDrop(IntPtr p, IntPtr pDataObject, Melmedex.UI.Toolkit.QT.DragDropEffects allowedEffects);

        /// <summary>
        /// Takes two control pointers and no separate target, ordering the first before the second.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setTabOrder(IntPtr first, IntPtr second);

        /// <summary>
        /// The delegate is turned into a native function pointer that stays valid only while the
        /// delegate object is reachable; the marshaler does not keep it alive after this call
        /// returns, so the caller must hold a reference for as long as native code may call it.
        /// Every set…Callback import below has this rule.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setGotFocusCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_gotFocus del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setLostFocusCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_lostFocus del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setVisibleChangedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_visibleChanged del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setMouseMoveCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_mouseMove del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setMouseDownCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_mouseDown del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setMouseUpCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_mouseUp del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setMouseWheelCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_mouseWheel del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setMouseDoubleClickCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_mouseDoubleClick del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setMouseEnterCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_mouseEnter del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setMouseLeaveCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_mouseLeave del);

        /// <summary>
        /// The three key callbacks are registered separately, each with its own delegate type.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setKeyDownCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_keyDown del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setKeyPressCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_ControlObject_keyPress del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setKeyUpCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)]melviren_qt_ControlObject_keyUp del);

        /// <summary>
        /// Size and location changes are registered separately even though the location callback
        /// also carries width and height.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setSizeChangedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_sizeChanged del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setLocationChangedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_locationChanged del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setFontChangedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_fontChanged del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setParentChangedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_parentChanged del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setControlAddedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_controlAdded del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setControlRemovedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_controlRemoved del);

        /// <summary>
        /// The four drag stages each need their own registration; a drop handler alone will not
        /// receive enter, move or leave.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setDragEnterCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_dragEnter del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setDragMoveCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_dragMove del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setDragLeaveCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_dragLeave del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setDragDropCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_dragDrop del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setToolTipCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_toolTip del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setWhatsThisCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_whatsThis del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setWhatsThisLinkClickedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_whatsThisLinkClicked del);

        /// <summary>
        /// Registers the paint handler; native code calls it with a graphics pointer and a bounds
        /// rectangle.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setPaintCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_paint del);

        /// <summary>
        /// Registers the handler that HandleInvoke below leads to; the callback must be set first
        /// for the call to reach managed code.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setHandleInvokeCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_handleInvokeCallback del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_HandleInvoke(IntPtr p);

        /// <summary>
        /// Registers the handler for HandleBeginInvoke below, following the same set-then-trigger
        /// order as the invoke pair.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setHandleBeginInvokeCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_handleBeginInvokeCallback del);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_HandleBeginInvoke(IntPtr p);

        /// <summary>
        /// Child add and remove take parent and child as raw pointers; the added and removed
        /// callbacks report these changes back to managed code.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_addChild(IntPtr p, IntPtr child);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_removeChild(IntPtr p, IntPtr child);

        /// <summary>
        /// Besides the child and its new index it takes a second child pointer, topChild, whose
        /// role the shown code does not define.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setChildIndex(IntPtr p, IntPtr child, IntPtr topChild, int newIndex);

        /// <summary>
        /// Returns the child list as an unmarshaled pointer that the caller must interpret.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_ControlObject_getControlList(IntPtr p);

        /// <summary>
        /// The handler's handled flag is a by-ref one-byte bool read back by native code after the
        /// call.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ControlObject_setQtZOrderChangedCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_ControlObject_qtZOrderChanged del);
    }
}
