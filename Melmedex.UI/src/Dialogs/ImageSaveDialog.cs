using System;
using System.IO;
using Melmedex.Core.Locale;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;
using Palette = Melmedex.Utilities.Palette;

namespace Melmedex.UI.Dialogs
{
    /// <summary>
    /// ImageSaveDialog is a utility dialog that helps Mechanical users to save the current
    /// image shown in results window to files. It provides PNG and BMP file type support with
    /// the capability to customize picture resolution.
    /// </summary>
    public class ImageSaveDialog : PrebuiltDialog
    {
        /// <summary>
        /// Publicly readable the current target file path to save the image.
        /// </summary>
        public string FilePath
        {
            get
            {
                // _fileName is only set through the file browser. OK stays disabled until a path
                // has been chosen there.
                return Path.Combine(_initialDir, _fileName);
            }
        }

        /// <summary>
        /// Publicly readable the selected image file type to save.
        /// </summary>
        public ImageFormat ImageFormat
        {
            get
            {
                return _imageFormat;
            }
        }

        /// <summary>
        /// Publicly readable the selected image resolution to save.
        /// </summary>
        public Size Size
        {
            get
            {
                // Indexes inside the preset range return that preset. The Custom item sits at
                // _imgRes.Length, so it falls through to the spinner values.
                int index = _widthHeightCtrl.SelectedIndex;
                if (index >= 0 && index < _imgRes.Length)
                {
                    return _imgRes[index];
                }
                else
                {
                    return new Size(_widthCtrl.Value, _heightCtrl.Value);
                }
            }
        }

        /// <summary>
        /// A utility PreviewViewer to gether all preview related functionalities.
        /// </summary>
        private class PreviewViewer : UserControl
        {
            /// <summary>
            /// The default target preview image size.
            /// </summary>
            internal static readonly Size DefaultPreviewRes = new Size(800, 600);

            private Image _previewImage;

            /// <summary>
            /// The current preview image. Once it's set it will invalidate the control
            /// to let it paint.
            /// </summary>
            public Image PreviewImage
            {
                get { return _previewImage; }
                set
                {
                    _previewImage = value;
                    Invalidate();
                }
            }

            /// <summary>
            /// Constructor
            /// </summary>
            public PreviewViewer()
            {
            }

            /// <summary>
            /// Overriding OnPaint that draw the PreviewImage.
            /// </summary>
            protected override void OnPaint(PaintEventArgs args)
            {
                // Fill the whole rectangle with background color.
                Point origin = new Point(0, 0);
                // One pixel is taken off each dimension so the frame drawn at the end stays inside
                // the bounds.
                Toolkit.Drawing.Size viewportSize = new Toolkit.Drawing.Size((args.Bounds.Width - 1), (args.Bounds.Height - 1));
                args.Graphics.FillRectangle(new SolidBrush(this.BackColor), origin.X, origin.Y, viewportSize.Width, viewportSize.Height);

                // If there is any viable image to be painted.
                if (_previewImage != null)
                {
                    // Get the size of preview block.
                    Size scaledSize = GetScaledSize(_previewImage.Size, viewportSize);

                    // Get the origin for the preview block.
                    origin.X += (int)((viewportSize.Width - scaledSize.Width) / 2.0);
                    origin.Y += (int)((viewportSize.Height - scaledSize.Height) / 2.0);
                    viewportSize = scaledSize;

                    // Draw the preview image.
                    args.Graphics.DrawImage(_previewImage, new Rectangle(origin, viewportSize));
                }

                // There is no image for preview.
                else
                {
                    // Draw the whole text.
                    Melmedex.UI.Toolkit.Drawing.SizeF textSize = args.Graphics.MeasureString(NOPREVIEWMSG, this.Font);
                    // With no image, the message is centred on the whole control and the frame
                    // covers the full viewport.
                    args.Graphics.DrawText(Pens.Black, this.Font, (this.Width - textSize.Width) / 2, (this.Height - textSize.Height) / 2, NOPREVIEWMSG);
                }

                // Draw the recatangle frame.
                args.Graphics.DrawRectangle(Pens.Black, origin.X, origin.Y, viewportSize.Width, viewportSize.Height);
            }

