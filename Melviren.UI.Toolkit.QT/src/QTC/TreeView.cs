/*
 * Declares the managed entry points into a native Qt wrapper library for a tree view control, QML
 * data objects and properties, fonts and font metrics, all as static externs on plain classes. A
 * native object is made by a new_ function that takes a deletion callback and returns an opaque
 * IntPtr handle. The calls on that object take the handle first, and a matching delete_ function
 * releases it. Native events come back through Cdecl delegates registered with the set...Callback
 * functions. Booleans cross as one byte and incoming strings as UTF-16, while returned strings
 * arrive as raw pointers that the caller must convert.
 */
using System;
using System.Runtime.InteropServices;
using Geom = Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.QTC
{
    // Interface for TreeView

    public class TreeView
    {
        /// <summary>
        /// Native code calls this with a count and a pointer to the selected nodes, and count says
        /// how many entries the pointer covers. Their layout is set on the native side, so reading
        /// them needs matching marshalling. Cdecl must match the native caller, or the stack is
        /// unbalanced on 32-bit x86.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_TreeView_selectionChangedEvent(int count, IntPtr currentlySelectedNodesPtr);
        /// <summary>
        /// Carries an int reason plus a local and a global coordinate pair. The delegate instance
        /// passed to the setter must stay referenced from managed code while native code may call
        /// it, because marshalling it to a function pointer does not keep it alive.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_TreeView_contextMenuEvent(int reason, int x, int y, int globalX, int globalY);
        /// <summary>
        /// Same coordinate pairs as the context menu event, without the reason.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_TreeView_itemDoubleClickedEvent(int x, int y, int globalX, int globalY);
        /// <summary>
        /// The node arrives as an int ID, not as a handle like the one
        /// ensureTreeNodeIsInVisibleRegion takes, so the caller maps IDs back to its own nodes.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_TreeView_afterExpand(int nodeID);
        /// <summary>
        /// Mirrors afterExpand, with the same int node ID.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_TreeView_afterCollapse(int nodeID);
        /// <summary>
        /// Reports the dragged node's int ID and the mouse button as a plain int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_TreeView_itemDrag(int nodeID, int mouseButton);

        /// <summary>
        /// The native handle is returned, and a second pointer comes back through melvirenCtrl. The
        /// deletedDel callback lets the native side report its own deletion, so the delegate must
        /// outlive the native object.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern System.IntPtr new_melviren_qt_TreeView(out System.IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
        /// <summary>
        /// Call this only with a pointer obtained from new_melviren_qt_TreeView, and only once.
        /// After it returns, the pointer must not be passed to any other entry point here.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_TreeView(System.IntPtr p);
        /// <summary>
        /// The point is passed by value as a struct, so Geom.Point's field layout must match the
        /// native parameter. The int result comes straight back.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_TreeView_getNodeAt(System.IntPtr p, Geom.Point pt);
        /// <summary>
        /// Takes a node pointer rather than the int IDs the callbacks deliver.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_TreeView_ensureTreeNodeIsInVisibleRegion(System.IntPtr p, System.IntPtr pTreeNode);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_expandAll(System.IntPtr p);
        /// <summary>
        /// I1 marshals the bool as a single byte to match a C++ bool. The default bool marshalling
        /// is a four-byte BOOL and would pass the wrong size.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_multiSelect(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] bool enabled);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_expandNodeOnDoubleClick(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] bool enabled);
        /// <summary>
        /// The value comes back through an out parameter, also one byte wide, rather than as a
        /// return value.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_getCheckBoxes(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool enabled);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_setCheckBoxes(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] bool enabled);
        /// <summary>
        /// The enum is returned by value, so its underlying type must match the size the native
        /// function returns.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern TreeViewBorderStyle melviren_qt_TreeView_getBorderStyle(System.IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_setBorderStyle(System.IntPtr p, TreeViewBorderStyle style);
        /// <summary>
        /// Out-parameter getter paired with setScrollable, using the same one-byte bool.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_getScrollable(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool value);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_setScrollable(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] bool value);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_clearSelection(System.IntPtr p);
        /// <summary>
        /// FunctionPtr hands native code a raw function pointer for the delegate. Keep the delegate
        /// in a field for the control's lifetime, or a later event may call into a collected thunk.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_setSelectionChangedEventCallback(System.IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_TreeView_selectionChangedEvent del);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_setContextMenuEventCallback(System.IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_TreeView_contextMenuEvent del);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_setItemDoubleClickedEventCallback(System.IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_TreeView_itemDoubleClickedEvent del);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_setAfterExpandCallback(System.IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_TreeView_afterExpand del);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_setAfterCollapseCallback(System.IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_TreeView_afterCollapse del);
        /// <summary>
        /// Registration for the itemDrag delegate. The lifetime rule for the other callbacks
        /// applies here too.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_setItemDragCallback(System.IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_TreeView_itemDrag del);
        /// <summary>
        /// Paired with EndUpdate. Keeping the two balanced, for example through try/finally, avoids
        /// leaving the control in update mode after an exception.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_BeginUpdate(System.IntPtr p);
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_EndUpdate(System.IntPtr p);
    }

}
namespace Melmedex.UI.Toolkit.QTC
{
    namespace Qml
    {
        // Interface for DataObject

