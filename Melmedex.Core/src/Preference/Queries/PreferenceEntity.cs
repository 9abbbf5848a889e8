/*
 * Holds one preference's current value next to the spec that governs it. The value starts at the
 * spec's default, and every set passes through the spec's Validate, whose result is what gets
 * stored.
 */
using System.Collections.Generic;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;

namespace Melmedex.Core.Preference.Queries
{
    /// <summary>One preference: its name, label, spec, default and current value, and the category it is in.</summary>
    public class PreferenceEntity
    {
        private object _value;

        internal PreferenceEntity(string name, string displayText, DataSpec spec, DataReference category)
        {
            Name = name;
            DisplayText = displayText;
            Spec = spec;
            Category = category;
            // Starts empty; nothing here adds to it.
            Presentation = new Dictionary<Presented, string>();
            // GetValue returns this default until SetValue runs.
            _value = spec.Default;
        }

        public string Name { get; private set; }
        public string DisplayText { get; private set; }
        public DataSpec Spec { get; private set; }
        public DataReference Category { get; private set; }
        public Dictionary<Presented, string> Presentation { get; private set; }
        public Visibility Visibility { get; internal set; }

        public object GetValue()
        {
            return _value;
        }

        public object GetDefault()
        {
            return Spec.Default;
        }

        internal void SetValue(object value)
        {
            // Validate runs with no execution context, and its result, possibly a converted value,
            // replaces the old one; if Validate throws, the assignment does not happen and the old
            // value stays.
            _value = Spec.Validate(value, (IExecutionContext)null);
        }
    }
}
