/*
 * Wraps one XML attribute read by the mini DOM parser, keeping its raw text and converting it to
 * typed values through a lookup table. GetBooleanValue and GetEnumValue each build a
 * string-to-value table and pass it to GetMappedValue, which throws, listing the accepted keys,
 * when the text is not found.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace Melmedex.Utilities.XmlMiniDom
{
    public class XmlMiniAttribute : XmlMiniNode
    {
        internal XmlMiniAttribute(XmlTextReader reader, string context, IXmlMiniDomMessageFormatter messageFormatter)
            : base(reader, context, messageFormatter)
        {
            value = reader.Value;
        }

        /// <summary>
        /// Looks up the raw text as a key in the table. An unmatched value throws a formatter
        /// message that lists every allowed key.
        /// </summary>
        public T GetMappedValue<T>(Dictionary<string, T> mapping)
        {
            T ret;
            if (mapping.TryGetValue(Value, out ret))
            {
                return ret;
            }

            // An empty table is checked only after the lookup fails, and is reported as a caller
            // error rather than as bad XML.
            if (mapping.Count == 0)
                throw new ArgumentException(string.Format("XmlMiniAttributeExtension.MapValue passed empty mapping. (Context: Attribute '{0}' {1})",
                    this.Name, this.GetErrorContext()));

            string mappingValues = string.Join("', '", ListOperations.GetArray(mapping.Keys));
            throw new InvalidOperationException(MessageFormatter.AttributeContainsValueWhichIsNotExpected(Name, Value, mappingValues, GetErrorContext()));
        }

        /// <summary>
        /// Only the exact lower-case text "false" or "true" is accepted; "True" or "1" throws,
        /// because the table uses the default case-sensitive comparer.
        /// </summary>
        public bool GetBooleanValue() 
        {
            Dictionary<string, bool> mapping = new Dictionary<string, bool>();
            mapping["false"] = false;
            mapping["true"] = true;

            return GetMappedValue(mapping);
        }

        public string Value
        {
            get
            {
                return this.value;
            }
        }

        public T GetEnumValue<T>()
        {
            Dictionary<string, T> dic = new Dictionary<string, T>();
            // The declared names are the keys, so members sharing one value (other names for it)
            // each map to it.
            foreach (string name in Enum.GetNames(typeof(T)))
            {
                dic.Add(name, (T)Enum.Parse(typeof(T), name));
            }

            return GetMappedValue(dic);
        }

        private string value;
    }
}
