/*
 * A NumberSpec with no members of its own; SpecFactory uses it for int, uint and long.
 */
using System;

namespace Melmedex.Core.DataSpecs
{
    public class IntegerSpec<T> : NumberSpec<T> where T : struct, IComparable
    {
    }
}
