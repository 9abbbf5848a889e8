/*
 * Builds every toolkit object for the Windows Forms backend: each IUIFactory method constructs a
 * new object and returns it through its interface type, passing any arguments to the constructor
 * unchanged. Widgets, dialogs, menus and layout types come from the SWF namespace, while images,
 * icons, fonts, pens, brushes, regions, paths, string formats and graphics come from the SD
 * namespace, and font metrics from SWF.Drawing. No instance is cached or shared, so two calls
 * always give two objects, and no method checks its arguments. The one member that builds nothing
 * is newWebBrowser, which throws.
 */
namespace Melmedex.UI.Toolkit.SWF
{
    public class UIFactory : Melmedex.UI.Toolkit.Interfaces.IUIFactory
    {

        #region IUIFactory Members

        /// <summary>
        /// Returns a fresh Application each time; the factory holds no reference to it, so calling
        /// this twice yields two independent objects.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.IApplication newApplication()
        {
            return new Melmedex.UI.Toolkit.SWF.Application();
        }

        /// <summary>
        /// The Window constructor builds its own form, tool-strip container and status bar, so this
        /// call already creates native Windows Forms objects.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.IWindow newWindow()
        {
            return new Melmedex.UI.Toolkit.SWF.Window();
        }

        /// <summary>
        /// Takes no arguments; everything about the box is left to its own constructor's defaults.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.IMessageBox newMessageBox()
        {
            return new Melmedex.UI.Toolkit.SWF.MessageBox();
        }

        /// <summary>
        /// Context menu, menu, menu item and separator are four separate types, each created here
        /// with no arguments and not attached to one another.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.IContextMenu newContextMenu()
        {
            return new Melmedex.UI.Toolkit.SWF.ContextMenu();
        }

        public Melmedex.UI.Toolkit.Interfaces.IMenu newMenu()
        {
            return new Melmedex.UI.Toolkit.SWF.Menu();
        }

        public Melmedex.UI.Toolkit.Interfaces.IMenuItem newMenuItem()
        {
            return new Melmedex.UI.Toolkit.SWF.MenuItem();
        }

        public Melmedex.UI.Toolkit.Interfaces.IMenuSeparator newMenuSeparator()
        {
            return new Melmedex.UI.Toolkit.SWF.MenuSeparator();
        }

        public Melmedex.UI.Toolkit.Interfaces.IButton newButton()
        {
            return new Melmedex.UI.Toolkit.SWF.Button();
        }

        public Melmedex.UI.Toolkit.Interfaces.ITreeView newTreeView()
        {
            return new Melmedex.UI.Toolkit.SWF.TreeView();
        }

        /// <summary>
        /// The three image overloads differ only in what they forward: nothing, a toolkit Size, or
        /// a file path; all three build the SD Image type, not an SWF type.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.Drawing.IImage newImage()
        {
            return new Melmedex.UI.Toolkit.SD.Image();
        }

        public Melmedex.UI.Toolkit.Interfaces.Drawing.IImage newImage(Melmedex.UI.Toolkit.Drawing.Size size)
        {
            return new Melmedex.UI.Toolkit.SD.Image(size);
        }

        public Melmedex.UI.Toolkit.Interfaces.Drawing.IImage newImage(string filePath)
        {
            // The path is forwarded as given; whether it is resolved, checked or opened now or
            // later depends on the Image constructor.
            return new Melmedex.UI.Toolkit.SD.Image(filePath);
        }

        /// <summary>
        /// The vertical and horizontal variants share one SplitContainer type and differ only in
        /// the boolean: true here, false in newHSplitContainer.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.ISplitContainer newVSplitContainer()
        {
            return new Melmedex.UI.Toolkit.SWF.SplitContainer(true);
        }

        public Melmedex.UI.Toolkit.Interfaces.ISplitContainer newHSplitContainer()
        {
            return new Melmedex.UI.Toolkit.SWF.SplitContainer(false);
        }

