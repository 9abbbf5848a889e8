/*
 * Declares the receiver set through IDataObject.SetCallbackObject, which gets
 * DataObjectInvokeEventArgs when an invocation is requested.
 */
namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    public interface IDataObjectCallback
    {
        void OnInvokeRequested(DataObjectInvokeEventArgs args);
    }

}