        public class DataObject
        {
            /// <summary>
            /// The marshaller copies the native UTF-16 method name into a managed string, so the
            /// string remains valid after the callback returns.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void melviren_qt_QmlDataObject_invokeRequestedEvent([MarshalAs(UnmanagedType.LPWStr)] string methodName);

            /// <summary>
            /// Unlike the tree view constructor, this returns only the handle, with no second out
            /// pointer.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern System.IntPtr new_melviren_qt_QmlDataObject(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
            [DllImport("Melviren.QT.dll")]
            public static extern void delete_melviren_qt_QmlDataObject(System.IntPtr p);
            /// <summary>
            /// The name comes back as a raw pointer, so the marshaller neither copies nor frees it.
            /// The caller converts it to a string.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern System.IntPtr melviren_qt_QmlDataObject_getName(System.IntPtr p);
            /// <summary>
            /// LPWStr passes a temporary UTF-16 copy of the string that is only valid for the
            /// duration of the call.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_QmlDataObject_setName(System.IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string name);
            /// <summary>
            /// pQmlProperty is the native handle from new_melviren_qt_QmlProperty, not a managed
            /// Property instance.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_QmlDataObject_addProperty(System.IntPtr p, System.IntPtr pQmlProperty);
            /// <summary>
            /// Expects the same native property handle that was given to addProperty.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_QmlDataObject_removeProperty(System.IntPtr p, System.IntPtr pQmlProperty);
            /// <summary>
            /// Native code raises this with a method name. The delegate must stay referenced, as
            /// with the tree view callbacks.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_QmlDataObject_setInvokeRequestedEventCallback(System.IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_QmlDataObject_invokeRequestedEvent del);
        }
        // Interface for Property

        public class Property
        {
            /// <summary>
            /// Carries no arguments, so a handler reads the new value back through the matching
            /// getValue_ function.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void melviren_qt_QmlProperty_valueChangedEvent();

            /// <summary>
            /// Gives a native property handle, the kind addProperty and removeProperty take.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern System.IntPtr new_melviren_qt_QmlProperty(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);
            [DllImport("Melviren.QT.dll")]
            public static extern void delete_melviren_qt_QmlProperty(System.IntPtr p);
            /// <summary>
            /// The ID is returned as a raw pointer and has to be converted by the caller, like the
            /// names.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern System.IntPtr melviren_qt_QmlProperty_getId(System.IntPtr p);
            [DllImport("Melviren.QT.dll")]
            public static extern System.IntPtr melviren_qt_QmlProperty_getName(System.IntPtr p);
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_QmlProperty_setName(System.IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string name);
            /// <summary>
            /// The value type comes back as an int that decides which typed getValue_/setValue_
            /// pair applies. Its meaning is defined on the native side.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern int melviren_qt_QmlProperty_getValueType(System.IntPtr p);
            /// <summary>
            /// Returns the string value as an unconverted pointer, while the matching setter takes
            /// a managed string.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern System.IntPtr melviren_qt_QmlProperty_getValue_string(System.IntPtr p);
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_QmlProperty_setValue_string(System.IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string value);
            /// <summary>
            /// String arrays cross as raw pointers both ways, so the caller builds and reads the
            /// native layout itself.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern System.IntPtr melviren_qt_QmlProperty_getValue_stringArray(System.IntPtr p);
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_QmlProperty_setValue_stringArray(System.IntPtr p, System.IntPtr pStringArray);
            /// <summary>
            /// The numeric getters and setters for int, float and double pass plain values with no
            /// conversion.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern int melviren_qt_QmlProperty_getValue_int(System.IntPtr p);
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_QmlProperty_setValue_int(System.IntPtr p, int value);
            [DllImport("Melviren.QT.dll")]
            public static extern float melviren_qt_QmlProperty_getValue_float(System.IntPtr p);
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_QmlProperty_setValue_float(System.IntPtr p, float value);
            [DllImport("Melviren.QT.dll")]
            public static extern double melviren_qt_QmlProperty_getValue_double(System.IntPtr p);
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_QmlProperty_setValue_double(System.IntPtr p, double value);
            /// <summary>
            /// The return value is a one-byte bool, so the return attribute must declare I1, just
            /// as the parameters do.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            [return: MarshalAs(UnmanagedType.I1)]
            public static extern bool melviren_qt_QmlProperty_getValue_bool(System.IntPtr p);
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_QmlProperty_setValue_bool(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] bool value);
            /// <summary>
            /// The nested data object is exchanged as a native handle, the same kind returned by
            /// new_melviren_qt_QmlDataObject.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern System.IntPtr melviren_qt_QmlProperty_getValue_DataObject(System.IntPtr p);
            /// <summary>
            /// Takes a data object handle as the value. The signature does not show who owns it
            /// afterwards.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_QmlProperty_setValue_DataObject(System.IntPtr p, System.IntPtr value);
            /// <summary>
            /// Read flag, marshalled as a one-byte return like getValue_bool.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            [return: MarshalAs(UnmanagedType.I1)]
            public static extern bool melviren_qt_QmlProperty_getCanRead(System.IntPtr p);
            /// <summary>
            /// Pairs with getCanRead. setCanWrite and getCanWrite below follow the same one-byte
            /// bool pattern.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_QmlProperty_setCanRead(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] bool value);
            [DllImport("Melviren.QT.dll")]
            [return: MarshalAs(UnmanagedType.I1)]
            public static extern bool melviren_qt_QmlProperty_getCanWrite(System.IntPtr p);
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_QmlProperty_setCanWrite(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] bool value);
            /// <summary>
            /// The delegate registered here is the only change notification a property exposes, and
            /// it must stay referenced while the property lives.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_QmlProperty_setValueChangedEventCallback(System.IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_QmlProperty_valueChangedEvent del);
        }
    }
}
namespace Melmedex.UI.Toolkit.QTC
{
    namespace Drawing
    {
        // Interface for InstalledFontCollection

