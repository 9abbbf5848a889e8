/*
 * Container with caption Text and one content control set through SetControl. Events go to an
 * IGroupBoxCallback.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IGroupBox : IControl, System.IDisposable, ITag
    {
        string Text
        {
            get;
            set;
        }

        void SetControl(IControl ctrl);

        void SetCallbackObject(IGroupBoxCallback obj);
    }
}
