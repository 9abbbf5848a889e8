// Stands in for the 3D mouse driver's keyboard (TDxInput): its buttons are never pressed here.
namespace TDxInput
{
    public class Keyboard : EventSource<_IKeyboardEvents>
    {
    }
}
