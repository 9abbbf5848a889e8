using System;

namespace Melmedex.Utilities.XmlMiniDom
{
	/// <summary>Provides support for formatting messages from resource files.</summary>
	public interface IXmlMiniDomMessageFormatter
	{
		/// <summary>Returns a XMLMINIDOM message: "At line number {0}".</summary>
		/// <param name="lineNumber">The error line number where the parsing process stopped.</param>
		/// <returns>a XMLMINIDOM message.</returns>
		/// <remarks>This message is prepended by the XMLMINIDOM runtime when there is information on which element
		/// within which XML file the error occurs.</remarks>
		string AtLineNumber(uint lineNumber);

		/// <summary>Returns a XMLMINIDOM message: "{0:l} at line number {1}".</summary>
		/// <param name="lineNumber">The error line number where the parsing process stopped.</param>
		/// <param name="context">The optional name of the context of xml error. It can be file for example.</param>
		/// <returns>a XMLMINIDOM message.</returns>
		/// <remarks>This message is prepended by the XMLMINIDOM runtime when there is information on which element
		/// within which XML file the error occurs.</remarks>
		string AtLineNumberIn(uint lineNumber, string context);

		/// <summary>Returns a XMLMINIDOM message: "Incorrect XML in file '{0:l}. {1:l}'.".</summary>
		/// <param name="message">The detailed message of incorrect xml.</param>
		/// <param name="filePath">The file associated with the detailed message.</param>
		/// <returns>a XMLMINIDOM message.</returns>
		string IncorrectXMLInFile(string message, string filePath);

		/// <summary>Returns a XMLMINIDOM message: "Element '{0}' of Type '{1:l}' must not have an {errorType}".</summary>
		/// <param name="name">The name of the element for which the expectation is issued.</param>
		/// <param name="type">The type of the element for which expectation is issued.</param>
		/// <returns>a XMLMINIDOM message.</returns>
		string ElementsMustNotHave(string name, string type);

		/// <summary>Returns a XMLMINIDOM message: "Element '{0}' of Type '{1:l}' must only have {error}".</summary>
		/// <param name="name">The name of the element for which the expactation is issued.</param>
		/// <param name="type">The type of the element for which the expactation is issued.</param>
		/// <param name="expected">the list of elements that are expected.</param>
		/// <returns>a XMLMINIDOM message.</returns>
		string ElementsCanOnlyHave(string name, string type, string expected);

		/// <summary>Returns a XMLMINIDOM message: "Element '{0}' has an {type} '{1:75}' which is expected to be {2} ({3})".</summary>
		/// <param name="name">The name of the element for which the expectation is issued.</param>
		/// <param name="attribute">The name of the attribute which is wrong.</param>
		/// <param name="expected">The name of the element that was expected.</param>
		/// <param name="context">The context in which the error is occured.</param>
		/// <returns>a XMLMINIDOM message.</returns>
		string ElementHasAttributeWhichIsNotExpected(string name, string attribute, string expected, string context);

		/// <summary>Returns a XMLMINIDOM message: "Element '{0}' has a sub-element '{1}' which is expected to be {2} {3}".</summary>
		/// <param name="element">The name of the element for which expectation is issued.</param>
		/// <param name="subElement">The name of the element of the expected sub-element.</param>
		/// <param name="expected">The name of the expected sub-element.</param>
		/// <param name="context">The context in which the error is occured.</param>
		/// <returns>a XMLMINIDOM message.</returns>
		string ElementHasSubElementWhichIsNotExpected(string element, string subElement, string expected, string context);

		/// <summary>Returns a XMLMINIDOM message: "Expected no additional sub-elements within element '{0}' instead found element '{1}' {2}".</summary>
		/// <param name="element">The name of the element for which the expectation is issued.</param>
		/// <param name="subElement">The name of the element of the expected sub-element.</param>
		/// <param name="context">The context in which the error is occured.</param>
		/// <returns>a XMLMINIDOM message.</returns>
		string ExpectedNoAdditionalSubElementsWithinInsteadFoundElement(string element, string subElement, string context);

		/// <summary>Returns a XMLMINIDOM message: "Expected element '{0}' instead found element '{1}' {2}".</summary>
		/// <param name="expectedElement">The name of the expected element.</param>
		/// <param name="foundElement">The name of the found element.</param>
		/// <param name="context">The context in which the error is occured.</param>
		/// <returns>a XMLMINIDOM message.</returns>
		string ExpectedElementInsteadFoundElement(string expectedElement, string foundElement, string context);

		/// <summary>Returns a XMLMINIDOM message: "Expected sub-element '{0}' within element '{1}' {2}".</summary>
		/// <param name="expectedElement">The name of the expected element.</param>
		/// <param name="element">The name of the element for expectation is issued.</param>
		/// <param name="context">The context in which the error is occured.</param>
		/// <returns>a XMLMINIDOM message.</returns>
		string ExpectedSubElementWithinElement(string expectedElement, string element, string context);

		/// <summary>Returns a XMLMINIDOM message: "Element '{0}' misses mandatory attribute '{1}' {2}".</summary>
		/// <param name="name">The name of the element for expectation is issued.</param>
		/// <param name="mandatoryAttribute">The name of the mandatory attribute.</param>
		/// <param name="context">The context in which the error is occured.</param>
		/// <returns>a XMLMINIDOM message.</returns>
		string ElementMissingMandatoryAttribute(string name, string mandatoryAttribute, string context);

		/// <summary>Returns a XMLMINIDOM message: "Element '{0}' does not contain any sub elements {1}".</summary>
		/// <param name="name">The name of the element.</param>
		/// <param name="context">The context in which the error is occured.</param>
		/// <returns>a XMLMINIDOM message.</returns>
		string ElementDoesNotContainAnySubElements(string name, string context);

		/// <summary>Returns a XMLMINIDOM message: "{0}: Element '{1}' {2}".</summary>
		/// <param name="message">The message corresponding to the error.</param>
		/// <param name="element">The element in error.</param>
		/// <param name="context">The context in which the error is occured.</param>
		/// <returns>a XMLMINIDOM message.</returns>
		string ErrorOnElement(string message, string element, string context);

		/// <summary>Returns a XMLMINIDOM message: "Attribute '{0}' contains value '{1:l}' which is not expected. Valid values for this attribute are {2} {3}".</summary>
		/// <param name="attribute">The attribute containing the not expected value.</param>
		/// <param name="value">The value for attribute.</param>
		/// <param name="validValues">The valid values for this attribute.</param>
		/// <param name="context">The context in which the error is occured.</param>
		/// <returns>a XMLMINIDOM message.</returns>
		string AttributeContainsValueWhichIsNotExpected(string attribute, string value, string validValues, string context);

		/// <summary>Returns a XMLMINIDOM message: "{0}: Element '{1}' {2}".</summary>
		/// <param name="message">The message corresponding to the error.</param>
		/// <param name="element">The element in error.</param>
		/// <param name="context">The context in which the error is occured.</param>
		/// <returns>a XMLMINIDOM message.</returns>
		string ErrorOnElementFirst(string message, string element, string context);
	}
}
