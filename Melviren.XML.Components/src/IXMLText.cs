/*
 * Declares the COM interface for a text node, which adds Data, Length, WholeText and two boolean
 * whitespace flags on top of the node members. As with the processing-instruction interface, the
 * base node members are declared again first, in their base order, so the native vtable slots line
 * up. The text members follow in a fixed order after them. A caller gets this interface from any
 * node wrapper by casting, which queries the native object with this IID.
 */
namespace Melviren.XML.Components
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// This IID is distinct from the node and processing-instruction IIDs. A pointer cast to this
    /// type fails at QueryInterface unless the native object also supports text nodes.
    /// </summary>
    [ComImport, Guid("0bcd9c74-f39c-4cc0-b678-677a7dcbdc90"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IXMLText : IXMLNode
    {
        /// <summary>
        /// This repeated base block is identical to IXMLNode in order and marshaling; editing
        /// either copy without the other misaligns every slot after the change.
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
        /// This is the last repeated member, and the text-specific slots start right after its
        /// setter.
        /// </summary>
        string TextContent { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// Data reads and writes the node's string as a BSTR; assigning null sends a null BSTR
        /// pointer rather than an empty string.
        /// </summary>
        string Data { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        /// <summary>
        /// Length is a 32-bit int with the same layout on both sides, so it needs no marshaling
        /// attribute.
        /// </summary>
        int Length { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// WholeText is read-only, so it takes one slot, and the runtime frees the returned BSTR
        /// after converting it.
        /// </summary>
        string WholeText { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// Like the other boolean members, both flags are marshaled as one-byte values to match a
        /// native one-byte boolean rather than a four-byte BOOL.
        /// </summary>
        bool IsWhitespaceInElementContent { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)] get; }
        /// <summary>
        /// This is the final declared slot, so any further native members can only be reached by
        /// appending declarations after it.
        /// </summary>
        bool IsIgnorableWhitespace { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)] get; }
    }
}
