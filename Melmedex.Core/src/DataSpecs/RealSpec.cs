/*
 * A NumberSpec with no members of its own; SpecFactory uses it for double and float.
 */
using System;

namespace Melmedex.Core.DataSpecs
{
    public class RealSpec<T> : NumberSpec<T> where T : struct, IComparable
    {
    }
}
