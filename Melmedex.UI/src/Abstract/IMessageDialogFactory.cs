#region Using Directives

using Melmedex.Core.Messaging;
using Melmedex.UI.Dialogs;

#endregion

namespace Melmedex.UI.Abstract
{
    /// <summary>
    /// This interface provides information and services that are needed by the Production layer to prepare
    /// and conduct the message dialogs that allow the user of the application to respond interactively
    /// to messages, inform (log) the user of activity within the program, and monitor background 
    /// processes that make requests of the operating system or the controlling computer.
    /// </summary>
    public interface IMessageDialogFactory
    {
        /// <summary>
        /// Constructs a message dialog that returns immediately, no user prompt.
        /// </summary>
        /// <param name="type">Specifies the icon by which the user will identify the nature of the message.</param>
        /// <param name="message">An indication to the user of what needs to be arranged to get out of this condition.</param>
        /// <returns>An IMessageDialog object properly equipped so as to complete your response more readily.</returns>
        IUserInteractionDialog CreateMessageDialog(MessageType type, string message);

        /// <summary>
        /// Constructs an IMessageDialog object with the indicated settings to properly prepare the dialog box
        /// for when the actual dialog is shown to the user of the application.
        /// </summary>
        /// <param name="type">Specifies the icon by which the user will identify the nature of the message.</param>
        /// <param name="title">The title is usually the general nature of this condition that the user of the application is responding to, like "Problem Detected".</param>
        /// <param name="briefInfo">This is a prompt to the user of what there is to consider.</param>
        /// <param name="buttons">The choices that will be available to the user in responding to this message.</param>
        /// <returns>An IMessageDialog object properly equipped so as to complete your response more readily.</returns>
        IUserInteractionDialog CreateMessageDialog(MessageType type, string title, string briefInfo, MessageDialogButtons buttons);

        /// <summary>
        /// Constructs an IMessageDialog object with the indicated settings to properly prepare the dialog box
        /// for when the actual dialog is shown to the user of the application.
        /// </summary>
        /// <param name="type">Specifies the icon by which the user will identify the nature of the message.</param>
        /// <param name="title">The title is usually the general nature of this condition that the user of the application is responding to, like "Problem Detected".</param>
        /// <param name="briefInfo">This is a prompt to the user of what there is to consider.</param>
        /// <param name="detail">This is for your provision of deeper context for the user if he or she needs an understanding of the breakdown in the flow of control for this operation.</param>
        /// <param name="buttons">The choices that will be available to the user in responding to this message.</param>
        /// <returns>An IMessageDialog object properly equipped so as to complete your response more readily.</returns>
        IUserInteractionDialog CreateMessageDialog(MessageType type, string title, string briefInfo, string detail, MessageDialogButtons buttons = MessageDialogButtons.OK);

        /// <summary>
        /// Constructs an IMessageDialog object with the indicated settings to properly prepare the dialog box
        /// for when the actual dialog is shown to the user of the application.
        /// </summary>
        /// <param name="type">Specifies the icon by which the user will identify the nature of the message.</param>
        /// <param name="title">The title is usually the general nature of this condition that the user of the application is responding to, like "Problem Detected".</param>
        /// <param name="brief">This is a prompt to the user of what there is to consider.</param>
        /// <param name="detail">This is for your provision of deeper context for the user if he or she needs an understanding of the breakdown in the flow of control for this operation.</param>
        /// <param name="buttons">The choices that will be available to the user in responding to this message.</param>
        /// <param name="alignment">Indicates horizontal or vertical alignment for buttons</param>
        /// <returns>An IMessageDialog object properly equipped so as to complete your response more readily.</returns>
        IUserInteractionDialog CreateMessageDialog(MessageType type, string title, string brief, string detail, MessageDialogButtons buttons, MessageDialogButtonAlignment alignment);
    }
}