        public class InstalledFontCollection
        {

            /// <summary>
            /// A static call with no handle that returns the family names as a single native
            /// pointer for the caller to convert.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern System.IntPtr melviren_qt_InstalledFontCollection_getFamilyNames();
        }

        // Interface for Font

        public class Font
        {

            /// <summary>
            /// The family name is a UTF-16 copy that lasts only for the call, the size is a float
            /// in points, and the style enum is passed by value.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern System.IntPtr new_melviren_qt_Font(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel, [MarshalAs(UnmanagedType.LPWStr)] string familyName, float pointSize, Geom.FontStyle fontStyle);
            /// <summary>
            /// Wraps an existing native font pointer instead of building one from a family name and
            /// size. The flag, as its name says, controls whether pQFont is deleted along with the
            /// wrapper.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern System.IntPtr new_melviren_qt_FontFromQFont(DisposableObject.melviren_qt_DisposableObject_deleted deletedDel, System.IntPtr pQFont, [MarshalAs(UnmanagedType.I1)] bool deleteQFont);
            [DllImport("Melviren.QT.dll")]
            public static extern void delete_melviren_qt_Font(System.IntPtr p);
            [DllImport("Melviren.QT.dll")]
            public static extern System.IntPtr melviren_qt_Font_getFamilyName(System.IntPtr p);
            /// <summary>
            /// The font getters return their results through out parameters, and the bools are one
            /// byte each.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_Font_getPointSize(System.IntPtr p, out float pointSize);
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_Font_getBold(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool isBold);
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_Font_getItalic(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool isItalic);
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_Font_getUnderline(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool isUnderline);
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_Font_getStrikeout(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool isStrikeout);
            /// <summary>
            /// getHeight returns an int and getHeightF returns a float.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_Font_getHeight(System.IntPtr p, out int height);
            [DllImport("Melviren.QT.dll")]
            public static extern void melviren_qt_Font_getHeightF(System.IntPtr p, out float height);
        }

        // Interface for FontMetrics

        public class FontMetrics
        {

            /// <summary>
            /// The metrics functions take two native handles, a control and a font, and have no
            /// object or delete_ function of their own.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern float melviren_qt_FontMetrics_GetAscent(System.IntPtr control, System.IntPtr font);
            [DllImport("Melviren.QT.dll")]
            public static extern float melviren_qt_FontMetrics_GetDescent(System.IntPtr control, System.IntPtr font);
            [DllImport("Melviren.QT.dll")]
            public static extern float melviren_qt_FontMetrics_GetLineSpacing(System.IntPtr control, System.IntPtr font);
            /// <summary>
            /// SizeF is returned by value, so its layout must match the native struct exactly.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern Geom.SizeF melviren_qt_FontMetrics_MeasureString(System.IntPtr control, [MarshalAs(UnmanagedType.LPWStr)] string text, System.IntPtr font);
            /// <summary>
            /// Measures text with a maximum width that is passed as an int.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern Geom.SizeF melviren_qt_FontMetrics_MeasureStringWithMaxWidth(System.IntPtr control, [MarshalAs(UnmanagedType.LPWStr)] string text, System.IntPtr font, int width);
            /// <summary>
            /// The layout rectangle is passed by value as a RectangleF struct, with the same layout
            /// rule as SizeF.
            /// </summary>
            [DllImport("Melviren.QT.dll")]
            public static extern Geom.SizeF melviren_qt_FontMetrics_MeasureStringWithLayoutArea(System.IntPtr control, [MarshalAs(UnmanagedType.LPWStr)] string text, System.IntPtr font, Geom.RectangleF layoutArea);
        }
    }
}
