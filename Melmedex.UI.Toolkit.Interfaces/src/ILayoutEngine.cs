/*
 * Layout hook whose only member takes an ILayoutEngineCallback.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface ILayoutEngine
    {
        void SetCallbackObject(ILayoutEngineCallback obj);
    }
}
