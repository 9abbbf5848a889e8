namespace Melmedex.UI.Toolkit.QTC
{
    using System;
    using System.Runtime.InteropServices;

    using Melmedex.UI.Toolkit.Drawing;
    using Melmedex.UI.Toolkit.Base;

    /// <summary>
    /// Static P/Invoke declarations for a native status bar. The creator hands back a second handle
    /// through melvirenCtrl alongside the returned pointer, and both must be kept. The deletedDel
    /// delegate must stay referenced on the managed side for as long as native code can invoke it.
    /// Each part type (label, progress bar, user item, button and control host) has its own add,
    /// insert and remove entry, and the entry used must match the kind of handle passed, because
    /// every one of them takes an untyped IntPtr and nothing on this side checks the kind. Add
    /// appends at the end, while insert places the part at a zero-based index, so inserting at 0
    /// puts it first. The size grip flag is marshalled as a one-byte bool. After adding or removing
    /// parts, call melviren_qt_StatusBar_updateLayout so the bar lays itself out again; without
    /// that call the new arrangement may not show.
    /// </summary>
    public class StatusBar
    {
        #region declarations

        /// <summary>
        /// Creates a StatusBar instance.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "new_melviren_qt_StatusBar")]
        public static extern IntPtr new_melviren_qt_StatusBar(out IntPtr melvirenCtrl, DisposableObject.melviren_qt_DisposableObject_deleted deletedDel);

        /// <summary>
        /// Destroys the StatusBar instance.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "delete_melviren_qt_StatusBar")]
        public static extern void delete_melviren_qt_StatusBar(IntPtr p);

        /// <summary>
        /// Whether size grip is enabled on the status bar.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_get_SizeGripEnabled")]
        public static extern void melviren_qt_StatusBar_get_SizeGripEnabled(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool enabled);

        /// <summary>
        /// Enable/disable size grip on the status bar.
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_set_SizeGripEnabled")]
        public static extern void melviren_qt_StatusBar_set_SizeGripEnabled(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool enabled);

        /// <summary>
        /// Add a label to the end of the status bar
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_addLabel")]
        public static extern void melviren_qt_StatusBar_addLabel(IntPtr p, IntPtr label);

        /// <summary>
        /// Insert a label to the status bar at the specified position
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_insertLabel")]
        public static extern void melviren_qt_StatusBar_insertLabel(IntPtr p, Int32 index, IntPtr label);

        /// <summary>
        /// Remove a label from the status bar
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_removeLabel")]
        public static extern void melviren_qt_StatusBar_removeLabel(IntPtr p, IntPtr label);

        /// <summary>
        /// Add a progress bar to the end of the status bar
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_addProgress")]
        public static extern void melviren_qt_StatusBar_addProgress(IntPtr p, IntPtr progress);

        /// <summary>
        /// Insert a progress bar to the status bar at the specified index
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_insertProgress")]
        public static extern void melviren_qt_StatusBar_insertProgress(IntPtr p, Int32 index, IntPtr progress);

        /// <summary>
        /// Remove a progress bar from the status bar
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_removeProgress")]
        public static extern void melviren_qt_StatusBar_removeProgress(IntPtr p, IntPtr progress);

        /// <summary>
        /// Add a user item to the end of the status bar
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_addUserItem")]
        public static extern void melviren_qt_StatusBar_addUserItem(IntPtr p, IntPtr userItem);

        /// <summary>
        /// Insert a user item to the status bar at the specified index
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_insertUserItem")]
        public static extern void melviren_qt_StatusBar_insertUserItem(IntPtr p, Int32 index, IntPtr userItem);

        /// <summary>
        /// Remove a user item from the status bar
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_removeUserItem")]
        public static extern void melviren_qt_StatusBar_removeUserItem(IntPtr p, IntPtr userItem);

        /// <summary>
        /// Add a button to the end of the status bar
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_addButton")]
        public static extern void melviren_qt_StatusBar_addButton(IntPtr p, IntPtr button);

        /// <summary>
        /// Insert a button to the status bar at the specified index
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_insertButton")]
        public static extern void melviren_qt_StatusBar_insertButton(IntPtr p, Int32 index, IntPtr button);

        /// <summary>
        /// Remove a button from the status bar
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_removeButton")]
        public static extern void melviren_qt_StatusBar_removeButton(IntPtr p, IntPtr button);

        /// <summary>
        /// Add a control host to the end of the status bar
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_addControlHost")]
        public static extern void melviren_qt_StatusBar_addControlHost(IntPtr p, IntPtr controlHost);

        /// <summary>
        /// Insert a control host to the status bar at the specified index
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_insertControlHost")]
        public static extern void melviren_qt_StatusBar_insertControlHost(IntPtr p, Int32 index, IntPtr controlHost);

        /// <summary>
        /// Remove a control host from the status bar
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_removeControlHost")]
        public static extern void melviren_qt_StatusBar_removeControlHost(IntPtr p, IntPtr controlHost);

        /// <summary>
        /// Call this when adding/removing to update the Layout in the Statusbar
        /// </summary>
        [DllImport("Melviren.QT.dll", EntryPoint = "melviren_qt_StatusBar_updateLayout")]
        public static extern void melviren_qt_StatusBar_updateLayout(IntPtr p);
        #endregion
    }
}
