/*
 * Wraps one WinForms ListViewItem as a toolkit IListViewItem and stores itself in the WinForms
 * item's Tag so the owning ListView can map back. Text and Font go through the sub-item
 * collection, whose entry 0 is the item's own text. An image is kept in _image and placed into the
 * owning list's SmallImageList only while the item belongs to a list. ListView calls
 * UpdateImageIndex after adding items, so an image set earlier is applied then. Dispose drops the
 * WinForms item, after which the members that call CheckDisposed throw.
 */
using System;
using SWFListViewItem = System.Windows.Forms.ListViewItem;
using SWFDrawing = System.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.SD;
using Melmedex.UI.Toolkit.SWF.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SWF
{
    public class ListViewItem : IListViewItem
    {
        private SWFListViewItem _listViewItem;
        private object _tag;
        private ListViewSubItemCollection _subItems;
        /// <summary>
        /// _image keeps the toolkit image so it can be applied once the item joins a list.
        /// </summary>
        private Image _image;

        public ListViewItem()
        {
            _listViewItem = new SWFListViewItem();

            // Needed to set color with font
            _listViewItem.UseItemStyleForSubItems = false;

            // Attach a reference to the object as Tag. This will be extracted
            // inside ListView class when generating selection change event.
            _listViewItem.Tag = this;
            // Sub-item 0 exists as soon as the WinForms item is created; wrapping it first ties
            // index 0 of the collection to the item text.
            ListViewSubItem lvSubItem = new ListViewSubItem(_listViewItem.SubItems[0]);
            _subItems = new ListViewSubItemCollection(this, lvSubItem);
        }

        #region Public members

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public IListViewSubItemCollection SubItems
        {
            get { return _subItems; }
        }

        public string Text
        {
            get
            {
                CheckDisposed();

                return _subItems[0].Text;
            }
            set
            {
                CheckDisposed();

                _subItems[0].Text = value;
            }
        }

        public IFont Font
        {
            get
            {
                CheckDisposed();

                // The font is read from the first sub-item only; the setter below writes to every
                // sub-item present at that moment.
                return _subItems[0].Font;
            }

            set
            {
                CheckDisposed();

                // Apply font to all the sub items
                foreach (IListViewSubItem lvSubItem in _subItems)
                {
                    ((ListViewSubItem)lvSubItem).Font = value;
                }
            }
        }

        public IImage Image
        {
            get
            {
                CheckDisposed();

                return _image;
            }

            set
            {
                // A reference-equal image is ignored. Null clears the image; an image from another
                // implementation is refused by the type check.
                if (ReferenceEquals(value, _image) == false)
                {
                    CheckDisposed();

                    // Only this toolkit's Image can be stored, since SetImage needs its
                    // InternalObject and TransparentColor.
                    Image image = value as Image;

                    if(image == null && value != null)
                    {
                        throw new ArgumentException("Type mismatch. Incorrect Image type.");
                    }
                    
                    _image = image;
                    // Index -1 shows no image. An image set while the item is outside a list is
                    // stored, and SetImage returns without changing the index.
                    if (_image == null)
                        _listViewItem.ImageIndex = -1;
                    else
                        SetImage();
                }
            }
        }

        public bool Selected
        {
            get { return _listViewItem.Selected; }
            set { _listViewItem.Selected = value; }
        }

        public bool Checked
        {
            get { return _listViewItem.Checked; }
            set { _listViewItem.Checked = value; }
        }

        #endregion

        #region Internal Members

        internal SWFListViewItem InternalObject
        {
            get { return _listViewItem; }
        }

        internal void UpdateImageIndex()
        {
            if (_image != null)
            {
                SetImage();
            }
        }
        #endregion

        #region Private Methods

        private void SetImage()
        {
            // Without an owning list there is no image list to add to.
            System.Windows.Forms.ListView owner = _listViewItem.ListView;

            if (owner == null)
            {
                return;
            }

            System.Windows.Forms.ImageList imageList;

            // The image list is created on first use and is then shared by every item of that
            // list.
            if (owner.SmallImageList == null)
            {
                imageList = new System.Windows.Forms.ImageList();
                owner.SmallImageList = imageList;
            }
            else
            {
                imageList = owner.SmallImageList;
            }

            imageList.Images.Add(_image.InternalObject);
            // The image is appended and its position becomes the index. Example: a list already
            // holding 3 images gives index 3.
            _listViewItem.ImageIndex = imageList.Images.Count - 1;

            // The transparent colour is set on the shared image list, so it applies to every image
            // in that list.
            if (_image.TransparentColor != null)
            {
                _listViewItem.ImageList.TransparentColor = SWFDrawing.Color.FromArgb(
                    (int)_image.TransparentColor.Alpha,
                    (int)_image.TransparentColor.Red,
                    (int)_image.TransparentColor.Green,
                    (int)_image.TransparentColor.Blue);
            }
        }

        private void SetFont()
        {
        }
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            // A second Dispose throws from CheckDisposed, as does any later member that calls it.
            CheckDisposed();

            _listViewItem = null;
            _tag = null;
        }
        private void CheckDisposed()
        {
            if (_listViewItem == null)
            {
                throw new InvalidOperationException("The object has already been disposed");
            }
        }
        #endregion

        #region IListViewItem Members


        public void BeginEdit()
        {
            _listViewItem.BeginEdit();
        }

        public void EnsureVisible()
        {
            _listViewItem.EnsureVisible();
        }

        #endregion
    }
}
