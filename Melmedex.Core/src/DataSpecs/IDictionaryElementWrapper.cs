/*
 * An interface with no members; implementing it adds no obligations.
 */
namespace Melmedex.Core.DataSpecs
{
    public interface IDictionaryElementWrapper
    {

    }
}
