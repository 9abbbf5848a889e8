/*
 * Declares a named value with an Id and the CanRead and CanWrite flags. A registered
 * IPropertyCallback is told through OnValueChanged when the value changes.
 */
namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    public interface IProperty : System.IDisposable
    {
        void SetCallbackObject(IPropertyCallback obj);

        object Tag { get; set; }
        string Id { get; }
        string Name { get; set; }
        object Value { get; set; }
        bool CanRead { get; set; }
        bool CanWrite { get; set; }
    }

}
