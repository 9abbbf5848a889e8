/*
 * Wraps System.Drawing's installed font collection and reports the installed font families as
 * plain name strings, building a new array of names each time Families is read.
 */
using System.Drawing.Text;

using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Represents an InstalledFontCollection
    /// </summary>
    public class InstalledFontCollection : IInstalledFontCollection
    {
        #region Fields (1) 

        // Private Fields (1) 

        private System.Drawing.Text.InstalledFontCollection _installedFontCollection;

        #endregion Fields 

        #region Constructors (1) 

        // Public Constructors (1) 

        /// <summary>
        /// Constructor.
        /// </summary>
        public InstalledFontCollection()
            : base()
        {
            // One collection is created per wrapper and reused by every later Families read.
            _installedFontCollection = new System.Drawing.Text.InstalledFontCollection();
        }

        #endregion Constructors 

        #region Properties (1) 

        // Public Properties (1) 

        /// <summary>
        /// Gets the FontFamily objects associated with this FontCollection object.
        /// </summary>
        public string[] Families
        {
            get
            {
                System.Drawing.FontFamily[] fonts = _installedFontCollection.Families;

                string[] fontNames = new string[fonts.Length];

                // Names keep the collection's order, since index i of the result holds the name of
                // family i; with no families the loop never runs and an empty array is returned.
                for (int i = 0; i < fonts.Length; ++i)
                {
                    fontNames[i] = fonts[i].Name;
                }

                // A new array is returned per call, so a caller editing it does not change later
                // results.
                return fontNames;
            }
        }

        #endregion Properties 
    }
}
