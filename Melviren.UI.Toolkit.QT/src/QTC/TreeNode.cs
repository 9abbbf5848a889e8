using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>
    /// Defines the <see cref="RootNode" />
    /// </summary>
    public class RootNode
    {
        /// <summary>
        /// Defines the melviren_qt_TreeView_addNode
        /// </summary>
        /// <param name="treeView">The treeView<see cref="System.IntPtr"/></param>
        /// <param name="treeNode">The treeNode<see cref="System.IntPtr"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_addNode(System.IntPtr treeView, System.IntPtr treeNode);

        /// <summary>
        /// Defines the melviren_qt_TreeView_addNodes
        /// </summary>
        /// <param name="treeView">The treeView<see cref="System.IntPtr"/></param>
        /// <param name="treeNodes">The treeNodes<see cref="System.IntPtr[]"/></param>
        /// <param name="count">The count<see cref="int"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_addNodes(System.IntPtr treeView, System.IntPtr[] treeNodes, int count);

        /// <summary>
        /// Defines the melviren_qt_TreeView_removeNode
        /// </summary>
        /// <param name="treeView">The treeView<see cref="System.IntPtr"/></param>
        /// <param name="indexOfChild">The indexOfChild<see cref="int"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_removeNode(System.IntPtr treeView, int indexOfChild);

        /// <summary>
        /// Defines the melviren_qt_TreeView_insertNode
        /// </summary>
        /// <param name="treeView">The treeView<see cref="System.IntPtr"/></param>
        /// <param name="indexOfNode">The indexOfNode<see cref="int"/></param>
        /// <param name="treeNode">The treeNode<see cref="System.IntPtr"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeView_insertNode(System.IntPtr treeView, int indexOfNode, System.IntPtr treeNode);
    }

    /// <summary>
    /// Defines the <see cref="TreeNode" />
    /// </summary>
    public class TreeNode
    {
        /// <summary>
        /// Defines the new_melviren_qt_TreeNode
        /// </summary>
        /// <param name="id">The id<see cref="int"/></param>
        /// <returns>The <see cref="System.IntPtr"/></returns>
        [DllImport("Melviren.QT.dll")]
        public static extern System.IntPtr new_melviren_qt_TreeNode(int id);

        /// <summary>
        /// Defines the new_melviren_qt_TreeNodeWithTxt
        /// </summary>
        /// <param name="id">The id<see cref="int"/></param>
        /// <param name="text">The text<see cref="string"/></param>
        /// <returns>The <see cref="System.IntPtr"/></returns>
        [DllImport("Melviren.QT.dll")]
        public static extern System.IntPtr new_melviren_qt_TreeNodeWithTxt(int id, [MarshalAs(UnmanagedType.LPWStr)] string text);

        /// <summary>
        /// Defines the delete_melviren_qt_TreeNode
        /// </summary>
        /// <param name="p">The p<see cref="System.IntPtr"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_TreeNode(System.IntPtr p);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_setText
        /// </summary>
        /// <param name="node">The node<see cref="System.IntPtr"/></param>
        /// <param name="text">The text<see cref="string"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeNode_setText(System.IntPtr node, [MarshalAs(UnmanagedType.LPWStr)] string text);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_getChecked
        /// </summary>
        /// <param name="node">The node<see cref="System.IntPtr"/></param>
        /// <param name="value">The value<see cref="bool"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeNode_getChecked(System.IntPtr node, [MarshalAs(UnmanagedType.I1)] out bool value);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_setChecked
        /// </summary>
        /// <param name="node">The node<see cref="System.IntPtr"/></param>
        /// <param name="value">The value<see cref="bool"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeNode_setChecked(System.IntPtr node, [MarshalAs(UnmanagedType.I1)] bool value);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_getBackColor
        /// </summary>
        /// <param name="p">The p<see cref="System.IntPtr"/></param>
        /// <param name="a">The a<see cref="int"/></param>
        /// <param name="r">The r<see cref="int"/></param>
        /// <param name="g">The g<see cref="int"/></param>
        /// <param name="b">The b<see cref="int"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeNode_getBackColor(IntPtr p, out int a, out int r, out int g, out int b);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_setBackColor
        /// </summary>
        /// <param name="p">The p<see cref="System.IntPtr"/></param>
        /// <param name="a">The a<see cref="int"/></param>
        /// <param name="r">The r<see cref="int"/></param>
        /// <param name="g">The g<see cref="int"/></param>
        /// <param name="b">The b<see cref="int"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeNode_setBackColor(IntPtr p, int a, int r, int g, int b);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_getForeColor
        /// </summary>
        /// <param name="p">The p<see cref="System.IntPtr"/></param>
        /// <param name="a">The a<see cref="int"/></param>
        /// <param name="r">The r<see cref="int"/></param>
        /// <param name="g">The g<see cref="int"/></param>
        /// <param name="b">The b<see cref="int"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeNode_getForeColor(IntPtr p, out int a, out int r, out int g, out int b);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_setForeColor
        /// </summary>
        /// <param name="p">The p<see cref="System.IntPtr"/></param>
        /// <param name="a">The a<see cref="int"/></param>
        /// <param name="r">The r<see cref="int"/></param>
        /// <param name="g">The g<see cref="int"/></param>
        /// <param name="b">The b<see cref="int"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeNode_setForeColor(IntPtr p, int a, int r, int g, int b);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_setImage
        /// </summary>
        /// <param name="p">The p<see cref="System.IntPtr"/></param>
        /// <param name="image">The image<see cref="System.IntPtr"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeNode_setImage(IntPtr p, System.IntPtr image);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_getSelected
        /// </summary>
        /// <param name="p">The p<see cref="System.IntPtr"/></param>
        /// <param name="selected">The selected<see cref="bool"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeNode_getSelected(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool selected);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_setSelected
        /// </summary>
        /// <param name="p">The p<see cref="System.IntPtr"/></param>
        /// <param name="selected">The selected<see cref="bool"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeNode_setSelected(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool selected);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_getSize
        /// </summary>
        /// <param name="p">The p<see cref="System.IntPtr"/></param>
        /// <returns>The <see cref="Drawing.Size"/></returns>
        [DllImport("Melviren.QT.dll")]
        public static extern Toolkit.Drawing.Size melviren_qt_TreeNode_getSize(System.IntPtr p);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_addChild
        /// </summary>
        /// <param name="parentNode">The parentNode<see cref="System.IntPtr"/></param>
        /// <param name="childNode">The childNode<see cref="System.IntPtr"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeNode_addChild(System.IntPtr parentNode, System.IntPtr childNode);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_addChildren
        /// </summary>
        /// <param name="parentNode">The parentNode<see cref="System.IntPtr"/></param>
        /// <param name="childNodes">The childNodes<see cref="System.IntPtr[]"/></param>
        /// <param name="count">The count<see cref="int"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeNode_addChildren(System.IntPtr parentNode, System.IntPtr[] childNodes, int count);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_removeChild
        /// </summary>
        /// <param name="parentNode">The parentNode<see cref="System.IntPtr"/></param>
        /// <param name="indexOfChild">The indexOfChild<see cref="int"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeNode_removeChild(System.IntPtr parentNode, int indexOfChild);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_insertChild
        /// </summary>
        /// <param name="parentNode">The parentNode<see cref="System.IntPtr"/></param>
        /// <param name="indexOfChild">The indexOfChild<see cref="int"/></param>
        /// <param name="childNode">The childNode<see cref="System.IntPtr"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeNode_insertChild(System.IntPtr parentNode, int indexOfChild, System.IntPtr childNode);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_getExpanded
        /// </summary>
        /// <param name="p">The p<see cref="System.IntPtr"/></param>
        /// <param name="expanded">The expanded<see cref="bool"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeNode_getExpanded(IntPtr p, [MarshalAs(UnmanagedType.I1)] out bool expanded);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_setExpanded
        /// </summary>
        /// <param name="p">The p<see cref="System.IntPtr"/></param>
        /// <param name="expand">The expand<see cref="bool"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeNode_setExpanded(IntPtr p, [MarshalAs(UnmanagedType.I1)] bool expand);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_beginEdit
        /// </summary>
        /// <param name="treeNode">The treeNode<see cref="System.IntPtr"/></param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_TreeNode_beginEdit(System.IntPtr treeNode);

        /// <summary>
        /// Defines the melviren_qt_TreeNode_getParentTreeView
        /// </summary>
        /// <param name="p">The p<see cref="System.IntPtr"/></param>
        /// <returns>The <see cref="System.IntPtr"/></returns>
        [DllImport("Melviren.QT.dll")]
        public static extern System.IntPtr melviren_qt_TreeNode_getParentTreeView(IntPtr p);
    }
}
