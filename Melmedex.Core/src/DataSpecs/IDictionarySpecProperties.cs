/*
 * An interface with one member, the ElementSpec for its elements.
 */
namespace Melmedex.Core.DataSpecs
{
    public interface IDictionarySpecProperties
    {
        DataSpec ElementSpec { get; }
    }
}
