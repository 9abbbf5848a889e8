using System;
using Melmedex.Utilities.Sdk;

using Melmedex.UI.Toolkit.WindowManager;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Displays a message box.
	/// </summary>
	[PublishedAttribute]
	public sealed class MessageBox
	{
		/// <summary>
		/// Displays a message box.
		/// </summary>
		/// <param name="message">The text to display in the message box.</param>
		/// <returns>Returns an enumerator that identifies which message box button the user clicked.</returns>
		[PublishedAttribute]
		public static DialogResult Show(
			string message)
		{
			// The empty caption matches no generic name, so the message box shows an empty title.
			return Show((Window)null, message, string.Empty, MessageBoxType.Extended, MessageBoxButtons.OK, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Displays a message box in front of the specified object.
		/// </summary>
		/// <param name="parent">A window that will own the modal dialog box.</param>
		/// <param name="message">The text to display in the dialog box.</param>
		/// <returns>Returns an enumerator that identifies which message box button the user clicked.</returns>
		[PublishedAttribute]
		public static DialogResult Show(
			Window parent,
			string message)
		{
			return Show(parent, message, string.Empty, MessageBoxType.Extended, MessageBoxButtons.OK, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Displays a message box in front of the specified object.
		/// </summary>
		/// <param name="parent">A dialog box that will own the modal dialog box.</param>
		/// <param name="message">The text to display in the dialog box.</param>
		/// <returns>Returns an enumerator that identifies which dialog box button the user clicked.</returns>
		[PublishedAttribute]
		public static DialogResult Show(
			Dialog parent,
			string message)
		{
			return Show(parent, message, string.Empty, MessageBoxType.Extended, MessageBoxButtons.OK, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Displays a message box in front of the specified object.
		/// </summary>
		/// <param name="parent">A window that will own the modal dialog box.</param>
		/// <param name="message">The text to display in the dialog box.</param>
		/// <param name="caption">The text to display in the title bar of the dialog box.</param>
		/// <param name="messageType">The dialog box-type icon to display in the message box.</param>
		/// <param name="buttons">The buttons to display in the dialog box.</param>
		/// <returns>Returns an enumerator that identifies which message box button the user clicked.</returns>
		[PublishedAttribute]
		public static DialogResult Show(
			Window parent,
			string message,
			string caption,
			MessageBoxType messageType,
			MessageBoxButtons buttons)
		{
			return Show(parent, message, caption, messageType, buttons, MessageBoxDefaultButton.Button1);
		}

		/// <summary>
		/// Displays a message box in front of the specified object.
		/// </summary>
		/// <param name="parent">A window that will own the modal dialog box.</param>
		/// <param name="message">The text to display in the dialog box.</param>
		/// <param name="caption">The text to display in the title bar of the dialog box.</param>
		/// <param name="messageType">The dialog box-type icon to display in the message box.</param>
		/// <param name="buttons">The buttons to display in the dialog box.</param>
		/// <returns>Returns an enumerator that identifies which dialog box button the user clicked.</returns>
		[PublishedAttribute]
		public static DialogResult Show(
			Dialog parent,
			string message,
			string caption,
			MessageBoxType messageType,
			MessageBoxButtons buttons)
		{
			return Show(parent, message, caption, messageType, buttons, MessageBoxDefaultButton.Button1);
		}


		/// <summary>
		/// Displays a message box in front of the specified object.
		/// </summary>
		/// <param name="parent">A window that will own the modal dialog box.</param>
		/// <param name="message">The text to display in the dialog box.</param>
		/// <param name="caption">The text to display in the title bar of the dialog box.</param>
		/// <param name="messageType">The dialog box-type icon to display in the message box.</param>
		/// <param name="buttons">The buttons to display in the dialog box.</param>
		/// <param name="defaultButton">The default button.</param>
		/// <returns>Returns an enumerator that identifies which message box button the user clicked.</returns>
		[PublishedAttribute]
		public static DialogResult Show(
			Window parent,
			string message,
			string caption,
			MessageBoxType messageType,
			MessageBoxButtons buttons,
			MessageBoxDefaultButton defaultButton)
		{
			// Rewrites the caption before display; the other ref arguments are passed but left
			// unchanged.
			ApplyStyleGuideRules(ref message, ref caption, ref messageType, ref buttons, ref defaultButton);
			return UIFactory.newMessageBox().Show(WindowManager.WindowManager.AdjustedParent(parent), message, caption, messageType, buttons, defaultButton);
		}

		/// <summary>
		/// A null caption throws NullReferenceException at ToUpperInvariant.
		/// </summary>
		private static void ApplyStyleGuideRules(ref string message, ref string caption, ref MessageBoxType messageType, ref MessageBoxButtons buttons, ref MessageBoxDefaultButton defaultButton)
		{
			// Replace generic captions with the product title.
			string upperCaption = caption.ToUpperInvariant();
			// Square brackets are stripped and case is ignored. For example, "[warning]" becomes
			// "WARNING" and matches.
			upperCaption = upperCaption.Replace("[", "");
			upperCaption = upperCaption.Replace("]", "");
			if (upperCaption == "WARNING")
				upperCaption = "Warning";
			else if (upperCaption == "ERROR")
				upperCaption = "Error";
			else if (upperCaption == "INFORMATION")
				upperCaption = "Information";
			else if (upperCaption == "QUESTION")
				upperCaption = "Question";
			else if (upperCaption == "WORKBENCH")
				upperCaption = "Melmedex Workbench";

			// Every recognised generic name ends as the product title; any other caption is
			// restored unchanged from the original, not the uppercased copy. For example, "Save
			// File" stays "Save File".
			if (upperCaption == "Warning" || upperCaption == "Error" || upperCaption == "Question" || upperCaption == "Information" || upperCaption == "Melmedex Workbench")
				upperCaption = "Melmedex Workbench";
			else
				upperCaption = caption;

			caption = upperCaption;
		}

		/// <summary>
		/// Displays a message box in front of the specified object.
		/// </summary>
		/// <param name="parent">A dialog box that will own the modal dialog box.</param>
		/// <param name="message">The text to display in the dialog box.</param>
		/// <param name="caption">The text to display in the title bar of the dialog box.</param>
		/// <param name="messageType">The dialog box-type icon to display in the message box.</param>
		/// <param name="buttons">The buttons to display in the dialog box.</param>
		/// <param name="defaultButton">The default button.</param>
		/// <returns>Returns an enumerator that identifies which dialog box button the user clicked.</returns>
		[PublishedAttribute]
		public static DialogResult Show(
			Dialog parent,
			string message,
			string caption,
			MessageBoxType messageType,
			MessageBoxButtons buttons,
			MessageBoxDefaultButton defaultButton)
		{
			ApplyStyleGuideRules(ref message, ref caption, ref messageType, ref buttons, ref defaultButton);
			// Identical to the Window overload apart from the parent type passed to
			// AdjustedParent.
			return UIFactory.newMessageBox().Show(WindowManager.WindowManager.AdjustedParent(parent), message, caption, messageType, buttons, defaultButton);
		}
	}
}
