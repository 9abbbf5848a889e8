/*
 * Abstract factory for toolkit objects: windows, controls, menus, dialogs, drawing resources such
 * as pens, brushes, fonts, regions and images, and helpers such as timers, cursors, clipboard and
 * screen. Code written against the interfaces in this namespace gets concrete instances from these
 * new methods, so the IUIFactory implementation in use decides which backend supplies them.
 * Several kinds come as overloads that differ only in how the object is seeded.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface IUIFactory
  {
    IApplication newApplication();
    IWindow newWindow();

    IMessageBox newMessageBox();

    IButton newButton();

    IContextMenu newContextMenu();
    IMenu newMenu();
    IMenuItem newMenuItem();
    IMenuSeparator newMenuSeparator();

    ITreeView newTreeView();
    /// <summary>
    /// Three image sources: an empty image, an image of a given Size, or one loaded from a file
    /// path.
    /// </summary>
    Drawing.IImage newImage();
    Drawing.IImage newImage(Melmedex.UI.Toolkit.Drawing.Size size);
    Drawing.IImage newImage(string filePath);

    /// <summary>
    /// Both methods return ISplitContainer; the V and H in the names are the only difference
    /// between the two calls.
    /// </summary>
    ISplitContainer newVSplitContainer();
    ISplitContainer newHSplitContainer();

    IUserControl newUserControl();

    IGraphicsControl newGraphicsControl();

    IFileDialog newFileDialog();
    IFolderBrowserDialog newFolderBrowserDialog();
    IGLControl newGLControl(GLFormat format);
    IGridControl newGridControl();
    IRichTextBox newRichTextBox();

    Drawing.IRegion newRegion();
    /// <summary>
    /// Builds a region from a graphics path, so the path can first be made with newGraphicsPath.
    /// </summary>
    Drawing.IRegion newRegion(Drawing.IGraphicsPath path);
    Drawing.IPen newPen(Utilities.Color color);
    Drawing.ISolidBrush newSolidBrush(Utilities.Color color);
    /// <summary>
    /// Integer-point and float-point overloads of the same two-color linear gradient running from
    /// point1 to point2.
    /// </summary>
    Drawing.ILinearGradientBrush newLinearGradientBrush(Melmedex.UI.Toolkit.Drawing.Point point1, Melmedex.UI.Toolkit.Drawing.Point point2,
                                                        Utilities.Color color1, Utilities.Color color2);
    Drawing.ILinearGradientBrush newLinearGradientBrush(Melmedex.UI.Toolkit.Drawing.PointF point1, Melmedex.UI.Toolkit.Drawing.PointF point2,
                                                        Utilities.Color color1, Utilities.Color color2);
    /// <summary>
    /// Radial gradient defined by a center, an integer radius and a separate focal point, going
    /// from startColor to endColor.
    /// </summary>
    Drawing.IRadialGradientBrush newRadialGradientBrush(Melmedex.UI.Toolkit.Drawing.Point centerPoint, int radius, Melmedex.UI.Toolkit.Drawing.Point focalPoint,
                                                        Utilities.Color startColor, Utilities.Color endColor);
    Drawing.IGraphicsPath newGraphicsPath();

    ITabControl newTabControl();
    ITab newTab();

    ILabel newLabel();

    IHtmlViewer newHtmlViewer();

    ITextBox newTextBox();

    IComboBox newComboBox();

    ITableLayoutPanel newTableLayoutPanel();
    IFlowLayoutPanel newFlowLayoutPanel();

    IColorDialog newColorDialog();
    IDialog newDialog();

    ISplashScreen newSplashScreen();

    IToolTip newToolTip();
    IWhatsThis newWhatsThis();

    IListView newListView();
    IListViewItem newListViewItem();

    ISlider newSlider();

    IProgressBar newProgressBar();

    INumericUpDown newNumericUpDown();

    IScrollArea newScrollArea();

    IStatusBarButton newStatusBarButton();
    IStatusBarLabel newStatusBarLabel();
    IStatusBarProgressBar newStatusBarProgressBar();
    IStatusBarUserItem newStatusBarUserItem();
    /// <summary>
    /// Unlike the other status bar item methods, this one wraps an existing IControl that the
    /// caller passes in.
    /// </summary>
    IStatusBarControlHost newStatusBarControlHost(IControl c);

    ISystemTrayIcon newSystemTrayIcon();

    IDataObject newDataObject();

    /// <summary>
    /// Cursor from a predefined CursorShape, from an image, or with no argument.
    /// </summary>
    ICursor newCursor(CursorShape cursor);
    ICursor newCursor(Drawing.IImage image);
    ICursor newCursor();

    Drawing.IFont newFont(string familyName, float pointSize, Melmedex.UI.Toolkit.Drawing.FontStyle fontStyle);

    /// <summary>
    /// Font metrics are created for a specific control passed in here.
    /// </summary>
    Drawing.IFontMetrics newFontMetrics(IControl control);

    Drawing.IStringFormat newStringFormat();

    /// <summary>
    /// One scroll bar interface serves both orientations; the flag chooses horizontal when true.
    /// </summary>
    IScrollBar newScrollBar(bool horizontal);

    IClipboard newClipboard();

    Drawing.IGraphics newGraphics();

    /// <summary>
    /// Takes an untyped object, so the accepted kinds of control are decided by the factory
    /// implementation.
    /// </summary>
    IControlWrapper newControlWrapper(object ctrl);

    IScreen newScreen();

    Drawing.IInstalledFontCollection newInstalledFontCollection();

    ITimer newTimer();

    /// <summary>
    /// Icons come either from a file path or from an existing IImage.
    /// </summary>
    Drawing.IIcon newIcon(string filePath);
    Drawing.IIcon newIcon(Drawing.IImage image);

    Drawing.ISystemIcons newSystemIcons();

    IGroupBox newGroupBox();
        ITextRenderer newTextRenderer();

    IToolBarButton newToolBarButton();
    IToolBarComboBox newToolBarComboBox();
    /// <summary>
    /// Like newStatusBarControlHost, this wraps an existing control, here for a toolbar.
    /// </summary>
    IToolBarControlHost newToolBarControlHost(IControl ctrl);
    IToolBarDropDownButton newToolBarDropDownButton();
    IToolBarSeparator newToolBarSeparator();

    ILayoutEngine newLayoutEngine();

    Melmedex.UI.Toolkit.Interfaces.WebBrowser.IWebBrowser newWebBrowser();
  }
}
