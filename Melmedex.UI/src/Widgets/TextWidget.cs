using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// Widget class used for all gridview celltypes which have value of strng type
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class TextWidget<T> : Widget<T>
        where T : class
    {
        /// <summary>
        /// Spec held as StringSpec so derived widgets such as the expression and hyperlink cells
        /// can read its Default and Label.
        /// </summary>
        protected StringSpec _spec;

        /// <summary>
        /// Constructor for the Widget
        /// </summary>
        /// <param name="spec"></param>
        /// <param name="uiObject"></param>
        public TextWidget(StringSpec spec, T uiObject)
            : base(spec, uiObject)
        {
            _spec = spec;
        }
    }
}
