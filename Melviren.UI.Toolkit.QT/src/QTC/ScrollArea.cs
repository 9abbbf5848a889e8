/*
 * Declares bindings for a native scroll area that wraps one child control. They cover border
 * style, a scroll bar policy per axis, and a stretch policy per axis with limits on maximum
 * compression and stretch. The class has no fields and forwards each call with the handle it is
 * given. Each axis has its own parallel set of getters and setters.
 */
using System;
using System.Runtime.InteropServices;
using Icon = Melmedex.UI.Toolkit.QTC.Drawing.Icon;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>
    /// Bindings for a native scroll area that hosts one child control. Call the functions only
    /// between new_melviren_qt_ScrollArea and delete_melviren_qt_ScrollArea.
    /// </summary>
    public class ScrollArea
    {
        /// <summary>
        /// Follows the same creation pattern as the other controls: the returned handle is p for
        /// every later call here, and the deleted delegate must stay referenced.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_ScrollArea(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_ScrollArea(IntPtr p);

        /// <summary>
        /// The border style comes back as a plain int, while the setter takes BorderStyle. Casting
        /// the int to the enum relies on both sides using the same numbering.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_ScrollArea_getBorderStyle(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollArea_setBorderStyle(IntPtr p, BorderStyle style);

        [DllImport("Melviren.QT.dll")]
        public static extern ScrollBarPolicy melviren_qt_ScrollArea_getVScrollBarPolicy(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollArea_setVScrollBarPolicy(IntPtr p, ScrollBarPolicy policy);

        [DllImport("Melviren.QT.dll")]
        public static extern ScrollBarPolicy melviren_qt_ScrollArea_getHScrollBarPolicy(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollArea_setHScrollBarPolicy(IntPtr p, ScrollBarPolicy policy);

        /// <summary>
        /// StretchPolicy crosses the boundary as its underlying integer. The compression and
        /// stretch limits below are plain ints that are set independently of the policy.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern StretchPolicy melviren_qt_ScrollArea_getVStretchPolicy(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollArea_setVStretchPolicy(IntPtr p, StretchPolicy policy);

        /// <summary>
        /// The maximum compression and maximum stretch limits are separate ints per axis, with no
        /// range check in managed code, so negative values pass through unchanged.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_ScrollArea_getVMaximumCompression(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollArea_setVMaximumCompression(IntPtr p, int maxComp);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_ScrollArea_getVMaximumStretch(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollArea_setVMaximumStretch(IntPtr p, int maxStretch);

        [DllImport("Melviren.QT.dll")]
        public static extern StretchPolicy melviren_qt_ScrollArea_getHStretchPolicy(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollArea_setHStretchPolicy(IntPtr p, StretchPolicy policy);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_ScrollArea_getHMaximumCompression(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollArea_setHMaximumCompression(IntPtr p, int maxComp);

        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_ScrollArea_getHMaximumStretch(IntPtr p);

        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollArea_setHMaximumStretch(IntPtr p, int maxStretch);

        /// <summary>
        /// ctrl is a native widget handle, such as the one returned from another new_melviren_qt_*
        /// call, that becomes the scrolled content.
        /// </summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_ScrollArea_setControl(IntPtr p, IntPtr ctrl);
    }
}
