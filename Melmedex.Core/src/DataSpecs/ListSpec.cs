/*
 * Converts a list value to T[] one element at a time, through ElementSpec when it is set, then
 * validates each converted element once more.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Melmedex.Core.DataSpecs
{
    /// <summary>A list of values of type T, each checked by the element spec.</summary>
    public class ListSpec<T> : GenericDataSpec<T[]>, IListSpecProperties
    {
        public DataSpec ElementSpec { get; set; }
        public bool AccessAsWholeObject { get; set; }

        public override object ConvertToImplementationType(object value, IExecutionContext context)
        {
            if (value is T[])
                return value;
            var s = value as string;
            // A string is split on commas without trimming, and an empty string gives an empty
            // array; any other input must be enumerable, or the cast throws and Validate wraps the
            // error.
            IEnumerable items = s != null ? (IEnumerable)(s.Length == 0 ? new string[0] : s.Split(',')) : (IEnumerable)value;
            var list = new List<T>();
            foreach (object item in items)
                list.Add((T)(ElementSpec != null ? ElementSpec.ConvertToImplementationType(item, context) : ChangeType(item, typeof(T))));
            return list.ToArray();
        }

        protected override void CheckValue(object value)
        {
            if (ElementSpec != null)
                foreach (object item in (T[])value)
                    ElementSpec.Validate(item, (IExecutionContext)null);
        }
    }
}
