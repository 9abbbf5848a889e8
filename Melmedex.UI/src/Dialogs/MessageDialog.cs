namespace Melmedex.UI.Dialogs
{
    using Melmedex.UI.Toolkit;
    using Melmedex.UI.Toolkit.Drawing;
    using System;
    using System.Collections.Generic;
    using Melmedex.Core.Messaging;
    using Melmedex.Core.Locale;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Melmedex.Utilities.Sdk;

    /// <summary>
    /// This is a message dialog to show messages with simple layout.
    /// </summary>
    [Published(SupportLevel.BETA)]
    public class MessageDialog : Dialog
    {
        /// <summary>
        /// Keeps the dialog to 90% of the working area. It also scales the button row's share of
        /// the width and sets how far the aspect ratio is nudged on each pass of AdjustDialogSize.
        /// </summary>
        private const float SafeFactor = 0.9f;
        private const int WidthMinLimit = 64;
        /// <summary>
        /// Static fields are initialised in textual order, so this must stay above the ratio and
        /// limit fields, which all read it. If the application is not running interactively, this
        /// is Rectangle.Empty.
        /// </summary>
        private static Rectangle workingArea = getWorkingScreenArea();
        /// <summary>
        /// The lowest width/height ratio the automatic sizing accepts. It matches the screen's own
        /// ratio, rounded to one decimal. For example, a 1920x1040 working area gives 1.846, which
        /// rounds to 1.8.
        /// </summary>
        private static float MinRatio = (float)System.Math.Round((float)workingArea.Width / workingArea.Height, 1);
        /// <summary>
        /// For the 1920x1040 example, this is 3.6. The dialog may be up to twice as wide (relative
        /// to its height) as the screen.
        /// </summary>
        private static float MaxRatio = MinRatio * 2;
        /// <summary>
        /// For a 1920-wide working area, this is (int)(1920 * 0.9) = 1728.
        /// </summary>
        private static int WidthMaxLimit = (int)(workingArea.Width * SafeFactor);
        /// <summary>
        /// Derived from the maximum width rather than the screen height, so the tallest dialog
        /// still respects MinRatio. For example, 1728 * 0.9 / 1.8 = 864.
        /// </summary>
        private static int HeightMaxLimit = (int)(WidthMaxLimit * SafeFactor / MinRatio);
        /// <summary>
        /// For the same ratio, this is (int)(64 * 0.9 / 1.8) = 32.
        /// </summary>
        private static int HeightMinLimit = (int)(WidthMinLimit * SafeFactor / MinRatio);
        private MessageBoxDefaultButton _defaultButton = MessageBoxDefaultButton.BUTTON1;

        private string _briefInfo;
        private List<string> _selectList = null;
        /// <summary>
        /// Seeds the widest-button estimate so that the button width is never sized below this
        /// text. The Change*ButtonLabel methods and a detail message can replace it with longer
        /// text.
        /// </summary>
        private string _longestText = Message.Format("Show Details");
        private int _iconWidth = 48;
        private int _iconHeight = 48;
        private int _titleHeight = 38;
        private int _buttonMinHeight = 28;
        private int _initialHeight = 90;
        private int _initialDetailHeight = 100;
        private int _initialWidth = 400;
        private int _margin = 8;

        // Controls
        private Label _iconLab;
        private Label _infoLab;
        private Font _buttonFont;
        private MessageDialogButtons _buttons;
        private MessageDialogButtonAlignment _buttonAlignment;
        private Button _okButton;
        private Button _yesButton;
        private Button _noButton;
        private Button _cancelButton;
        private Button _abortButton;
        private Button _retryButton;
        private Button _ignoreButton;
        private Button _continueButton;
        private Button _detailButton;
        private RichTextBox _detailText;
        private CheckBox _doNotShowAgain;
        private List<RadioButton> _radiosButtons = null;
        private TableLayoutPanel _iconPanel;
        private TableLayoutPanel _infoPanel;
        private TableLayoutPanel _doNotShowAgainPanel;
        private TableLayoutPanel _buttonPanel;
        private TableLayoutPanel _upperPanel;

        private int _latestWidth;
        private int _latestHeight;

        private int _suggestHeight = 128;
        private int _userWidth;
        private int _selected;
        /// <summary>
        /// This accumulates as buttons are created in CreateButtons. QueryStringFontSize later
        /// raises it to at least 2 for width and height estimates.
        /// </summary>
        private int _numButton;

        private bool _detailMode;
        private bool _offerDoNotShowAgain;
        private string _doNotShowAgainId;

        private int _buttonHeight;
        private int _buttonWidth;
        private int _minWidth;
        private int _briefInfoHeight;
        private int _selectionsHeight;
        /// <summary>
        /// The height given to the detail area below the upper panel. SizeChangedDelegate resets it
        /// from the user's resizing but never lets it drop below _initialDetailHeight.
        /// </summary>
        private int _suggestDetailHeight = 100;
        private int _briefInfoWholeLength;
        private int _briefInfoMinWidth;
        /// <summary>
        /// The number of '\n'-separated lines in the brief text. Measurement flattens newlines into
        /// spaces, so this count is added back as extra lines when estimating height.
        /// </summary>
        private int _infoPresetLines = 1;
        private int _fontHeight;

        // Message length of selection lines
        private List<int> _selectItemLengths = null;
        // Message height of selection lines
        private List<int> _selectItemHeights = null;

        /// <summary>
        /// Create a MessageDialog with the given message.
        /// </summary>
        /// <param name="message">The given message</param>
        public MessageDialog(IMessage message)
        {
            // Every constructor stores the brief text before calling CreateDialog, because
            // CreateDialog reads _briefInfo rather than its own parameter.
            _briefInfo = message.Message;
            CreateDialog(message.MessageType, null, message.Message, message.Details);
        }

        /// <summary>
        /// Create a MessageDialog with given title and message.
        /// </summary>
        /// <param name="title">The dialog's title</param>
        /// <param name="message">The given message</param>
        public MessageDialog(string title, IMessage message)
        {
            _briefInfo = message.Message;
            CreateDialog(message.MessageType, title, message.Message, message.Details);
        }

        /// <summary>
        /// Create a MessageDialog with given type and brief information.
        /// The default title is determined by the associated message type.
        /// The only button is OK button.
        /// </summary>
        /// <param name="type">Type of the message like "Information", "Warning" ETC.</param>
        /// <param name="briefInfo">Brief information of the message</param>
        public MessageDialog(MessageType type, string briefInfo)
        {
            _briefInfo = briefInfo;
            CreateDialog(type, null, briefInfo, null);
        }

        /// <summary>
        /// Create a MessageDialog with given type and brief information.
        /// The default title is determined by the associated message type.
        /// The only button is OK button.
        /// </summary>
        /// <param name="type">Type of the message like "Information", "Warning" ETC.</param>
        /// <param name="briefInfo">Brief information of the message</param>
        /// <param name="buttonAlignment">The button alignment enumerate</param>
        public MessageDialog(MessageType type, string briefInfo, MessageDialogButtonAlignment buttonAlignment)
        {
            _briefInfo = briefInfo;
            // Fields such as the alignment and buttons must be assigned before CreateDialog.
            // CreateButtons and the layout decisions read them during construction.
            _buttonAlignment = buttonAlignment;
            CreateDialog(type, null, briefInfo, null);
        }

        /// <summary>
        /// Create a MessageDialog with given type, title and brief information.
        /// The only button is OK button.
        /// </summary>
        /// <param name="type">Type of the message like "Information", "Warning" ETC.</param>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="briefInfo">Brief information of the message</param>
        public MessageDialog(MessageType type, string title, string briefInfo)
        {
            _briefInfo = briefInfo;
            CreateDialog(type, title, briefInfo, null);
        }

        /// <summary>
        /// Create a MessageDialog with given type, title and brief information.
        /// The only button is OK button.
        /// </summary>
        /// <param name="type">Type of the message like "Information", "Warning" ETC.</param>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="briefInfo">Brief information of the message</param>
        /// <param name="buttonAlignment">The button alignment enumerate</param>
        public MessageDialog(MessageType type, string title, string briefInfo, MessageDialogButtonAlignment buttonAlignment)
        {
            _briefInfo = briefInfo;
            _buttonAlignment = buttonAlignment;
            CreateDialog(type, title, briefInfo, null);
        }

        /// <summary>
        /// Create a MessageDialog with given type, title, brief information and detail message.
        /// The only button is OK button.
        /// Show and hid the detail message by clicking the detail button.
        /// </summary>
        /// <param name="type">Type of the message like "Information", "Warning" ETC.</param>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="briefInfo">Brief information of the message</param>
        /// <param name="detailMessage">Detail message</param>
        public MessageDialog(MessageType type, string title, string briefInfo, string detailMessage)
        {
            _briefInfo = briefInfo;
            // A detail message switches to vertical buttons so the "Show Details" toggle sits
            // beside the text. Without a detail message, the default alignment is kept.
            if(!string.IsNullOrEmpty(detailMessage))
            {
                _buttonAlignment = MessageDialogButtonAlignment.Vertical;
            }
            
            CreateDialog(type, title, briefInfo, detailMessage);
        }

        /// <summary>
        /// Create a MessageDialog with given type, title, brief information and detail message.
        /// The only button is OK button.
        /// Show selection list area. The detail message is below the area.
        /// </summary>
        /// <param name="type">Type of the message like "Information", "Warning" ETC.</param>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="briefInfo">Brief information of the message</param>
        /// <param name="detailMessage">Detail message</param>
        /// <param name="list">Selection list to show</param>
        public MessageDialog(MessageType type, string title, string briefInfo, string detailMessage,
            List<string> list)
        {
            _briefInfo = briefInfo;
            _selectList = list;
            // A selection list defaults to vertical buttons so the list gets the full height next
            // to the button column.
            _buttonAlignment = MessageDialogButtonAlignment.Vertical;
            CreateDialog(type, title, briefInfo, detailMessage);
        }

        /// <summary>
        /// Create a MessageDialog with given type, title, brief information and detail message.
        /// The only button is OK button.
        /// Show selection list area. The detail message is below the area.
        /// </summary>
        /// <param name="type">Type of the message like "Information", "Warning" ETC.</param>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="briefInfo">Brief information of the message</param>
        /// <param name="detailMessage">Detail message</param>
        /// <param name="list">Selection list to show</param>
        /// <param name="buttonAlignment">The button alignment enumerate</param>
        public MessageDialog(MessageType type, string title, string briefInfo, string detailMessage,
            List<string> list, MessageDialogButtonAlignment buttonAlignment)
        {
            _briefInfo = briefInfo;
            _selectList = list;
            _buttonAlignment = buttonAlignment;
            CreateDialog(type, title, briefInfo, detailMessage);
        }

        /// <summary>
        /// Create a MessageDialog with given type, title, brief information and detail message.
        /// The only button is OK button.
        /// Show selection array area. The detail message is below the area.
        /// </summary>
        /// <param name="type">Type of the message like "Information", "Warning" ETC.</param>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="briefInfo">Brief information of the message</param>
        /// <param name="detailMessage">Detail message</param>
        /// <param name="items">Selection array to show</param>
        public MessageDialog(MessageType type, string title, string briefInfo, string detailMessage,
            string[] items)
        {
            _briefInfo = briefInfo;
            // Copying the array into a list makes later mutation of the caller's array invisible
            // here. A null array throws at this point.
            _selectList = new List<string>(items);
            _buttonAlignment = MessageDialogButtonAlignment.Vertical;
            CreateDialog(type, title, briefInfo, detailMessage);
        }

        /// <summary>
        /// Create a MessageDialog with given type, title, brief information and detail message.
        /// The only button is OK button.
        /// Show selection array area. The detail message is below the area.
        /// </summary>
        /// <param name="type">Type of the message like "Information", "Warning" ETC.</param>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="briefInfo">Brief information of the message</param>
        /// <param name="detailMessage">Detail message</param>
        /// <param name="items">Selection array to show</param>
        /// <param name="buttonAlignment">The button alignment enumerate</param>
        public MessageDialog(MessageType type, string title, string briefInfo, string detailMessage,
            string[] items, MessageDialogButtonAlignment buttonAlignment)
        {
            _briefInfo = briefInfo;
            _selectList = new List<string>(items);
            _buttonAlignment = buttonAlignment;
            CreateDialog(type, title, briefInfo, detailMessage);
        }

        /// <summary>
        /// Create a MessageDialog with given message, title and buttons.
        /// </summary>
        /// <param name="title">The dialog's title</param>
        /// <param name="message">The given message to show</param>
        /// <param name="buttons">One dialog button or any combination of dialog buttons</param>
        public MessageDialog(string title, IMessage message, MessageDialogButtons buttons)
        {
            _briefInfo = message.Message;
            this._buttons = buttons;
            CreateDialog(message.MessageType, title, message.Message, message.Details);
        }

        /// <summary>
        /// Create a MessageDialog with given type, brief information and combination of buttons.
        /// The default title is determined by the associate message type.
        /// The buttons is the combination of the special button.
        /// </summary>
        /// <param name="type">Type of the message like "Information", "Warning" ETC.</param>
        /// <param name="briefInfo">Brief information of the message</param>
        /// <param name="buttons">One dialog button or any combination of dialog buttons</param>
        public MessageDialog(MessageType type, string title, string briefInfo, MessageDialogButtons buttons)
        {
            _briefInfo = briefInfo;
            this._buttons = buttons;
            CreateDialog(type, title, briefInfo, null);
        }

        /// <summary>
        /// Create a MessageDialog with given type, brief information and combination of buttons.
        /// The default title is determined by the associate message type.
        /// The buttons is the combination of the special button.
        /// </summary>
        /// <param name="type">Type of the message like "Information", "Warning" ETC.</param>
        /// <param name="briefInfo">Brief information of the message</param>
        /// <param name="buttons">One dialog button or any combination of dialog buttons</param>
        /// <param name="buttonAlignment">The button alignment enumerate</param>
        public MessageDialog(MessageType type, string title, string briefInfo, MessageDialogButtons buttons, MessageDialogButtonAlignment buttonAlignment)
        {
            _briefInfo = briefInfo;
            this._buttons = buttons;
            _buttonAlignment = buttonAlignment;
            CreateDialog(type, title, briefInfo, null);
        }

        /// <summary>
        /// Create a MessageDialog with given type, brief information and combination of buttons.
        /// The default title is determined by the associate message type.
        /// The buttons is the combination of the special button.
        /// Show and hide the detail message by clicking the detail button.
        /// </summary>
        /// <param name="type">Type of the message like "Information", "Warning" ETC.</param>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="briefInfo">Brief information of the message</param>
        /// <param name="detailMessage">Detail message</param>
        /// <param name="buttons">One dialog button or any combination of dialog buttons</param>
        public MessageDialog(MessageType type, string title, string briefInfo, string detailMessage, MessageDialogButtons buttons)
        {
            _briefInfo = briefInfo;
            this._buttons = buttons;
            if(!string.IsNullOrEmpty(detailMessage))
            {
                _buttonAlignment = MessageDialogButtonAlignment.Vertical;
            }
            
            CreateDialog(type, title, briefInfo, detailMessage);
        }

        /// <summary>
        /// Create a MessageDialog with given type, brief information and combination of buttons.
        /// The default title is determined by the associate message type.
        /// The buttons is the combination of the special button.
        /// Show and hide the detail message by clicking the detail button.
        /// </summary>
        /// <param name="type">Type of the message like "Information", "Warning" ETC.</param>
        /// <param name="briefInfo">Brief information of the message</param>
        /// <param name="detailMessage">Detail message</param>
        /// <param name="buttons">One dialog button or any combination of dialog buttons</param>
        /// <param name="defaltButton">Set the default button</param>
        public MessageDialog(MessageType type, string title, string briefInfo, string detailMessage, MessageDialogButtons buttons, MessageBoxDefaultButton defaltButton)
        {
            _briefInfo = briefInfo;
            this._buttons = buttons;
            this._defaultButton = defaltButton;
            if (!string.IsNullOrEmpty(detailMessage))
            {
                _buttonAlignment = MessageDialogButtonAlignment.Vertical;
            }

            CreateDialog(type, title, briefInfo, detailMessage);
        }

        /// <summary>
        /// Create a MessageDialog with given type, brief information and combination of buttons.
        /// The default title is determined by the associate message type.
        /// The buttons is the combination of the special button.
        /// Show and hide the detail message by clicking the detail button.
        /// </summary>
        /// <param name="type">Type of the message like "Information", "Warning" ETC.</param>
        /// <param name="briefInfo">Brief information of the message</param>
        /// <param name="detailMessage">Detail message</param>
        /// <param name="buttons">One dialog button or any combination of dialog buttons</param>
        /// <param name="buttonAlignment">The button alignment enumerate</param>
        public MessageDialog(MessageType type, string title, string briefInfo, string detailMessage, MessageDialogButtons buttons, MessageDialogButtonAlignment buttonAlignment)
        {
            _briefInfo = briefInfo;
            this._buttons = buttons;
            _buttonAlignment = buttonAlignment;
            CreateDialog(type, title, briefInfo, detailMessage);
        }

        /// <summary>
        /// Create a MessageDialog with given type, brief information and detail message.
        /// The default title is determined by the associate message type.
        /// Show and hide the detail message by clicking the detail button.
        /// </summary>
        /// <param name="type">Type of the message like "Information", "Warning" ETC.</param>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="briefInfo">Brief information of the message</param>
        /// <param name="detailMessage">Detail message</param>
        /// <param name="buttonAlignment">The button alignment enumerate</param>
        public MessageDialog(MessageType type, string title, string briefInfo, string detailMessage, MessageDialogButtonAlignment buttonAlignment)
        {
            _briefInfo = briefInfo;
            _buttonAlignment = buttonAlignment;
            CreateDialog(type, title, briefInfo, detailMessage);
        }

        #region Public
        /// <summary>
        /// This indicates that the dialog was closed by clicking one of its buttons
        /// </summary>
        public bool ClosingOnButtonClicked { get { return _closingOnButtonClicked; } }

        /// <summary>
        /// Show the dialog and return the index of the selected item
        /// </summary>
        /// <returns>The index of the selected item</returns>
        public int ShowSingleSelectionDialog()
        {
            // Unlike the ShowDialog overloads, this does not consult the "do not show again"
            // answer. The dialog is always shown.
            LayoutDialog();
            // Focus is applied on activation because the buttons cannot take focus before the
            // window is shown.
            Activated += SetDefualtButtonFocus;

            if (null == UIManager.Instance || null == UIManager.Instance.ActiveWindow)
            {
                base.ShowDialog();
                // This is the index of the checked radio button. It stays 0 when there is no list
                // or the first item is left checked.
                return _selected;
            }

            base.ShowDialog(UIManager.Instance.ActiveWindow.Window);
            return _selected;
        }

        /// <summary>
        /// Open the dialog as a modal dialog.
        /// This method changes the behavior of the input for Application.
        /// </summary>
        /// <returns>The display type</returns>
        [Published(SupportLevel.BETA)]
        public new DialogResult ShowDialog()
        {
            // A stored "do not show again" answer returns immediately, without laying out or
            // showing the dialog.
            if (getDoNotShowAgainDefault(out DialogResult result))
                return result;

            // Layout is deferred to show time so that labels changed after construction, SetWidth
            // and OfferDoNotShowAgain all take effect.
            LayoutDialog();
            Activated += SetDefualtButtonFocus;
            // Without an active application window, the dialog is shown unowned rather than
            // failing.
            if (null == UIManager.Instance || null == UIManager.Instance.ActiveWindow || null == UIManager.Instance.ActiveWindow.Window)
                return base.ShowDialog();
            return base.ShowDialog(UIManager.Instance.ActiveWindow.Window);
        }

        /// <summary>
        /// Opens the dialog window with the specified owner.
        /// </summary>
        /// <param name="parent">The Window this dialog window will be the child of.</param>
        /// <returns>The display type</returns>
        public DialogResult ShowDialog(Window parent)
        {
            if (getDoNotShowAgainDefault(out DialogResult result))
                return result;

            LayoutDialog();
            Activated += SetDefualtButtonFocus;
            if (null == parent)
                return ShowDialog();
            return base.ShowDialog(parent);
        }

        /// <summary>
        /// Opens the dialog as a child to the specified dialog.
        /// </summary>
        /// <param name="hostDialog">The Dialog this dialog window will be the child of.</param>
        /// <returns>The display type</returns>
        public DialogResult ShowDialog(Dialog hostDialog)
        {
            if (getDoNotShowAgainDefault(out DialogResult result))
                return result;

            LayoutDialog();
            Activated += SetDefualtButtonFocus;
            if (null == hostDialog)
                return ShowDialog();
            return base.ShowDialog(hostDialog);
        }

        private bool getDoNotShowAgainDefault(out DialogResult result)
        {
            // This value only matters when the method returns false, and callers ignore it in that
            // case.
            result = DialogResult.None;
            if (!_offerDoNotShowAgain)
                return false;
            return Standard.DoNotShowAgain.GetKey(_doNotShowAgainId, UIRegistry.GetRootKey(), out result);
        }

        /// <inheritdoc/>
        protected override void OnClosed(Toolkit.EventArgs args)
        {
            base.OnClosed(args);
            // A Cancel result is never remembered. Ticking the box and then cancelling therefore
            // leaves the dialog to show again next time.
            if (_offerDoNotShowAgain && _doNotShowAgain.IsChecked && DialogResult != DialogResult.Cancel)
                Standard.DoNotShowAgain.SetKey(_doNotShowAgainId, DialogResult);
        }

        /// <summary>
        /// Set the width of the message dialog.
        /// </summary>
        /// <param name="width">Dialog's width</param>
        public void SetWidth(int width)
        {
            // Zero or a negative width is ignored, which keeps automatic ratio sizing in effect.
            if (width > 0)
                _userWidth = width;
        }

        /// <summary>
        /// Change name of the OK button.
        /// </summary>
        /// <param name="text">The label to be displayed</param>
        public void ChangeOKButtonLabel(string text)
        {
            if (String.IsNullOrEmpty(text))
                return;
            // The longest label drives the width of every button. Recording it before layout keeps
            // a renamed button from clipping its text.
            UpdateLongestButtonText(text);
            // Renaming a button that the chosen button set does not create only affects the width
            // estimate.
            if (null != _okButton)
                _okButton.Text = text;
        }

        /// <summary>
        /// Change name of the Yes button.
        /// </summary>
        /// <param name="text">The label to be displayed</param>
        public void ChangeYesButtonLabel(string text)
        {
            if (String.IsNullOrEmpty(text))
                return;
            UpdateLongestButtonText(text);
            if (null != _yesButton)
                _yesButton.Text = text;
        }

        /// <summary>
        /// Change name of the No button.
        /// </summary>
        /// <param name="text">The label to be displayed.</param>
        public void ChangeNoButtonLabel(string text)
        {
            if (String.IsNullOrEmpty(text))
                return;
            UpdateLongestButtonText(text);
            if (null != _noButton)
                _noButton.Text = text;
        }

        /// <summary>
        /// Change name of the Cancel button.
        /// </summary>
        /// <param name="text">The label to be displayed</param>
        public void ChangeCancelButtonLabel(string text)
        {
            if (String.IsNullOrEmpty(text))
                return;
            UpdateLongestButtonText(text);
            if (null != _cancelButton)
                _cancelButton.Text = text;
        }

        /// <summary>
        /// Change name of the Abort button.
        /// </summary>
        /// <param name="text">The label to be displayed.</param>
        public void ChangeAbortButtonLabel(string text)
        {
            if (String.IsNullOrEmpty(text))
                return;
            UpdateLongestButtonText(text);
            if (null != _abortButton)
                _abortButton.Text = text;
        }

        /// <summary>
        /// Change name of the Retry button.
        /// </summary>
        /// <param name="text">The label to be displayed</param>
        public void ChangeRetryButtonLabel(string text)
        {
            if (String.IsNullOrEmpty(text))
                return;
            UpdateLongestButtonText(text);
            if (null != _retryButton)
                _retryButton.Text = text;
        }

        /// <summary>
        /// Change name of the Ignore button.
        /// </summary>
        /// <param name="text">The label to be displayed.</param>
        public void ChangeIgnoreButtonLabel(string text)
        {
            if (String.IsNullOrEmpty(text))
                return;
            UpdateLongestButtonText(text);
            if (null != _ignoreButton)
                _ignoreButton.Text = text;
        }

        /// <summary>
        /// Change name of the Continue button.
        /// </summary>
        /// <param name="text">The label to be displayed.</param>
        public void ChangeContinueButtonLabel(string text)
        {
            if (String.IsNullOrEmpty(text))
                return;
            UpdateLongestButtonText(text);
            if (null != _continueButton)
                _continueButton.Text = text;
        }

        /// <summary>
        /// Adds a checkbox to the dialog, which if checked will automatically return
        /// the dialog results until it is unchecked again.
        /// </summary>
        /// <param name="uniqueDialogId">uniqueDialogId</param>
        public void OfferDoNotShowAgain(string uniqueDialogId)
        {
            // This takes effect only at show time. It adds the checkbox row and makes ShowDialog
            // check the stored answer under this id.
            _offerDoNotShowAgain = true;
            _doNotShowAgainId = uniqueDialogId;
        }
        #endregion

        private void UpdateLongestButtonText(string text)
        {
            if (String.IsNullOrEmpty(text))
                return;
            // Length is compared in characters, not measured pixels, so a shorter but wider string
            // does not replace the current one.
            if (text.Length > _longestText.Length)
                _longestText = text;
        }

        #region Create Dialog
        /// <summary>
        /// Create the dialog
        /// </summary>
        /// <param name="type">Message type</param>
        /// <param name="title">Message title</param>
        /// <param name="briefInfo">Message</param>
        /// <param name="detailMessage">Detail message</param>
        private void CreateDialog(MessageType type, string title, string briefInfo, string detailMessage)
        {
            this.Style = DialogStyle.Popup | DialogStyle.Dialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            // Create controls
            _iconLab = new Label();
            _iconLab.Alignment = Alignment.AlignCenter;
            // Any message type not listed here, including Error, shows the error icon.
            if (type == MessageType.Info)
                _iconLab.Icon = SystemIcons.Information;
            else if (type == MessageType.Warning)
                _iconLab.Icon = SystemIcons.Warning;
            else if (type == MessageType.Question)
                _iconLab.Icon = SystemIcons.Question;
            else if(type == MessageType.CriticalQuestion)
                _iconLab.Icon = SystemIcons.Exclamation;
            else
                _iconLab.Icon = SystemIcons.Error;

            // A null or empty title falls back to the application's name.
            if (!String.IsNullOrEmpty(title))
                Text = title;
            else
                Text = "Melmedex Workbench";

            // Create buttons
            CreateButtons(detailMessage);
            // Create information text
            _infoLab = new Label();
            _infoLab.Margins = new Padding(2, 2, 2, 2);
            _infoLab.Alignment = Alignment.AlignLeft;
            _infoLab.Text = _briefInfo;
            
            if (null != _selectList && _selectList.Count > 0)
            {
                _radiosButtons = new List<RadioButton>();
                int index = 0;
                foreach (string item in _selectList)
                {
                    // Newlines are flattened so that each choice is one radio label, matching how
                    // QueryStringFontSize measures it.
                    RadioButton rb = new RadioButton(item.Replace('\n', ' '));
                    // The first choice is pre-checked, so a selection always exists and _selected
                    // starts at 0.
                    if (0 == index)
                        rb.IsChecked = true;
                    // The tag carries the choice's index. ToggledDelegate casts it back to int, so
                    // it must stay an int.
                    rb.Tag = index++;
                    rb.Toggled += ToggledDelegate;
                    _radiosButtons.Add(rb);
                }
            }

            if(!string.IsNullOrEmpty(_briefInfo))
            {
                // An empty brief text leaves the preset line count at 1.
                string[] lines = _briefInfo.Split(new char[] { '\n' });
                if (null != lines)
                {
                    _infoPresetLines = lines.Length;
                }
            }
        }

        /// <summary>
        /// Layout of the dialog
        /// </summary>
        private void LayoutDialog()
        {
            // Text and button sizes must be measured before AdjustDialogSize, because its width
            // and height estimates read the fields set here.
            QueryStringFontSize();
            AdjustDialogSize();
            // Create upper layout panel
            _upperPanel = new TableLayoutPanel();
            _upperPanel.Rows.Add(TableLayoutSizeType.Percent, 100);
            _upperPanel.Columns.Add(TableLayoutSizeType.Absolute, _iconWidth);
            _upperPanel.Columns.Add(TableLayoutSizeType.Percent, 100);
            // In vertical alignment, the buttons get a third, fixed-width column in the upper
            // panel. Horizontal buttons go into a separate row in LayoutBasePanel instead.
            if (_buttonAlignment == MessageDialogButtonAlignment.Vertical)
            {
                _upperPanel.Columns.Add(TableLayoutSizeType.Absolute, _buttonWidth);
                // Controls.Add takes the row and then the column, so this is row 0, column 2.
                _upperPanel.Controls.Add(LayoutButtonPanel(Message.Format("Show &Details >>")), 0, 2);
            }

            _upperPanel.Controls.Add(LayoutIconPanel(), 0, 0);
            _upperPanel.Controls.Add(LayoutInfoPanel(), 0, 1);
            if (_offerDoNotShowAgain)
            {
                // The checkbox row is one text line plus a margin above and below.
                // CalculateDialogHeight adds the same amount.
                _upperPanel.Rows.Add(TableLayoutSizeType.Absolute, _fontHeight + _margin * 2);
                // Placed at row 1, column 0, spanning one row and two columns, so it sits under
                // both the icon and the text.
                _upperPanel.Controls.Add(LayoutDoNotShowAgainPanel(), 1, 0, 1, 2);
            }

            // Setting the content changes Height, so the size computed by AdjustDialogSize is
            // taken first. The title bar height is then added, and the result is clamped again.
            int lastHeight = Height;
            SetControl(LayoutBasePanel());
            setHeightInLimits(lastHeight + _titleHeight);
            // Recording the size before hooking SizeChanged lets the handler ignore events that do
            // not change the size.
            _latestWidth = Width;
            _latestHeight = Height;

            SizeChanged += SizeChangedDelegate;
        }

        /// <summary>
        /// Create base layout panel
        /// </summary>
        /// <returns>The layout</returns>
        private Control LayoutBasePanel()
        {
            TableLayoutPanel basePanel = new TableLayoutPanel();
            basePanel.Columns.Add(TableLayoutSizeType.Percent, 100);

            if (_buttonAlignment == MessageDialogButtonAlignment.Horizontal)
            {
                TableLayoutPanel upperPartPanel = new TableLayoutPanel();
                upperPartPanel.Columns.Add(TableLayoutSizeType.Percent, 100);
                upperPartPanel.Rows.Add(TableLayoutSizeType.Percent,100);
                // The button row has a fixed height with a gap of one seventh of that below it.
                // CalculateHorizontalButtonHeight reserves the same total.
                upperPartPanel.Rows.Add(TableLayoutSizeType.Absolute, _buttonHeight);
                upperPartPanel.Rows.Add(TableLayoutSizeType.Absolute, _buttonHeight / 7);
                int i = 0;
                upperPartPanel.Controls.Add(_upperPanel, i++, 0);
                upperPartPanel.Controls.Add(LayoutButtonPanel(Message.Format("Show &Details >>")), i++, 0);
                // An empty label fills the spacer row under the buttons.
                upperPartPanel.Controls.Add(new Label(), i++, 0);
                
                // When details are shown, the upper part is fixed at _suggestHeight and the detail
                // box takes all remaining height.
                if (null != _detailText && _detailMode)
                {
                    basePanel.Rows.Add(TableLayoutSizeType.Absolute, _suggestHeight);
                    basePanel.Rows.Add(TableLayoutSizeType.Percent, 100);
                    basePanel.Controls.Add(upperPartPanel, 0, 0);
                    basePanel.Controls.Add(_detailText, 1, 0);
                    // This resets the caret to the start so the detail text is shown from its
                    // beginning after each relayout.
                    _detailText.SelectionStart = 0;
                }
                else
                {
                    basePanel.Rows.Add(TableLayoutSizeType.Percent, 100);
                    basePanel.Controls.Add(upperPartPanel, 0, 0);
                }
            }
            else
            {
                if (null != _detailText && _detailMode)
                {
                    int i = 0;
                    basePanel.Rows.Add(TableLayoutSizeType.Absolute, _suggestHeight);
                    basePanel.Controls.Add(_upperPanel, i++, 0);
                    basePanel.Rows.Add(TableLayoutSizeType.Percent, 100);
                    basePanel.Controls.Add(_detailText, i++, 0);
                    _detailText.SelectionStart = 0;
                }
                else
                {
                    basePanel.Rows.Add(TableLayoutSizeType.Percent, 100);
                    basePanel.Controls.Add(_upperPanel, 0, 0);
                }
            }
            return basePanel;
        }

        /// <summary>
        /// Create icon layout panel
        /// </summary>
        /// <returns>The layout</returns>
        private Control LayoutIconPanel()
        {
            // The icon panel is built once and reused on every relayout.
            if (null == _iconPanel)
            {
                _iconPanel = new TableLayoutPanel();
                _iconPanel.Columns.Add(TableLayoutSizeType.Percent, 100);
                int i = 0;
                // The 45/55 split of the spare height places the icon slightly above centre beside
                // the text.
                _iconPanel.Rows.Add(TableLayoutSizeType.Percent, 45);
                _iconPanel.Controls.Add(new Label(), i++, 0);
                if (null != _iconLab)
                {
                    _iconPanel.Rows.Add(TableLayoutSizeType.Absolute, _iconHeight);
                    _iconPanel.Controls.Add(_iconLab, i++, 0);
                }

                _iconPanel.Rows.Add(TableLayoutSizeType.Percent, 55);
                _iconPanel.Controls.Add(new Label(), i++, 0);
            }
            return _iconPanel;
        }

        /// <summary>
        /// Create information layout panel
        /// </summary>
        /// <returns>The layout</returns>
        private Control LayoutInfoPanel()
        {
            // This panel is rebuilt on every call, including each resize. It is hidden while rows
            // are cleared and re-added.
            if (null == _infoPanel)
                _infoPanel = new TableLayoutPanel();
            _infoPanel.Rows.Clear();
            _infoPanel.Columns.Clear();
            _infoPanel.Controls.Clear();
            _infoPanel.Visible = false;
            _infoPanel.Columns.Add(TableLayoutSizeType.Percent, 100);
            int i = 0;
            int allHeight = _briefInfoHeight + _selectionsHeight;
            if (null != _infoLab)
            {
                // Row percentages come from the estimated pixel heights. For example, text 96 and
                // selections 144 give 96*100/240 = 40%.
                _infoPanel.Rows.Add(TableLayoutSizeType.Percent, _briefInfoHeight * 100 / allHeight);
                _infoPanel.Controls.Add(_infoLab, i++, 0);
            }

            if (null != _radiosButtons && _radiosButtons.Count > 0)
            {
                // Per-item heights are used only when there is one per radio button. Otherwise the
                // selection area is shared equally.
                if(null != _selectItemHeights && _selectItemHeights.Count == _radiosButtons.Count)
                {
                    int index = 0;
                    foreach (RadioButton rb in _radiosButtons)
                    {
                        _infoPanel.Rows.Add(TableLayoutSizeType.AutoSize, (_selectItemHeights[index++] * 100) / allHeight);
                        _infoPanel.Controls.Add(rb, i++, 0);
                    }
                }
                else
                {
                    foreach (RadioButton rb in _radiosButtons)
                    {
                        _infoPanel.Rows.Add(TableLayoutSizeType.AutoSize, _selectionsHeight * 100 / (allHeight * _radiosButtons.Count));
                        _infoPanel.Controls.Add(rb, i++, 0);
                    }
                }

                // This small gap below the list equals the _buttonMinHeight / 4 that
                // CalculateSelectionAreaHeight adds.
                _infoPanel.Rows.Add(TableLayoutSizeType.Absolute, _buttonMinHeight/4);
                _infoPanel.Controls.Add(new Label(), i++, 0);
            }
            _infoPanel.Visible = true;
            return _infoPanel;
        }

        /// <summary>
        /// Create "Do not show again" button layout panel
        /// </summary>
        /// <returns>The layout</returns>
        private Control LayoutDoNotShowAgainPanel()
        {
            // The checkbox is created here on first layout. OnClosed reads _doNotShowAgain, which
            // exists only when _offerDoNotShowAgain was set before showing.
            if (null == _doNotShowAgainPanel)
            {
                _doNotShowAgainPanel = new TableLayoutPanel();
                _doNotShowAgainPanel.Rows.Add(TableLayoutSizeType.Percent, 100);
                _doNotShowAgainPanel.Rows.Add(TableLayoutSizeType.Absolute, _margin);
                _doNotShowAgainPanel.Columns.Add(TableLayoutSizeType.Absolute, _margin);
                _doNotShowAgainPanel.Columns.Add(TableLayoutSizeType.Percent, 100);
                _doNotShowAgainPanel.Controls.Add(new Label(), 0, 0);
                _doNotShowAgain = new CheckBox(Message.Format("Do not show me this again."));
                _doNotShowAgain.IsChecked = false;
                // The checkbox goes in row 0, column 1, beside the fixed-width indent.
                _doNotShowAgainPanel.Controls.Add(_doNotShowAgain, 0, 1);
            }
            return _doNotShowAgainPanel;
        }

        /// <summary>
        /// Create button layout panel
        /// </summary>
        /// <returns>The layout</returns>
        private Control LayoutButtonPanel(string detailLabel)
        {
            // The button panel is built once. Later calls return it unchanged and ignore
            // detailLabel.
            if (null == _buttonPanel)
            {
                _buttonPanel = new TableLayoutPanel();
                _buttonPanel.Rows.Add(TableLayoutSizeType.Percent, 100);
                _buttonPanel.Columns.Add(TableLayoutSizeType.Percent, 100);
                int i = 0;
                // A leading empty label takes the stretching slot, which pushes the buttons to the
                // end of the row or column.
                if (_buttonAlignment == MessageDialogButtonAlignment.Horizontal)
                    _buttonPanel.Controls.Add(new Label(), 0, i++);
                else
                    _buttonPanel.Controls.Add(new Label(), i++, 0);

                // This order must match CreateButtons and SetDefualtButtonFocus. Buttons of this
                // set that were not created are skipped by SetButton.
                switch (_buttons)
                {
                    case MessageDialogButtons.OKCancel:
                        SetButton(_okButton, i++);
                        SetButton(_cancelButton, i++);
                        break;
                    case MessageDialogButtons.AbortRetryIgnore:
                        SetButton(_abortButton, i++);
                        SetButton(_retryButton, i++);
                        SetButton(_ignoreButton, i++);
                        break;
                    case MessageDialogButtons.YesNoCancel:
                        SetButton(_yesButton, i++);
                        SetButton(_noButton, i++);
                        SetButton(_cancelButton, i++);
                        break;
                    case MessageDialogButtons.YesNo:
                        SetButton(_yesButton, i++);
                        SetButton(_noButton, i++);
                        break;
                    case MessageDialogButtons.RetryCancel:
                        SetButton(_retryButton, i++);
                        SetButton(_cancelButton, i++);
                        break;
                    case MessageDialogButtons.OKAbort:
                        SetButton(_okButton, i++);
                        SetButton(_abortButton, i++);
                        break;
                    case MessageDialogButtons.YesNoAbort:
                        SetButton(_yesButton, i++);
                        SetButton(_noButton, i++);
                        SetButton(_abortButton, i++);
                        break;
                    case MessageDialogButtons.OKCancelAbort:
                        SetButton(_okButton, i++);
                        SetButton(_cancelButton, i++);
                        SetButton(_abortButton, i++);
                        break;
                    case MessageDialogButtons.YesNoCancelAbort:
                        SetButton(_yesButton, i++);
                        SetButton(_noButton, i++);
                        SetButton(_cancelButton, i++);
                        SetButton(_abortButton, i++);
                        break;
                    case MessageDialogButtons.ContinueCancel:
                        SetButton(_continueButton, i++);
                        SetButton(_cancelButton, i++);
                        break;
                    default:
                        SetButton(_okButton, i++);
                        break;
                }

                if (null != _detailButton)
                {
                    _detailButton.Text = detailLabel;
                    SetButton(_detailButton, i++);
                }

                // A final gap below the vertical button column keeps the last button off the edge.
                if (_buttonAlignment == MessageDialogButtonAlignment.Vertical)
                {
                    _buttonPanel.Rows.Add(TableLayoutSizeType.Absolute, _buttonHeight / 4);
                    _buttonPanel.Controls.Add(new Label(), i++, 0);
                }
            }
            return _buttonPanel;
        }

        /// <summary>
        /// Set button to layout
        /// </summary>
        /// <param name="button">The button control</param>
        /// <param name="index">The index of the button in the layout</param>
        private void SetButton(Button button, int index)
        {
            // A null button adds no row or column, so indexes in the caller advance without
            // leaving a visible gap.
            if (null == button)
                return;
            if (_buttonAlignment == MessageDialogButtonAlignment.Vertical)
            {
                _buttonPanel.Rows.Add(TableLayoutSizeType.Absolute, _buttonHeight);
                _buttonPanel.Controls.Add(button, index, 0);
                return;
            }

            // In horizontal alignment, every button gets the same width, sized from the longest
            // label.
            _buttonPanel.Columns.Add(TableLayoutSizeType.Absolute, _buttonWidth);
            _buttonPanel.Controls.Add(button, 0, index);
        }

        /// <summary>
        /// Create relative buttons
        /// </summary>
        /// <param name="detailMessage">Detail message</param>
        private void CreateButtons(string detailMessage)
        {
            // The button references are cleared so that only the chosen set exists. Other code
            // uses null to mean "not part of this dialog".
            _okButton = null;
            _yesButton = null;
            _noButton = null;
            _cancelButton = null;
            _abortButton = null;
            _retryButton = null;
            _ignoreButton = null;
            _detailButton = null;
            _continueButton = null;

            switch (_buttons)
            {
                case MessageDialogButtons.OKCancel:
                    CreateOKButton();
                    CreateCancelButton();
                    AcceptButton = _okButton;
                    CancelButton = _cancelButton;
                    _numButton += 2;
                    break;
                case MessageDialogButtons.AbortRetryIgnore:
                    CreateAbortButton();
                    CreateRetryButton();
                    CreateIgnoreButton();
                    // This set has no CancelButton, so only KeyDownDelegate handles Escape.
                    AcceptButton = _retryButton;
                    _numButton += 3;
                    break;
                case MessageDialogButtons.YesNoCancel:
                    CreateYesButton();
                    CreateNoButton();
                    CreateCancelButton();
                    AcceptButton = _yesButton;
                    CancelButton = _cancelButton;
                    _numButton += 3;
                    break;
                case MessageDialogButtons.YesNo:
                    CreateYesButton();
                    CreateNoButton();
                    AcceptButton = _yesButton;
                    CancelButton = _noButton;
                    _numButton += 2;
                    break;
                case MessageDialogButtons.RetryCancel:
                    CreateRetryButton();
                    CreateCancelButton();
                    AcceptButton = _retryButton;
                    CancelButton = _cancelButton;
                    _numButton += 2;
                    break;
                case MessageDialogButtons.OKAbort:
                    CreateOKButton();
                    CreateAbortButton();
                    AcceptButton = _okButton;
                    CancelButton = _abortButton;
                    _numButton += 2;
                    break;
                case MessageDialogButtons.YesNoAbort:
                    CreateYesButton();
                    CreateNoButton();
                    CreateAbortButton();
                    AcceptButton = _yesButton;
                    CancelButton = _abortButton;
                    _numButton += 3;
                    break;
                case MessageDialogButtons.OKCancelAbort:
                    CreateOKButton();
                    CreateCancelButton();
                    CreateAbortButton();
                    AcceptButton = _okButton;
                    CancelButton = _cancelButton;
                    _numButton += 3;
                    break;
                case MessageDialogButtons.YesNoCancelAbort:
                    CreateYesButton();
                    CreateNoButton();
                    CreateCancelButton();
                    CreateAbortButton();
                    AcceptButton = _yesButton;
                    CancelButton = _cancelButton;
                    _numButton += 4;
                    break;
                case MessageDialogButtons.ContinueCancel:
                    CreateContinueButton();
                    CreateCancelButton();
                    AcceptButton = _continueButton;
                    CancelButton = _cancelButton;
                    _numButton += 2;
                    break;
                default:
                    CreateOKButton();
                    AcceptButton = _okButton;
                    // With a single OK button, both Enter and Escape map to OK.
                    CancelButton = _okButton;
                    _numButton++;
                    break;
            }

            if (!string.IsNullOrEmpty(detailMessage))
            {
                // The detail label overrides any longer text recorded earlier. Change*ButtonLabel
                // calls made after construction can raise it again.
                _longestText = Message.Format("Show &Details >>");
                _detailButton = new Button(Message.Format("Show &Details >>"));
                _detailButton.Margins = new Padding(4, 4, 4, 4);
                _detailButton.Click += DetailButtonClicked;
                _detailButton.KeyDown += KeyDownDelegate;
                // The detail toggle counts as a button for width and height estimates.
                _numButton++;

                _detailText = new RichTextBox();
                _detailText.Text = detailMessage;
                _detailText.IsReadOnly = true;
                // Without word wrap, long lines scroll horizontally instead of reflowing the box.
                _detailText.WordWrapEnabled = false;
                // The box stays hidden until DetailButtonClicked turns detail mode on.
                _detailText.Visible = false;
            }
        }
        #endregion

        private void QueryStringFontSize()
        {
            DetermineBriefInfoSize();

            if (null != _selectList && _selectList.Count > 0)
            {
                if (null == _selectItemLengths)
                    _selectItemLengths = new List<int>(_selectList.Count);
                _selectItemLengths.Clear();
                foreach (string text in _selectList)
                {
                    // Flattening the newlines gives a single-line width.
                    // CalculateSelectionAreaHeight divides this width by the usable width to
                    // estimate wrapped lines.
                    SizeF size = Graphics.MeasureStringWithNonspecificGraphics(text.Replace('\n', ' '), _infoLab.Font);
                    _selectItemLengths.Add((int)(size.Width + 0.5));
                }
            }

            SizeF buttonSize = Graphics.MeasureStringWithNonspecificGraphics(_longestText, _buttonFont);
            // Button sizing: text height plus margin, and text width plus 24 for padding. For
            // example, text 80x15 gives a 104-wide button that is 28 high, because
            // _buttonMinHeight raises 23 to 28.
            _buttonHeight = (int)buttonSize.Height + _margin;
            _buttonWidth = (int)buttonSize.Width + 24;
            _buttonHeight = _buttonHeight > _buttonMinHeight ? _buttonHeight : _buttonMinHeight;
            // At least two button slots are always assumed, so a lone OK button still gets a
            // reasonable minimum width.
            _numButton = _numButton > 2 ? _numButton : 2;
            if (_buttonAlignment == MessageDialogButtonAlignment.Vertical)
                _minWidth = 3 * _buttonWidth + _iconWidth;
            else
                _minWidth = (int)(_numButton * _buttonWidth / SafeFactor + _iconWidth);
            // The longest unbreakable word or path must fit on one line beside the icon, so it can
            // raise the minimum width.
            int lineMinWidth = _briefInfoMinWidth + _iconWidth + _margin * 2;
            if (_minWidth < lineMinWidth)
                _minWidth = lineMinWidth;
            // The starting width is never below the minimum. A long word or many buttons therefore
            // start the ratio search wider.
            if (_minWidth > _initialWidth)
                _initialWidth = _minWidth;
        }

        private int CalculateDialogHeight(int dialogWidth)
        {
            int totalHeight;
            int height = CalculateBriefInfoHeight(dialogWidth) + CalculateSelectionAreaHeight(dialogWidth);
            if (_buttonAlignment == MessageDialogButtonAlignment.Vertical)
            {
                int buttonHeight = CalculateVerticalButtonHeight();
                // With vertical buttons, the text and the button column sit side by side. The
                // taller of the two sets the height.
                totalHeight = height > buttonHeight ? height : buttonHeight;
            }
            else
                totalHeight = height + CalculateHorizontalButtonHeight();
            if (_offerDoNotShowAgain)
                totalHeight += _fontHeight + _margin * 2;
            // The result is stored as well as returned. DetailButtonClicked and LayoutBasePanel
            // use it as the height of the upper part.
            _suggestHeight = totalHeight > _initialHeight ? totalHeight : _initialHeight;
            return _suggestHeight;
        }

        private void AdjustDialogSize()
        {
            // A width set through SetWidth is honoured as given, within the screen limits. Only
            // the height follows from it.
            if (_userWidth > 0)
            {
                // user exactly defined dialog size
                setWidthInLimits(_userWidth);
                setHeightInLimits(CalculateDialogHeight(Width));
            }
            else
            {
                // automatic adjust dialog ratio
                setWidthInLimits(_initialWidth);
                setHeightInLimits(CalculateDialogHeight(Width));
                float ratio = (float)Width / Height;
                // Each pass moves the width roughly halfway toward the target ratio, then
                // recomputes the height for that width. For example, 400x300 (1.33 < 1.8) becomes
                // 300*(1.33+2.0)/2 = 500 wide.
                while (ratio < MinRatio || ratio > MaxRatio)
                {
                    if (ratio < MinRatio)
                    {
                        // The target is MinRatio / 0.9, slightly above the bound, so the loop does
                        // not stall just under it.
                        setWidthInLimits((int)(Height * (ratio + MinRatio / SafeFactor) / 2));
                    }
                    else
                    {
                        // The dialog is not narrowed below its minimum width, even if it stays
                        // wider than MaxRatio.
                        if (Width <= _minWidth)
                            break;
                        // The target is MaxRatio * 0.9, slightly under the bound, so one step
                        // lands inside the range.
                        int tempWidth = (int)(Height * (ratio + MaxRatio * SafeFactor) / 2);
                        setWidthInLimits(tempWidth > _minWidth ? tempWidth : _minWidth);
                    }
                    setHeightInLimits(CalculateDialogHeight(Width));

                    ratio = (float)Width / Height;
                }
            }
        }

        private void setHeightInLimits(int height)
        {
            // Heights are clamped to the limits derived from the screen at class load.
            height = height < HeightMinLimit ? HeightMinLimit : height;
            height = height > HeightMaxLimit ? HeightMaxLimit : height;
            Height = height;
        }

        private void setWidthInLimits(int width)
        {
            width = width < MessageDialog.WidthMinLimit ? MessageDialog.WidthMinLimit : width;
            width = width > WidthMaxLimit ? WidthMaxLimit : width;
            Width = width;
        }

        private int CalculateBriefInfoHeight(int dialogWidth)
        {
            // Two spare lines of padding are added when there is no selection list. With a list,
            // the list's own gap provides the spacing.
            int moreLine = 2;
            if(null != _radiosButtons && _radiosButtons.Count > 0)
                moreLine = 0;
            // The usable text width excludes the icon column, the margins and any vertical button
            // column. It is floored at 1 so the division below is always defined.
            int oUsefulWidth = dialogWidth - _iconWidth - _margin * 2;
            if (_buttonAlignment == MessageDialogButtonAlignment.Vertical)
                oUsefulWidth -= _buttonWidth;
            if (oUsefulWidth < 1)
                oUsefulWidth = 1;
            // Estimated lines: wrapped lines plus one, plus padding, plus preset lines. For
            // example, a width of 1000 over 336 gives 2+1+2+1 = 6, and 6 lines at a font height of
            // 16 give 96.
            int newLines = _briefInfoWholeLength / oUsefulWidth + 1 + moreLine + _infoPresetLines;
            _briefInfoHeight = newLines * _fontHeight;
            // The text area is never shorter than the icon.
            _briefInfoHeight = _briefInfoHeight > _iconHeight ? _briefInfoHeight : _iconHeight;
            return _briefInfoHeight;
        }

        private void DetermineBriefInfoSize()
        {
            // An empty brief text leaves all text measurements at zero.
            if(string.IsNullOrEmpty(_briefInfo))
                return;
            string briefInfo = _briefInfo.Replace('\n', ' ');
            SizeF briefInfoSize = Graphics.MeasureStringWithNonspecificGraphics(briefInfo, _infoLab.Font);
            _briefInfoWholeLength = (int)(briefInfoSize.Width + 0.5);
            // The font height is taken from the single-line measurement and used as the line
            // height for every estimate.
            _fontHeight = (int)(briefInfoSize.Height + 0.5);
            string word = GetLongestWordOrFilepath(briefInfo);
            if(string.IsNullOrEmpty(word))
                return;
            briefInfoSize = Graphics.MeasureStringWithNonspecificGraphics(word, _infoLab.Font);
            // The extra 18 pixels leave room around the longest unbreakable run.
            _briefInfoMinWidth = (int)(briefInfoSize.Width + 18);
        }

        public static string GetLongestWordOrFilepath(string oneLineText)
        {
            // The longest space-separated token. Tabs and other whitespace do not split it.
            var longest_word = oneLineText.Split(' ').OrderByDescending(s => s.Length).FirstOrDefault();
            var longest_word_length = !string.IsNullOrEmpty(longest_word) ? longest_word.Length : -1;
            // A path starts at a drive letter such as C:\, or at a \ or / at the start of the text
            // or after whitespace.
            var start_anchor = "\\b[a-zA-Z]:\\\\|(?<=\\s|^)\\\\|(?<=\\s|^)/";
            var end_anchor = "\\.[a-zA-Z]+\\w+";
            // The match is lazy, so it ends at the first extension after the start, and it may
            // include spaces. For example, "C:\My Files\a.txt" is one match.
            var regex = new Regex(string.Format("({0}).*?({1})", start_anchor, end_anchor));
            var longest_filepath = regex.Matches(oneLineText).Cast<Match>().OrderByDescending(n => n.Length).FirstOrDefault();
            if (longest_filepath == null)
            {
                return longest_word;
            }
            else if (longest_filepath.Length <= longest_word_length)
            {
                return longest_word;
            }
            else
            {
                return longest_filepath.Value;
            }
        }

        private int CalculateSelectionAreaHeight(int dialogWidth)
        {
            if (null == _radiosButtons || _radiosButtons.Count < 1)
            {
                _selectionsHeight = 0;
                return _selectionsHeight;   
            }

            // A fixed 32 pixels replaces the margins here, which leaves room for the radio button
            // glyph.
            int oUsefulWidth = dialogWidth - _iconWidth - 32;
            if (_buttonAlignment == MessageDialogButtonAlignment.Vertical)
                oUsefulWidth -= _buttonWidth;
            if (oUsefulWidth < 1)
                oUsefulWidth = 1;
            if (null != _selectItemLengths && _selectItemLengths.Count > 0)
            {
                if (null == _selectItemHeights)
                    _selectItemHeights = new List<int>(_selectItemLengths.Count);
                _selectItemHeights.Clear();
                int lineCount;
                int totalLineCount = 0;
                foreach (int length in _selectItemLengths)
                {
                    // Each choice gets its wrapped lines plus 2. For example, a width of 500 over
                    // 300 usable gives 3 lines, which is 48 at a font height of 16.
                    lineCount = length / oUsefulWidth + 2;
                    _selectItemHeights.Add(lineCount * _fontHeight);
                    totalLineCount += lineCount;
                }

                // The total includes the same quarter-button gap that LayoutInfoPanel adds below
                // the list.
                _selectionsHeight = totalLineCount * _fontHeight + (_buttonMinHeight / 4);
            }
            return _selectionsHeight;
        }

        private int CalculateHorizontalButtonHeight()
        {
            if (_buttonAlignment == MessageDialogButtonAlignment.Horizontal)
                return _buttonHeight + _buttonHeight / 7;

            return 0;
        }

        private int CalculateVerticalButtonHeight()
        {
            if (_buttonAlignment == MessageDialogButtonAlignment.Vertical)
                return (int)(_numButton * _buttonHeight * 1.2);

            return 0;
        }
        
        #region Create buttons
        private void CreateOKButton()
        {
            _okButton = new Button(Message.Format("&OK"));
            _okButton.Margins = new Padding(4, 4, 4, 4);
            _okButton.Click += ButtonOKClicked;
            _okButton.KeyDown += KeyDownDelegate;

            // Whichever of these buttons is created last supplies the font used to measure button
            // text. The No, Abort, Ignore and Continue buttons do not set it.
            _buttonFont = _okButton.Font;
        }

        private void CreateYesButton()
        {
            _yesButton = new Button(Message.Format("&Yes"));
            _yesButton.Margins = new Padding(4, 4, 4, 4);
            _yesButton.Click += ButtonYesClicked;
            _yesButton.KeyDown += KeyDownDelegate;

            _buttonFont = _yesButton.Font;
        }

        private void CreateNoButton()
        {
            _noButton = new Button(Message.Format("&No"));
            _noButton.Margins = new Padding(4, 4, 4, 4);
            _noButton.Click += ButtonNoClicked;
            _noButton.KeyDown += KeyDownDelegate;
        }

        private void CreateCancelButton()
        {
            _cancelButton = new Button(Message.Format("&Cancel"));
            _cancelButton.Margins = new Padding(4, 4, 4, 4);
            _cancelButton.Click += ButtonCancelClicked;
            _cancelButton.KeyDown += KeyDownDelegate;

            _buttonFont = _cancelButton.Font;
        }

        private void CreateAbortButton()
        {
            _abortButton = new Button(Message.Format("&Abort"));
            _abortButton.Margins = new Padding(4, 4, 4, 4);
            _abortButton.Click += ButtonAbortClicked;
            _abortButton.KeyDown += KeyDownDelegate;
        }

        private void CreateRetryButton()
        {
            _retryButton = new Button(Message.Format("&Retry"));
            _retryButton.Margins = new Padding(4, 4, 4, 4);
            _retryButton.Click += ButtonRetryClicked;
            _retryButton.KeyDown += KeyDownDelegate;

            _buttonFont = _retryButton.Font;
        }

        private void CreateIgnoreButton()
        {
            _ignoreButton = new Button(Message.Format("&Ignore"));
            _ignoreButton.Margins = new Padding(4, 4, 4, 4);
            _ignoreButton.Click += ButtonIgnoreClicked;
            _ignoreButton.KeyDown += KeyDownDelegate;
        }

        private void CreateContinueButton()
        {
            _continueButton = new Button(Message.Format("&Continue"));
            _continueButton.Margins = new Padding(4, 4, 4, 4);
            _continueButton.Click += ButtonContinueClicked;
            _continueButton.KeyDown += KeyDownDelegate;
        } 
        #endregion

        #region button event handler

        private bool _closingOnButtonClicked;

        private void ButtonOKClicked(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            CloseOnButtonClicked(DialogResult.OK);
        }

        private void ButtonYesClicked(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            CloseOnButtonClicked(DialogResult.Yes);
        }

        private void ButtonNoClicked(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            CloseOnButtonClicked(DialogResult.No);
        }

        private void ButtonCancelClicked(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            CloseOnButtonClicked(DialogResult.Cancel);
        }

        private void ButtonAbortClicked(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            CloseOnButtonClicked(DialogResult.Abort);
        }

        private void ButtonRetryClicked(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            CloseOnButtonClicked(DialogResult.Retry);
        }

        private void ButtonIgnoreClicked(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            CloseOnButtonClicked(DialogResult.Ignore);
        }

        private void ButtonContinueClicked(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            // Continue reports OK, so callers cannot tell it apart from an OK button.
            CloseOnButtonClicked(DialogResult.OK);
        }

        private void CloseOnButtonClicked(DialogResult dlgResult)
        {
            // This flag marks a close caused by a button, as opposed to the window frame or
            // Escape.
            _closingOnButtonClicked = true;
            DialogResult = dlgResult;
            Close();
        }

        private void DetailButtonClicked(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            if (!_detailMode)
            {
                _detailMode = true;
                _detailButton.Text = Message.Format("Hide &Details <<");
                // Opening the details adds the detail height below the upper part. The detail box
                // itself is shown further down.
                setHeightInLimits(_suggestHeight + _suggestDetailHeight);
            }
            else if (_detailMode)
            {
                _detailMode = false;
                _detailText.Visible = false;
                _detailButton.Text = Message.Format("Show &Details >>");
                // The collapsed height adds the title bar, matching the height LayoutDialog sets
                // on first show.
                setHeightInLimits(_suggestHeight + _titleHeight);
            }

            if (_detailMode)
                _detailText.Visible = true;

            // The resize fires SizeChangedDelegate, which rebuilds the base panel with or without
            // the detail box.
            Refresh();
        }
        #endregion

        #region window event handler
        private void SizeChangedDelegate(object sender, Melmedex.UI.Toolkit.SizeChangedEventArgs args)
        {
            // This guard skips events where the size did not actually change, such as ones raised
            // by SetControl during a relayout.
            if (_latestWidth != Width || _latestHeight != Height)
            {
                _latestWidth = Width;
                _latestHeight = Height;
                if (_detailMode)
                    _suggestDetailHeight = Height - _suggestHeight;
                if (_suggestDetailHeight < _initialDetailHeight)
                    _suggestDetailHeight = _initialDetailHeight;
                LayoutInfoPanel();
                SetControl(LayoutBasePanel());
                Refresh();
            }
        }

        private void ToggledDelegate(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            RadioButton radioButton = sender as RadioButton;
            // Toggling fires for the choice being cleared as well. Only the newly checked one
            // updates the selection.
            if (null != radioButton && radioButton.IsChecked)
            {
                _selected = (int)radioButton.Tag;
            }
        }

        private void KeyDownDelegate(object sender, Melmedex.UI.Toolkit.KeyEventArgs args)
        {
            if (args.KeyCode == Keys.Escape)
            {
                // Escape sets Cancel without going through CloseOnButtonClicked, so
                // ClosingOnButtonClicked stays false.
                DialogResult = DialogResult.Cancel;
            }
        }

        private void SetDefualtButtonFocus(object sender, Melmedex.UI.Toolkit.EventArgs args)
        {
            switch (_buttons)
            {
                case MessageDialogButtons.OKCancel:
                    SetDefaultButton(_okButton, _cancelButton, null);
                    break;
                case MessageDialogButtons.AbortRetryIgnore:
                    SetDefaultButton(_abortButton, _retryButton, _ignoreButton);
                    break;
                case MessageDialogButtons.YesNoCancel:
                    SetDefaultButton(_yesButton, _noButton, _cancelButton);
                    break;
                case MessageDialogButtons.YesNo:
                    SetDefaultButton(_yesButton, _noButton, null);
                    break;
                case MessageDialogButtons.RetryCancel:
                    SetDefaultButton(_retryButton, _cancelButton, null);
                    break;
                case MessageDialogButtons.OKAbort:
                    SetDefaultButton(_okButton, _abortButton, null);
                    break;
                case MessageDialogButtons.YesNoAbort:
                    SetDefaultButton(_yesButton, _noButton, _abortButton);
                    break;
                case MessageDialogButtons.OKCancelAbort:
                    SetDefaultButton(_okButton, _cancelButton, _abortButton);
                    break;
                case MessageDialogButtons.YesNoCancelAbort:
                    // This set has four buttons, but only the first three can be chosen as the
                    // default.
                    SetDefaultButton(_yesButton, _noButton, _cancelButton);
                    break;
                case MessageDialogButtons.ContinueCancel:
                    SetDefaultButton(_continueButton, _cancelButton, null);
                    break;
                default:
                    if (null != _okButton)
                        _okButton.Focus();
                    break;
            }
        }

        private void SetDefaultButton(Button button1, Button button2, Button button3)
        {
            bool result = false;
            switch(_defaultButton)
            {
                case MessageBoxDefaultButton.BUTTON1:
                    if(null != button1)
                    {
                        button1.Focus();
                        result = true;
                    }
                    break;
                case MessageBoxDefaultButton.BUTTON2:
                    if (null != button2)
                    {
                        button2.Focus();
                        result = true;
                    }
                    break;
                case MessageBoxDefaultButton.BUTTON3:
                    if (null != button3)
                    {
                        button3.Focus();
                        result = true;
                    }
                    break;
            }
            // If the requested default button does not exist in this set, focus falls back to the
            // first button.
            if (!result)
            {
                if (null != button1)
                {
                    button1.Focus();                    
                }
            }
        }
        #endregion

        private static Rectangle getWorkingScreenArea()
        {
            // When the application is not running interactively, the empty rectangle is used.
            if (!UIManager.IsRunningInteractively)
                return Rectangle.Empty;

            // The screen holding the main window is preferred, so the limits follow that monitor
            // rather than the primary one.
            if (null != UIManager.Instance.MainWindow)
                return Screen.FindScreenFromControl(UIManager.Instance.MainWindow.Window).WorkingArea;
            return Melmedex.UI.Toolkit.Screen.PrimaryScreen.WorkingArea;
        }
    }
}
