/*
 * A spec whose values are HSVColor, using the base conversion unchanged.
 */
using Melmedex.Utilities;

namespace Melmedex.Core.DataSpecs
{
    public class HSVColorSpec : GenericDataSpec<HSVColor>
    {
    }
}
