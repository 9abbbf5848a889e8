// Stands in for the 3D mouse driver's sensor (TDxInput): it holds the last motion and tells the
// advised _ISensorEvents sinks when a caller moves it while its device is connected.
namespace TDxInput
{
    public class Sensor : EventSource<_ISensorEvents>
    {
        private readonly Device _device;

        internal Sensor(Device device)
        {
            _device = device;
            Translation = new Vector3D(0, 0, 0);
            Rotation = new AngleAxis(0, 0, 0, 0);
        }

        public Vector3D Translation { get; private set; }
        public AngleAxis Rotation { get; private set; }
        public double Period { get; private set; }

        public void Move(Vector3D translation, AngleAxis rotation, double period)
        {
            Translation = translation;
            Rotation = rotation;
            Period = period;
            if (_device.IsConnected)
                foreach (var sink in Sinks)
                    sink.SensorInput();
        }
    }
}
