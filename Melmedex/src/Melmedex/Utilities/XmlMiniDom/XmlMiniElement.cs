using System;
using System.Collections.Generic;
using System.Xml;

namespace Melmedex.Utilities.XmlMiniDom
{
    /// <summary>
    /// An element found within parsed Xml.
    /// </summary>
    /// 
    /// <remarks>
    /// As an XmlMiniDom is semantically tied to a .NET type's position in XML the name, file location and line, 
    /// column of each element is captured during parsing. The names in this dom are the type names used in the 
    /// .NET Frameworks, which do not include any .NET namespace information.
    /// </remarks>
    public class XmlMiniElement : XmlMiniNode
    {
        /// <summary>
        /// Sub-elements are kept in document order; CheckElementsIsSequence depends on that order.
        /// </summary>
        private List<XmlMiniElement> elements = new List<XmlMiniElement>();
        private Dictionary<string, XmlMiniAttribute> attributes
                = new Dictionary<string, XmlMiniAttribute>();

        /// <summary>
        /// All the sub-elements within this element.
        /// </summary>
        public IEnumerable<XmlMiniElement> Elements
        {
            get
            {
                return elements;
            }
        }

        /// <summary>
        /// All the attributes within this element.
        /// </summary>
        public System.Collections.Generic.IDictionary<string, XmlMiniAttribute> Attributes
        {
            get
            {
                return attributes;
            }
        }

        internal XmlMiniElement(XmlTextReader reader, string context, IXmlMiniDomMessageFormatter messageFormatter)
            : base(reader, context, messageFormatter)
        {
                // Content starts empty rather than null, so an element with no text reads as an
                // empty string.
                Content = "";
        }

        internal void AddElement(XmlMiniElement element)
        {
            elements.Add(element);
        }

        internal void AddAttribute(XmlMiniAttribute attributeNode)
        {
            // The indexer is used instead of Add, so a repeated attribute name keeps the last
            // value and never throws.
            attributes[attributeNode.Name] = attributeNode;
        }

        /// <summary>
        /// Builds the "expected" part of an error. An empty list gives a must-not-have message;
        /// otherwise the names are quoted and joined, for example {"a","b"} gives 'a', 'b'.
        /// </summary>
        private string createExpectedString(string name, string type, string[] expectedObjects)
        {
            string expected = null;
            foreach (string expectedObject in expectedObjects)
            {
                if (expected == null)
                {
                    expected = string.Format("'{0}'", expectedObject);
                }
                else
                {
                    expected += string.Format(", '{0}'", expectedObject);
                }
            }

            if (expected == null)
            {
                expected = MessageFormatter.ElementsMustNotHave(name, type);
            }
            else
            {
                expected = MessageFormatter.ElementsCanOnlyHave(name, type, expected);
            }

            return expected;
        }

        /// <summary>
        /// Checks that each attribute within this element is in the given set.
        /// </summary>
        public void CheckAttributesAreInSet(params string[] expectedAttributes)
        {
            // The check is exact-match and case-sensitive on names. An empty parameter list
            // forbids all attributes.
            var expectedAttributeSet = new Collections.Set<string>(expectedAttributes);
            foreach (KeyValuePair<string, XmlMiniAttribute> attributeNameValue in Attributes)
            {
                if (!expectedAttributeSet.Contains(attributeNameValue.Key))
                {
                    throw new InvalidOperationException(MessageFormatter.ElementHasAttributeWhichIsNotExpected(Name,
                        attributeNameValue.Key, createExpectedString(Name, "attributes", expectedAttributes),
                        attributeNameValue.Value.GetErrorContext()));
                }
            }
        }

        /// <summary>
        /// Checks that each sub-element within this element is in the given set.
        /// </summary>
        public void CheckElementsAreInSet(params string[] expectedElements)
        {
            Collections.Set<string> expectedElementSet = new Collections.Set<string>(expectedElements);
            foreach (XmlMiniElement element in Elements)
            {
                // The first unexpected sub-element throws; later ones are not reported.
                if (!expectedElementSet.Contains(element.Name))
                {
                    throw new InvalidOperationException(MessageFormatter.ElementHasSubElementWhichIsNotExpected(Name,
                        element.Name, createExpectedString(Name, "sub-elements", expectedElements),
                        element.GetErrorContext()));
                }
            }
        }

