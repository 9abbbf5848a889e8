/*
 * Carries the choices one option preference offers. Options holds the values, OptionLabels holds
 * their texts, and CurrentValueIndex and DefaultValueIndex are plain ints. The constructor stores
 * all four as given and checks none of the indexes against the lists.
 */
using System.Collections.Generic;

namespace Melmedex.Core.Preference.Queries
{
    /// <summary>The options an option preference offers after another preference changed.</summary>
    public class ChangedOption
    {
        public ChangedOption(List<string> options, List<string> optionLabels, int currentValueIndex, int defaultValueIndex)
        {
            Options = options;
            OptionLabels = optionLabels;
            CurrentValueIndex = currentValueIndex;
            DefaultValueIndex = defaultValueIndex;
        }

        public List<string> Options { get; private set; }
        public List<string> OptionLabels { get; private set; }
        public int CurrentValueIndex { get; private set; }
        public int DefaultValueIndex { get; private set; }
    }
}
