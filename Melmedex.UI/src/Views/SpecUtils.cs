using System;
using System.Collections;
using System.Collections.Generic;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.Utilities;
using Melmedex.UI.Widgets;

namespace Melmedex.UI.Views {
  internal static class SpecUtils {
    /// <summary>
    /// Value of FlagElementOptionLabels denoting this list is suitable for nest editing.
    /// Note that this value is not supported by normal option spec property displays.
    /// </summary>
    public const string ParentRecord = "ParentRecord";

    /// <summary>
    /// Value of FlagElementOptionLabels denoting this list is suitable for nest editing
    /// and where the member records are read-only.
    /// Note that this value is not supported by normal option spec property displays.
    /// </summary>
    public const string ParentModel = "ParentModel";

    /// <summary>
    /// Value of FlagElementOptionLabels denoting this list is suitable for nest editing.
    /// Should also specify IConfirmableChangeSpecProperties members.
    /// Note that this value is not supported by normal option spec property displays.
    /// </summary>
    public const string CommitMode = "CommitMode";


    /// <summary>
    /// Whether this PropertyRecord is a dictionary element
    /// </summary>
    internal static bool IsNestedDictSpecMember(PropertyRecord record) {
      return IsNestedDictSpec(record.PropertySpec);
    }

    /// <summary>
    /// Whether this spec is semantically a dictionary
    /// </summary>
    internal static bool IsNestedDictSpec(DataSpec spec) {
      return (spec as IDictionaryElementWrapper) != null;
    }

    /// <summary>
    /// Whether this PropertyRecord is a list element
    /// </summary>
    internal static bool IsNestedListSpecMember(PropertyRecord record) {
      return IsNestedListSpec(record.PropertySpec);
    }

    /// <summary>
    /// Whether this spec is semantically a list that is not a Color spec
    /// </summary>
    internal static bool IsNestedListSpec(DataSpec spec) {
      // Lists whose element spec is an RGB or HSV colour spec do not count as nested lists.
      return (spec as IListSpecProperties) != null && 
        (spec as IListSpecProperties).ElementSpec as RgbColorSpec == null && 
        (spec as IListSpecProperties).ElementSpec as HSVColorSpec == null;
    }

    /// <summary>
    /// Whether this PropertyRecord is semantically a structure
    /// </summary>
    internal static bool IsNestedStructSpecMember(PropertyRecord record) {
      // A DataReferenceSpec is a StructSpec but is excluded. The current value must also be a
      // string-keyed dictionary, so a null value gives false.
      if (record.PropertySpec is StructSpec && 
         !(record.PropertySpec is DataReferenceSpec) && 
         record.PropertyValue is IDictionary<string, object>) {
          return true;
      }
      return false;
    }

    /// <summary>
    /// Whether this PropertyRecord is a combo box
    /// </summary>
    internal static bool IsNestedOptionsSpec(PropertyRecord record) {
      return IsNestedOptionsSpec(record.PropertySpec);
    }

    /// <summary>
    /// Whether this spec is semantically option selection
    /// </summary>
    internal static bool IsNestedOptionsSpec(DataSpec spec) {
      // On the web workpage, only option specs with FlagElementOptionLabels set count as nested
      // options. Multi-select and presentation are not checked there.
      if (OptionsHelper.IsOnWebUIWorkpage) {
        // Probably because of combobox/checklbox size issues with too many
        // options, unspecified single select spec[s] means that we don't force
        // a combo box and use the default text box instead.

        if (spec as IOptionSpecProperties is IOptionSpecProperties) {
          // An exception from reading FlagElementOptionLabels is treated as the property being
          // unset, so the result is false.
          try {
            if ((spec as IOptionSpecProperties).FlagElementOptionLabels != null) {
              return true;
            }
          } catch (Exception) {
          }
        }

        return false;
      } else {
        // Elsewhere, only multi-select option specs not shown as a dropdown qualify.
        return spec as IOptionSpecProperties is IOptionSpecProperties &&
               (spec as IOptionSpecProperties).IsMultiSelect &&
               SpecPresentationHelper.GetDisplayPresentation(spec) != SpecPresentation.Dropdown;
      }
    }