            /// <summary>
            /// Returns the scaled size to fit in a particular space.
            /// </summary>
            /// <param name="current">The size need to be scaled.</param>
            /// <param name="max">The max target space available.</param>
            /// <returns>The scaled size.</returns>
            private static Size GetScaledSize(Size current, Size max)
            {
                // Sizes are only ever reduced, never enlarged, and the aspect ratio is kept. For
                // example, 1920x1080 in 400x300 gives 400x225.
                double width = current.Width;
                double height = current.Height;

                if (width > max.Width)
                {
                    double wRate = ((double)max.Width) / width;
                    width = max.Width;
                    height *= wRate;
                }

                // Height is checked after the width pass, so a size still too tall is reduced
                // again. The result is truncated to whole pixels.
                if (height > max.Height)
                {
                    double hRate = ((double)max.Height) / height;
                    height = max.Height;
                    width *= hRate;
                }

                return new Size((int)width, (int)height);
            }
        }

        private static readonly string SAVEIMAGEAS = Message.Format("Save Image As");
        private static readonly string FILEPATH = Message.Format("File");
        private static readonly string UPDATE = Message.Format("Update");
        private static readonly string RESOLUTION = Message.Format("Size");
        private static readonly string CUSTOM = Message.Format("Custom");
        private static readonly string NOPREVIEWMSG = Message.Format("No image preview available");
        private static readonly string FILEFILTER = Message.Format("PNG image (*.png)|*.png|BMP image (*.bmp)|*.bmp|All files (*.*)|*.*");

        private static readonly Size[] _imgRes = new Size[]
        {
            new Size(  640,  480),
            new Size(  800,  600),
            new Size( 1024,  768),
            new Size( 1280,  720),
            new Size( 1280, 1024),
            new Size( 1400, 1120),
            new Size( 1600, 1400),
            // From http://en.wikipedia.org/wiki/List_of_common_resolutions
            new Size( 1920, 1080),
            new Size( 2048, 1536),
            new Size( 3840, 2160),
            new Size( 7680, 4320)
        };

        /// <summary>
        /// Index 7 of _imgRes is 1920x1080, so change this value if the list is reordered.
        /// </summary>
        private static readonly int _defaultResIndex = 7; // the default image resolution is 1920x1080
        private TableLayoutPanelObsolete _tableLayout;
        private TextBox _fileNameCtrl;
        private Button _openFileBrowserCtrl;
        private PreviewViewer _previewCtrl;
        private ComboBox _widthHeightCtrl;
        private NumericUpDown _widthCtrl;
        private NumericUpDown _heightCtrl;
        private Button _customUpdateCtrl;
        private string _fileName;
        private string _initialDir;
        private DrawImageDelegate _drawImageDel;
        private Size _lastUpdateSize = new Size(0, 0);
        private ImageFormat _imageFormat = ImageFormat.PNG;

