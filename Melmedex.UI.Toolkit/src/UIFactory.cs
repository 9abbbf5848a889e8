/*
 * Loads one backend UI toolkit assembly on first use, finds its IUIFactory implementation by
 * reflection, and keeps that single instance in a static field that every creation method forwards
 * to. Each newX wrapper checks the field and triggers the load lazily, so whichever wrapper runs
 * first fixes the backend for the whole process until reset clears it. Loading also tells
 * Application whether the chosen assembly is the Qt one. Wrappers that receive public wrapper
 * objects such as Control or Image hand the backend object they wrap to the factory instead.
 */
namespace Melmedex.UI.Toolkit
{
    using System;
    using System.IO;
    using System.Reflection;
    
    using Melmedex.Utilities;
    using Melmedex.UI.Toolkit.Drawing;
    using IUIApplication = global::Melmedex.UI.Toolkit.Interfaces.IApplication;
    using IUIWindow = global::Melmedex.UI.Toolkit.Interfaces.IWindow;
    using IUIMessageBox = global::Melmedex.UI.Toolkit.Interfaces.IMessageBox;
    using IUIButton = global::Melmedex.UI.Toolkit.Interfaces.IButton;
    using IUILabel = global::Melmedex.UI.Toolkit.Interfaces.ILabel;
    using IUIHtmlViewer = global::Melmedex.UI.Toolkit.Interfaces.IHtmlViewer;
    using IUIContextMenu = global::Melmedex.UI.Toolkit.Interfaces.IContextMenu;
    using IUIMenu = global::Melmedex.UI.Toolkit.Interfaces.IMenu;
    using IUIMenuItem = global::Melmedex.UI.Toolkit.Interfaces.IMenuItem;
    using IUIMenuSeparator = global::Melmedex.UI.Toolkit.Interfaces.IMenuSeparator;
    using IUITreeView = global::Melmedex.UI.Toolkit.Interfaces.ITreeView;
    using IUIImage = global::Melmedex.UI.Toolkit.Interfaces.Drawing.IImage;
    using IUIVSplitContainer = global::Melmedex.UI.Toolkit.Interfaces.ISplitContainer;
    using IUIHSplitContainer = global::Melmedex.UI.Toolkit.Interfaces.ISplitContainer;
    using IUIUserControl = global::Melmedex.UI.Toolkit.Interfaces.IUserControl;
    using IUIGraphicsControl = global::Melmedex.UI.Toolkit.Interfaces.IGraphicsControl;
    using IUIFileDialog = global::Melmedex.UI.Toolkit.Interfaces.IFileDialog;
    using IUIFolderBrowserDialog = global::Melmedex.UI.Toolkit.Interfaces.IFolderBrowserDialog;
    using IUIGLControl = global::Melmedex.UI.Toolkit.Interfaces.IGLControl;
    using IUIGridControl = global::Melmedex.UI.Toolkit.Interfaces.IGridControl;
    using IUIRichTextBox = global::Melmedex.UI.Toolkit.Interfaces.IRichTextBox;
    using IUIRegion = global::Melmedex.UI.Toolkit.Interfaces.Drawing.IRegion;
    using IUIPen = global::Melmedex.UI.Toolkit.Interfaces.Drawing.IPen;
    using IUISolidBrush = global::Melmedex.UI.Toolkit.Interfaces.Drawing.ISolidBrush;
    using IUILinearGradientBrush = global::Melmedex.UI.Toolkit.Interfaces.Drawing.ILinearGradientBrush;
    using IUIRadialGradientBrush = global::Melmedex.UI.Toolkit.Interfaces.Drawing.IRadialGradientBrush;
    using IUIGraphicsPath = global::Melmedex.UI.Toolkit.Interfaces.Drawing.IGraphicsPath;
    using IUITabControl = global::Melmedex.UI.Toolkit.Interfaces.ITabControl;
    using IUITab = global::Melmedex.UI.Toolkit.Interfaces.ITab;
    using IUITextBox = global::Melmedex.UI.Toolkit.Interfaces.ITextBox;
    using IUIComboBox = global::Melmedex.UI.Toolkit.Interfaces.IComboBox;
    using IUITableLayoutPanel = global::Melmedex.UI.Toolkit.Interfaces.ITableLayoutPanel;
    using IUIFlowLayoutPanel = global::Melmedex.UI.Toolkit.Interfaces.IFlowLayoutPanel;
    using IUIColorDialog = global::Melmedex.UI.Toolkit.Interfaces.IColorDialog;
    using IUIDialog = global::Melmedex.UI.Toolkit.Interfaces.IDialog;
    using IUISplashScreen = global::Melmedex.UI.Toolkit.Interfaces.ISplashScreen;
    using IUIToolTip = global::Melmedex.UI.Toolkit.Interfaces.IToolTip;
    using IUIWhatsThis = global::Melmedex.UI.Toolkit.Interfaces.IWhatsThis;
    using IUIListView = global::Melmedex.UI.Toolkit.Interfaces.IListView;
    using IUIListViewItem = global::Melmedex.UI.Toolkit.Interfaces.IListViewItem;
    using IUISlider = global::Melmedex.UI.Toolkit.Interfaces.ISlider;
    using IUIProgressBar = global::Melmedex.UI.Toolkit.Interfaces.IProgressBar;
    using IUINumericUpDown = global::Melmedex.UI.Toolkit.Interfaces.INumericUpDown;
    using IUIScrollArea = global::Melmedex.UI.Toolkit.Interfaces.IScrollArea;
    using IUIStatusBarButton = global::Melmedex.UI.Toolkit.Interfaces.IStatusBarButton;
    using IUIStatusBarLabel = global::Melmedex.UI.Toolkit.Interfaces.IStatusBarLabel;
    using IUIStatusBarProgressBar = global::Melmedex.UI.Toolkit.Interfaces.IStatusBarProgressBar;
    using IUIStatusBarUserItem = global::Melmedex.UI.Toolkit.Interfaces.IStatusBarUserItem;
    using IUIStatusBarControlHost = global::Melmedex.UI.Toolkit.Interfaces.IStatusBarControlHost;
    using IUISystemTrayIcon = global::Melmedex.UI.Toolkit.Interfaces.ISystemTrayIcon;
    using IUIDataObject = global::Melmedex.UI.Toolkit.Interfaces.IDataObject;
    using IUICursor = global::Melmedex.UI.Toolkit.Interfaces.ICursor;
    using IUIFont = global::Melmedex.UI.Toolkit.Interfaces.Drawing.IFont;
    using IUIFontMetrics = global::Melmedex.UI.Toolkit.Interfaces.Drawing.IFontMetrics;
    using IUIStringFormat = global::Melmedex.UI.Toolkit.Interfaces.Drawing.IStringFormat;
    using IUIScrollBar = global::Melmedex.UI.Toolkit.Interfaces.IScrollBar;
    using IUIClipboard = global::Melmedex.UI.Toolkit.Interfaces.IClipboard;
    using IUIGraphics = global::Melmedex.UI.Toolkit.Interfaces.Drawing.IGraphics;
    using IUIControlWrapper = global::Melmedex.UI.Toolkit.Interfaces.IControlWrapper;
    using IUIScreen = global::Melmedex.UI.Toolkit.Interfaces.IScreen;
    using IUIInstalledFontCollection = global::Melmedex.UI.Toolkit.Interfaces.Drawing.IInstalledFontCollection;
    using IUITimer = global::Melmedex.UI.Toolkit.Interfaces.ITimer;
    using IUIIcon = global::Melmedex.UI.Toolkit.Interfaces.Drawing.IIcon;
    using IUISystemIcons = global::Melmedex.UI.Toolkit.Interfaces.Drawing.ISystemIcons;
    using IUIGroupBox = global::Melmedex.UI.Toolkit.Interfaces.IGroupBox;
    using IUITextRenderer = global::Melmedex.UI.Toolkit.Interfaces.ITextRenderer;
    using IUIToolBarButton = global::Melmedex.UI.Toolkit.Interfaces.IToolBarButton;
    using IUIToolBarComboBox = global::Melmedex.UI.Toolkit.Interfaces.IToolBarComboBox;
    using IUIToolBarControlHost = global::Melmedex.UI.Toolkit.Interfaces.IToolBarControlHost;
    using IUIToolBarDropDownButton = global::Melmedex.UI.Toolkit.Interfaces.IToolBarDropDownButton;
    using IUIToolBarSeparator = global::Melmedex.UI.Toolkit.Interfaces.IToolBarSeparator;
    using IUILayoutEngine = global::Melmedex.UI.Toolkit.Interfaces.ILayoutEngine;
    using IUIWebBrowser = global::Melmedex.UI.Toolkit.Interfaces.WebBrowser.IWebBrowser;
    using IUIControl = global::Melmedex.UI.Toolkit.Interfaces.IControl;