    /// <summary>
    /// Removes hidden/disabled options from the Options and OptionLabels member of the specified spec
    /// </summary>
    internal static IOptionSpecProperties ApplyOptionSpecFeatureFlags(IOptionSpecProperties spec, PropertyLoaderFilterOptions filters) {
      // early bail-out :p
      if (spec.OptionFeatureFlags == null || spec.OptionFeatureFlags.Length == 0) {
        // With no feature, filter or licence flags at all, the same instance comes back with
        // nothing copied.
        if (spec.OptionFilterFlags == null || spec.OptionFilterFlags.Length == 0) {
          if (spec.OptionLicenseFlags == null || spec.OptionLicenseFlags.Length == 0) {
            return spec;
          }
        }
      }

      // Work on a clone so the caller's spec keeps its full option set.
      IOptionSpecProperties copy = (spec as DataSpec).Clone() as IOptionSpecProperties;
      List<string> newOptions = new List<string>(copy.Options);
      List<string> newLabels = new List<string>(copy.OptionLabels);
      List<int> toRemove = new List<int>();
      bool anyChanges = false;
      // Each flag array may be shorter than Options. Indices past its end skip that check and keep
      // the option. An option already marked for removal skips the later checks, so each index is
      // added to toRemove at most once.
      for (int i = 0; i < copy.Options.Length; ++i) {
        // filter by org hints / feature toggles
        if (copy.OptionFeatureFlags != null &&
            i < copy.OptionFeatureFlags.Length &&
            !String.IsNullOrEmpty(copy.OptionFeatureFlags[i])) {
          FeatureState flag = Features.Current.GetFeatureState(copy.OptionFeatureFlags[i]);
          if (flag.IsEnabled) {
            // feature on
            if (flag.Level == FeatureLevel.BetaDefault) {
              // The tag is added only to enabled beta or development features. Other enabled
              // levels keep their label unchanged.
              newLabels[i] = copy.OptionLabels[i] + " (Beta)";
              anyChanges = true;
            } else if (flag.Level == FeatureLevel.DevelopmentOnly) {
              newLabels[i] = copy.OptionLabels[i] + " (Development)";
              anyChanges = true;
            }
          } else {
            // feature off
            toRemove.Add(i);
            anyChanges = true;
          }
        }

        // filter by "filter" hints
        if (copy.OptionFilterFlags != null &&
            i < copy.OptionFilterFlags.Length &&
            !toRemove.Contains(i)) {

          // The enum values are compared as integers, and the option stays only if its level does
          // not exceed the current filter. For example, flag 2 with filter 1 removes it, while
          // flag 1 with filter 2 keeps it.
          if ((int)copy.OptionFilterFlags[i] > (int)filters.Filter) {
            // feature off
            toRemove.Add(i);
            anyChanges = true;
          }
        }

        // filter by "license" hints
        if (copy.OptionLicenseFlags != null &&
            i < copy.OptionLicenseFlags.Length &&
            !toRemove.Contains(i)) {

          if ((int)copy.OptionLicenseFlags[i] > (int)filters.License) {
            // feature off
            toRemove.Add(i);
            anyChanges = true;
          }
        }
      }

      if (anyChanges) {
        // Removal goes by index, from the highest down. This way,
        // earlier removals cannot shift the positions of later ones.
        for (int j = toRemove.Count - 1; j >= 0; --j) {
          newOptions.RemoveAt(toRemove[j]);
          newLabels.RemoveAt(toRemove[j]);
        }

        copy.Options = newOptions.ToArray();
        copy.OptionLabels = newLabels.ToArray();
        return copy;
      } else {
        // If no label was tagged and nothing was removed, the original spec is returned and the
        // clone is discarded.
        return spec;
      }
    }
  }
}
