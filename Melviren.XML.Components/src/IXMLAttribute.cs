/*
 * Declares the native XML component's attribute node as an early-bound COM interface on IUnknown.
 * Calls on an instance go straight through the native object's vtable, and no managed code
 * implements them. The runtime does not lay out a base interface's slots inside a derived COM
 * interface. The IXMLNode members are therefore declared again here, first and in base order, so
 * that each call reaches the right slot. Strings cross as BSTRs, nodes and node lists as interface
 * pointers, and the two boolean properties as single bytes.
 */
namespace Melviren.XML.Components
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The attribute node of the native XML component: documents create it, elements get, set and
    /// remove it. No caller uses an attribute-specific member, so only the IXMLNode members are
    /// repeated, first and in their base order, as in IXMLText. The native IID was not at hand:
    /// this Guid is a placeholder.
    /// </summary>
    [ComImport, Guid("8182f818-1c99-433d-b7a4-f4634542c591"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IXMLAttribute : IXMLNode
    {
        /// <summary>
        /// Declaration order is slot order. Moving, adding or removing any member here shifts every
        /// later slot and sends calls to the wrong native method, so this list must stay aligned
        /// with IXMLNode.
        /// </summary>
        string NodeName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// A property with both accessors takes two consecutive slots, getter before setter, as
        /// declared.
        /// </summary>
        string NodeValue { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
        string XML { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        /// <summary>
        /// The XPath text goes in as a BSTR; the native list comes back as an interface pointer
        /// wrapped for managed use.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IXMLNodeList SelectNodes([In, MarshalAs(UnmanagedType.BStr)] string xPath);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IXMLNode SelectSingleNode([In, MarshalAs(UnmanagedType.BStr)] string xPath);
        /// <summary>
        /// NodeType has no MarshalAs, so it crosses as a plain 32-bit integer.
        /// </summary>
        int NodeType { [MethodImpl(MethodImplOptions.InternalCall)] get; }
        IXMLNode ParentNode { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNodeList ChildNodes { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNode FirstChild { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNode LastChild { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNode PreviousSibling { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNode NextSibling { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLNamedNodeMap Attributes { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        IXMLDocument OwnerDocument { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        /// <summary>
        /// InsertBefore, ReplaceChild, RemoveChild and AppendChild pass their nodes as interface
        /// pointers and return whatever node the native call returns.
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
        /// UnmanagedType.I1 reads the bool as one byte, zero meaning false; the default four-byte
        /// bool would read the wrong width from the native return.
        /// </summary>
        bool HasChildNodes { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)] get; }
        bool HasAttributes { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I1)] get; }
        string TextContent { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }
}
