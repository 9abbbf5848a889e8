/*
 * Gives the XML mini DOM its error and position texts in the user's language. Each method passes a
 * fixed English template and its arguments to Message.FormatWithContext, which translates and
 * formats the text. The lookup context is always the mini DOM's own assembly, not this one. A
 * caller builds one full error text by nesting these results, for example passing AtLineNumber's
 * text as the context argument of another method.
 */
using Melmedex.Utilities.XmlMiniDom;

namespace Melmedex.Core.Locale
{
    /// <summary>The XML mini DOM's parse messages, translated for the user.</summary>
    public class XmlMiniDomTranslatedMessageFormatter : IXmlMiniDomMessageFormatter
    {
        /// <summary>
        /// The mini DOM's assembly, used as the translation context. Message.Format would use the
        /// calling assembly instead, which would be this one.
        /// </summary>
        private static readonly System.Reflection.Assembly Context = typeof(IXmlMiniDomMessageFormatter).Assembly;

        public string AtLineNumber(uint lineNumber)
        {
            // The number is formatted in the current culture.
            return Message.FormatWithContext(Context, "at line number {0}", lineNumber);
        }

        public string AtLineNumberIn(uint lineNumber, string context)
        {
            // The context is quoted, for example 12 and "model.xml" give: at line number 12 in
            // 'model.xml'.
            return Message.FormatWithContext(Context, "at line number {0} in '{1}'", lineNumber, context);
        }

        public string IncorrectXMLInFile(string message, string filePath)
        {
            // The given message comes first and is followed by two spaces, so an already built
            // text can be prefixed to the file name.
            return Message.FormatWithContext(Context, "{0}  Incorrect XML in file {1}", message, filePath);
        }

        public string ElementsMustNotHave(string name, string type)
        {
            return Message.FormatWithContext(Context, "'{0}' elements must not have {1}.", name, type);
        }

        public string ElementsCanOnlyHave(string name, string type, string expected)
        {
            // For example "item", "attributes" and "id, name" give: 'item' elements can only have
            // the attributes: id, name.
            return Message.FormatWithContext(Context, "'{0}' elements can only have the {1}: {2}.", name, type, expected);
        }

        public string ElementHasAttributeWhichIsNotExpected(string element, string attribute, string expected, string context)
        {
            // The expected text and the error position come last, as already formatted pieces.
            return Message.FormatWithContext(Context, "Element '{0}' has attribute '{1}' which is not expected. {2} Error {3}", element, attribute, expected, context);
        }

        public string ElementHasSubElementWhichIsNotExpected(string element, string subElement, string expected, string context)
        {
            return Message.FormatWithContext(Context, "Element '{0}' has sub-element '{1}' which is not expected.  {2}  Error {3}", element, subElement, expected, context);
        }

        public string ExpectedNoAdditionalSubElementsWithinInsteadFoundElement(string element, string subElement, string context)
        {
            return Message.FormatWithContext(Context, "Expected no additional sub-elements within {0} instead found element {1} {2}", element, subElement, context);
        }

        public string ExpectedElementInsteadFoundElement(string expectedElement, string subElement, string context)
        {
            return Message.FormatWithContext(Context, "Expected element {0} instead found element {1} {2}", expectedElement, subElement, context);
        }

        public string ExpectedSubElementWithinElement(string expectedElement, string element, string context)
        {
            return Message.FormatWithContext(Context, "Expected sub-element {0} within element {1} {2}", expectedElement, element, context);
        }

        public string ElementMissingMandatoryAttribute(string name, string mandatoryAttribute, string context)
        {
            return Message.FormatWithContext(Context, "Element {0} missing mandatory attribute {1} {2}", name, mandatoryAttribute, context);
        }

        public string ElementDoesNotContainAnySubElements(string name, string context)
        {
            return Message.FormatWithContext(Context, "Element {0} does not contain any sub-elements.  This is invalid.  Error {1}", name, context);
        }

        public string ErrorOnElement(string message, string element, string context)
        {
            // The message leads, for example "Bad value", "item" and "at line number 3" give: Bad
            // value on item element at line number 3.
            return Message.FormatWithContext(Context, "{0} on {1} element {2}", message, element, context);
        }

        public string ErrorOnElementFirst(string message, string element, string context)
        {
            // The same arguments as ErrorOnElement, but the placeholders are reordered so the
            // message comes last, giving: On item element at line number 3: Bad value.
            return Message.FormatWithContext(Context, "On {1} element {2}: {0}", message, element, context);
        }

        public string AttributeContainsValueWhichIsNotExpected(string attribute, string value, string validValues, string context)
        {
            // The attribute name {0} appears twice, for example "kind", "x" and "a, b" name kind
            // both as the attribute holding 'x' and as the one whose valid values are 'a, b'.
            return Message.FormatWithContext(Context, "Attribute '{0}' contains '{1}' which is not expected.  Valid values for the '{0}' attribute are '{2}'.  Error {3}", attribute, value, validValues, context);
        }
    }
}
