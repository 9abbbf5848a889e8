namespace Melmedex.UI.Views
{
    /// <summary>
    /// Table cell for an icon-only column
    /// </summary>
    public class IconTableCellInfo : TableCellInfo
    {
        /// <summary>
        /// Icon cells always use an IconSpec with a null value and are always read-only (isReadOnly
        /// is true).
        /// </summary>
        public IconTableCellInfo(Melmedex.UI.Toolkit.Image icon)
            : base(new Melmedex.UI.IconSpec(), null, true)
        {
            ButtonImage = icon;
        }
        public IconTableCellInfo(Melmedex.UI.Toolkit.Image icon, string iconCellID)
            : base(new Melmedex.UI.IconSpec(), null, true)
        {
            ButtonImage = icon;
            IconCellID = iconCellID;
        }

        public IconTableCellInfo(string imagePath, string iconCellID)
            : base(new Melmedex.UI.IconSpec(), null, true)
        {
            ImagePath = imagePath;
            IconCellID = iconCellID;
            // The icon is converted from the file at a fixed width of 8. Use the overload that
            // takes iconWidth for any other size.
            ButtonImage = Melmedex.UI.ImageHelper.ConvertImageToIcon(imagePath, 8);
        }

        /// <summary>
        /// Overloaded constructor to create a table cell where icon is readonly
        /// </summary>
        /// <param name="imagePath">path of the icon image</param>
        /// <param name="iconCellID">identifier of the icon cell</param>
        /// <param name="iconWidth">width of the icon</param>
        public IconTableCellInfo(string imagePath, string iconCellID, int iconWidth)
            : base(new Melmedex.UI.IconSpec(), null, true)
        {
            ImagePath = imagePath;
            IconCellID = iconCellID;
            ButtonImage = Melmedex.UI.ImageHelper.ConvertImageToIcon(imagePath, iconWidth);

        }

        /// <summary>
        /// IconCellID and ImagePath are stored as given. They are not used to reload ButtonImage
        /// after construction.
        /// </summary>
        private string _iconCellID;
        public string IconCellID { get { return _iconCellID; } set { _iconCellID = value; } }

        private string _imagePath;
        public string ImagePath { get { return _imagePath; } set { _imagePath = value; } }

    }
}
