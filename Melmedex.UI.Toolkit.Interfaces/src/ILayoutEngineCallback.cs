/*
 * Receiver with a single Layout call that takes no arguments.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface ILayoutEngineCallback
    {
        void Layout();
    }
}