        /// <summary>
        /// Gets the boolean value of the given attribute, otherwise returns the default.
        /// </summary>
        public bool GetDefaultedBooleanAttributeValue(string attributeName, bool defaultValue)
        {
            bool result = defaultValue;
            XmlMiniAttribute attribute;
            if (Attributes.TryGetValue(attributeName, out attribute))
            {
                // GetBooleanValue may throw on text it cannot parse; only a missing attribute
                // falls back to the default.
                result = attribute.GetBooleanValue();
            }

            return result;
        }

        /// <summary>
        /// Checks that each sub-element within this element is the given sequence, without checking for other element types. 
        /// Throws if either too many sub-elements or the element is in the wrong sequence; doesn't otherwise check 
        /// the types of sub-elements present.
        /// </summary>
        /// <param name="expectedElementSequence"></param>
        public void CheckElementsIsSequence(params string[] expectedElementSequence)
        {
            // i counts the elements already matched and is also the next expected position.
            uint i = 0;
            foreach (XmlMiniElement element in Elements)
            {
                // More children than expected; this runs before indexing, which keeps i inside the
                // array.
                if (i == expectedElementSequence.Length)
                {
                    throw new InvalidOperationException(MessageFormatter.ExpectedNoAdditionalSubElementsWithinInsteadFoundElement(Name, element.Name,
                        element.GetErrorContext()));
                }

                if (element.Name != expectedElementSequence[i])
                {
                    throw new InvalidOperationException(MessageFormatter.ExpectedElementInsteadFoundElement(expectedElementSequence[i], element.Name,
                        element.GetErrorContext()));
                }

                ++i;
            }

            // Fewer children than expected. Here i is less than the length, so
            // expectedElementSequence[i] names the first missing element.
            if (i != expectedElementSequence.Length)
            {
                throw new InvalidOperationException(MessageFormatter.ExpectedSubElementWithinElement(expectedElementSequence[i], Name,
                    GetErrorContext()));
            }
        }

        /// <summary>
        /// Checks that each of the mandatory attributes are present.
        /// </summary>
        public void CheckMandatoryAttributes(params string[] mandatoryAttributes)
        {
            // The first missing attribute throws; the others are not reported.
            foreach (string attribute in mandatoryAttributes)
            {
                if (!Attributes.ContainsKey(attribute))
                {
                    throw new InvalidOperationException(MessageFormatter.ElementMissingMandatoryAttribute(Name, 
                        attribute, GetErrorContext()));
                }
            }
        }

        /// <summary>
        /// Checks that this element has at least one sub-element.
        /// </summary>
        public void CheckHasElements()
        {
            if (ListOperations.IsEmpty(Elements))
            {
                throw new InvalidOperationException(MessageFormatter.ElementDoesNotContainAnySubElements(Name,
                    GetErrorContext()));
            }
        }

        /// <summary>
        /// Re-throws any exception by adding the name and context of this element.
        /// </summary>
        public void RethrowExceptionAddingContext(Exception exception)
        {
            // The original exception is kept as the inner exception; this method never returns
            // normally.
            throw new InvalidOperationException(MessageFormatter.ErrorOnElement(exception.Message, Name, GetErrorContext()), exception);
        }

        /// <summary>
        /// Re-throws any exception by adding the name and context of this element, with the error message first.
        /// </summary>
        public void RethrowExceptionAddingContextFirst(Exception exception)
        {
            throw new InvalidOperationException(MessageFormatter.ErrorOnElementFirst(exception.Message, Name, GetErrorContext()), exception);
        }

        /// <summary>
        /// Gets the element's content, i.e. the text between {element}{/element}.
        /// </summary>
        public string Content { get; internal set; }
    }
}
