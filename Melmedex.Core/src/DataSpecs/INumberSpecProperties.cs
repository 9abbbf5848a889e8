/*
 * An interface with no members, which NumberSpec<T> implements.
 */
namespace Melmedex.Core.DataSpecs
{
    public interface INumberSpecProperties
    {

    }
}