        /// <summary>
        /// Initiates a new ImageSaveDialog
        /// </summary>
        /// <param name="initialDirectory">the default working directory of the dialog</param>
        /// <param name="drawImageDel">The delegate to draw the image based on the resolution</param>
        public ImageSaveDialog(string initialDirectory, DrawImageDelegate drawImageDel)
            : base(DialogButtons.OK)
        {
            // Initiate class members.
            _tableLayout = new TableLayoutPanelObsolete();
            _initialDir = initialDirectory;
            this.Width = 500;
            this.Height = 400;

            // Add rows and columns.
            _tableLayout.AddRow(SizeType.Absolute, 10);
            _tableLayout.AddRow(SizeType.Absolute, 29);
            _tableLayout.AddRow(SizeType.Absolute, 10);
            _tableLayout.AddRow(SizeType.Absolute, 29);
            _tableLayout.AddRow(SizeType.Absolute, 10);
            // The preview row takes whatever height the fixed rows leave.
            _tableLayout.AddRow(SizeType.Relative, 100); // preview
            _tableLayout.AddRow(SizeType.Absolute, 10);

            _tableLayout.AddColumn(SizeType.Absolute, 10);
            _tableLayout.AddColumn(SizeType.Absolute, 80);
            _tableLayout.AddColumn(SizeType.Absolute, 10);
            _tableLayout.AddColumn(SizeType.Absolute, 90);
            _tableLayout.AddColumn(SizeType.Absolute, 10);
            _tableLayout.AddColumn(SizeType.Absolute, 90);
            _tableLayout.AddColumn(SizeType.Absolute, 10);
            _tableLayout.AddColumn(SizeType.Absolute, 90);
            _tableLayout.AddColumn(SizeType.Absolute, 10);
            _tableLayout.AddColumn(SizeType.Relative, 100);
            _tableLayout.AddColumn(SizeType.Absolute, 10);
            _tableLayout.AddColumn(SizeType.Absolute, 30);
            _tableLayout.AddColumn(SizeType.Absolute, 10);

            this.Text = SAVEIMAGEAS;

            // Add controls.
            Label fileLabel = new Label(FILEPATH);
            fileLabel.Alignment = Alignment.VerticallyCentered;
            _tableLayout.SetCell(fileLabel, 1, 1);

            _fileNameCtrl = new TextBox(initialDirectory);
            // The path can only be changed through the browse button, never by typing.
            _fileNameCtrl.Enabled = false;
            _fileNameCtrl.BackColor = Palette.White;
            _tableLayout.SetCell(_fileNameCtrl, 1, 3, 1, 7);

            _openFileBrowserCtrl = new Button("...");
            _openFileBrowserCtrl.Click += OpenFileBrowser_Click;
            _tableLayout.SetCell(_openFileBrowserCtrl, 1, 11);

            Label resLabel = new Label(RESOLUTION);
            resLabel.Alignment = Alignment.VerticallyCentered;
            _tableLayout.SetCell(resLabel, 3, 1);

            // Add preset sizes.
            _widthHeightCtrl = new ComboBox();
            foreach (Size size in _imgRes)
            {
                _widthHeightCtrl.AddItem(string.Format("{0}x{1}", size.Width, size.Height));
            }
            // Custom is appended after the presets, so its index equals _imgRes.Length.
            _widthHeightCtrl.AddItem(CUSTOM);
            _widthHeightCtrl.SelectedIndex = _defaultResIndex;
            _widthHeightCtrl.SelectionChanged += WidthHeight_CurrentSelectionChanged;

            _tableLayout.SetCell(_widthHeightCtrl, 3, 3);

            _widthCtrl = new NumericUpDown();
            // The spinner minimum is the smallest preset. This matches the limit applied in
            // ValidResolution.
            _widthCtrl.Minimum = _imgRes[0].Width;
            _widthCtrl.Maximum = int.MaxValue;
            _widthCtrl.Value = _imgRes[_defaultResIndex].Width;
            _tableLayout.SetCell(_widthCtrl, 3, 5);
            // The spinners and the Update button stay hidden unless Custom is selected.
            _widthCtrl.Hide();

            _heightCtrl = new NumericUpDown();
            _heightCtrl.Minimum = _imgRes[0].Height;
            _heightCtrl.Maximum = int.MaxValue;
            _heightCtrl.Value = _imgRes[_defaultResIndex].Height;
            _tableLayout.SetCell(_heightCtrl, 3, 7);
            _heightCtrl.Hide();

            _customUpdateCtrl = new Button(UPDATE);
            _customUpdateCtrl.Click += RefreshPreviewCtrl_Click;
            _customUpdateCtrl.Hide();
            _tableLayout.SetCell(_customUpdateCtrl, 3, 9, 1, 3);

            // Add image preview window.
            _previewCtrl = new PreviewViewer();
            _tableLayout.SetCell(_previewCtrl, 5, 1, 1, 11);

            // Add Delegate
            _drawImageDel = drawImageDel;

            // Render the preview immediate after popping out the dialog.
            RefreshPreviewImage();

            // Disable the OK button at the first place.
            OkButton.Enabled = false;

            // Finish
            this.SetControl(_tableLayout);
        }

