/*
 * Declares the receiver set through IProperty.SetCallbackObject, which is called with plain
 * EventArgs when the property's value changes.
 */
namespace Melmedex.UI.Toolkit.Interfaces.WebBrowser
{
    public interface IPropertyCallback
    {
        void OnValueChanged(System.EventArgs args);
    }

}