        /// <summary>
        /// The UserControl constructor hooks its preferred-size and mnemonic events and initializes
        /// the control, so the returned object is ready for SetCallbackObject and SetLayout.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.IUserControl newUserControl()
        {
            return new Melmedex.UI.Toolkit.SWF.UserControl();
        }

        public Melmedex.UI.Toolkit.Interfaces.IGraphicsControl newGraphicsControl()
        {
            return new Melmedex.UI.Toolkit.SWF.GraphicsControl();
        }

        public Melmedex.UI.Toolkit.Interfaces.IFileDialog newFileDialog()
        {
            return new Melmedex.UI.Toolkit.SWF.FileDialog();
        }

        public Melmedex.UI.Toolkit.Interfaces.IFolderBrowserDialog newFolderBrowserDialog()
        {
            return new Melmedex.UI.Toolkit.SWF.FolderBrowserDialog();
        }

        /// <summary>
        /// GLControl(format) builds its SWFGLControl with this format; unlike GLControl's
        /// parameterless constructor, no GLFormat.DefaultFormat() fallback is applied here, so the
        /// caller chooses the format.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.IGLControl newGLControl(GLFormat format)
        {
            return new Melmedex.UI.Toolkit.SWF.GLControl(format);
        }

        public Melmedex.UI.Toolkit.Interfaces.IGridControl newGridControl()
        {
            return new Melmedex.UI.Toolkit.SWF.GridControl();
        }

        /// <summary>
        /// Both region overloads build the SD Region: one from nothing, one from an IGraphicsPath
        /// that is passed through without a type check here.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.Drawing.IRegion newRegion()
        {
            return new Melmedex.UI.Toolkit.SD.Region();
        }

        public Melmedex.UI.Toolkit.Interfaces.Drawing.IRegion newRegion(Melmedex.UI.Toolkit.Interfaces.Drawing.IGraphicsPath path)
        {
            return new Melmedex.UI.Toolkit.SD.Region(path);
        }

        /// <summary>
        /// Pens and solid brushes take a toolkit Color, not a System.Drawing color; any conversion
        /// happens inside the SD types.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.Drawing.IPen newPen(Melmedex.Utilities.Color color)
        {
            return new Melmedex.UI.Toolkit.SD.Pen(color);
        }

        public Melmedex.UI.Toolkit.Interfaces.Drawing.ISolidBrush newSolidBrush(Melmedex.Utilities.Color color)
        {
            return new Melmedex.UI.Toolkit.SD.SolidBrush(color);
        }

        /// <summary>
        /// The two linear gradient overloads accept integer Point or floating PointF endpoints;
        /// both forward points and colors in the same order to the matching SD constructor.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.Drawing.ILinearGradientBrush newLinearGradientBrush(Melmedex.UI.Toolkit.Drawing.Point point1, Melmedex.UI.Toolkit.Drawing.Point point2, Melmedex.Utilities.Color color1, Melmedex.Utilities.Color color2)
        {
            return new Melmedex.UI.Toolkit.SD.LinearGradientBrush(point1, point2, color1, color2);
        }

        public Melmedex.UI.Toolkit.Interfaces.Drawing.ILinearGradientBrush newLinearGradientBrush(Melmedex.UI.Toolkit.Drawing.PointF point1, Melmedex.UI.Toolkit.Drawing.PointF point2, Melmedex.Utilities.Color color1, Melmedex.Utilities.Color color2)
        {
            return new Melmedex.UI.Toolkit.SD.LinearGradientBrush(point1, point2, color1, color2);
        }

        /// <summary>
        /// The radius is an int, so a fractional radius can't be expressed through this factory.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.Drawing.IRadialGradientBrush newRadialGradientBrush(Melmedex.UI.Toolkit.Drawing.Point centerPoint, int radius, Melmedex.UI.Toolkit.Drawing.Point focalPoint, Melmedex.Utilities.Color startColor, Melmedex.Utilities.Color endColor)
        {
            return new Melmedex.UI.Toolkit.SD.RadialGradientBrush(centerPoint, radius, focalPoint, startColor, endColor);
        }