        /// <summary>
        /// Validates the resolution of the PreviewViewer
        /// </summary>
        /// <param name="p_size"></param>
        /// <returns></returns>
        private bool ValidResolution(Size p_size)
        {
            // Both dimensions must reach the smallest preset, 640x480. The 0x0 size used when
            // nothing matches therefore never draws.
            return p_size.Width >= _imgRes[0].Width && p_size.Height >= _imgRes[0].Height;
        }

        /// <summary>
        /// Event dispatcher to re-paint the PreviewViewer
        /// </summary>
        private void RefreshPreviewCtrl_Click(object sender, System.EventArgs args)
        {
            RefreshPreviewImage();
        }

        /// <summary>
        /// Repaint the image based on the new resolution
        /// </summary>
        private void RefreshPreviewImage()
        {
            // Get the user specified size.
            Size p_targetSize = new Size(0, 0);
            // The selection is recognised as Custom by its localised display text.
            if (_widthHeightCtrl.SelectedText == CUSTOM)
            {
                p_targetSize.Width = _widthCtrl.Value;
                p_targetSize.Height = _heightCtrl.Value;
            }
            else if (_widthHeightCtrl.SelectedIndex < _imgRes.Length)
            {
                p_targetSize = _imgRes[_widthHeightCtrl.SelectedIndex];
            }

            // Generate a preview image in a preset size.
            if (ValidResolution(p_targetSize) == true && _lastUpdateSize.Equals(p_targetSize) == false)
            {
                // Generate the image and preview.
                string tmpImgFile = null;
                if (_drawImageDel != null)
                {
                    // Generate a image first.
                    tmpImgFile = _drawImageDel(p_targetSize);

                    // Get it into the PreviewViewer if it's valid.
                    if (string.IsNullOrEmpty(tmpImgFile) == false)
                    {
                        // Load the tmp image.
                        Image tmpImg = Toolkit.Image.FromStream(new MemoryStream(File.ReadAllBytes(tmpImgFile)));
                        Image oldImg = _previewCtrl.PreviewImage;
                        // Set the preview image
                        _previewCtrl.PreviewImage = tmpImg;
                        if (oldImg != null)
                        {
                            oldImg.Dispose();
                        }
                        // Set the update status.
                        _lastUpdateSize = p_targetSize;
                    }
                }
            }
        }

        /// <summary>
        /// Event dispatcher based on the text change
        /// </summary>
        private void WidthHeight_CurrentSelectionChanged(object sender, ComboBoxSelectionChangedEventArgs args)
        {
            if (_widthHeightCtrl.SelectedText == CUSTOM)
            {
                _widthCtrl.Show();
                _heightCtrl.Show();
                _customUpdateCtrl.Show();
            }
            else
            {
                _widthCtrl.Hide();
                _heightCtrl.Hide();
                _customUpdateCtrl.Hide();
            }

            // Do the preview.
            RefreshPreviewImage();
        }

