using IToolkitSDImageInterface=Melmedex.UI.Toolkit.Interfaces.Drawing.IImage;
using ToolkitSDImageType=Melmedex.UI.Toolkit.SD.Image;
namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Tab control (System.Windows.Forms) class.
    /// </summary>
    public class Tab : Control, Interfaces.ITab
    {
        //fields
        private System.Windows.Forms.TabPage _tabPage;
        private ToolkitSDImageType _image;
        private Interfaces.ITabCallback _callbackObj;

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        public Tab()
        {
            _tabPage = new System.Windows.Forms.TabPage();
            InitializeControl();
        }
        #endregion
        #region interface methods
        /// <summary>
        /// Gets or sets the tab text.
        /// </summary>
        public string Text
        {
            get { return _tabPage.Text; }
            set { _tabPage.Text = value; }
        }
        
        /// <summary>
        /// Gets or sets the image for the tab.
        /// </summary>
        public IToolkitSDImageInterface Image
        {
            get 
            {
                return _image;
            }
            set 
            {
                ToolkitSDImageType img = value as ToolkitSDImageType;
                if (img == null)
                    throw new System.ArgumentException("Type mismatch. Incorrect Image type.");
                // The image is stored even when the tab is not yet in a tab control; it is applied
                // later when the page's parent changes.
                _image = img;
                ApplyImage();
            }
        }
        /// <summary>
        /// Sets the control that the tab will display.
        /// </summary>
        public void SetControl(Interfaces.IControl control)
        {
            System.Windows.Forms.Control ctrl = ((Control)control).InternalSWFControl;
            ctrl.Dock = System.Windows.Forms.DockStyle.Fill;
            _tabPage.Controls.Clear();
            _tabPage.Controls.Add(ctrl);
            // Each call adds another handler, so repeated calls add the image to the image list
            // once more for each handler.
            _tabPage.ParentChanged += new System.EventHandler(TabPageParentChanged);
        }
		/// <summary>
        /// Disposes the control.
        /// </summary>
        public override void Dispose()
        {
            _tabPage.Dispose();
        }
        #endregion
        /// <summary>
        /// Internal use: Gets the actual TabPage object.
        /// </summary>
        internal System.Windows.Forms.TabPage InternalObject
        {
            get {return _tabPage;}
        }
        /// <summary>
        /// Sets the callback object for the <see cref="Melmedex.UI.Toolkit.Interfaces.ITab">ITab</see>.
        /// </summary>
        public void SetCallbackObject(Interfaces.ITabCallback obj)
        {
            _callbackObj = obj;
        }
        #region protected properties
        /// <summary>
        /// Internal use: Gets the actual form object.
        /// </summary>
        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get { return _tabPage; }
        }
        /// <summary>
        /// Gets the IControlCallback object.
        /// </summary>
        protected override Interfaces.IControlCallback ControlCallbackObj
        {
            get { return _callbackObj;}
        }
        #endregion
        #region private methods
        private void TabPageParentChanged(object sender,System.EventArgs e)
        {
            ApplyImage();
        }
        /// <summary>
        /// Applies the image to the tabpage.
        /// </summary>
        private void ApplyImage()
        {
            // The image can go on only when the page sits inside a tab control, whose shared image
            // list holds the pictures.
            System.Windows.Forms.Control parent = InternalSWFControl.Parent;
            if(parent == null)
                return;
            System.Windows.Forms.TabControl tabControl = parent as System.Windows.Forms.TabControl;
            if(tabControl == null)
                return;
            if (_image == null)
                return;
            
            if (tabControl.ImageList == null)
                tabControl.ImageList = new System.Windows.Forms.ImageList();

            // A transparent color, when one is set, is given to the image list so that color is
            // masked out.
            if (null == _image.TransparentColor)
                tabControl.ImageList.Images.Add(_image.InternalObject);
            else
            {
                var argb = _image.TransparentColor;
                var color = System.Drawing.Color.FromArgb(argb.Alpha, 
                    argb.Red, argb.Green, argb.Blue);
                tabControl.ImageList.Images.Add(_image.InternalObject, color);
            }
            // Each call appends a new image and points at the last entry, so the list grows each
            // time the image is applied.
            _tabPage.ImageIndex = tabControl.ImageList.Images.Count - 1;
        }
        #endregion
    }
}
