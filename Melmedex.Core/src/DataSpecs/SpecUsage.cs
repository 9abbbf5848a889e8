/*
 * Usage kinds for a spec; Active, the zero value, is the default.
 */
namespace Melmedex.Core.DataSpecs
{
    public enum SpecUsage
    {
        Active,
        Local
    }
}