        /// <summary>
        /// Open up the OS Save File Dialog
        /// </summary>
        private void OpenFileBrowser_Click(object sender, Toolkit.EventArgs args)
        {
            string p_path = null;

            // Show the OS save dialog to allow users to specify the path/filename for the target image.
            if (FileDialog.ShowSaveDialog(
                UIManager.Instance.MainWindow.Window/*Window owner*/,
                _initialDir,
                FILEFILTER,
                _imageFormat == ImageFormat.PNG ? 0 : 1,
                out p_path,
                Message.Format("Save As"),
                Path.GetFileNameWithoutExtension(_fileName)) == DialogResult.OK)
            {
                // Update the file type.
                _fileName = Path.GetFileName(p_path);
                _fileNameCtrl.Text = p_path;
                // The directory is remembered for the next browse and for FilePath.
                _initialDir = Path.GetDirectoryName(p_path);
                _imageFormat = GetFileType(p_path);

                // Validate the input filename.
                if (string.IsNullOrEmpty(p_path) == false)
                {
                    if (string.IsNullOrEmpty(_initialDir))
                    {
                        // A bare file name with no directory is treated as relative to the current
                        // directory.
                        _initialDir = ".";
                    }

                    // Either read-only case shows an error and disables OK until another path is
                    // chosen.
                    if (FileSystem.IsReadOnly(_initialDir))
                    {
                        string message = Message.Format("Your specified directory is read-only. Path:  {0}", _initialDir);
                        MessageDialog msgDlg = new MessageDialog(Core.Messaging.MessageType.Error, message);
                        msgDlg.ShowDialog();

                        this.OkButton.Enabled = false;
                    }
                    else if (File.Exists(p_path) && FileSystem.IsReadOnly(p_path))
                    {
                        string message = Message.Format("Your specified file is read-only. Path:  {0}", p_path);
                        MessageDialog msgDlg = new MessageDialog(Core.Messaging.MessageType.Error, message);
                        msgDlg.ShowDialog();

                        this.OkButton.Enabled = false;
                    }
                    else
                    {
                        this.OkButton.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the image file type based on the file extention provided.
        /// </summary>
        /// <param name="p_path">the intput file path or filename</param>
        /// <returns>the image file type</returns>
        private ImageFormat GetFileType(string p_path)
        {
            // Only the text after the last dot is compared. A path without a dot compares the
            // whole string.
            int dotIndex = p_path.LastIndexOf('.') + 1;
            if (p_path.Substring(dotIndex).ToLowerInvariant() == "bmp")
            {
                // Anything other than "bmp", including extensions chosen under All files, is saved
                // as PNG.
                return ImageFormat.BMP;
            }

            // Defaule format.
            return ImageFormat.PNG;
        }

        /// <summary>
        /// A helper method to show a Image Save Dialog.
        /// </summary>
        /// <param name="selectedFile">An out parameter specifying the filename.</param>
        /// <param name="fileType">An out parameter specifying the file type.</param>
        /// <param name="size">An out parameter specifying the image resolution.</param>
        /// <returns>
        /// The result of dialog box.
        /// </returns>
        public static DialogResult ShowImageSaveDialog(string initialDirectory, DrawImageDelegate drawImageDel, out string selectedFile, out ImageFormat fileType, out Size p_size)
        {
            // Initiate the default return values.
            selectedFile = string.Empty;
            // These defaults are what the caller receives when the dialog is not confirmed with
            // OK.
            fileType = ImageFormat.PNG;
            p_size = new Size();

            // Construct the dialog and let the user pick the image path and preference.
            ImageSaveDialog dlg = new ImageSaveDialog(initialDirectory, drawImageDel);
            DialogResult result = dlg.ShowDialog(UIManager.Instance.MainWindow.Window /*Window owner*/);

            // Retrieve the access back to the meta data helping to sava the image.
            if (result == DialogResult.OK)
            {
                selectedFile = dlg.FilePath;
                fileType = dlg.ImageFormat;
                p_size = dlg.Size;
            }

            // Return the result.
            return result;
        }


        /// <summary>
        /// The delegate to draw the image to a specified size.
        /// </summary>
        /// <param name="size">The resolution for the target image.</param>
        /// <returns>Return the path of temporary file.</returns>
        public delegate string DrawImageDelegate(Size size);
    }
}
