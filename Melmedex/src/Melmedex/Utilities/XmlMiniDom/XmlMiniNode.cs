/*
 * Base of a small read-only XML tree built in one forward pass over an XmlTextReader. Each node
 * keeps its name, its source line and an optional context string for error messages.
 * ParseXmlDocument creates elements and attributes from the reader's current position and hangs
 * each element under the last element seen one level up. ParseXmlFile opens a file and feeds it to
 * that parser.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace Melmedex.Utilities.XmlMiniDom
{
    public class XmlMiniNode
    {
        /// <summary>
        /// Reads Name and LineNumber from the reader's current node, so it must run while the
        /// reader sits on that element or attribute.
        /// </summary>
        protected XmlMiniNode(XmlTextReader reader, string context, IXmlMiniDomMessageFormatter messageFormatter)
        {
            if (messageFormatter == null)
                throw new ArgumentException("messageFormatter is null");

            this.name = reader.Name;
            this.lineNumber = (uint)reader.LineNumber;
            this.context = context;
            this.messageFormatter = messageFormatter;
        }

        public static XmlMiniElement ParseXmlDocument(XmlTextReader reader, IXmlMiniDomMessageFormatter messageFormatter)
        {
            return ParseXmlDocument(reader, null, messageFormatter);
        }

        public static XmlMiniElement ParseXmlDocument(XmlTextReader reader, string context, IXmlMiniDomMessageFormatter messageFormatter)
        {
            List<XmlMiniElement> xmlStructure = new List<XmlMiniElement>();

            // With no resolver, external DTDs and entities referenced by the document are not
            // fetched.
            reader.XmlResolver = null;

            while (reader.Read())
            {
                // do we have an element
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // create a new element
                    XmlMiniElement currentElement = new XmlMiniElement(reader, context, messageFormatter);

                    // add it to the structure according to its depth in hierarchy
                    if (reader.Depth != 0)
                    {
                        // xmlStructure holds the latest element at each depth, so index Depth-1 is
                        // the parent: in <a><b/><c/></a>, b and c both go under a, and c then
                        // replaces b at index 1.
                        xmlStructure[reader.Depth - 1].AddElement(currentElement);
                    }
                    //  ugly but is simple hack
                    if (xmlStructure.Count == reader.Depth)
                        xmlStructure.Add(currentElement);
                    else
                        xmlStructure[reader.Depth] = currentElement;


                    // add all the attributes of the element
                    for (uint i = 0; reader.AttributeCount != i; i++)
                    {
                        // Moving onto the attribute lets the attribute constructor read its name,
                        // value and line from the reader.
                        reader.MoveToAttribute((int)i);
                        XmlMiniAttribute attribute = new XmlMiniAttribute(reader, context, messageFormatter);
                        currentElement.AddAttribute(attribute);
                    }
                }
                else if (reader.NodeType == XmlNodeType.Text
                      || reader.NodeType == XmlNodeType.CDATA)
                {
                    // append the content to the element
                    if (reader.Depth != 0)
                    {
                        // Text at depth d belongs to the element at d-1, and several text or CDATA
                        // pieces in one element are concatenated.
                        xmlStructure[reader.Depth - 1].Content += reader.Value;
                    }
                }
            }

            // return the topmost element in the structure
            return xmlStructure[0];
        }

        /// <summary>
        /// Uses the line-only message when no context was given, as with the two-argument
        /// ParseXmlDocument.
        /// </summary>
        public string GetErrorContext()
        {
            if (Context == null)
                return MessageFormatter.AtLineNumber(LineNumber);  
            return MessageFormatter.AtLineNumberIn(LineNumber, Context);  
        }

        public static XmlMiniElement ParseXmlFile(string xmlFilePath, IXmlMiniDomMessageFormatter messageFormatter)
        {
            FileStream fileStream = new FileStream(xmlFilePath, FileMode.Open, FileAccess.Read);
            
            try
            {
                return ParseXmlDocument(new XmlTextReader(fileStream), xmlFilePath, messageFormatter);
            }
            catch (XmlException ex)
            {
                // XML syntax errors are rewrapped with the file path, and the finally block closes
                // the stream whether parsing succeeds or throws.
                throw new InvalidOperationException(messageFormatter.IncorrectXMLInFile(ex.Message, xmlFilePath), ex);
            }
            finally
            {
                fileStream.Close();
            }
        }

        public uint LineNumber
        {
            get
            {
                return this.lineNumber;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public string Context
        {
            get
            {
                return this.context;
            }
        }

        protected IXmlMiniDomMessageFormatter MessageFormatter
        {
            get
            {
                return this.messageFormatter;
            }
        }

        private uint lineNumber;
        private string name;
        private string context;

        private IXmlMiniDomMessageFormatter messageFormatter;
    }
}