    internal static class UIFactory
    {
        /// <summary>
        /// Shared backend factory for the process; null until getFactory succeeds and null again
        /// after reset, which is the state every wrapper tests before forwarding.
        /// </summary>
        static Melmedex.UI.Toolkit.Interfaces.IUIFactory _fact;

        /// <summary>
        /// Picks the backend assembly in this order: the MELMEDEX_UI_LIB path, then QT when
        /// MELMEDEX_USE_QT is "1" or on Mono, otherwise SWF, and finally QT if that load failed.
        /// </summary>
        static void getFactory()
        {
            string assemblyFile;

            // Stays null unless the override path loads, and that null is what routes control into
            // the built-in selection below.
            Assembly asm = null;
            // Null only when the variable is unset; once it is set, a failed load is fatal and no
            // built-in backend is tried.
            assemblyFile = Environment.GetEnvironmentVariable("MELMEDEX_UI_LIB");

            if (assemblyFile != null)
            {
                try
                {
                    string fileName = assemblyFile;
                    // A relative value resolves against the process's current working directory,
                    // not the toolkit's folder: with working directory /work and
                    // MELMEDEX_UI_LIB=libs/X.dll, the file loaded is /work/libs/X.dll.
                    if (!Path.IsPathRooted(fileName))
                    {
                        fileName = Path.GetFullPath(fileName);
                    }
                    fileName = Path.GetFullPath(fileName);
                    // Assembly.LoadFile requires an absolute path, so the value has been turned
                    // into a full path first.
                    asm = Assembly.LoadFile(fileName);
                }
                catch (Exception e)
                {
                    // The message goes to standard output and the original exception is rethrown
                    // unchanged, so an explicit but bad path stops startup instead of quietly
                    // switching backends.
                    Console.WriteLine("Failed to load UI toolkit from path in MELMEDEX_UI_LIB");
                    Console.WriteLine(e.Message);
                    throw;
                }
            }

            if (asm == null)
            {
                // Built-in backends are looked up beside the toolkit's own assembly, not in the
                // working directory. MELMEDEX_USE_QT must equal "1" exactly: a value such as
                // "true" does not force Qt and falls through to the Mono check.
                var curPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // fallback or forcibly selected?
                if (System.Environment.GetEnvironmentVariable("MELMEDEX_USE_QT") == "1")
                    assemblyFile = "Melviren.UI.Toolkit.QT.dll";
                else if (Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.IsRuntimeMono)
                    assemblyFile = "Melviren.UI.Toolkit.QT.dll";
                else
                    assemblyFile = "Melviren.UI.Toolkit.SWF.dll";

                // A missing or unloadable preferred file is swallowed here so the Qt fallback
                // below still gets a chance.
                try
                {
                    asm = Assembly.LoadFile(Path.Combine(curPath, assemblyFile));
                }
                catch (System.Exception)
                {

                }

                // fallback, ultimately
                if (asm == null)
                {
                    // Reached only when the preferred load failed. If the preferred file was
                    // already the Qt one, the same file is tried a second time, and any exception
                    // here is not caught, so it reaches the caller of the first wrapper.
                    assemblyFile = "Melviren.UI.Toolkit.QT.dll";
                    asm = Assembly.LoadFile(Path.Combine(curPath, assemblyFile));
                }
            }
            // Decided from the loaded assembly's identity, not from which branch chose it, so an
            // override assembly whose full name contains this text also sets the Qt flag;
            // lowercasing makes the match case-insensitive.
            if (asm.FullName.ToLowerInvariant().Contains("melviren.ui.toolkit.qt"))
                Application.SetUsingQtFlag(true);
            else Application.SetUsingQtFlag(false);
            // GetTypes lists every type the assembly defines, public or not; if some types cannot
            // be loaded it throws ReflectionTypeLoadException, which is not caught here.
            Type[] exportedTypes = asm.GetTypes();
            Type factoryType = null;
            foreach (Type t in exportedTypes)
            {
                // Matched by the full interface name as a string; the first implementing type in
                // GetTypes order wins and any later implementer is ignored.
                if (t.GetInterface("Melmedex.UI.Toolkit.Interfaces.IUIFactory") != null)
                {
                    factoryType = t;
                    break;
                }
            }
            // Activator.CreateInstance needs a parameterless constructor; an exception thrown
            // inside that constructor surfaces wrapped in TargetInvocationException.
            if (factoryType != null)
                _fact = (Melmedex.UI.Toolkit.Interfaces.IUIFactory)Activator.CreateInstance(factoryType);
            // Covers an assembly with no implementing type. _fact is known to be null on entry,
            // because the wrappers only call getFactory after seeing null.
            if (_fact == null)
            {
                throw new InvalidOperationException("Failed to create UIFactory");
            }
        }
        