        /// <summary>
        /// A path made here can be passed to newRegion(IGraphicsPath) above.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.Drawing.IGraphicsPath newGraphicsPath()
        {
            return new Melmedex.UI.Toolkit.SD.GraphicsPath();
        }

        public Melmedex.UI.Toolkit.Interfaces.IRichTextBox newRichTextBox()
        {
            return new Melmedex.UI.Toolkit.SWF.RichTextBox();
        }

        /// <summary>
        /// Tab control and tab are built separately; this factory does not attach a new tab to any
        /// tab control.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.ITabControl newTabControl()
        {
            return new Melmedex.UI.Toolkit.SWF.TabControl();
        }

        public Melmedex.UI.Toolkit.Interfaces.ITab newTab()
        {
            return new Melmedex.UI.Toolkit.SWF.Tab();
        }

        public Melmedex.UI.Toolkit.Interfaces.ILabel newLabel()
        {
            return new Melmedex.UI.Toolkit.SWF.Label();
        }

        public Melmedex.UI.Toolkit.Interfaces.IHtmlViewer newHtmlViewer()
        {
            return new Melmedex.UI.Toolkit.SWF.HtmlViewer();
        }

        public Melmedex.UI.Toolkit.Interfaces.ITextBox newTextBox()
        {
            return new Melmedex.UI.Toolkit.SWF.TextBox();
        }

        public Melmedex.UI.Toolkit.Interfaces.IComboBox newComboBox()
        {
            return new Melmedex.UI.Toolkit.SWF.ComboBox();
        }

        public Melmedex.UI.Toolkit.Interfaces.ITableLayoutPanel newTableLayoutPanel()
        {
            return new Melmedex.UI.Toolkit.SWF.TableLayoutPanel();
        }

        public Melmedex.UI.Toolkit.Interfaces.IFlowLayoutPanel newFlowLayoutPanel()
        {
            return new Melmedex.UI.Toolkit.SWF.FlowLayoutPanel();
        }

        public Melmedex.UI.Toolkit.Interfaces.IColorDialog newColorDialog()
        {
            return new Melmedex.UI.Toolkit.SWF.ColorDialog();
        }

        public Melmedex.UI.Toolkit.Interfaces.IDialog newDialog()
        {
            return new Melmedex.UI.Toolkit.SWF.Dialog();
        }

        public Melmedex.UI.Toolkit.Interfaces.ISplashScreen newSplashScreen()
        {
            return new Melmedex.UI.Toolkit.SWF.SplashScreen();
        }

        public Melmedex.UI.Toolkit.Interfaces.IToolTip newToolTip()
        {
            return new Melmedex.UI.Toolkit.SWF.ToolTip();
        }

        public Melmedex.UI.Toolkit.Interfaces.IWhatsThis newWhatsThis()
        {
            return new Melmedex.UI.Toolkit.SWF.WhatsThis();
        }

        public Melmedex.UI.Toolkit.Interfaces.IListView newListView()
        {
            return new Melmedex.UI.Toolkit.SWF.ListView();
        }

        /// <summary>
        /// List view items are separate objects; the factory does not add the item to any list
        /// view.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.IListViewItem newListViewItem()
        {
            return new Melmedex.UI.Toolkit.SWF.ListViewItem();
        }

        public Melmedex.UI.Toolkit.Interfaces.ISlider newSlider()
        {
            return new Melmedex.UI.Toolkit.SWF.Slider();
        }

        public Melmedex.UI.Toolkit.Interfaces.IProgressBar newProgressBar()
        {
            return new Melmedex.UI.Toolkit.SWF.ProgressBar();
        }

        public Melmedex.UI.Toolkit.Interfaces.INumericUpDown newNumericUpDown()
        {
            return new Melmedex.UI.Toolkit.SWF.NumericUpDown();
        }

        public Melmedex.UI.Toolkit.Interfaces.IScrollArea newScrollArea()
        {
            return new Melmedex.UI.Toolkit.SWF.ScrollArea();
        }

