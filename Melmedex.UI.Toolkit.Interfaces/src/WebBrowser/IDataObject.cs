/*
 * Declares a named, disposable object that carries a property collection. A registered
 * IDataObjectCallback receives its invocation requests.
 */
namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    public interface IDataObject : System.IDisposable
    {
        void SetCallbackObject(IDataObjectCallback obj);

        object Tag { get; set; }
        string Name { get; set; }
        IPropertyCollection Properties { get; }
    }

}
