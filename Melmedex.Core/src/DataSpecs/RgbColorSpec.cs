/*
 * A spec for Color values; SpecFactory maps the Color type to it.
 */
using Melmedex.Utilities;

namespace Melmedex.Core.DataSpecs
{
    public class RgbColorSpec : GenericDataSpec<Color>
    {
    }
}
