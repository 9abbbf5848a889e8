/*
 * Declares the COM interface for a processing-instruction node, adding a read-only Target and a
 * read-write Data on top of the node members. COM interop does not lay inherited members into a
 * derived interface's vtable, so the base node members are declared again here in the same order.
 * They fill the first slots, and Target and Data land right after them. A caller holding this
 * interface can use both node navigation and the instruction fields through one pointer.
 */
namespace Melviren.XML.Components
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// This IID is separate from the base node interface. Casting a node wrapper to this type
    /// issues a QueryInterface for it and throws InvalidCastException if the native object does not
    /// support it.
    /// </summary>
    [ComImport, Guid("082587d9-2f11-4368-a189-11cffe4fb742"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IXMLProcessingInstruction : IXMLNode
    {
        /// <summary>
        /// The repeated base block starts here. These members must match IXMLNode exactly in order,
        /// signature and marshaling, and any change to IXMLNode must be copied here too.
        /// </summary>
        string NodeName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        string NodeValue { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        string XML { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IXMLNodeList SelectNodes([In, MarshalAs(UnmanagedType.BStr)] string xPath);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IXMLNode SelectSingleNode([In, MarshalAs(UnmanagedType.BStr)] string xPath);
        int NodeType { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        IXMLNode ParentNode { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNodeList ChildNodes { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNode FirstChild { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNode LastChild { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNode PreviousSibling { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNode NextSibling { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNamedNodeMap Attributes { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLDocument OwnerDocument { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IXMLNode InsertBefore([In, MarshalAs(UnmanagedType.Interface)] IXMLNode newChild, [In, MarshalAs(UnmanagedType.Interface)] IXMLNode refChild);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IXMLNode ReplaceChild([In, MarshalAs(UnmanagedType.Interface)] IXMLNode newChild, [In, MarshalAs(UnmanagedType.Interface)] IXMLNode oldChild);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IXMLNode RemoveChild([In, MarshalAs(UnmanagedType.Interface)] IXMLNode oldChild);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IXMLNode AppendChild([In, MarshalAs(UnmanagedType.Interface)] IXMLNode newChild);
        bool HasChildNodes { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)] get; }
        bool HasAttributes { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)] get; }
        /// <summary>
        /// The repeated block ends here: with each accessor counted as one slot, the base members
        /// fill 23 slots after the three IUnknown ones.
        /// </summary>
        string TextContent { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// Target is get-only, so it takes a single slot and places the Data accessors directly
        /// after it.
        /// </summary>
        string Target { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Data has both accessors; new members may only be appended after it, because inserting
        /// one would shift the existing slots.
        /// </summary>
        string Data { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }
}