        /// <summary>
        /// Four status-bar item kinds follow; only the control host takes an argument.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.IStatusBarButton newStatusBarButton()
        {
            return new Melmedex.UI.Toolkit.SWF.StatusBarButton();
        }

        public Melmedex.UI.Toolkit.Interfaces.IStatusBarLabel newStatusBarLabel()
        {
            return new Melmedex.UI.Toolkit.SWF.StatusBarLabel();
        }

        public Melmedex.UI.Toolkit.Interfaces.IStatusBarProgressBar newStatusBarProgressBar()
        {
            return new Melmedex.UI.Toolkit.SWF.StatusBarProgressBar();
        }

        public Melmedex.UI.Toolkit.Interfaces.IStatusBarUserItem newStatusBarUserItem()
        {
            return new Melmedex.UI.Toolkit.SWF.StatusBarUserItem();
        }

        /// <summary>
        /// The hosted control is forwarded as given, with no null or type check here;
        /// StatusBarControlHost's constructor decides what it accepts.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.IStatusBarControlHost newStatusBarControlHost(Melmedex.UI.Toolkit.Interfaces.IControl c)
        {
            return new Melmedex.UI.Toolkit.SWF.StatusBarControlHost(c);
        }

        public Melmedex.UI.Toolkit.Interfaces.ISystemTrayIcon newSystemTrayIcon()
        {
            return new Melmedex.UI.Toolkit.SWF.SystemTrayIcon();
        }

        public Melmedex.UI.Toolkit.Interfaces.IDataObject newDataObject()
        {
            return new Melmedex.UI.Toolkit.SWF.DataObject();
        }

        /// <summary>
        /// Three cursor overloads: from a CursorShape value, from an IImage, or with no argument,
        /// each building SWF.Cursor.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.ICursor newCursor(CursorShape cursor)
        {
            return new Melmedex.UI.Toolkit.SWF.Cursor(cursor);
        }

        public Melmedex.UI.Toolkit.Interfaces.ICursor newCursor(Melmedex.UI.Toolkit.Interfaces.Drawing.IImage image)
        {
            return new Melmedex.UI.Toolkit.SWF.Cursor(image);
        }

        public Melmedex.UI.Toolkit.Interfaces.ICursor newCursor()
        {
            return new Melmedex.UI.Toolkit.SWF.Cursor();
        }

        /// <summary>
        /// The size is a float, so fractional point sizes pass through unchanged to the SD Font.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.Drawing.IFont newFont(string familyName, float pointSize, Melmedex.UI.Toolkit.Drawing.FontStyle fontStyle)
        {
            return new Melmedex.UI.Toolkit.SD.Font(familyName, pointSize, fontStyle);
        }

        /// <summary>
        /// Font metrics are tied to a control and come from the SWF.Drawing namespace, unlike the
        /// other drawing objects here.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.Drawing.IFontMetrics newFontMetrics(Melmedex.UI.Toolkit.Interfaces.IControl control)
        {
            return new Melmedex.UI.Toolkit.SWF.Drawing.FontMetrics(control);
        }

        public Melmedex.UI.Toolkit.Interfaces.Drawing.IStringFormat newStringFormat()
        {
            return new Melmedex.UI.Toolkit.SD.StringFormat();
        }


        /// <summary>
        /// The horizontal flag is passed straight to ScrollBar's constructor; there are no separate
        /// horizontal and vertical methods as there are for split containers.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.IScrollBar newScrollBar(bool horizontal)
        {
            return new Melmedex.UI.Toolkit.SWF.ScrollBar(horizontal);
        }

        public Melmedex.UI.Toolkit.Interfaces.IClipboard newClipboard()
        {
            return new Melmedex.UI.Toolkit.SWF.Clipboard();
        }

        /// <summary>
        /// Built with no arguments, so it is not tied to any control or image passed here.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.Drawing.IGraphics newGraphics()
        {
            return new Melmedex.UI.Toolkit.SD.Graphics();
        }

