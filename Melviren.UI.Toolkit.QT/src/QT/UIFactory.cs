/*
 * Maps each interface in the toolkit's UI factory contract to its Qt-backed implementation, so
 * callers can build windows, controls, dialogs, drawing objects and helpers without naming the
 * concrete classes. Every method constructs a new object on each call and returns it through its
 * interface. Nothing is cached, and the factory keeps no state of its own, so one instance can
 * serve any number of callers in any order. Arguments go straight to the matching constructor
 * without being checked here, so validation is left to the class being built.
 */
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.Interfaces.WebBrowser;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// QT based UI factory to create individual UI controls 
    /// </summary>
    public class UIFactory : IUIFactory
    {
        /// <summary>
        /// Each call yields a separate application object; the factory does not track whether one
        /// already exists.
        /// </summary>
        public IApplication newApplication()
        {
            return new Application();
        }

        public IWindow newWindow()
        {
            return new Window();
        }

        public IMessageBox newMessageBox()
        {
            return new MessageBox();
        }

        public IButton newButton()
        {
            return new Button();
        }

        public IContextMenu newContextMenu()
        {
            return new ContextMenu();
        }

        public IMenu newMenu()
        {
            return new Menu();
        }

        public IMenuItem newMenuItem()
        {
            return new MenuItem();
        }

        public IMenuSeparator newMenuSeparator()
        {
            return new MenuSeparator();
        }

        public ITreeView newTreeView()
        {
            return new TreeView();
        }

        /// <summary>
        /// There are three image overloads: an empty image, a sized image, or an image loaded from
        /// a file path. The path is not checked here and is handed on as given.
        /// </summary>
        public Interfaces.Drawing.IImage newImage()
        {
            return new Drawing.Image();
        }

        public Interfaces.Drawing.IImage newImage(Melmedex.UI.Toolkit.Drawing.Size size)
        {
            return new Drawing.Image(size);
        }

        public Interfaces.Drawing.IImage newImage(string filePath)
        {
            return new Drawing.Image(filePath);
        }

        /// <summary>
        /// The vertical and horizontal variants differ only in the boolean given to the single
        /// SplitContainer class: true here, false in newHSplitContainer.
        /// </summary>
        public ISplitContainer newVSplitContainer()
        {
            return new SplitContainer(true);
        }

        public ISplitContainer newHSplitContainer()
        {
            return new SplitContainer(false);
        }

        public IUserControl newUserControl()
        {
            return new UserControl();
        }

        public Interfaces.IGraphicsControl newGraphicsControl()
        {
            return new GraphicsControl();
        }

        public IFileDialog newFileDialog()
        {
            return new FileDialog();
        }

        public IFolderBrowserDialog newFolderBrowserDialog()
        {
            return new FolderBrowserDialog();
        }

        /// <summary>
        /// The requested GLFormat is passed through unchanged; the factory neither adjusts nor
        /// validates it.
        /// </summary>
        public IGLControl newGLControl(GLFormat format)
        {
            return new GLControl(format);
        }

        public IGridControl newGridControl()
        {
            return new GridControl();
        }

        /// <summary>
        /// A region is built either empty or from the given graphics path object, which is
        /// forwarded as is.
        /// </summary>
        public IRegion newRegion()
        {
            return new Drawing.Region();
        }

        public IRegion newRegion(IGraphicsPath path)
        {
            return new Drawing.Region(path);
        }

        public IPen newPen(Utilities.Color color)
        {
            return new Drawing.Pen(color);
        }

        public ISolidBrush newSolidBrush(Utilities.Color color)
        {
            return new Drawing.SolidBrush(color);
        }

        /// <summary>
        /// The integer and floating-point overloads build the same LinearGradientBrush class; use
        /// the PointF form when endpoint coordinates are fractional.
        /// </summary>
        public ILinearGradientBrush newLinearGradientBrush(Point point1, Point point2, Utilities.Color color1, Utilities.Color color2)
        {
            return new Drawing.LinearGradientBrush(point1, point2, color1, color2);
        }

        public ILinearGradientBrush newLinearGradientBrush(PointF point1, PointF point2, Utilities.Color color1, Utilities.Color color2)
        {
            return new Drawing.LinearGradientBrush(point1, point2, color1, color2);
        }

        /// <summary>
        /// The center, integer radius, focal point and the two colors are forwarded to the
        /// constructor in exactly this order.
        /// </summary>
        public IRadialGradientBrush newRadialGradientBrush(Point centerPoint, int radius, Point focalPoint, Utilities.Color startColor, Utilities.Color endColor)
        {
            return new Drawing.RadialGradientBrush(centerPoint, radius, focalPoint, startColor, endColor);
        }

        public IGraphicsPath newGraphicsPath()
        {
            return new Drawing.GraphicsPath();
        }

        public IRichTextBox newRichTextBox()
        {
            return new RichTextBox();
        }

        public ITabControl newTabControl()
        {
            return new TabControl();
        }

        public ITab newTab()
        {
            return new Tab();
        }

        public ILabel newLabel()
        {
            return new Label();
        }

        public IHtmlViewer newHtmlViewer()
        {
            return new HtmlViewer();
        }

        public ITextBox newTextBox()
        {
            return new TextBox();
        }

        public IComboBox newComboBox()
        {
            return new ComboBox();
        }

        public ITableLayoutPanel newTableLayoutPanel()
        {
            return new TableLayoutPanel();
        }

        public IFlowLayoutPanel newFlowLayoutPanel()
        {
            return new FlowLayoutPanel();
        }

        public IColorDialog newColorDialog()
        {
            return new ColorDialog();
        }

        public IDialog newDialog()
        {
            return new Dialog();
        }

        public ISplashScreen newSplashScreen()
        {
            return new SplashScreen();
        }

        public IToolTip newToolTip()
        {
            return new ToolTip();
        }

        public IWhatsThis newWhatsThis()
        {
            return new WhatsThis();
        }

        public IListView newListView()
        {
            return new ListView();
        }

        public IListViewItem newListViewItem()
        {
            return new ListViewItem();
        }

        public ISlider newSlider()
        {
            return new Slider();
        }

        public IProgressBar newProgressBar()
        {
            return new ProgressBar();
        }

        public INumericUpDown newNumericUpDown()
        {
            return new NumericUpDown();
        }

        public IScrollArea newScrollArea()
        {
            return new ScrollArea();
        }

        public IStatusBarButton newStatusBarButton()
        {
            return new StatusBarButton();
        }

        public IStatusBarLabel newStatusBarLabel()
        {
            return new StatusBarLabel();
        }

        public IStatusBarProgressBar newStatusBarProgressBar()
        {
            return new StatusBarProgressBar();
        }

        public IStatusBarUserItem newStatusBarUserItem()
        {
            return new StatusBarUserItem();
        }

        /// <summary>
        /// Unlike the other status bar items, this one is built around a control the caller already
        /// holds, and that same IControl instance is handed to the host.
        /// </summary>
        public IStatusBarControlHost newStatusBarControlHost(IControl c)
        {
            return new StatusBarControlHost(c);
        }

        public ISystemTrayIcon newSystemTrayIcon()
        {
            return new SystemTrayIcon();
        }

        public Interfaces.IDataObject newDataObject()
        {
            return new DataObject();
        }

        /// <summary>
        /// There are three cursor overloads: one from a predefined CursorShape, one from an image,
        /// and one using the parameterless constructor.
        /// </summary>
        public ICursor newCursor(CursorShape cursor)
        {
            return new Cursor(cursor);
        }

        public ICursor newCursor(Interfaces.Drawing.IImage image)
       {
           return new Cursor(image);
       }

        public ICursor newCursor()
        {
            return new Cursor();
        }

        /// <summary>
        /// Font arguments go to the constructor as given; because pointSize is a float, fractional
        /// sizes such as 10.5 reach it unchanged.
        /// </summary>
        public IFont newFont(string familyName, float pointSize, FontStyle fontStyle)
        {
            return new Drawing.Font(familyName, pointSize, fontStyle);
        }

        /// <summary>
        /// Metrics are built from a control rather than from a font object.
        /// </summary>
        public IFontMetrics newFontMetrics(IControl control)
        {
            return new Drawing.FontMetrics(control);
        }

        public IStringFormat newStringFormat()
        {
            return new Drawing.StringFormat();
        }

        /// <summary>
        /// One ScrollBar class serves both orientations, and the horizontal flag picks which one.
        /// </summary>
        public IScrollBar newScrollBar(bool horizontal)
        {
            return new ScrollBar(horizontal);
        }

        public IClipboard newClipboard()
        {
            return new Clipboard();
        }

        public IGraphics newGraphics()
        {
            return new Drawing.Graphics();
        }

        /// <summary>
        /// The parameter is an untyped object, so any value compiles here; what it must actually be
        /// is up to ControlWrapper.
        /// </summary>
        public IControlWrapper newControlWrapper(object ctrl)
        {
           return new ControlWrapper(ctrl);
        }

        public IScreen newScreen()
        {
            return new Screen();
        }

        public IInstalledFontCollection newInstalledFontCollection()
        {
            return new Drawing.InstalledFontCollection();
        }

        public ITimer newTimer()
        {
            return new Timer();
        }

        /// <summary>
        /// An icon can come from a file path or from an existing image, for example one created by
        /// newImage.
        /// </summary>
        public IIcon newIcon(string filePath)
        {
            return new Drawing.Icon(filePath);
        }

        public IIcon newIcon(Interfaces.Drawing.IImage image)
        {
            return new Drawing.Icon(image);
        }

        public ISystemIcons newSystemIcons()
        {
            return new Drawing.SystemIcons();
        }

        public IGroupBox newGroupBox()
        {
          return new GroupBox();
        }

        public ITextRenderer newTextRenderer()
        {
            return new TextRenderer();
        }

        public IToolBarButton newToolBarButton()
        {
            return new ToolBarButton();
        }

        public IToolBarComboBox newToolBarComboBox()
        {
            return new ToolBarComboBox();
        }

        /// <summary>
        /// Like newStatusBarControlHost, this hosts a caller-supplied control, here on a toolbar.
        /// </summary>
        public IToolBarControlHost newToolBarControlHost(IControl ctrl)
        {
           return new ToolBarControlHost(ctrl);
        }

        public IToolBarDropDownButton newToolBarDropDownButton()
        {
           return new ToolBarDropDownButton();
        }

        public IToolBarSeparator newToolBarSeparator()
        {
           return new ToolBarSeparator();
        }

        public ILayoutEngine newLayoutEngine()
        {
            return new LayoutEngine();
        }

        /// <summary>
        /// The class name is written in full because, inside this namespace, the bare name
        /// WebBrowser resolves to the nested QT.WebBrowser namespace rather than the class.
        /// </summary>
        public Interfaces.WebBrowser.IWebBrowser newWebBrowser()
        {
            return new Melmedex.UI.Toolkit.QT.WebBrowser.WebBrowser();
        }
    }
}