        /// <summary>
        /// Clearing the field makes the next wrapper call repeat the whole selection, which rereads
        /// both environment variables and sets the Qt flag again; objects already created by the
        /// earlier factory are not touched.
        /// </summary>
        internal static void reset()
        {
        	_fact = null;
        }

        /// <summary>
        /// Pattern shared by every wrapper below: load the backend on the first call, then forward.
        /// Any exception from getFactory therefore reaches whoever creates the first UI object,
        /// whether an application, a window or a brush.
        /// </summary>
        internal static IUIApplication newApplication()
        {
            if (_fact == null)
                getFactory();
            return _fact.newApplication();
        }

        internal static IUIWindow newWindow()
        {
            if (_fact == null)
                getFactory();
            return _fact.newWindow();
        }

        internal static IUIMessageBox newMessageBox()
        {
            if (_fact == null)
                getFactory();
            return _fact.newMessageBox();
        }

        internal static IUIButton newButton()
        {
            if (_fact == null)
                getFactory();
            return _fact.newButton();
        }

        internal static IUIContextMenu newContextMenu()
        {
            if (_fact == null)
                getFactory();
            return _fact.newContextMenu();
        }

        internal static IUIMenu newMenu()
        {
            if (_fact == null)
                getFactory();
            return _fact.newMenu();
        }

