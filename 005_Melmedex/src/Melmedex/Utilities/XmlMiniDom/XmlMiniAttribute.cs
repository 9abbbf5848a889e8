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

        public T GetMappedValue<T>(Dictionary<string, T> mapping)
        {
            T ret;
            // The lookup uses the dictionary's own comparer. With the default comparer the match
            // is exact and case-sensitive.
            if (mapping.TryGetValue(Value, out ret))
            {
                return ret;
            }

            // An empty mapping is the caller's error and raises ArgumentException. A value from
            // the file that matches no key raises InvalidOperationException, and its message lists
            // the allowed keys.
            if (mapping.Count == 0)
                throw new ArgumentException(string.Format("XmlMiniAttributeExtension.MapValue passed empty mapping. (Context: Attribute '{0}' {1})",
                    this.Name, this.GetErrorContext()));

            string mappingValues = string.Join("', '", ListOperations.GetArray(mapping.Keys));
            throw new InvalidOperationException(MessageFormatter.AttributeContainsValueWhichIsNotExpected(Name, Value, mappingValues, GetErrorContext()));
        }

        public bool GetBooleanValue() 
        {
            Dictionary<string, bool> mapping = new Dictionary<string, bool>();
            // Only lowercase "true" and "false" are accepted; "True" or "1" throws.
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
            // Enum names are the keys. Two members sharing one value yield duplicate entries that
            // format to the same name, so Add throws ArgumentException.
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                dic.Add(value.ToString(), value);
            }

            return GetMappedValue(dic);
        }

        private string value;
    }
}
