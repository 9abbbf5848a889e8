using System;
using System.Collections.Generic;
using Melmedex.Core.DataModel;
using Melmedex.UI.Standard.Actions;
using Melmedex.Utilities;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Args for ExploreOperation
    /// </summary>
    public class ExploreEntityArgs : GuiOperationArgs
    {
        /// <summary>
        /// Create the argument pack
        /// </summary>
        public ExploreEntityArgs()
        {
        }

        /// <summary>
        /// Create the argument pack
        /// </summary>
        public ExploreEntityArgs(string title, DataReference entity)
            : this(title, new[] { entity })
        {
        }

        /// <summary>
        /// Create the argument pack
        /// </summary>
        public ExploreEntityArgs(string title, IEnumerable<DataReference> entities)
        {
            // The title and entities are stored in the argument bag under the keys read by the
            // properties below.
            Title = title;
            Entities = entities;
        }

        /// <summary>
        /// The Title used to display the tree
        /// </summary>
        public string Title
        {
            get
            {
                // Title is stored under "DisplayText", the same key the explorer title is read
                // from elsewhere.
                return this["DisplayText"] as string;
            }
            set
            {
                this["DisplayText"] = value;
            }
        }

        /// <summary>
        /// The root entities to be displayed by the tree
        /// </summary>
        public IEnumerable<DataReference> Entities
        {
            get
            {
                return this["Entities"] as IEnumerable<DataReference>;
            }
            set
            {
                this["Entities"] = value;
            }
        }

        /// <summary>
        /// Map of the data references to labelling for transformation. This helps the outline balloon to uniformly display the name/label.
        /// </summary>
        public Dictionary<DataReference, string> Labelling
        {
            get
            {
                // The key is checked first so a missing labelling entry yields null and never
                // fails the lookup.
                if (!ListOperations.Contains<string>("Labelling", Keys))
                    return null;

                return this["Labelling"] as Dictionary<DataReference, string>;
            }
            set
            {
                this["Labelling"] = value;
            }
        }
    }
}