        internal static IUIMenuItem newMenuItem()
        {
            if (_fact == null)
                getFactory();
            return _fact.newMenuItem();
        }

        internal static IUIMenuSeparator newMenuSeparator()
        {
            if (_fact == null)
                getFactory();
            return _fact.newMenuSeparator();
        }

        internal static IUITreeView newTreeView()
        {
            if (_fact == null)
                getFactory();
            return _fact.newTreeView();
        }

        /// <summary>
        /// The three image overloads map one-to-one onto the backend's: an empty image, a sized
        /// one, or one loaded from a file path that is passed through unchanged.
        /// </summary>
        internal static IUIImage newImage()
        {
            if (_fact == null)
                getFactory();
            return _fact.newImage();
        }

        internal static IUIImage newImage(Size size)
        {
            if (_fact == null)
                getFactory();
            return _fact.newImage(size);
        }

        internal static IUIImage newImage(string filePath)
        {
            if (_fact == null)
                getFactory();
            return _fact.newImage(filePath);
        }

        /// <summary>
        /// Vertical and horizontal containers share one backend interface type, since both aliases
        /// name ISplitContainer. Orientation comes only from which factory method is called, which
        /// is what VSplitContainer relies on.
        /// </summary>
        internal static IUIVSplitContainer newVSplitContainer()
        {
            if (_fact == null)
                getFactory();
            return _fact.newVSplitContainer();
        }

        internal static IUIHSplitContainer newHSplitContainer()
        {
            if (_fact == null)
                getFactory();
            return _fact.newHSplitContainer();
        }

        internal static IUIUserControl newUserControl()
        {
            if (_fact == null)
                getFactory();
            return _fact.newUserControl();
        }