        /// <summary>
        /// Accepts any object and forwards it unchecked to ControlWrapper's constructor.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.IControlWrapper newControlWrapper(object ctrl)
        {
            return new Melmedex.UI.Toolkit.SWF.ControlWrapper(ctrl);
        }

        public Melmedex.UI.Toolkit.Interfaces.IScreen newScreen()
        {
            return new Melmedex.UI.Toolkit.SWF.Screen();
        }

        public Melmedex.UI.Toolkit.Interfaces.Drawing.IInstalledFontCollection newInstalledFontCollection()
        {
            return new Melmedex.UI.Toolkit.SWF.InstalledFontCollection();
        }

        public Melmedex.UI.Toolkit.Interfaces.ITimer newTimer()
        {
            return new Melmedex.UI.Toolkit.SWF.Timer();
        }

        /// <summary>
        /// Both icon overloads build the SD Icon type, which Window's Icon setter requires; any
        /// other IIcon is rejected there.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.Drawing.IIcon newIcon(string filePath)
        {
            return new Melmedex.UI.Toolkit.SD.Icon(filePath);
        }

        public Melmedex.UI.Toolkit.Interfaces.Drawing.IIcon newIcon(Melmedex.UI.Toolkit.Interfaces.Drawing.IImage image)
        {
            return new Melmedex.UI.Toolkit.SD.Icon(image);
        }

        /// <summary>
        /// System icons are built fresh on each call, not shared.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.Drawing.ISystemIcons newSystemIcons()
        {
            return new Melmedex.UI.Toolkit.SD.SystemIcons();
        }
        public Melmedex.UI.Toolkit.Interfaces.IGroupBox newGroupBox()
        {
            return new Melmedex.UI.Toolkit.SWF.GroupBox();
        }

        public Melmedex.UI.Toolkit.Interfaces.ITextRenderer newTextRenderer()
        {
            return new Melmedex.UI.Toolkit.SWF.TextRenderer();
        }

        /// <summary>
        /// Toolbar items: button, combo box, control host, drop-down button and separator; only the
        /// control host takes an argument, forwarded unchecked.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.IToolBarButton newToolBarButton()
        {
            return new Melmedex.UI.Toolkit.SWF.ToolBarButton();
        }

        public Melmedex.UI.Toolkit.Interfaces.IToolBarComboBox newToolBarComboBox()
        {
            return new Melmedex.UI.Toolkit.SWF.ToolBarComboBox();
        }

        public Melmedex.UI.Toolkit.Interfaces.IToolBarControlHost newToolBarControlHost(Melmedex.UI.Toolkit.Interfaces.IControl ctrl)
        {
            return new Melmedex.UI.Toolkit.SWF.ToolBarControlHost(ctrl);
        }

        public Melmedex.UI.Toolkit.Interfaces.IToolBarDropDownButton newToolBarDropDownButton()
        {
            return new Melmedex.UI.Toolkit.SWF.ToolBarDropDownButton();
        }

        public Melmedex.UI.Toolkit.Interfaces.IToolBarSeparator newToolBarSeparator()
        {
            return new Melmedex.UI.Toolkit.SWF.ToolBarSeparator();
        }

        /// <summary>
        /// UserControl.SetLayout accepts only this SWF.LayoutEngine type and throws
        /// ArgumentException for any other ILayoutEngine.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.ILayoutEngine newLayoutEngine()
        {
            return new Melmedex.UI.Toolkit.SWF.LayoutEngine();
        }

        /// <summary>
        /// This backend has no browser of its own: the toolkit's WebBrowser hosts the Qt browser
        /// through ActiveQt.QtWebKitHost when it runs on Windows Forms.
        /// </summary>
        public Melmedex.UI.Toolkit.Interfaces.WebBrowser.IWebBrowser newWebBrowser()
        {
            // Every call throws NotSupportedException; no browser object is ever returned from
            // this backend's factory.
            throw new System.NotSupportedException("The Windows Forms backend hosts the browser through ActiveQt.QtWebKitHost.");
        }

        #endregion
    }
}
