/*
 * Something that can be handed a value through SetValue.
 */
namespace Melmedex.Core.DataSpecs
{
    public interface IWidget
    {
        void SetValue(object value);
    }
}
