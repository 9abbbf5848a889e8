/*
 * Shows a modal dialog that asks the user whether to take part in a usage-data program, shows the
 * privacy notice in two HTML panes, and saves the choice. The constructor builds the controls and
 * then preselects a radio button from the stored configuration, remembering that starting value.
 * When the dialog closes with OK, OnClosed compares the new choice with the starting value. Only a
 * change from yes to no sends an opt-out record through the data service, and the service is
 * started and stopped around the send if it was not already running. Key presses on every child
 * control are routed to OnKeyDown, so Escape and F1 behave the same wherever focus is.
 */
namespace Melmedex.UI.Dialogs
{
    using Locale = Melmedex.Core.Locale;
    using Message = Melmedex.Core.Locale.Message;
    using Collections = Melmedex.Utilities.Collections;
    /// <summary>
    ///     Dialog asking to join Melmedex Product Improvement Program and displaying privacy policy.
    /// </summary>
    public class ProductImprovementProgramDialog : Toolkit.Dialog
    {
        /// <summary>
        /// Fixed starting sizes: when the Qt toolkit is in use the dialog is 525 by 380 instead of
        /// 525 by 500, as chosen in GetInitialWindowSize.
        /// </summary>
        private static int _WINDOW_WIDTH = 525;
        private static int _WINDOW_HEIGHT = 500;

        private static int _WINDOW_WIDTH_QT = 525;
        private static int _WINDOW_HEIGHT_QT = 380;

        Toolkit.TableLayoutPanel _tableLayoutPanel = null;
        Toolkit.HtmlViewer _htmlViewerTop = null;
        Toolkit.HtmlViewer _htmlViewerBottom = null;
        Toolkit.RadioButton _radioButtonYes = null;
        Toolkit.RadioButton _radioButtonNo = null;
        Toolkit.Button _okButton = null;

        private readonly Melmedex.Utilities.Apip.IApipConfiguration _apipConfiguration;
        /// <summary>
        /// Whether the dialog was opened at startup; this only selects which value is sent with an
        /// opt-out record.
        /// </summary>
        private readonly bool _onStartUp;
        /// <summary>
        /// The choice shown when the dialog opened, kept so that OnClosed can tell an actual
        /// opt-out from an unchanged "No".
        /// </summary>
        private bool _originalUserOptInSetting;

        private ProductImprovementProgramDialog(Melmedex.Utilities.Apip.IApipConfiguration apipConfiguration, bool onStartUp)
        {
            _apipConfiguration = apipConfiguration;
            _onStartUp = onStartUp;
            // The resizable and close-button style is applied only when not running under KDE4;
            // otherwise the toolkit default style is kept.
            if (!Utilities.ApplicationConfiguration.DefaultConfiguration.IsRunningKDE4)
            {
                Style = Toolkit.DialogStyle.Resizable | Toolkit.DialogStyle.CloseButton;
            }
            Size = GetInitialWindowSize();
            Text = Message.Format("Melmedex Product Improvement Program");

            // PopulateDialog must run before UpdateRadioButtonsWithCurrentSettings, because the
            // radio buttons it checks are created there and are null until then.
            PopulateDialog();
            UpdateRadioButtonsWithCurrentSettings();
        }

        private void UpdateRadioButtonsWithCurrentSettings()
        {
            // "No" is preselected only when a saved user setting exists and the configuration says
            // not to show the program as enabled. In every other case, including when no setting
            // has been saved yet, "Yes" is preselected.
            if (_apipConfiguration.HasUserConfiguration &&
                !_apipConfiguration.ShowAsEnabledInDialog)
            {
                _radioButtonNo.IsChecked = true;
                _originalUserOptInSetting = false;
            }
            else
            {
                _radioButtonYes.IsChecked = true;
                _originalUserOptInSetting = true;
            }
        }

        /// <summary>
        ///     Opens the "Melmedex Product Improvement Program" dialog.
        /// </summary>
        public static void ShowProductImprovementProgramDialog(Melmedex.Utilities.Apip.IApipConfiguration apipConfiguration, bool onStartUp = false)
        {
            Toolkit.Window window = UIManager.Instance.MainWindow.Window;

            // The working area of the screen that holds the main window is used, so the dialog is
            // centred on that monitor, excluding areas such as the taskbar.
            Toolkit.Drawing.Rectangle screenArea = Toolkit.Screen.FindScreenFromControl(window).WorkingArea;

            ProductImprovementProgramDialog dialog = new ProductImprovementProgramDialog(apipConfiguration, onStartUp);
            // The location and focus are set before ShowDialog, which returns only when the dialog
            // is closed.
            dialog.Location = new Toolkit.Drawing.Point(
                 screenArea.X + (screenArea.Width - dialog.Size.Width) / 2,
                 screenArea.Y + (screenArea.Height - dialog.Size.Height) / 2);
            // The location is the centre of the working area minus half the dialog size, using
            // integer division. For example, an area at X 0 with width 1920 and a dialog width of
            // 525 gives (1920 - 525) / 2 = 697.
            dialog.Focus();
            dialog.ShowDialog(window);
        }

