/*
 * Validates choices among named options in two steps. TryConvertToStringArray first reads the
 * input into a string array. CheckValue then limits the count to one unless the spec is
 * multi-select, and unless AllowArbitraryInput is set it requires every chosen name to be in
 * Options. Clone copies the Options and OptionLabels arrays so that a clone's lists can change on
 * their own; the other arrays stay shared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.Units;

namespace Melmedex.Core.DataSpecs
{
    /// <summary>A choice among named options; the value is the array of the chosen option names.</summary>
    public class OptionSpec : GenericDataSpec<string[]>, IOptionSpecProperties
    {
        public string[] Options { get; set; } = new string[0];
        public string[] OptionLabels { get; set; } = new string[0];
        public bool ShouldTranslateOptionLabels { get; set; } = true;
        public bool IsMultiSelect { get; set; }
        public bool AllowArbitraryInput { get; set; }
        public string[] Actions { get; set; }
        public string[] ActionLabels { get; set; }
        public string[] ActionIcons { get; set; }
        public string[] FlagElementOptionLabels { get; set; }
        public string[] OptionFeatureFlags { get; set; }
        public PropertyFilterMode[] OptionFilterFlags { get; set; }
        public LicenseMode[] OptionLicenseFlags { get; set; }

        public override DataSpec Clone()
        {
            var clone = (OptionSpec)base.Clone();
            clone.Options = (string[])Options?.Clone();
            clone.OptionLabels = (string[])OptionLabels?.Clone();
            return clone;
        }

        public override object ConvertToImplementationType(object value, IExecutionContext context)
        {
            string[] values = null;
            // Input that is neither a string nor enumerable, such as an int, is refused here with
            // a ValidationException.
            if (!TryConvertToStringArray(value, IsMultiSelect, ref values))
                throw new ValidationException(string.Format("'{0}' is not an option.", value));
            return values;
        }

        protected override void CheckValue(object value)
        {
            var values = (string[])value;
            // Single-select text is never split, so "a,b" stays one value and meets the membership
            // check below; only array or sequence input can reach this check with two or more
            // names.
            if (!IsMultiSelect && values.Length > 1)
                throw new ValidationException("Only one option may be chosen.");
            // Membership uses the default string equality, so the case must match exactly.
            if (!AllowArbitraryInput)
                foreach (string v in values)
                    if (!Options.Contains(v))
                        throw new ValidationException(string.Format("'{0}' is not one of the options.", v));
        }

        /// <summary>Reads a string ("a" or "a,b" when multi-select) or a string sequence into an array.</summary>
        public static bool TryConvertToStringArray(object value, bool isMultiSelect, ref string[] values)
        {
            if (value is string[])
                values = (string[])value;
            else if (value is string)
            {
                var s = (string)value;
                // Multi-select text is split on commas and each part trimmed: "a, b" gives
                // {"a","b"}; an empty string gives no choices, not one empty choice.
                values = s.Length == 0 ? new string[0] : isMultiSelect ? s.Split(',').Select(x => x.Trim()).ToArray() : new[] { s };
            }
            else if (value is System.Collections.IEnumerable)
                values = ((System.Collections.IEnumerable)value).Cast<object>().Select(o => o?.ToString()).ToArray();
            else
                return false;
            return true;
        }
    }
}
