using System;
using System.Collections.Generic;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Locale;

namespace Melmedex.UI.Widgets
{
  /// <summary>
  /// Base class for widgets that translate between stored option values and the labels users see.
  /// </summary>
  class OptionsWidget<T> : Widget<T> where T : class
  {
    private static Lazy<string> _unknownOption = new Lazy<string>(() => Message.Format("<unknown option>"));


    public OptionsWidget(IOptionSpecProperties spec, T uiObject)
      : base(spec as DataSpec, uiObject)
    {
    }

    /// <summary>
    /// Returns the unknown option string.
    /// </summary>
    protected static string UnknownOption
    {
      get { return _unknownOption.Value; }
    }

    /// <summary>
    /// Returns true with a null label when the spec has no options or labels, or when the option is
    /// empty and unmatched; returns false only for a value that matches neither an option nor a
    /// label.
    /// </summary>
    protected bool TryToLabel(string option, out string label)
    {
      label = null;

      var opSpec = Spec as IOptionSpecProperties;
      if (opSpec == null || opSpec.Options == null)
      {
        //we still want to support object types even though it's not proper
        return true;
      }

      //Check if it's a multi-list, otherwise proceed as normal.
      if (option != null && option.StartsWith("[\"") && option.EndsWith("\"]"))
        option = option.Substring(2, option.Length - 4);

      // A bracketed multi-list value such as ["A"] has been reduced to A above, before this
      // lookup.
      int index = Array.IndexOf(opSpec.Options, option);

      var labels = opSpec.OptionLabels;
      if(labels == null)
      {
        //we still want to support object types even though it's not proper
        return true;
      }

      // Maybe it's already a label instead
      if (index < 0)
        index = Array.IndexOf(labels, option);

      // Handle the empty option
      if (index < 0 && String.IsNullOrEmpty(option))
      {
        //we still want to support object types even though it's not proper
        return true;
      }

      // It's neither a valid option or label
      if (index < 0 || index >= labels.Length)
        return false;

      label = labels[index];
      return true;
    }

    /// <summary>
    /// Converts a string 'option' into its user-visible label.
    /// </summary>
    /// <param name="option">Option to be converted.</param>
    /// <returns>Returns the option's user-visible label.</returns>
    protected string ToLabel(string option)
    {
      string label;
      if (TryToLabel(option, out label))
        return label;
      return UnknownOption;
    }

    /// <summary>
    /// When arbitrary input is allowed, an unseen label is added to a clone of the spec as an
    /// option, a label and the default, and that clone replaces Spec.
    /// </summary>
    protected bool TryToOption(string label, out string value)
    {
      value = null;
      // First, if arbitrary input is allowed, create a new spec with the new label
      var spec = Spec as OptionSpec;
      if (spec != null && spec.AllowArbitraryInput)
      {
        //Add in the new option spec to the list of options instead
        var allOptions = new List<string>(spec.Options);
        if (!allOptions.Contains(label) && (spec.OptionLabels == null || Array.IndexOf(spec.OptionLabels, label) < 0))
        {
          allOptions.Add(label);

          string[] updatedOptions = allOptions.ToArray();

          var allLabels = new List<string>(spec.OptionLabels ?? spec.Options);
          allLabels.Add(label);

          var replaceSpec = (OptionSpec)spec.Clone();
          //Set the new options list
          replaceSpec.Options = updatedOptions;
          //Also include the option label
          replaceSpec.OptionLabels = allLabels.ToArray();
          replaceSpec.Default = new string[] { label };
          // Replace existing spec
          Spec = replaceSpec;
        }
      }

      var opSpec = Spec as IOptionSpecProperties;
      if (opSpec == null)
      {
        //we still want to support object types even though it's not proper
        return true;
      }

      var labels = opSpec.OptionLabels;
      if (labels == null)
      {
        //we still want to support object types even though it's not proper
        return true;
      }
      int index = Array.IndexOf(labels, label);

      // Numeric text is reformatted through GetDisplayString, so for example "1.50" can still
      // match a label written in display form.
      if (index == -1)
      {
        double d;
        if (Double.TryParse(label, out d))
        {
          // Try again, with a scalar formatted double
          index = Array.IndexOf(labels, OptionsHelper.GetDisplayString(d));
        }
        else
        {
          float f;
          if (Single.TryParse(label, out f))
          {
            // Try again, with a scalar formatted float
            index = Array.IndexOf(labels, OptionsHelper.GetDisplayString(f));
          }
          else
          {
            int i;
            if (Int32.TryParse(label, out i))
            {
              // Try again, with a scalar formatted int
              index = Array.IndexOf(labels, OptionsHelper.GetDisplayString(i));
            }
          }
        }
      }

      // Labels and Options are matched by position, so a label beyond the end of the options array
      // fails.
      if (index < 0 || opSpec.Options == null || index >= opSpec.Options.Length)
        return false;
      value = opSpec.Options[index];
      return true;
    }

    /// <summary>
    /// Converts a string 'label' into it's programmatic name.
    /// </summary>
    /// <param name="label">Label to be converted.</param>
    /// <returns>Returns the label's programmatic name.</returns>
    protected string ToOption(string label)
    {
      string result;
      if (TryToOption(label, out result))
        return result;
      return UnknownOption;
    }

    internal override bool CanAccept(DataSpec spec, string value)
    {
      string option;
      if (TryToOption(value, out option))
      {
        value = option;
      }
      else // Value was not found in known options/labels (or was empty)
      {
        // Unmatched values pass through unchanged only when arbitrary input is allowed; otherwise
        // the unknown-option text is validated.
        var opSpec = spec as IOptionSpecProperties;
        if (opSpec == null || !opSpec.AllowArbitraryInput)
        {
          // And arbitrary input is not allowed
          value = UnknownOption;
        }
      }

      return base.CanAccept(spec, value);
    }

    internal override string GetValueFromDisplay(string displayText)
    {
      return ToOption(displayText);
    }
  }
}
