/*
 * Control whose only added member takes an IControlWrapperCallback.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IControlWrapper : IControl, System.IDisposable, ITag
    {
        void SetCallbackObject(IControlWrapperCallback obj);
    }
}