        internal static IUIGraphicsControl newGraphicsControl()
        {
            if (_fact == null)
                getFactory();
            return _fact.newGraphicsControl();
        }

        internal static IUIFileDialog newFileDialog()
        {
            if (_fact == null)
                getFactory();
            return _fact.newFileDialog();
        }

        internal static IUIFolderBrowserDialog newFolderBrowserDialog()
        {
            if (_fact == null)
                getFactory();
            return _fact.newFolderBrowserDialog();
        }

        /// <summary>
        /// The GLFormat value is forwarded as given; nothing here checks it before the backend sees
        /// it.
        /// </summary>
        internal static IUIGLControl newGLControl(GLFormat format)
        {
            if (_fact == null)
                getFactory();
            return _fact.newGLControl(format);
        }

        internal static IUIGridControl newGridControl()
        {
            if (_fact == null)
                getFactory();
            return _fact.newGridControl();
        }


        internal static IUIRichTextBox newRichTextBox()
        {
            if (_fact == null)
                getFactory();
            return _fact.newRichTextBox();
        }

        internal static IUIRegion newRegion()
        {
            if (_fact == null)
                getFactory();
            return _fact.newRegion();
        }

        /// <summary>
        /// Takes a backend graphics path, not a public wrapper, so callers must unwrap before
        /// calling.
        /// </summary>
        internal static IUIRegion newRegion(IUIGraphicsPath path)
        {
            if (_fact == null)
                getFactory();
            return _fact.newRegion(path);
        }

        /// <summary>
        /// Pens and brushes take the toolkit's own Utilities.Color values, which are forwarded
        /// without conversion.
        /// </summary>
        internal static IUIPen newPen(Utilities.Color color)
        {
            if (_fact == null)
                getFactory();
            return _fact.newPen(color);
        }

        internal static IUISolidBrush newSolidBrush(Utilities.Color color)
        {
            if (_fact == null)
                getFactory();
            return _fact.newSolidBrush(color);
        }

        /// <summary>
        /// Integer and floating-point point overloads reach the matching backend overload through
        /// ordinary C# overload resolution on Point versus PointF.
        /// </summary>
        internal static IUILinearGradientBrush newLinearGradientBrush(
            Point point1,
            Point point2,
            Utilities.Color color1,
            Utilities.Color color2)
        {
            if (_fact == null)
                getFactory();
            return _fact.newLinearGradientBrush(point1, point2, color1, color2);
        }

        internal static IUILinearGradientBrush newLinearGradientBrush(
            PointF point1,
            PointF point2,
            Utilities.Color color1,
            Utilities.Color color2)
        {
            if (_fact == null)
                getFactory();
            return _fact.newLinearGradientBrush(point1, point2, color1, color2);
        }

        /// <summary>
        /// The radius is a plain int with no range check here, so zero or negative radii reach the
        /// backend exactly as given.
        /// </summary>
        internal static IUIRadialGradientBrush newRadialGradientBrush(
            Point centerPoint,
            int radius,
            Point focalPoint,
            Utilities.Color startColor,
            Utilities.Color endColor)
        {
            if (_fact == null)
                getFactory();
            return _fact.newRadialGradientBrush(centerPoint, radius, focalPoint, startColor, endColor);
        }

        internal static IUIGraphicsPath newGraphicsPath()
        {
            if (_fact == null)
                getFactory();
            return _fact.newGraphicsPath();
        }

        internal static IUITabControl newTabControl()
        {
            if (_fact == null)
                getFactory();
            return _fact.newTabControl();
        }

        internal static IUITab newTab()
        {
            if (_fact == null)
                getFactory();
            return _fact.newTab();
        }

        internal static IUILabel newLabel()
        {
            if (_fact == null)
                getFactory();
            return _fact.newLabel();
        }

        internal static IUIHtmlViewer newHtmlViewer()
        {
            if (_fact == null)
                getFactory();
            return _fact.newHtmlViewer();
        }

        internal static IUITextBox newTextBox()
        {
            if (_fact == null)
                getFactory();
            return _fact.newTextBox();
        }

        internal static IUIComboBox newComboBox()
        {
            if (_fact == null)
                getFactory();
            return _fact.newComboBox();
        }

