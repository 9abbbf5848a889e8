/*
 * Static helpers that let UI code read data-model properties and combine edited values. Property
 * reads take the container read lock from the UI query context and cast the project's answer. Any
 * exception goes to the UI manager's unexpected-exception signal, and a default value is returned
 * instead of the exception. The MergeValues overloads fold a nested change dictionary onto
 * existing dictionary or list values, recursing into nested levels. The option-spec overload
 * toggles option names against an old value and falls back to the spec default.
 * ConvertToEnumStrings and GetOptionLabelAt turn option specs into the strings shown to the user.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Collections.Generic;

using Melmedex.Core;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;


namespace Melmedex.UI
{
    internal static class DataModelUtils
    {
        /// <summary>
        /// Reads one named property under the container's read lock and casts it to T. On any
        /// failure, including a failed cast, the exception is signalled and default(T) is returned,
        /// so callers see null or zero rather than an exception.
        /// </summary>
        internal static T GetProperty<T>(DataReference dataref, string name)
        {
            T value = default(T);
            try
            {
                IQueryContext context = UIManager.SafeQueryContext;
                // The lock is disposed at the end of the using block, so the read happens only
                // while it is held.
                using (context.ContainerReadLock(dataref.Container))
                {
                    value = (T)((IExecutionContext)context).Project.GetProperty(dataref, name);
                }
            }
            catch (Exception e)
            {
                UIManager.Instance.SignalUnexpectedException(e);
            }
            return value;
        }

        /// <summary>
        /// Returns a new dictionary filled with the reference's properties, so adding or removing
        /// entries in it does not change the collection the project returned. On failure the
        /// exception is signalled and null is returned.
        /// </summary>
        internal static Dictionary<string, object> GetProperties(DataReference dataref)
        {
            Dictionary<string, object> properties = null;
            try
            {
                IQueryContext context = UIManager.SafeQueryContext;
                using (context.ContainerReadLock(dataref.Container))
                {
                    properties = new Dictionary<string, object>(((IExecutionContext)context).Project.GetProperties(dataref));
                }
            }
            catch (Exception e)
            {
                UIManager.Instance.SignalUnexpectedException(e);
            }
            return properties;
        }

        /// <summary>
        /// Builds the text shown for a selection, counting only items whose Type equals
        /// dataRefType. With none the result is empty, with exactly one it is that item's
        /// dataProperty value, and with two or more it is multipleString. Example: three matching
        /// items give multipleString, and only the first item's property is ever read.
        /// </summary>
        internal static string DetermineDataModelSelectionString(UISelection<DataReference> sel, string dataRefType, string dataProperty, string multipleString)
        {
            string result = string.Empty;
            int count = 0;
            foreach (DataReference dataRef in sel.Items)
            {
                if (dataRef.Type == dataRefType)
                {
                    count++;
                    if (count == 1)
                    {
                        // Only the first match is read, since later matches only matter for the
                        // count.
                        result = GetProperty<string>(dataRef, dataProperty);
                    }
                }
            }
            if (count > 1)
            {
                result = multipleString;
            }
            return result;
        }

        /// <summary>
        /// The container counts as valid when asking the project for its type succeeds; any
        /// exception means invalid.
        /// </summary>
        internal static bool IsValid(IReadDataModel project, DataContainerReference container)
        {
            try
            {
                project.GetContainerType(container);
                return true;
            }
            catch
            {
                return false;
            }
        }

        internal static bool IsValid(DataReference dataRef)
        {
            return dataRef.IsAlive;
        }

        /// <summary>
        /// Merges a nested change dictionary over a base of extraValues. The keys of extraValues
        /// are copied first, then each source key overwrites them, except that when both sides hold
        /// dictionaries the two are merged recursively. Example: extra {a:1, b:{x:1}} with source
        /// {b:{y:2}, c:3} gives {a:1, b:{x:1, y:2}, c:3}.
        /// </summary>
        internal static IDictionary<string, object> MergeValues(IDictionary<string, object> source, IDictionary extraValues)
        {
            Dictionary<string, object> merged = new Dictionary<string, object>();
            if (extraValues != null)
            {
                foreach (object key in extraValues.Keys)
                {
                    // Keys are turned into strings with ToString, so keys of other types are
                    // stored in their string form.
                    merged[key.ToString()] = extraValues[key];
                }
            }
            foreach (string key in source.Keys)
            {
                if (merged.ContainsKey(key))
                {
                    if (source[key] is IDictionary<string, object> && merged[key] is IDictionary)
                    {
                        merged[key] = MergeValues(source[key] as IDictionary<string, object>, merged[key] as IDictionary);
                    }
                    else
                    {
                        merged[key] = source[key];
                    }
                }
                else if (source[key] is IDictionary<string, object>)
                {
                    // A source dictionary with no counterpart is still passed through the merge
                    // with a null base, which yields a new Dictionary<string, object> rather than
                    // the source instance.
                    merged[key] = MergeValues(source[key] as IDictionary<string, object>, (IDictionary)null);
                }
                else
                {
                    merged[key] = source[key];
                }
            }
            return merged;
        }

        /// <summary>
        /// List variant, where the source keys are list indices written as strings. An index inside
        /// the current list replaces or recursively merges that element; any other index appends,
        /// in key enumeration order, so positions beyond the end are not kept. Example: extra [a,
        /// b] with source {"1": z, "5": w} gives [a, z, w].
        /// </summary>
        internal static IList MergeValues(IDictionary<string, object> source, IList extraValues)
        {
            IList merged = new ArrayList();
            if (extraValues != null)
            {
                foreach (object item in extraValues)
                {
                    merged.Add(item);
                }
            }
            foreach (string key in source.Keys)
            {
                // Every source key must parse as an integer, otherwise int.Parse throws out of
                // this method.
                int index = int.Parse(key);
                if (index < merged.Count)
                {
                    if (source[key] is IDictionary<string, object> && merged[index] is IDictionary)
                    {
                        merged[index] = MergeValues(source[key] as IDictionary<string, object>, merged[index] as IDictionary);
                    }
                    else if (source[key] is IDictionary<string, object> && merged[index] is IList)
                    {
                        merged[index] = MergeValues(source[key] as IDictionary<string, object>, merged[index] as IList);
                    }
                    else
                    {
                        merged[index] = source[key];
                    }
                }
                else if (source[key] is IDictionary<string, object>)
                {
                    merged.Add(MergeValues(source[key] as IDictionary<string, object>, (IDictionary)null));
                }
                else
                {
                    merged.Add(source[key]);
                }
            }
            return merged;
        }

        /// <summary>
        /// Option-spec variant, where change holds the option names the user toggled. An option
        /// ends up selected when exactly one of "in change" and "in the old value" holds, so the
        /// change acts as an exclusive-or on the old selection. An empty change returns oldValue
        /// untouched. Example: options A, B, C with old value A and B and change {B, C} give A and
        /// C.
        /// </summary>
        internal static object MergeValues(IDictionary<string, object> change, object oldValue, IOptionSpecProperties spec)
        {
            if (change.Count == 0)
            {
                return oldValue;
            }
            string[] oldOptions = ConvertToEnumStrings(spec, oldValue);
            List<string> newOptions = new List<string>();
            foreach (string option in spec.Options)
            {
                if (change.ContainsKey(option) != (Array.IndexOf(oldOptions, option) >= 0))
                {
                    newOptions.Add(option);
                }
            }
            // When nothing is left selected the spec default is used. Enum specs return the
            // default's string or an empty string. Other specs return the default string array, or
            // an empty array when there is none.
            if (newOptions.Count == 0)
            {
                IDataSpecProperties specProperties = (IDataSpecProperties)spec;
                if ((spec as DataSpec).DataType.IsEnum)
                {
                    if (specProperties.Default != null)
                    {
                        return specProperties.Default.ToString();
                    }
                    return string.Empty;
                }
                string[] defaults = specProperties.Default as string[];
                if (defaults == null || defaults.Length == 0)
                {
                    return new string[0];
                }
                foreach (string option in defaults)
                {
                    newOptions.Add(option);
                }
            }
            // The chosen option names are converted back into the spec's own value type.
            return (spec as DataSpec).ConvertToImplementationType(newOptions.ToArray(), UIManager.SafeQueryContext);
        }

        /// <summary>
        /// Splits a value into trimmed option names through the spec's string conversion, honouring
        /// whether the spec is multi-select. A null value gives an empty array, and a spec that is
        /// not a DataSpec throws ArgumentException.
        /// </summary>
        internal static string[] ConvertToEnumStrings(IOptionSpecProperties spec, object value)
        {
            DataSpec dataSpec = spec as DataSpec;
            if (dataSpec != null)
            {
                if (value == null)
                {
                    return new string[0];
                }
                string[] values = null;
                OptionSpec.TryConvertToStringArray(dataSpec.ConvertToString(value, UIManager.SafeQueryContext), spec.IsMultiSelect, ref values);
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = values[i].Trim();
                }
                return values;
            }
            throw new ArgumentException("spec must be a DataSpec.");
        }

        /// <summary>
        /// Returns the display label for the option at index and falls back to the option name when
        /// the spec has no labels. The index must be in range for whichever array is used.
        /// </summary>
        internal static string GetOptionLabelAt(IOptionSpecProperties spec, int index)
        {
            if (spec.OptionLabels != null)
            {
                return spec.OptionLabels[index];
            }
            return spec.Options[index];
        }
    }
}