        protected override void OnClosed(Toolkit.EventArgs args)
        {
            base.OnClosed(args);
            // Settings are saved only when DialogResult is OK. Escape or the close button leave it
            // unset, so the stored configuration is not changed.
            if (DialogResult == Toolkit.DialogResult.OK)
            {
                bool newUserOptInSetting = _radioButtonYes.IsChecked;
                // True only for a change from yes to no. Starting at Yes and picking No sends the
                // opt-out record. Keeping No, or switching from No to Yes, only saves the setting.
                bool userGenuinelyOptedOut = newUserOptInSetting != _originalUserOptInSetting && !newUserOptInSetting;
                if (userGenuinelyOptedOut)
                {
                    sendOptOutDataToApip();
                }
                _apipConfiguration.SaveUserSetting(newUserOptInSetting);
            }
        }

        private void sendOptOutDataToApip()
        {
            Melmedex.Utilities.Apip.IApipService apipService = Core.Commands.CurrentContext.AsQueryContext.ApipService;
            // Remembers whether this method started the service, so it stops only a service it
            // started itself and leaves one that was already running alone.
            bool startAndStopApipService = !apipService.IsStarted;
            if (!apipService.IsStarted)
            {
                apipService.Start();
            }

            try
            {
                const string UserOptOutAnalyticTypeName = "Analytics.UserOptOut";
                // The data value records where the dialog was opened from: at startup or from the
                // help menu.
                if (_onStartUp)
                {
                    apipService.AddData(UserOptOutAnalyticTypeName, "StartUpDialog");
                }
                else
                {
                    apipService.AddData(UserOptOutAnalyticTypeName, "HelpMenuDialog");
                }
                apipService.Send(UserOptOutAnalyticTypeName, false);
            }
            finally
            {
                // Runs in finally, so a service started here is stopped even if AddData or Send
                // throws.
                if (startAndStopApipService)
                {
                    apipService.Stop();
                }
            }
        }

        protected override void OnKeyDown(Toolkit.KeyEventArgs args)
        {
            switch (args.KeyCode)
            {
                case Toolkit.Keys.Escape:
                    Close();
                    break;

                case Toolkit.Keys.F1:
                    // The busy cursor is shown while help opens and is then set to the default
                    // cursor, not to whatever cursor was showing before.
                    Toolkit.Cursor.Current = Toolkit.Cursors.Busy;
                    Help.ShowHelp("wb2_help");
                    Toolkit.Cursor.Current = Toolkit.Cursors.Default;
                    break;
            }
            // The base handler still runs after Escape or F1, and for every other key.
            base.OnKeyDown(args);
        }

        private Toolkit.Drawing.Size GetInitialWindowSize()
        {
            int width = 0;
            int height = 0;
            if (Toolkit.Application.IsUsingQt)
            {
                width = _WINDOW_WIDTH_QT;
                height = _WINDOW_HEIGHT_QT;
            }
            else
            {
                width = _WINDOW_WIDTH;
                height = _WINDOW_HEIGHT;
            }
            return new Toolkit.Drawing.Size(width, height);
        }