        internal static IUITableLayoutPanel newTableLayoutPanel()
        {
            if (_fact == null)
                getFactory();
            return _fact.newTableLayoutPanel();
        }

        internal static IUIFlowLayoutPanel newFlowLayoutPanel()
        {
            if (_fact == null)
                getFactory();
            return _fact.newFlowLayoutPanel();
        }

        internal static IUIColorDialog newColorDialog()
        {
            if (_fact == null)
                getFactory();
            return _fact.newColorDialog();
        }

        internal static IUIDialog newDialog()
        {
            if (_fact == null)
                getFactory();
            return _fact.newDialog();
        }

        internal static IUISplashScreen newSplashScreen()
        {
            if (_fact == null)
                getFactory();
            return _fact.newSplashScreen();
        }

        internal static IUIToolTip newToolTip()
        {
            if (_fact == null)
                getFactory();
            return _fact.newToolTip();
        }

        internal static IUIWhatsThis newWhatsThis()
        {
            if (_fact == null)
                getFactory();
            return _fact.newWhatsThis();
        }

        internal static IUIListView newListView()
        {
            if (_fact == null)
                getFactory();
            return _fact.newListView();
        }

        internal static IUIListViewItem newListViewItem()
        {
            if (_fact == null)
                getFactory();
            return _fact.newListViewItem();
        }

        internal static IUISlider newSlider()
        {
            if (_fact == null)
                getFactory();
            return _fact.newSlider();
        }

        internal static IUIProgressBar newProgressBar()
        {
            if (_fact == null)
                getFactory();
            return _fact.newProgressBar();
        }

        internal static IUINumericUpDown newNumericUpDown()
        {
            if (_fact == null)
                getFactory();
            return _fact.newNumericUpDown();
        }

        internal static IUIScrollArea newScrollArea()
        {
            if (_fact == null)
                getFactory();
            return _fact.newScrollArea();
        }

        internal static IUIStatusBarButton newStatusBarButton()
        {
            if (_fact == null)
                getFactory();
            return _fact.newStatusBarButton();
        }

        internal static IUIStatusBarLabel newStatusBarLabel()
        {
            if (_fact == null)
                getFactory();
            return _fact.newStatusBarLabel();
        }

        internal static IUIStatusBarProgressBar newStatusBarProgressBar()
        {
            if (_fact == null)
                getFactory();
            return _fact.newStatusBarProgressBar();
        }

        internal static IUIStatusBarUserItem newStatusBarUserItem()
        {
            if (_fact == null)
                getFactory();
            return _fact.newStatusBarUserItem();
        }

        /// <summary>
        /// Unwraps the public Control through InternalControl; a null c throws
        /// NullReferenceException after the lazy load but before the backend is called.
        /// </summary>
        internal static IUIStatusBarControlHost newStatusBarControlHost(Control c)
        {
            if (_fact == null)
                getFactory();
            return _fact.newStatusBarControlHost(c.InternalControl);
        }

        internal static IUISystemTrayIcon newSystemTrayIcon()
        {
            if (_fact == null)
                getFactory();
            return _fact.newSystemTrayIcon();
        }

        internal static IUIDataObject newDataObject()
        {
            if (_fact == null)
                getFactory();
            return _fact.newDataObject();
        }

        /// <summary>
        /// The cursor overloads cover a predefined shape, a custom image unwrapped through
        /// InternalImage, or a parameterless backend cursor.
        /// </summary>
        internal static IUICursor newCursor(CursorShape cursor)
        {
            if (_fact == null)
                getFactory();
            return _fact.newCursor(cursor);
        }

        internal static IUICursor newCursor(Image image)
        {
            if (_fact == null)
                getFactory();
            return _fact.newCursor(image.InternalImage);
        }

        internal static IUICursor newCursor()
        {
            if (_fact == null)
                getFactory();
            return _fact.newCursor();
        }

        internal static IUIFont newFont(string familyName, float pointSize, FontStyle fontStyle)
        {
            if (_fact == null)
                getFactory();
            return _fact.newFont(familyName, pointSize, fontStyle);
        }

        /// <summary>
        /// Metrics are tied to one control's backend object, unwrapped the same way as for the
        /// status bar host.
        /// </summary>
        internal static IUIFontMetrics newFontMetrics(Control control)
        {
            if (_fact == null)
                getFactory();
            return _fact.newFontMetrics(control.InternalControl);
        }

