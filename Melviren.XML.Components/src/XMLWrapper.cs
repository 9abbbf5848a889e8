/*
 * Binds two COM coclasses into managed code so callers can build, load, query, edit and save an
 * XML tree through the document and element interfaces these classes implement. Every member in
 * both classes is an extern InternalCall with no managed body. The runtime forwards each call to
 * the native object behind the wrapper. It marshals strings as BSTRs, booleans as single bytes,
 * and node results as interface pointers wrapped in runtime callable wrappers. From a document
 * object, callers reach elements through DocumentElement, XPath selection or the Create members,
 * then edit them with the element class's attribute and child members. The import and export
 * members hand raw native pointers across with no managed wrapping.
 */
namespace Melviren.XML.Components {
    /// <summary>
    /// Class _XMLDocumentClass
    /// </summary>
    /// <remarks>
    /// Guid: 91381c13-3f22-4d4a-b3f6-ef018b41dce6
    /// </remarks>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("91381c13-3f22-4d4a-b3f6-ef018b41dce6")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class _XMLDocumentClass : global::Melviren.XML.Components.IXMLDocument, global::Melviren.XML.Components.IXMLNode {
        /// <summary>
        /// The class holds no managed state. ComImport lets new _XMLDocumentClass() create the
        /// native object registered under the GUID above, and the TypeLibType flag records it as
        /// creatable. ClassInterfaceType.None means no class interface is generated, so callers
        /// work through IXMLDocument and IXMLNode. The members here must keep signatures and
        /// marshaling matching those interfaces for the runtime to map them.
        /// </summary>
        public virtual extern string NodeName {
            // BStr on a return means the native side allocates the string; the marshaler copies it
            // into a managed string and frees the BSTR, so callers never release anything
            // themselves.
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Read-write, unlike NodeName. The getter and the setter each carry their own marshaling
        /// attributes because each accessor is a separate native call.
        /// </summary>
        public virtual extern string NodeValue {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            // The param: target applies In and BStr to the setter's implicit value argument. The
            // assigned managed string is turned into a fresh BSTR for the call, and nothing is
            // copied back.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Read-only here, with no setter. Text enters a document through LoadFromXML or
        /// LoadFromFile, not by assigning this property.
        /// </summary>
        public virtual extern string XML {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// The XPath string goes in as a BSTR, and the IXMLNodeList comes back as a COM pointer
        /// that the runtime wraps. Evaluating the expression and building the list happen entirely
        /// on the native side.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLNodeList SelectNodes([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string xPath);
        
        /// <summary>
        /// Same string and interface marshaling as SelectNodes, but typed to return a single
        /// IXMLNode wrapper rather than a list.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLNode SelectSingleNode([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string xPath);
        
        /// <summary>
        /// A plain int needs no MarshalAs because a 32-bit integer has the same layout on both
        /// sides. This code defines no named constants for its values, so callers compare raw
        /// numbers.
        /// </summary>
        public virtual extern int NodeType {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Each navigation getter crosses into native code on every read. When walking a tree, hold
        /// the result in a local instead of reading the property repeatedly.
        /// </summary>
        public virtual extern global::Melviren.XML.Components.IXMLNode ParentNode {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Typed as IXMLNodeList, the same type SelectNodes and GetElementsByTagName return. Code
        /// that iterates one kind of list works with all three sources.
        /// </summary>
        public virtual extern global::Melviren.XML.Components.IXMLNodeList ChildNodes {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// FirstChild, LastChild, PreviousSibling and NextSibling share one shape: a getter with
        /// interface return marshaling, typed as the base IXMLNode. Reaching element members needs
        /// a cast to IXMLElement, which the runtime turns into a QueryInterface and which throws
        /// InvalidCastException if the node does not support it.
        /// </summary>
        public virtual extern global::Melviren.XML.Components.IXMLNode FirstChild {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        public virtual extern global::Melviren.XML.Components.IXMLNode LastChild {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        public virtual extern global::Melviren.XML.Components.IXMLNode PreviousSibling {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        public virtual extern global::Melviren.XML.Components.IXMLNode NextSibling {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Returns an IXMLNamedNodeMap wrapper. HasAttributes below gives a one-byte check that can
        /// be read before fetching this map.
        /// </summary>
        public virtual extern global::Melviren.XML.Components.IXMLNamedNodeMap Attributes {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Typed as IXMLDocument, so a node reached from anywhere in the tree can lead back to a
        /// document interface without a cast.
        /// </summary>
        public virtual extern global::Melviren.XML.Components.IXMLDocument OwnerDocument {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Both arguments go through Interface marshaling. A wrapper obtained from this library
        /// hands back its own native pointer, while a purely managed class implementing IXMLNode
        /// would reach the native side through a COM callable wrapper instead.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLNode InsertBefore([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::Melviren.XML.Components.IXMLNode newChild, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::Melviren.XML.Components.IXMLNode refChild);
        
        /// <summary>
        /// New child comes first and old child second. Both are IXMLNode, so swapping them still
        /// compiles but asks for the opposite replacement.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLNode ReplaceChild([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::Melviren.XML.Components.IXMLNode newChild, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::Melviren.XML.Components.IXMLNode oldChild);
        
        /// <summary>
        /// Returns an IXMLNode wrapper that the caller can keep holding after the call.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLNode RemoveChild([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::Melviren.XML.Components.IXMLNode oldChild);
        
        /// <summary>
        /// Takes one node and returns an IXMLNode. Together with InsertBefore and ReplaceChild, it
        /// makes up the child-editing members that both classes declare identically.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLNode AppendChild([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::Melviren.XML.Components.IXMLNode newChild);
        
        /// <summary>
        /// UnmanagedType.I1 reads the return as one byte, with nonzero meaning true. Without it,
        /// COM interop's default bool marshaling would read a wider value and could misinterpret
        /// the result.
        /// </summary>
        public virtual extern bool HasChildNodes {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// One-byte boolean return, marshaled the same way as HasChildNodes.
        /// </summary>
        public virtual extern bool HasAttributes {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Read-write like NodeValue. Getting copies and frees a native BSTR; setting converts the
        /// managed string into a new BSTR used only for that call.
        /// </summary>
        public virtual extern string TextContent {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Returns nothing, so its only effect is on the native object behind this wrapper. The
        /// code here enforces no order between this call and LoadFromXML or LoadFromFile.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void Create([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string bsDocName);
        
        /// <summary>
        /// Returns IXMLElement, the interface _XMLElementClass implements. The result exposes
        /// attribute members such as SetAttribute without a cast.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLElement CreateElement([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string tagName);
        
        /// <summary>
        /// The text is passed as a BSTR, and the result comes back typed as IXMLText rather than
        /// the base node interface.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLText CreateTextNode([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);
        
        /// <summary>
        /// Target and data marshal as two separate BSTRs in that order. Both are strings, so
        /// transposing them compiles silently.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLProcessingInstruction CreateProcessingInstruction([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string target, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string data);
        
        /// <summary>
        /// Takes only a name. The returned IXMLAttribute is the type SetAttributeNode on the
        /// element class accepts, while SetAttribute sets a name and value in one call.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLAttribute CreateAttribute([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// The element class declares a member of the same name, with its parameter called name
        /// instead of tagname. Both return IXMLNodeList.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLNodeList GetElementsByTagName([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string tagname);
        
        /// <summary>
        /// The string is followed by two booleans, each marshaled as one byte, in the order
        /// ignoreWhitespace then schemaValidate. Both are bool, so transposing them compiles. For
        /// example, LoadFromXML(text, true, false) passes 1 for ignoreWhitespace and 0 for
        /// schemaValidate.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void LoadFromXML([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string xmlStr, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I1)] bool ignoreWhitespace, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I1)] bool schemaValidate);
        
        /// <summary>
        /// usePrettyPrint is a one-byte boolean like the load flags. The file name is handed to the
        /// native side as a BSTR with no managed path handling.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SaveFile([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string fileName, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I1)] bool usePrettyPrint);
        
        /// <summary>
        /// Uses the same flag order as LoadFromXML, so switching between loading text and loading a
        /// file changes only the method name and the first argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void LoadFromFile([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string fileName, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I1)] bool ignoreWhitespace, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I1)] bool schemaValidate);
        
        /// <summary>
        /// Typed as IXMLElement rather than IXMLNode, so element members such as GetAttribute are
        /// reachable without a cast.
        /// </summary>
        public virtual extern global::Melviren.XML.Components.IXMLElement DocumentElement {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Takes a node and a one-byte deep flag and returns a separate IXMLNode wrapper. Managed
        /// code does no checking on where the argument node comes from.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLNode ImportNode([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::Melviren.XML.Components.IXMLNode pOrigNode, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I1)] bool deep);
        
        /// <summary>
        /// The IntPtr is passed through with no marshaling. The runtime neither validates the
        /// address nor manages what it points to, so validity and ownership depend entirely on the
        /// native side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ImportInternalDocument([System.Runtime.InteropServices.In()] System.IntPtr pInternalDocument);
        
        /// <summary>
        /// The IntPtr is passed by value, so this call cannot change the caller's variable; any
        /// result must travel through memory at the supplied address. GetInternalElement on the
        /// element class takes an out parameter instead.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetInternalDocument(System.IntPtr pInternalDocument);
    }

    /// <summary>
    /// Class _XMLElementClass
    /// </summary>
    /// <remarks>
    /// Guid: 0600357b-06bc-4420-aeee-367b1aa36f8b
    /// </remarks>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("0600357b-06bc-4420-aeee-367b1aa36f8b")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    public class _XMLElementClass : global::Melviren.XML.Components.IXMLElement, global::Melviren.XML.Components.IXMLNode {
        /// <summary>
        /// Second coclass, for elements. It repeats the document class's IXMLNode members with
        /// identical marshaling, then adds the IXMLElement members from TagName onward. ComImport
        /// with its own GUID lets new create an element object directly, while elements obtained
        /// from a document arrive as interface wrappers.
        /// </summary>
        public virtual extern string NodeName {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Both classes declare the IXMLNode members identically, so a change to one of these
        /// signatures or marshaling attributes has to be made in the document class as well.
        /// </summary>
        public virtual extern string NodeValue {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Read-only BSTR getter with no setter, matching the document class.
        /// </summary>
        public virtual extern string XML {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Forwards the XPath string to this element's native object. The list is built natively,
        /// exactly as in the document's SelectNodes.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLNodeList SelectNodes([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string xPath);
        
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLNode SelectSingleNode([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string xPath);
        
        /// <summary>
        /// Reading this raw int on a node obtained through navigation lets callers branch before
        /// casting to IXMLElement, avoiding an InvalidCastException from a failed QueryInterface.
        /// </summary>
        public virtual extern int NodeType {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        public virtual extern global::Melviren.XML.Components.IXMLNode ParentNode {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        public virtual extern global::Melviren.XML.Components.IXMLNodeList ChildNodes {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        public virtual extern global::Melviren.XML.Components.IXMLNode FirstChild {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        public virtual extern global::Melviren.XML.Components.IXMLNode LastChild {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        public virtual extern global::Melviren.XML.Components.IXMLNode PreviousSibling {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        public virtual extern global::Melviren.XML.Components.IXMLNode NextSibling {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Returns the IXMLNamedNodeMap wrapper for this element. HasAttributes offers a cheaper
        /// one-byte check first.
        /// </summary>
        public virtual extern global::Melviren.XML.Components.IXMLNamedNodeMap Attributes {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        public virtual extern global::Melviren.XML.Components.IXMLDocument OwnerDocument {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Same argument marshaling as the document class's InsertBefore: wrappers from this
        /// library pass their native pointers through.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLNode InsertBefore([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::Melviren.XML.Components.IXMLNode newChild, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::Melviren.XML.Components.IXMLNode refChild);
        
        /// <summary>
        /// New child first, old child second, as on the document class. Both are IXMLNode, so a
        /// swap compiles.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLNode ReplaceChild([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::Melviren.XML.Components.IXMLNode newChild, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::Melviren.XML.Components.IXMLNode oldChild);
        
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLNode RemoveChild([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::Melviren.XML.Components.IXMLNode oldChild);
        
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLNode AppendChild([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::Melviren.XML.Components.IXMLNode newChild);
        
        /// <summary>
        /// One-byte I1 return; dropping the attribute would make the runtime read a wider boolean.
        /// </summary>
        public virtual extern bool HasChildNodes {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        public virtual extern bool HasAttributes {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Same BSTR handling in both directions as the document class's TextContent.
        /// </summary>
        public virtual extern string TextContent {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            [param: System.Runtime.InteropServices.In()]
            [param: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            set;
        }
        /// <summary>
        /// Read-only BSTR. Neither TagName nor NodeName has a setter here, so changing an element's
        /// name is not possible through this class.
        /// </summary>
        public virtual extern string TagName {
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
            get;
        }
        /// <summary>
        /// Returns a BSTR copied into a managed string. What comes back for a missing attribute is
        /// decided natively, so call HasAttribute first when absence must be told apart from an
        /// empty value.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern string GetAttribute([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// Returns the attribute as an IXMLAttribute wrapper rather than a string, giving access to
        /// it as a node.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLAttribute GetAttributeNode([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// Same shape as the document's GetElementsByTagName, but called on this element's native
        /// object.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLNodeList GetElementsByTagName([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// Name first, value second, both BSTRs. The value parameter is named _value, and because
        /// both are strings, swapping them compiles.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void SetAttribute([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string name, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string _value);
        
        /// <summary>
        /// Takes only a name and returns nothing, so nothing here reports whether an attribute was
        /// present.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void RemoveAttribute([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// One-byte boolean return. This is the managed way to tell a missing attribute from one
        /// whose GetAttribute result is empty.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern bool HasAttribute([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string name);
        
        /// <summary>
        /// Takes and returns IXMLAttribute, the type the document's CreateAttribute produces.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLAttribute SetAttributeNode([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::Melviren.XML.Components.IXMLAttribute newAttr);
        
        /// <summary>
        /// Takes the attribute node itself rather than a name, and returns an IXMLAttribute
        /// wrapper.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern global::Melviren.XML.Components.IXMLAttribute RemoveAttributeNode([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)] global::Melviren.XML.Components.IXMLAttribute oldAttr);
        
        /// <summary>
        /// The raw pointer, named pInternalDocument, goes in with no marshaling, as in
        /// ImportInternalDocument. Its validity depends on the native side.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void ImportInternalElement([System.Runtime.InteropServices.In()] System.IntPtr pInternalDocument);
        
        /// <summary>
        /// The out modifier lets the native side write a pointer into the caller's variable. The
        /// IntPtr received is raw, with no wrapper or reference tracking added by the runtime.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void GetInternalElement(out System.IntPtr pInternalDocument);
    }
}
