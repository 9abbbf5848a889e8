// Stands in for the 3D mouse driver's rotation, an axis and an angle about it (TDxInput).
namespace TDxInput
{
    public class AngleAxis
    {
        public AngleAxis(double x, double y, double z, double angle) { X = x; Y = y; Z = z; Angle = angle; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double Angle { get; }
    }
}
