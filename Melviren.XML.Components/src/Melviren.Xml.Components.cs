/*
 * Declares the managed views of a COM XML object model: a document interface and an element
 * interface, plus a named-node map for attributes. The document and element interfaces both
 * declare the same run of node members before their own. The runtime assigns each method a vtable
 * slot in declaration order, so a member's position matters as much as its signature. Strings
 * cross as BSTRs, flagged booleans as one-byte values, and returned objects as interface pointers
 * that the runtime wraps. A document produces elements, text, attributes and node lists, and nodes
 * expose their attributes through the map.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melviren.XML.Components;

/// <summary>
/// The GUID is the interface ID the runtime requests through QueryInterface. IUnknown-based layout
/// means no IDispatch slots, so the first member here sits right after the three IUnknown methods.
/// COM interop does not place a base interface's members in a derived vtable, which is why the node
/// members are declared again here.
/// </summary>
[ComImport]
[Guid("f77d2e10-dcaf-4f1d-a70e-883d2205a1ec")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IXMLDocument : IXMLNode
{
    /// <summary>
    /// Slots follow declaration order from here on, so adding, removing or reordering any member
    /// shifts every later slot and sends calls to the wrong native method.
    /// </summary>
    string NodeName { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    string NodeValue { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }

    string XML { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    /// <summary>
    /// The native HRESULT is hidden; a failing HRESULT is raised as an exception, and the returned
    /// interface comes from the trailing out parameter.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNodeList SelectNodes([In] [MarshalAs(UnmanagedType.BStr)] string xPath);

    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNode SelectSingleNode([In] [MarshalAs(UnmanagedType.BStr)] string xPath);

    /// <summary>
    /// With no MarshalAs, the int crosses as a plain 32-bit value.
    /// </summary>
    int NodeType { [MethodImpl(MethodImplOptions.InternalCall)] get; }

    IXMLNode ParentNode { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    IXMLNodeList ChildNodes { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    IXMLNode FirstChild { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    IXMLNode LastChild { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    IXMLNode PreviousSibling { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    IXMLNode NextSibling { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    IXMLNamedNodeMap Attributes { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    IXMLDocument OwnerDocument { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    /// <summary>
    /// Both arguments go in as interface pointers; the node handed back is a separate wrapper the
    /// caller receives.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNode InsertBefore([In] [MarshalAs(UnmanagedType.Interface)] IXMLNode newChild, [In] [MarshalAs(UnmanagedType.Interface)] IXMLNode refChild);
    
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNode ReplaceChild([In] [MarshalAs(UnmanagedType.Interface)] IXMLNode newChild, [In] [MarshalAs(UnmanagedType.Interface)] IXMLNode oldChild);
    
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNode RemoveChild([In] [MarshalAs(UnmanagedType.Interface)] IXMLNode oldChild);
    
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNode AppendChild([In] [MarshalAs(UnmanagedType.Interface)] IXMLNode newChild);
    
    /// <summary>
    /// I1 reads a one-byte boolean; without it the default four-byte BOOL would be read and the
    /// result could be wrong.
    /// </summary>
    bool HasChildNodes { [return: MarshalAs(UnmanagedType.I1)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
    
    bool HasAttributes { [return: MarshalAs(UnmanagedType.I1)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    string TextContent { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }

    /// <summary>
    /// The document-specific slots begin here, directly after TextContent, so the node run above
    /// must stay complete for these to line up.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void Create([In] [MarshalAs(UnmanagedType.BStr)] string bsDocName);

    /// <summary>
    /// The new element comes back through the interface pointer; placing it in the tree needs a
    /// separate call such as AppendChild.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLElement CreateElement([In] [MarshalAs(UnmanagedType.BStr)] string tagName);
    
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLText CreateTextNode([In] [MarshalAs(UnmanagedType.BStr)] string data);

    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLProcessingInstruction CreateProcessingInstruction([In] [MarshalAs(UnmanagedType.BStr)] string target, [In] [MarshalAs(UnmanagedType.BStr)] string data);

    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLAttribute CreateAttribute([In] [MarshalAs(UnmanagedType.BStr)] string name);
    
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNodeList GetElementsByTagName([In] [MarshalAs(UnmanagedType.BStr)] string tagname);

    /// <summary>
    /// Both flags cross as single bytes in argument order after the BSTR, so swapping them silently
    /// changes which option is set.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void LoadFromXML([In] [MarshalAs(UnmanagedType.BStr)] string xmlStr, [In] [MarshalAs(UnmanagedType.I1)] bool ignoreWhitespace, [In] [MarshalAs(UnmanagedType.I1)] bool schemaValidate);

    /// <summary>
    /// usePrettyPrint also crosses as one byte.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SaveFile([In] [MarshalAs(UnmanagedType.BStr)] string fileName, [In] [MarshalAs(UnmanagedType.I1)] bool usePrettyPrint);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void LoadFromFile([In] [MarshalAs(UnmanagedType.BStr)] string fileName, [In] [MarshalAs(UnmanagedType.I1)] bool ignoreWhitespace, [In] [MarshalAs(UnmanagedType.I1)] bool schemaValidate);

    IXMLElement DocumentElement { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    /// <summary>
    /// deep crosses as one byte; the returned node is a wrapper distinct from the pOrigNode passed
    /// in.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNode ImportNode([In] [MarshalAs(UnmanagedType.Interface)] IXMLNode pOrigNode, [In] [MarshalAs(UnmanagedType.I1)] bool deep);

    /// <summary>
    /// The raw pointer is passed by value with no marshaling, so the runtime neither copies nor
    /// releases what it points to and the caller keeps responsibility for its lifetime.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void ImportInternalDocument(IntPtr pInternalDocument);

    /// <summary>
    /// Passed by value, the IntPtr itself is never copied back, so any result must be written by
    /// the callee into memory the pointer refers to.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetInternalDocument(IntPtr pInternalDocument);
}


/// <summary>
/// Element interface with its own interface ID; like the document, it repeats the node members
/// because interop ignores the inherited IXMLNode layout.
/// </summary>
[ComImport]
[Guid("ccb39086-1df2-4791-a96f-17a2f47d96c9")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IXMLElement : IXMLNode
{
    /// <summary>
    /// This node run fills the first slots after IUnknown, in the same declaration order as the
    /// document's node run.
    /// </summary>
    string NodeName { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    string NodeValue { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }

    string XML { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNodeList SelectNodes([In] [MarshalAs(UnmanagedType.BStr)] string xPath);

    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNode SelectSingleNode([In] [MarshalAs(UnmanagedType.BStr)] string xPath);

    int NodeType { [MethodImpl(MethodImplOptions.InternalCall)] get; }

    IXMLNode ParentNode { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    IXMLNodeList ChildNodes { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    IXMLNode FirstChild { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    IXMLNode LastChild { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    IXMLNode PreviousSibling { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    IXMLNode NextSibling { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    IXMLNamedNodeMap Attributes { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    IXMLDocument OwnerDocument { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNode InsertBefore([In] [MarshalAs(UnmanagedType.Interface)] IXMLNode newChild, [In] [MarshalAs(UnmanagedType.Interface)] IXMLNode refChild);
    
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNode ReplaceChild([In] [MarshalAs(UnmanagedType.Interface)] IXMLNode newChild, [In] [MarshalAs(UnmanagedType.Interface)] IXMLNode oldChild);
    
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNode RemoveChild([In] [MarshalAs(UnmanagedType.Interface)] IXMLNode oldChild);
    
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNode AppendChild([In] [MarshalAs(UnmanagedType.Interface)] IXMLNode newChild);
    
    bool HasChildNodes { [return: MarshalAs(UnmanagedType.I1)] [MethodImpl(MethodImplOptions.InternalCall)] get; }
    
    bool HasAttributes { [return: MarshalAs(UnmanagedType.I1)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    string TextContent { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; [MethodImpl(MethodImplOptions.InternalCall)] set; }

    /// <summary>
    /// Element-specific slots start here, after TextContent.
    /// </summary>
    string TagName { [return: MarshalAs(UnmanagedType.BStr)] [MethodImpl(MethodImplOptions.InternalCall)] get; }

    /// <summary>
    /// The result comes back as a BSTR converted to a managed string.
    /// </summary>
    [return: MarshalAs(UnmanagedType.BStr)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    string GetAttribute([In] [MarshalAs(UnmanagedType.BStr)] string name);

    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLAttribute GetAttributeNode([In] [MarshalAs(UnmanagedType.BStr)] string name);

    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNodeList GetElementsByTagName([In] [MarshalAs(UnmanagedType.BStr)] string name);

    /// <summary>
    /// Both name and _value cross as BSTRs in this order.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetAttribute([In] [MarshalAs(UnmanagedType.BStr)] string name, [In] [MarshalAs(UnmanagedType.BStr)] string _value);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void RemoveAttribute([In] [MarshalAs(UnmanagedType.BStr)] string name);

    /// <summary>
    /// The one-byte return matches the I1 flags used elsewhere in this file.
    /// </summary>
    [return: MarshalAs(UnmanagedType.I1)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    bool HasAttribute([In] [MarshalAs(UnmanagedType.BStr)] string name);

    /// <summary>
    /// The attribute goes in and comes back as interface pointers.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLAttribute SetAttributeNode([In] [MarshalAs(UnmanagedType.Interface)] IXMLAttribute newAttr);
    
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLAttribute RemoveAttributeNode([In] [MarshalAs(UnmanagedType.Interface)] IXMLAttribute oldAttr);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void ImportInternalElement(IntPtr pInternalDocument);

    /// <summary>
    /// Unlike the by-value pointers above, the out parameter makes the runtime copy the pointer the
    /// callee writes back into the caller's variable.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetInternalElement(out IntPtr pInternalDocument);
}


/// <summary>
/// Not derived from another interface, so its slots begin immediately after IUnknown in declaration
/// order.
/// </summary>
[ComImport]
[Guid("5e2dadc9-d577-4613-946b-500a25542b34")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IXMLNamedNodeMap
{
    /// <summary>
    /// Lookup key crosses as a BSTR; the match comes back as a node interface.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNode GetNamedItem([In] [MarshalAs(UnmanagedType.BStr)] string name);

    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNode RemoveNamedItem([In] [MarshalAs(UnmanagedType.BStr)] string name);

    /// <summary>
    /// The index crosses as a 32-bit signed integer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNode GetItem([In] [MarshalAs(UnmanagedType.I4)] int index);
    
    /// <summary>
    /// Length has no MarshalAs and uses the default 32-bit int.
    /// </summary>
    int Length { [MethodImpl(MethodImplOptions.InternalCall)] get; }
    
    /// <summary>
    /// As the final declared member, this takes the last slot, so any new member belongs after it
    /// to keep existing slots fixed.
    /// </summary>
    [return: MarshalAs(UnmanagedType.Interface)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    IXMLNode SetNamedItem([In] [MarshalAs(UnmanagedType.Interface)] IXMLNode arg);
}
