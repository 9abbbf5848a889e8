/*
 * Separator item with no native object of its own; its visibility lives in a managed field and is
 * pushed to the parent toolbar whenever it changes and whenever the item joins a toolbar.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
    public class ToolBarSeparator : ToolBarItem, IToolBarSeparator
    {
        public ToolBarSeparator()
        {
            // Starts visible.
            _visible = true;
        }

        #region IToolBarSeparator Members
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                // The field is updated first, so it keeps the value even when there is no parent
                // to tell.
                _visible = value;
                CallbackToParentAndSetVisible();
            }
        }

        public override Toolkit.Drawing.Rectangle Bounds
        {
            get
            {
                return Toolkit.Drawing.Rectangle.Empty;
            }
        }

        internal override IntPtr InternalObject
        {
            get
            {
                // Zero is what the toolbar's addSeparator and insertSeparator calls receive for
                // this item.
                return IntPtr.Zero;
            }
        }

        #endregion

        #region Disposable Object Members

        /// <summary>
        /// Internally exposed Qt Object for the DisposableObject class.
        /// </summary>
        protected override IntPtr InternalQtDisposableObject
        {
            get { return IntPtr.Zero; }
        }
        #endregion

        #region Underlying Qt Object Management

        protected override void MarkDisposed()
        {
        }

        /// <summary>
        /// Nothing to release, since the item holds no native object.
        /// </summary>
        protected override void Dispose(bool explicitCall)
        {
        }

        /// <summary>
        /// Re-applies the stored visibility after joining a toolbar; on removal Parent is null and
        /// the helper returns at once.
        /// </summary>
        protected override void OnParenChanged()
        {
            base.OnParenChanged();
            CallbackToParentAndSetVisible();
        }

        #endregion

        void CallbackToParentAndSetVisible()
        {
            if (Parent == null)
                return;

            Parent.SetItemVisibility(this, Visible);
        }

        private bool _visible;
    }
}
