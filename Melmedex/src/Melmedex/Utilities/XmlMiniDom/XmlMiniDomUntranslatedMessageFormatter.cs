/*
 * Supplies the English text for XML mini-DOM parse and validation errors, each method filling a
 * fixed template with String.Format and returning the string untranslated. XmlMiniElement calls
 * these when a check fails, passes its GetErrorContext() result as the context argument and wraps
 * the returned text in an InvalidOperationException. No method checks its inputs; a null argument
 * formats as an empty string.
 */
using System;

namespace Melmedex.Utilities.XmlMiniDom
{
    /// <summary>
    /// Default message formatter.
    /// </summary>
    /// 
    /// <remarks>
    /// The Xml parsing error strings are obtained from here.
    /// </remarks>
    public class XmlMiniDomUntranslatedMessageFormatter : IXmlMiniDomMessageFormatter
    {
        /// <summary>
        /// Return a string indicting the line number.
        /// </summary>
        public string AtLineNumber(uint lineNumber)
        {
            return String.Format("at line number {0}", lineNumber);
        }

        /// <summary>
        /// Return a string indicting the line number and context (e.g. a file name).
        /// </summary>
        public string AtLineNumberIn(uint lineNumber, String context)
        {
            // For example lineNumber 12 and context "a.xml" give "at line number 12 in 'a.xml'".
            return String.Format("at line number {0} in '{1}'", lineNumber, context);
        }

        public string IncorrectXMLInFile(string message, string filePath)
        {
            // The incoming message is placed before the file path, separated from the rest by two
            // spaces.
            return String.Format("{0}  Incorrect XML in file {1}", message, filePath);
        }

        public string ElementsMustNotHave(string name, string type)
        {
            // Used by createExpectedString when the list of allowed names is empty; for example
            // name "Item" and type "attributes" give "'Item' elements must not have attributes."
            return String.Format("'{0}' elements must not have {1}.", name, type);
        }

        public string ElementsCanOnlyHave(string name, string type, string expected)
        {
            // expected arrives as an already quoted, comma-separated list such as "'a', 'b'", so
            // name "Item" and type "attributes" yield "'Item' elements can only have the
            // attributes: 'a', 'b'."
            return String.Format("'{0}' elements can only have the {1}: {2}.", name, type, expected);
        }

        public string ElementHasAttributeWhichIsNotExpected(string element, string attribute, string expected, string context)
        {
            // expected is itself a full sentence from ElementsMustNotHave or ElementsCanOnlyHave,
            // so the result chains two sentences before the context.
            return String.Format("Element '{0}' has attribute '{1}' which is not expected. {2} Error {3}",
                            element, attribute, expected, context);
        }

        public string ElementHasSubElementWhichIsNotExpected(string element, string subElement, string expected, string context)
        {
            return String.Format("Element '{0}' has sub-element '{1}' which is not expected.  {2}  Error {3}",
                                 element, subElement, expected, context);
        }

        public string ExpectedNoAdditionalSubElementsWithinInsteadFoundElement(string element, string subElement, string context)
        {
            return String.Format("Expected no additional sub-elements within {0} instead found element {1} {2}",
                                 element, subElement, context);
        }

        public string ExpectedElementInsteadFoundElement(string expectedElement, string subElement, string context)
        {
            // Used by CheckElementsIsSequence when the sub-element at a position differs from the
            // expected name at that same position.
            return String.Format("Expected element {0} instead found element {1} {2}",
								 expectedElement, subElement, context);
        }

        public string ExpectedSubElementWithinElement(string expectedElement, string element, string context)
        {
            // Used when fewer sub-elements are present than the expected sequence; expectedElement
            // is then the first missing name.
            return String.Format("Expected sub-element {0} within element {1} {2}",
								 expectedElement, element, context);
        }

        public string ElementMissingMandatoryAttribute(string name, string mandatoryAttribute, string context)
        {
            return String.Format("Element {0} missing mandatory attribute {1} {2}",
								 name, mandatoryAttribute, context);
        }

        public string ElementDoesNotContainAnySubElements(string name, string context)
        {
            return String.Format("Element {0} does not contain any sub-elements.  This is invalid.  Error {1}",
								 name, context);
        }

        public string ErrorOnElement(string message, string element, string context)
        {
            return String.Format("{0} on {1} element {2}",
                                 message, element, context);
        }

        public string ErrorOnElementFirst(string message, string element, string context)
        {
            // The placeholders are reordered so element and context lead; message "bad", element
            // "Item" and context "x" give "On Item element x: bad".
            return String.Format("On {1} element {2}: {0}",
                                 message, element, context);
        }

        public string AttributeContainsValueWhichIsNotExpected(string attribute, string value, string validValues, string context)
        {
            // {0} appears twice so the attribute name is repeated in the sentence listing its
            // valid values.
            return String.Format("Attribute '{0}' contains '{1}' which is not expected.  " +
                                 "Valid values for the '{0}' attribute are '{2}'.  Error {3}",
												 attribute, value, validValues, context);
        }
    }
}
