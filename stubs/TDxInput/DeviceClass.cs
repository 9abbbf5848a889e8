// Stands in for the 3D mouse driver's device object (TDxInput): a device that reports no motion
// and no keys unless a caller moves it through its Sensor.
namespace TDxInput
{
    public class DeviceClass : Device
    {
        private bool _connected;
        private readonly Sensor _sensor;
        private readonly Keyboard _keyboard = new Keyboard();

        public DeviceClass()
        {
            _sensor = new Sensor(this);
        }

        public void Connect() { _connected = true; }
        public void Disconnect() { _connected = false; }
        public bool IsConnected { get { return _connected; } }
        public Sensor Sensor { get { return _sensor; } }
        public Keyboard Keyboard { get { return _keyboard; } }
    }
}
