using System.Collections.Generic;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.Preference
{
    /// <summary>A category of the preferences dialog: its sub-categories and the preferences it shows.</summary>
    public class PreferenceCategoryEntity
    {
        internal PreferenceCategoryEntity(string name, string displayText, bool isBranch)
        {
            Name = name;
            DisplayText = displayText;
            IsBranch = isBranch;
            ChildCategories = new List<DataReference>();
            ChildPreferences = new List<DataReference>();
        }

        public string Name { get; private set; }
        public string DisplayText { get; private set; }
        /// <summary>True for a category shown as a node of its own; false for a group inside its parent's page.</summary>
        public bool IsBranch { get; private set; }
        public Visibility Visibility { get; internal set; }
        public List<DataReference> ChildCategories { get; private set; }
        public List<DataReference> ChildPreferences { get; private set; }
    }
}