        internal static IUIStringFormat newStringFormat()
        {
            if (_fact == null)
                getFactory();
            return _fact.newStringFormat();
        }

        /// <summary>
        /// Passing true asks for a horizontal bar; VScrollBar passes false.
        /// </summary>
        internal static IUIScrollBar newScrollBar(bool horizontal)
        {
            if (_fact == null)
                getFactory();
            return _fact.newScrollBar(horizontal);
        }

        /// <summary>
        /// Each call returns a fresh backend object: nothing in these wrappers caches clipboard,
        /// screen or timer instances, so repeated calls create repeated objects.
        /// </summary>
        internal static IUIClipboard newClipboard()
        {
            if (_fact == null)
                getFactory();
            return _fact.newClipboard();
        }

        internal static IUIGraphics newGraphics()
        {
            if (_fact == null)
                getFactory();
            return _fact.newGraphics();
        }

        /// <summary>
        /// Takes an untyped object so that native controls of the loaded backend can be wrapped; no
        /// type check is made at this level.
        /// </summary>
        internal static IUIControlWrapper newControlWrapper(object ctrl)
        {
            if (_fact == null)
                getFactory();
            return _fact.newControlWrapper(ctrl);
        }

        internal static IUIScreen newScreen()
        {
            if (_fact == null)
                getFactory();
            return _fact.newScreen();
        }

        internal static IUIInstalledFontCollection newInstalledFontCollection()
        {
            if (_fact == null)
                getFactory();
            return _fact.newInstalledFontCollection();
        }

        internal static IUITimer newTimer()
        {
            if (_fact == null)
                getFactory();
            return _fact.newTimer();
        }

        internal static IUIIcon newIcon(string filePath)
        {
            if (_fact == null)
                getFactory();
            return _fact.newIcon(filePath);
        }

        /// <summary>
        /// Unlike newCursor(Image), this overload takes the backend IImage directly, not the public
        /// Image wrapper.
        /// </summary>
        internal static IUIIcon newIcon(IUIImage image)
        {
            if (_fact == null)
                getFactory();
            return _fact.newIcon(image);
        }

        internal static IUISystemIcons newSystemIcons()
        {
            if (_fact == null)
                getFactory();
            return _fact.newSystemIcons();
        }

        internal static IUIGroupBox newGroupBox()
        {
            if (_fact == null)
                getFactory();
            return _fact.newGroupBox();
        }

        internal static IUITextRenderer newTextRenderer()
        {
            if (_fact == null)
                getFactory();
            return _fact.newTextRenderer();
        }

        internal static IUIToolBarButton newToolBarButton()
        {
            if (_fact == null)
                getFactory();
            return _fact.newToolBarButton();
        }

        internal static IUIToolBarComboBox newToolBarComboBox()
        {
            if (_fact == null)
                getFactory();
            return _fact.newToolBarComboBox();
        }

        /// <summary>
        /// Takes the backend control interface directly, unlike newStatusBarControlHost, so callers
        /// must unwrap the control before calling.
        /// </summary>
        internal static IUIToolBarControlHost newToolBarControlHost(IUIControl ctrl)
        {
            if (_fact == null)
                getFactory();
            return _fact.newToolBarControlHost(ctrl);
        }

        internal static IUIToolBarDropDownButton newToolBarDropDownButton()
        {
            if (_fact == null)
                getFactory();
            return _fact.newToolBarDropDownButton();
        }

        internal static IUIToolBarSeparator newToolBarSeparator()
        {
            if (_fact == null)
                getFactory();
            return _fact.newToolBarSeparator();
        }

        internal static IUILayoutEngine newLayoutEngine()
        {
            if (_fact == null)
                getFactory();
            return _fact.newLayoutEngine();
        }

        /// <summary>
        /// Like every wrapper, it returns the raw backend object; callers such as VScrollBar and
        /// VSplitContainer store it and attach their own callback object.
        /// </summary>
        internal static IUIWebBrowser newWebBrowser()
        {
            if (_fact == null)
                getFactory();
            return _fact.newWebBrowser();
        }
    }
}
