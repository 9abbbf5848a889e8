/*
 * Builds a control-tree transformation pipeline from an XML spec file named by the
 * MELMEDEX_UI_TRANSFORMATION_SPEC environment variable. GetDebugTransformation gives null unless
 * exactly one entity is shown, the variable is set, and the spec has a match for that entity's
 * type. determineSequenceFromSpecFile reads the file again on every call and returns the Sequence
 * element of the first child of the root whose EntityType attribute equals the type. Each element
 * inside that Sequence adds one XmlFileControlTreeTransform, in document order.
 */
using System;
using Melmedex.Core.DataModel;
using Melmedex.Utilities;
using Melmedex.Utilities.Collections;
using System.Xml;

namespace Melmedex.UI.Views.Property
{
    /// <summary>
    /// This is a totally designed for debugging solution for UI development.  It is 
    /// designed to allow a developer to work on transformation XSL files without 
    /// needing to synchronise the changes back to the server codebase.
    /// </summary>
    internal static class DebugTransformationRegistry
    {
        internal static IControlTreeTransformation GetDebugTransformation(Set<DataReference> entities)
        {
            // Zero or several entities never get a debug transformation, so the type lookup below
            // can rely on exactly one item.
            if (entities.Count != 1)
            {
                return null;
            }

            // An unset variable gives null, which disables the whole mechanism; the value is used
            // as a file path.
            string specFile = Environment.GetEnvironmentVariable("MELMEDEX_UI_TRANSFORMATION_SPEC");

            if (specFile == null)
            {
                // No defined specfile
                return null;
            }

            XmlElement sequenceNode = determineSequenceFromSpecFile(ListOperations.First(entities.Items).Type, specFile);
            if (sequenceNode == null)
            {
                // No sequence for this entity type
                return null;
            }

            ControlTreeTransformationPipeline pipeline = new ControlTreeTransformationPipeline();
            // Enumerating an XmlElement visits its child nodes, so text and comment nodes inside
            // the Sequence are skipped and each element adds one pipeline step.
            foreach (XmlNode node in sequenceNode)
            {
                if (node is XmlElement)
                {
                    XmlNode xsdAttr = node.SelectSingleNode("@Url");
                    if (xsdAttr == null)
                    {
                        throw new InvalidOperationException("Url attribute is mandatory on Transformation element");
                    }

                    Uri xsdUri = new Uri(xsdAttr.Value);
                    pipeline.Sequence.Add(new XmlFileControlTreeTransform(xsdUri.LocalPath, null));
                }
            }

            return pipeline;
        }

        private static XmlElement determineSequenceFromSpecFile(string entityType, string specFileName)
        {
            XmlDocument xdoc = new XmlDocument();

            // The reader is closed in the finally block even when Load throws on malformed XML.
            XmlReader reader = new XmlTextReader(specFileName) { XmlResolver = null };
            try
            {
                xdoc.Load(reader);
            }
            finally
            {
                reader.Close();
            }

            // Only direct element children of the root are examined, and a child with no
            // EntityType throws as soon as it is reached, even if a later child would have
            // matched.
            foreach (XmlNode node in xdoc.DocumentElement)
            {
                if (node is XmlElement)
                {
                    XmlNode entityAttr = node.SelectSingleNode("@EntityType");
                    if (entityAttr == null)
                    {
                        throw new InvalidOperationException("EntityType attribute is mandatory on Match element");
                    }

                    if (entityAttr.Value == entityType)
                    {
                        // SelectSingleNode returns the first child element named Sequence, and the
                        // cast is valid because that XPath only selects elements.
                        XmlElement sequence = (XmlElement)node.SelectSingleNode("Sequence");
                        if (sequence == null)
                        {
                            throw new InvalidOperationException("Sequence element is mandatory within a Match element");
                        }

                        return sequence;
                    }
                }
            }

            return null;
        }
    }
}
