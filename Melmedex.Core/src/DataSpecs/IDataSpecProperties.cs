/*
 * Exposes only a spec's Default value through an interface.
 */
namespace Melmedex.Core.DataSpecs
{
    public interface IDataSpecProperties
    {
        object Default { get; }
    }
}
