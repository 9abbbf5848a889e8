/*
 * Getters that ListSpec<T> satisfies: three come from DataSpec and two are its own.
 */
namespace Melmedex.Core.DataSpecs
{
    public interface IListSpecProperties
    {
        DataSpec ElementSpec { get; }
        bool AccessAsWholeObject { get; }
        object Default { get; }
        bool IsReadOnly { get; }
        string Label { get; }
    }
}
