using System;
using System.Collections.Generic;
using System.Globalization;

namespace Melmedex.Utilities.FormatWriter
{
    /// <summary>
    /// Line Fields
    /// </summary>
    public class LineFields : List<String>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LineFields"/> class. 
        /// </summary>
        public LineFields()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineFields"/> class. 
        /// </summary>
        public LineFields(Int32 capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineFields"/> class. 
        /// </summary>
        public LineFields(String str)
            : base(new String[] { str })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineFields"/> class. 
        /// </summary>
        public LineFields(IEnumerable<String> list)
            : base(list)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineFields"/> class. 
        /// </summary>
        public LineFields(IEnumerable<Object> list)
        {
            foreach (Object obj in list)
            {
                AddObject(obj);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineFields"/> class. 
        /// </summary>
        public LineFields(IEnumerable<Double> list)
        {
            foreach (Double value in list)
            {
                Add(value);
            }
        }

        /// <summary>
        /// Adds the int.
        /// </summary>
        /// <param name="val">The val.</param>
        public void Add(Int32 val)
        {
            // Invariant culture keeps the minus sign and digits the same whatever the thread
            // culture is.
            Add(val.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Adds the specified floating.
        /// </summary>
        /// <param name="flt">The flt.</param>
        public void Add(Single flt)
        {
            // Default float formatting may not round-trip; only Double uses "R".
            Add(flt.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Adds the specified floating.
        /// </summary>
        /// <param name="dbl">The dbl.</param>
        public void Add(Double dbl)
        {
            // "R" makes the text parse back to the same double, e.g. 0.1 stays "0.1" and 1/3 keeps
            // all 17 digits instead of being rounded to 15.
            Add(dbl.ToString("R", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="list">The list.</param>
        public void AddRange(IEnumerable<Int32> list)
        {
            foreach (Int32 value in list)
            {
                Add(value);
            }
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="list">The list.</param>
        public void AddRange(IEnumerable<Single> list)
        {
            foreach (Single value in list)
            {
                Add(value);
            }
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="list">The list.</param>
        public void AddRange(IEnumerable<Double> list)
        {
            foreach (Double value in list)
            {
                Add(value);
            }
        }

        /// <summary>
        /// Adds the object.
        /// </summary>
        /// <param name="o">The object.</param>
        public void AddObject(Object o)
        {
            if (o == null)
            {
                // A null object becomes an empty field, so column positions stay aligned.
                base.Add(String.Empty);
                return;
            }

            // Only a boxed Double takes the round-trip path. Single, decimal and other types go
            // through Convert.ToString.
            if (o is Double)
            {
                Add((Double)o);
                return;
            }

            // Other types use invariant-culture text, e.g. a decimal 1.5 is written "1.5" under
            // any culture.
            base.Add(Convert.ToString(o, CultureInfo.InvariantCulture));
        }
    }
}
