using System;
using System.IO;


namespace Melmedex.UI.Views.Property
{
    /// <summary>
    /// An XML based transformation of a property control tree.
    /// </summary>
    /// <remarks>
    /// <para>This transformation works by a two stage process.  In the first stage (at this class level) this class loads and
    /// XML file containing the transformation on the first call to the <see cref="Transform"/> method.  In the second stage the
    /// transformation is performed by an instance of the internal class
    /// <see cref="XmlStreamControlTreeTransform"/>.</para>
    /// </remarks>
    public class XmlControlTreeTransform : IControlTreeTransformation
    {
        /// <summary>
        /// This holds either the reloading file-based transformation or a fixed stream-based one,
        /// depending on which constructor was used. Nothing is read here until Transform runs.
        /// </summary>
        private IControlTreeTransformation transform;
        internal readonly string TranslationContext;


        /// <summary>
        /// Constructs an instance of this class for transformations read from an XML file.
        /// </summary>
        /// <param name="transformXMLFilePath">XML file path for the transformation.</param>
        /// <param name="translationContext">Optional TranslationContext attribute value</param>
        /// <remarks>
        /// <para>
        /// In this mode the transformation file is watched by this object and if
        /// modified will be reloaded.  This is useful for debugging transformations.
        /// </para>
        /// </remarks>
        public XmlControlTreeTransform(string transformXMLFilePath, string translationContext = null)
        {
            transform = new XmlFileControlTreeTransform(transformXMLFilePath, translationContext);
            this.TranslationContext = translationContext;
        }


        /// <summary>
        /// Constructs an instance of this class for transformations read from a text reader.
        /// </summary>
        /// <param name="transformXML">A TextReader from which to read the XML content of a transformation.</param>
        /// <param name="translationContext">Optional TranslationContext attribute value</param>
        public XmlControlTreeTransform(TextReader transformXML, string translationContext = null)
        {
            transform = new XmlStreamControlTreeTransform(transformXML, translationContext);
            this.TranslationContext = translationContext;
        }


        /// <summary>
        /// Construct an instance of this class for transformations read from a byte stream.
        /// </summary>
        /// <param name="transformXML">A Stream from which to read the XML content of a transformation.</param>
        /// <param name="translationContext">Optional TranslationContext attribute value</param>
        public XmlControlTreeTransform(Stream transformXML, string translationContext = null)
        {
            transform = new XmlStreamControlTreeTransform(transformXML, translationContext);
            this.TranslationContext = translationContext;
        }


        /// <summary>
        /// Applies defined transformation to a given control tree root node.
        /// </summary>
        /// <param name="input">A given control tree root node.</param>
        /// <returns>A transformed control tree root node.</returns>
        public RootControlNode Transform(RootControlNode input)
        {
            return transform.Transform(input);
        }
    }


    class XmlFileControlTreeTransform : IControlTreeTransformation
    {
        private string transformXMLFilePath;
        private IControlTreeTransformation transformation;
        private DateTime lastReadTime;
        private string translationContext;

        public XmlFileControlTreeTransform(string transformXMLFilePath, string translationContext = null)
        {
            this.transformXMLFilePath = transformXMLFilePath;
            this.translationContext = translationContext;
        }


        public RootControlNode Transform(RootControlNode input)
        {
            // The file is reloaded if it was written at any time after ten seconds before the last
            // load. For example, a load at 12:00:30 reloads on the next call if the file time is
            // after 12:00:20. Writes just before a load therefore cause at least one extra reload,
            // which covers coarse file timestamps.
            if ((transformation == null) || ((File.GetLastWriteTime(transformXMLFilePath).CompareTo(lastReadTime.AddSeconds(-10)) > 0)))
            {
                // The read time is stamped before the parse. If the parse throws, transformation
                // keeps its previous value, or stays null on the first load, and the next call
                // tries again.
                lastReadTime = DateTime.Now;
                transformation = new XmlStreamControlTreeTransform(transformXMLFilePath, this.translationContext);
            }
            return transformation.Transform(input);
        }
    }
}