        private void PopulateDialog()
        {
            _tableLayoutPanel = new Toolkit.TableLayoutPanel();
            // Five columns: 30-pixel margins on both sides and three equal relative columns
            // between them. Five rows: a 70-weight row for the top text, two 25-pixel rows for the
            // radio buttons, a 30-weight row for the bottom text, and a 25-pixel row for OK. The
            // two relative rows share the height left after 75 fixed pixels in a 70 to 30 ratio.
            _tableLayoutPanel.Columns.Add(Toolkit.TableLayoutSizeType.Absolute, 30);
            _tableLayoutPanel.Columns.Add(Toolkit.TableLayoutSizeType.Relative, 33);
            _tableLayoutPanel.Columns.Add(Toolkit.TableLayoutSizeType.Relative, 33);
            _tableLayoutPanel.Columns.Add(Toolkit.TableLayoutSizeType.Relative, 33);
            _tableLayoutPanel.Columns.Add(Toolkit.TableLayoutSizeType.Absolute, 30);
            _tableLayoutPanel.Rows.Add(Toolkit.TableLayoutSizeType.Relative, 70);
            _tableLayoutPanel.Rows.Add(Toolkit.TableLayoutSizeType.Absolute, 25);
            _tableLayoutPanel.Rows.Add(Toolkit.TableLayoutSizeType.Absolute, 25);
            _tableLayoutPanel.Rows.Add(Toolkit.TableLayoutSizeType.Relative, 30);
            _tableLayoutPanel.Rows.Add(Toolkit.TableLayoutSizeType.Absolute, 25);
            // This and the other KeyDown handlers forward to OnKeyDown, so Escape and F1 still
            // work when a child control has focus.
            _tableLayoutPanel.KeyDown += _tableLayoutPanel_KeyDown;

            _htmlViewerTop = new Toolkit.HtmlViewer();
            _htmlViewerTop.BackColor = BackColor;
            _htmlViewerTop.ForeColor = ForeColor;
            // The inner control gets the background colour as well as the viewer itself, so the
            // top pane matches the dialog background.
            _htmlViewerTop.InternalControl.BackColor = BackColor;
            _htmlViewerTop.LinkClicked += new Toolkit.HtmlViewerLinkClickedEventDelegate(_htmlViewer_LinkClicked);
            _htmlViewerTop.KeyDown += _htmlViewer_KeyDown;

            _htmlViewerBottom = new Toolkit.HtmlViewer();
            _htmlViewerBottom.BackColor = _tableLayoutPanel.BackColor;
            _htmlViewerBottom.ForeColor = _tableLayoutPanel.ForeColor;
            _htmlViewerBottom.LinkClicked += new Toolkit.HtmlViewerLinkClickedEventDelegate(_htmlViewer_LinkClicked);
            _htmlViewerBottom.KeyDown += _htmlViewer_KeyDown;

            // LoadMessage needs both viewers to exist already, because it sets their Html.
            LoadMessage();

            _radioButtonYes = new Toolkit.RadioButton(Message.Format("Yes, I am willing to participate in the Melmedex Product Improvement Program."));
            _radioButtonYes.KeyDown += _radioButtonKeyDown;

            _radioButtonNo = new Toolkit.RadioButton(Message.Format("No, I would not like to participate."));
            _radioButtonNo.KeyDown += _radioButtonKeyDown;

            _okButton = new Toolkit.Button(Message.Format("&OK"));
            _okButton.Click += new Toolkit.EventDelegate(_okButton_Click);
            AcceptButton = _okButton;


            // The first index selects the row matching the row definitions above. The two HTML
            // panes and the radio buttons span columns, and OK sits alone in the middle column of
            // the last row.
            _tableLayoutPanel.Controls.Add(_htmlViewerTop, 0, 0, 1, 5);
            _tableLayoutPanel.Controls.Add(_radioButtonYes, 1, 1, 1, 4);
            _tableLayoutPanel.Controls.Add(_radioButtonNo, 2, 1, 1, 4);
            _tableLayoutPanel.Controls.Add(_htmlViewerBottom, 3, 0, 1, 5);
            _tableLayoutPanel.Controls.Add(_okButton, 4, 2);

            SetControl(_tableLayoutPanel);
        }


        private void LoadMessage()
        {
            // Braces are doubled so that string.Format leaves them as literal CSS braces. The font
            // size is two less than the dialog font height, so a height of 15 gives 13.
            string style = string.Format("<style>body{{font-size: {0}; font-family: {1}}}</style>", Font.Height - 2, Font.FamilyName);

            // Top message
            string topMessage = Message.Format(@"<body bgcolor=""#F0F0F0""><center><h3>Melmedex Product Improvement Program</h3></center>" +
                        "<p>Melmedex Product Improvement Program helps improve Melmedex products.  Participating in this program is like filling out a survey.  Without interrupting your work, the software reports anonymous usage information such as errors, machine and solver statistics, features used, etc. to Melmedex.  We never use the data to identify or contact you.</p>" +
                        "<p>The data does NOT contain:</p><ul><li>Any personally identifiable information including names, IP address, file names, part names etc.</li><li>Any information about your geometry or design specific inputs.</li></ul>" +
                        "<p>You can stop participation at any time.  To change your selection go to Help >> Melmedex Product Improvement Program.</p></body>");

            // The same style block is put in front of both messages so the two panes share one
            // font.
            _htmlViewerTop.Html = style + topMessage;

            // Bottom message
            string bottomMessage = Message.Format("<body bgcolor=\"#F0F0F0\">" +
                                                 "For more information about the Melmedex Privacy Policy, please check:" +
                                                 "<p>" +
                                                 "<center><a href=\"http://www.melmedex.com/privacy\">http://www.melmedex.com/privacy</a></center>" +
                                                 "</p>" +
                                                 "</body>");

            _htmlViewerBottom.Html = style + bottomMessage;
        }

        private void _htmlViewer_LinkClicked(object sender, Toolkit.HtmlViewerLinkClickedEventArgs args)
        {
            if (args.URL.Contains(Help.DefaultTutorialLocation))
            {
                UIManager.Instance.OpenURL(Help.TutorialLocation);
            }
            else if (args.URL.StartsWith("http://") || args.URL.StartsWith("mailto:"))
            {
                UIManager.Instance.OpenURL(args.URL);
            }
            else
            {
                Help.ShowHelp(args.URL);
            }
        }

        private void _tableLayoutPanel_KeyDown(object sender, Toolkit.KeyEventArgs args)
        {
            OnKeyDown(args);
        }

        private void _htmlViewer_KeyDown(object sender, Toolkit.KeyEventArgs args)
        {
            OnKeyDown(args);
        }

        private void _radioButtonKeyDown(object sender, Toolkit.KeyEventArgs args)
        {
            OnKeyDown(args);
        }

        private void _okButton_Click(object sender, Toolkit.EventArgs args)
        {
            // If neither radio button is checked, the dialog closes without OK, so OnClosed saves
            // nothing.
            if (_radioButtonYes.IsChecked || _radioButtonNo.IsChecked)
            {
                DialogResult = Toolkit.DialogResult.OK;
            }
            Close();
        }

    }
}
