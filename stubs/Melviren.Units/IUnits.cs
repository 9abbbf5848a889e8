// Stands in for the outside Melviren.Units library: the unit system a chart is given. Callers only pass it on.
namespace Melviren.Units
{
    public interface IUnits
    {
    }
}
