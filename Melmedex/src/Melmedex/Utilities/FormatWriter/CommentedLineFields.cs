using System;
using System.Collections.Generic;

namespace Melmedex.Utilities.FormatWriter
{
    /// <summary>
    /// A commented line fields
    /// </summary>
    public class CommentedLineFields : LineFields
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommentedLineFields"/> class. 
        /// </summary>
        public CommentedLineFields()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentedLineFields"/> class. 
        /// </summary>
        public CommentedLineFields(Int32 capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentedLineFields"/> class. 
        /// </summary>
        public CommentedLineFields(String str)
            : base(new String[] { str })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentedLineFields"/> class. 
        /// </summary>
        public CommentedLineFields(IEnumerable<String> list)
            : base(list)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentedLineFields"/> class. 
        /// </summary>
        public CommentedLineFields(IEnumerable<Object> list)
        {
            // Fields go through AddObject, so null becomes an empty field and doubles use
            // round-trip formatting, exactly as in LineFields.
            foreach (Object obj in list)
            {
                AddObject(obj);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommentedLineFields"/> class. 
        /// </summary>
        public CommentedLineFields(IEnumerable<Double> list)
        {
            foreach (Double value in list)
            {
                // Each double is formatted with "R", so reading the text back gives the same
                // value.
                Add(value);
            }
        }
    }
}
