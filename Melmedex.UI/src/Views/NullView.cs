/*
 * Declares a View subclass whose only code passes a fixed name to the base constructor.
 */
namespace Melmedex.UI.Views
{
    internal class NullView : View
    {
        public NullView() : base ("NullView")
        { }
    }
}
