// Stands in for the 3D mouse driver's motion event interface (TDxInput).
namespace TDxInput
{
    public interface _ISensorEvents
    {
        void SensorInput();
    }
}
