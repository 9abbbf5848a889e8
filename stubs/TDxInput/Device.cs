// Stands in for the 3D mouse driver's device interface (TDxInput): no driver or device is here.
namespace TDxInput
{
    public interface Device
    {
        void Connect();
        void Disconnect();
        bool IsConnected { get; }
        Sensor Sensor { get; }
        Keyboard Keyboard { get; }
    }
}
