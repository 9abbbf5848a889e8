using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Dialogs
{
    using Locale = Melmedex.Core.Locale;
    using Message = Melmedex.Core.Locale.Message;

    /// <summary>
    ///     A set of dialogs for stopping progress.
    /// </summary>
    public static class ProgressStopDialogs
    {
        /// <summary>
        /// The labels are formatted once, when the class is first used, and shared by every dialog
        /// instance.
        /// </summary>
        private static string _interruptButtonLabel = Message.Format("&Interrupt");
        private static string _abortButtonLabel = Message.Format("&Abort");

        /// <summary>
        ///     An interface describing the dialogs for stopping a progress.
        /// </summary>
        public interface IProgressStopDialog
        {
            /// <summary>
            ///     Shows the dialog for stopping progress.
            /// </summary>
            ///
            /// <returns>
            ///     Returns the type of interruption, as specified by either pressing
            ///     the interrupt or abort button.
            /// </returns>
            ProgressStopType ShowDialog();
        }

        /// <summary>
        ///     This enumeration lists the various actions that can be taken when
        ///     stopping the progress.
        /// </summary>
        public enum ProgressStopType
        {
            /// <summary>
            ///     Abort the operation.
            /// </summary>
            DoAbort,

            /// <summary>
            ///     Interrupt the operation.
            /// </summary>
            DoInterrupt,

            /// <summary>
            ///     Do not interrupt or abort the operation.
            /// </summary>
            DoNotStop
        }

        /// <summary>
        ///     A dialog that asks whether to abort the operation immediately and discard any generated data.
        /// </summary>
        public class AbortDialog : MessageDialog, IProgressStopDialog
        {
            /// <summary>
            ///     Creates a new instance of the AbortDialog class.
            /// </summary>
            public AbortDialog()
                : base(Core.Messaging.MessageType.Question, null, Message.Format("Are you sure you want to abort the operation immediately and discard any available generated data?"), MessageDialogButtons.OKCancel)
            {
                // The OK button becomes "Abort", so an OK result means the user chose to abort.
                ChangeOKButtonLabel(ProgressStopDialogs._abortButtonLabel);
            }

            #region IProgressStopDialog Members

            /// <summary>
            ///     Shows the abort dialog for stopping progress.
            /// </summary>
            ///
            /// <returns>
            ///     Returns <see cref="ProgressStopType.DoAbort"/> if the abort button is pressed and
            ///     <see cref="ProgressStopType.DoNotStop"/> otherwise.
            /// </returns>
            ProgressStopType IProgressStopDialog.ShowDialog()
            {
                // Cancel and closing the window both map to DoNotStop.
                if (ShowDialog() == DialogResult.OK)
                {
                    return ProgressStopType.DoAbort;
                }
                return ProgressStopType.DoNotStop;
            }

            #endregion
        }

        /// <summary>
        ///     A dialog that asks whether to interrupt the operation and retain any generated data.
        /// </summary>
        public class InterruptDialog : MessageDialog, IProgressStopDialog
        {
            /// <summary>
            ///     Creates a new instance of the InterruptDialog class.
            /// </summary>
            public InterruptDialog()
                : base(Core.Messaging.MessageType.Question, null, Message.Format("Are you sure you want to interrupt the operation and retain any available generated data?"), MessageDialogButtons.OKCancel)
            {
                // The OK button becomes "Interrupt", so an OK result means interrupt.
                ChangeOKButtonLabel(ProgressStopDialogs._interruptButtonLabel);
            }

            #region IProgressStopDialog Members

            /// <summary>
            ///     Shows the interrupt dialog for stopping progress.
            /// </summary>
            ///
            /// <returns>
            ///     Returns <see cref="ProgressStopType.DoInterrupt"/> if the interrupt button is pressed and
            ///     <see cref="ProgressStopType.DoNotStop"/> otherwise.
            /// </returns>
            ProgressStopType IProgressStopDialog.ShowDialog()
            {
                if (ShowDialog() == DialogResult.OK)
                {
                    return ProgressStopType.DoInterrupt;
                }
                return ProgressStopType.DoNotStop;
            }

            #endregion
        }

        /// <summary>
        ///     A dialog that asks whether to interrupt or abort the operation.
        /// </summary>
        public class InterruptOrAbortDialog : MessageDialog, IProgressStopDialog
        {
            /// <summary>
            ///     Creates a new instance of the InterruptOrAbortDialog class.
            /// </summary>
            public InterruptOrAbortDialog()
                : base(Core.Messaging.MessageType.Question, null, Message.Format("Do you want to interrupt the operation and retain any available generated data, or abort the operation immediately and discard any available generated data?"), MessageDialogButtons.YesNoCancel)
            {
                // Yes is relabelled "Interrupt" and No "Abort". The switch in ShowDialog relies on
                // this mapping.
                ChangeYesButtonLabel(ProgressStopDialogs._interruptButtonLabel);
                ChangeNoButtonLabel(ProgressStopDialogs._abortButtonLabel);
            }

            #region IProgressStopDialog Members

            /// <summary>
            ///     Shows the interrupt or abort dialog for stopping progress.
            /// </summary>
            ///
            /// <returns>
            ///     Returns <see cref="ProgressStopType.DoInterrupt"/> if the interrupt button is pressed,
            ///     <see cref="ProgressStopType.DoAbort"/> if the abort button is pressed and
            ///     <see cref="ProgressStopType.DoNotStop"/> otherwise.
            /// </returns>
            ProgressStopType IProgressStopDialog.ShowDialog()
            {
                // Cancel and any other result, including closing the window, fall through to
                // DoNotStop.
                switch (ShowDialog())
                {
                    case DialogResult.Yes:
                        return ProgressStopType.DoInterrupt;
                    case DialogResult.No:
                        return ProgressStopType.DoAbort;
                }
                return ProgressStopType.DoNotStop;
            }

            #endregion
        }
    }
}
