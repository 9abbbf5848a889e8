/*
 * Control whose Items are IMenu entries, with an IMenuBarCallback for events.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IMenuBar : IControl, System.IDisposable, ITag
    {
        IMenuBarMenuCollection Items
        {
            get;
        }

        void SetCallbackObject(IMenuBarCallback obj);
    }
}
