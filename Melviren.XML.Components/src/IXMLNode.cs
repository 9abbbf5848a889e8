/*
 * Declares a COM interface, reached through its IUnknown vtable, for a node in an XML tree. It
 * covers reading the name, value, markup and text, running path queries, walking parent, child and
 * sibling links, and inserting, replacing, removing and appending children. The runtime wraps the
 * native object, and each member call goes straight to its native slot, with strings passed as
 * BSTRs and nodes as interface pointers. Node lists, attribute maps and the owning document come
 * back as the other interfaces of this namespace, so navigation can move from any node to related
 * objects without leaving COM.
 */
namespace Melviren.XML.Components
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The GUID is the IID used in QueryInterface when an object is cast to this interface.
    /// InterfaceIsIUnknown means no IDispatch slots come before the members, so the declaration
    /// order below is the vtable order; reordering, inserting or removing a member shifts every
    /// later slot and calls the wrong native function.
    /// </summary>
    [ComImport, Guid("7569d67f-d202-4528-b733-0b5d7dbc7650"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IXMLNode
    {
        /// <summary>
        /// With a BStr return, the runtime converts the native BSTR into a managed string and then
        /// frees the native copy.
        /// </summary>
        string NodeName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// The getter and the setter each take their own vtable slot, and In on the setter sends
        /// the value into native code only.
        /// </summary>
        string NodeValue { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        string XML { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IXMLNodeList SelectNodes([In, MarshalAs(UnmanagedType.BStr)] string xPath);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IXMLNode SelectSingleNode([In, MarshalAs(UnmanagedType.BStr)] string xPath);
        /// <summary>
        /// This is a plain four-byte int on both sides, so no marshaling attribute is needed.
        /// </summary>
        int NodeType { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        /// <summary>
        /// A null interface pointer from native code arrives as null rather than as a wrapper, so
        /// check it before chaining calls.
        /// </summary>
        IXMLNode ParentNode { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNodeList ChildNodes { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNode FirstChild { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNode LastChild { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNode PreviousSibling { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNode NextSibling { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNamedNodeMap Attributes { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLDocument OwnerDocument { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// Each node argument crosses as an IXMLNode interface pointer, and the result comes back
        /// the same way.
        /// </summary>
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
        /// <summary>
        /// I1 reads the result as one byte instead of the default four-byte Win32 BOOL; with the
        /// default, the native return would be misread.
        /// </summary>
        bool HasChildNodes { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)] get; }
        bool HasAttributes { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)] get; }
        /// <summary>
        /// Like NodeValue, this is a read-write pair that takes two slots.
        /// </summary>
        string TextContent { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }
}
