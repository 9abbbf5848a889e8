using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Abstract
{
    /// <summary>
    /// A prepared message dialog. Labels and the do-not-show-again option are set before ShowDialog
    /// is called.
    /// </summary>
    public interface IUserInteractionDialog
    {
        /// <summary>
        /// Ask the user for his or her response to the default buttons programmed for this dialog.
        /// </summary>
        /// <returns>Indication of how the user has responded to the current dialog.</returns>
        DialogResult ShowDialog();

        #region ChangeButtonLabels

        /// <summary>
        /// Swap labels with new one
        /// </summary>
        /// <param name="newLabel">New Yes button label</param>
        void ChangeYesButtonLabel( string newLabel );
        /// <summary>
        /// Swap labels with new one
        /// </summary>
        /// <param name="newLabel">New No button label</param>
        void ChangeNoButtonLabel( string newLabel );
        /// <summary>
        /// Swap labels with new one
        /// </summary>
        /// <param name="newLabel">New OK button label</param>
        void ChangeOKButtonLabel( string newLabel );
        /// <summary>
        /// Swap labels with new one
        /// </summary>
        /// <param name="newLabel">New Cancel button label</param>
        void ChangeCancelButtonLabel( string newLabel );
        /// <summary>
        /// Swap labels with new one
        /// </summary>
        /// <param name="newLabel">New Abort button label</param>
        void ChangeAbortButtonLabel( string newLabel );

        #endregion

        /// <summary>
        /// Show the "do not warn me again" checkbox and provide a settings area
        /// based on the given unique Dialog identifier. 
        /// </summary>
        /// <param name="uniqueDialogId">what this dialog box is supposed to be about, and basically what you have titled it.</param>
        void OfferDoNotShowAgain(string uniqueDialogId);
    }
}
