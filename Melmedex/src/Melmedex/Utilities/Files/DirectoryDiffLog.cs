/*
 * Turns a DirectoryDiff tree into nested XML elements and back again. Each list of names becomes a
 * run of entry elements with a Name attribute. Each modified subfolder becomes a ModifiedDirectory
 * element that holds its own diff. One recursive pair of helpers builds the elements and another
 * reads them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Melmedex.Utilities.Files
{
    /// <summary>
    /// Writes a <see cref="DirectoryDiff"/> as XML (the ".diff" change list that travels in an archive) and reads it back.
    /// </summary>
    public static class DirectoryDiffLog
    {
        public static void Write(DirectoryDiff diff, XmlWriter writer)
        {
            // The root element has no Name attribute; only nested ModifiedDirectory elements carry
            // a folder name.
            toElement("DirectoryDiff", null, diff).WriteTo(writer);
        }

        public static DirectoryDiff Read(XmlReader reader)
        {
            return fromElement(XElement.Load(reader));
        }

        private static XElement toElement(string elementName, string name, DirectoryDiff diff)
        {
            var element = new XElement(elementName);
            if (name != null)
                element.Add(new XAttribute("Name", name));
            // Children are written in a fixed order: the five name lists, then the subfolders.
            // Reading looks up each kind by element name, so the order does not matter on the way
            // back.
            element.Add(entries("AddedFile", diff.AddedFiles), entries("RemovedFile", diff.RemovedFiles),
                        entries("ModifiedFile", diff.ModifiedFiles), entries("AddedDirectory", diff.AddedDirectories),
                        entries("RemovedDirectory", diff.RemovedDirectories),
                        diff.ModifiedDirectories.Select(sub => toElement("ModifiedDirectory", sub.Key, sub.Value)));
            return element;
        }

        private static IEnumerable<XElement> entries(string elementName, List<string> names)
        {
            return names.Select(name => new XElement(elementName, new XAttribute("Name", name)));
        }

        /// <summary>
        /// The element's own name is not checked, so any root is accepted. A missing Name attribute
        /// reads as null, because casting a null XAttribute to string gives null.
        /// </summary>
        private static DirectoryDiff fromElement(XElement element)
        {
            var diff = new DirectoryDiff();
            diff.AddedFiles.AddRange(names(element, "AddedFile"));
            diff.RemovedFiles.AddRange(names(element, "RemovedFile"));
            diff.ModifiedFiles.AddRange(names(element, "ModifiedFile"));
            diff.AddedDirectories.AddRange(names(element, "AddedDirectory"));
            diff.RemovedDirectories.AddRange(names(element, "RemovedDirectory"));
            foreach (var sub in element.Elements("ModifiedDirectory"))
                diff.ModifiedDirectories.Add((string)sub.Attribute("Name"), fromElement(sub));
            return diff;
        }

        private static IEnumerable<string> names(XElement element, string elementName)
        {
            return element.Elements(elementName).Select(entry => (string)entry.Attribute("Name"));
        }
    }
}
