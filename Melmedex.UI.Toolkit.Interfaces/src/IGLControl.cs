/*
 * GL drawing control with a read-only GLFormat and an UpdateGL call. GetContextLock returns an
 * IDisposable, which suits a using block.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IGLControl : IControl, System.IDisposable, ITag
    {
        void SetCallbackObject(IGLControlCallback obj);

        GLFormat Format
        {
            get;
        }

        void UpdateGL();

        System.IDisposable GetContextLock();
    }
}
