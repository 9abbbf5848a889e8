/*
 * A DateTime spec that uses DataSpec's conversion and checks unchanged.
 */
using System;

namespace Melmedex.Core.DataSpecs
{
    public class DateTimeSpec : GenericDataSpec<DateTime>
    {
    }
}
