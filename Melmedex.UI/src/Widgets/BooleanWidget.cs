/*
 * Base for boolean widgets, keeping the spec typed as BooleanSpec for subclasses.
 */
using Melmedex.Core.DataSpecs;
namespace Melmedex.UI.Widgets
{
    internal class BooleanWidget<T> : Widget<T> where T: class
    {
        protected BooleanWidget(BooleanSpec spec, T uiObject) : base(spec, uiObject)
        {
            _spec = spec;
        }

        protected BooleanSpec _spec;
    }
}
