/*
 * Adds optional inclusive bounds to a numeric spec and checks them after conversion.
 */
using System;
using Melmedex.Core.Units;

namespace Melmedex.Core.DataSpecs
{
    /// <summary>A number of type T, optionally bounded by Min and Max.</summary>
    public class NumberSpec<T> : GenericDataSpec<T>, INumberSpecProperties where T : struct, IComparable
    {
        public T? Min { get; set; }
        public T? Max { get; set; }

        public override bool TypeCanHandleExpressions => true;

        protected override void CheckValue(object value)
        {
            // Null and the UndefinedValue skip the range check: with UndefinedValue -1 and Min 0,
            // -1 is accepted.
            if (value == null || IsValueUndefined(value))
                return;
            var v = (T)value;
            // Both bounds are inclusive: with Max 10, 10 passes and 11 throws.
            if (Min.HasValue && v.CompareTo(Min.Value) < 0)
                throw new ValidationException(string.Format("{0} is less than the minimum {1}.", v, Min.Value));
            if (Max.HasValue && v.CompareTo(Max.Value) > 0)
                throw new ValidationException(string.Format("{0} is more than the maximum {1}.", v, Max.Value));
        }
    }
}
