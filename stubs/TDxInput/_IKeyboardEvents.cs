// Stands in for the 3D mouse driver's button event interface (TDxInput).
namespace TDxInput
{
    public interface _IKeyboardEvents
    {
        void KeyDown(int keyCode);
        void KeyUp(int keyCode);
    }
}
