/*
 * Wraps a platform table layout panel that UIFactory creates. Size limits, border style, row and
 * column definitions and cell placement all go through _tableLayout. Cells receive the platform
 * object of each wrapped control. The callback adds nothing beyond ControlCallback.
 */
#region Using Directives

using System;
using Melmedex.UI.Toolkit.Interfaces;
using SdkAttribute = Melmedex.Utilities.Sdk.PublishedAttribute;

#endregion

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// The Obsolete attribute makes the compiler warn at every use site, with a message pointing to
    /// TableLayoutPanel.
    /// </summary>
    [Obsolete("This control is obsolete.  Please use TableLayoutPanel instead.")]
    public class TableLayoutPanelObsolete : Control
    {
        private Interfaces.ITableLayoutPanel _tableLayout;

        public TableLayoutPanelObsolete() : base()
        {
            _tableLayout = UIFactory.newTableLayoutPanel();
            _tableLayout.SetCallbackObject(new Callback(this));
            
            InitializeControl();
        }
		
        /// <summary>
        /// There is no setter. In this class rows are added only through AddRow, and columns only
        /// through AddColumn.
        /// </summary>
        public int RowCount
        {
            get
            {
                return _tableLayout.RowCount;
            }
        }

        public int ColumnCount
        {
            get
            {
                return _tableLayout.ColumnCount;
            }
        }


        /// <summary>
        /// This property and the three size limits after it are forwarded unchanged to the platform
        /// panel, with no checking of the values here.
        /// </summary>
        public int MinimumWidth
        {
            get
            {
                return _tableLayout.MinimumWidth;
            }
            set
            {
                _tableLayout.MinimumWidth = value;
            }
        }


        public int MinimumHeight
        {
            get
            {
                return _tableLayout.MinimumHeight;
            }
            set
            {
                _tableLayout.MinimumHeight = value;
            }
        }


        public int MaximumWidth
        {
            get
            {
                return _tableLayout.MaximumWidth;
            }
            set
            {
                _tableLayout.MaximumWidth = value;
            }
        }


        public int MaximumHeight
        {
            get
            {
                return _tableLayout.MaximumHeight;
            }
            set
            {
                _tableLayout.MaximumHeight = value;
            }
        }


        public BorderStyle BorderStyle
        {
            get
            {
                return _tableLayout.BorderStyle;
            }
            set
            {
                _tableLayout.BorderStyle = value;
            }
        }

        /// <summary>
        /// The size type and value are forwarded unchanged to the platform panel.
        /// </summary>
        public void AddColumn(SizeType sizeType, int value)
        {
            _tableLayout.AddColumn(sizeType, value);
        }
        public void AddRow(SizeType sizeType, int value)
        {
            _tableLayout.AddRow(sizeType, value);
        }
        /// <summary>
        /// A null control is passed to the platform as null instead of being dereferenced for
        /// InternalControl.
        /// </summary>
        public void SetCell(Control ctrl, int row, int column)
        {
			if(ctrl!=null)
			{
                _tableLayout.SetCell(ctrl.InternalControl, row, column);
            }
			else
            {
				_tableLayout.SetCell(null, row, column);
			}
        }

        /// <summary>
        /// This overload places the control across rowSpan rows and columnSpan columns, starting at
        /// row and column.
        /// </summary>
        public void SetCell(Control ctrl, int row, int column, int rowSpan, int columnSpan)
        {
            _tableLayout.SetCell(ctrl.InternalControl, row, column, rowSpan, columnSpan);
        }

        /// <summary>
        /// Disposal is forwarded to the platform panel.
        /// </summary>
        public override void Dispose()
        {
            _tableLayout.Dispose();
        }

        #region Internal Methods

        internal override Interfaces.IControl InternalControl
        {
            get
            {
                return _tableLayout;
            }
        }

        #endregion

        #region Callback class

        /// <summary>
        /// The callback only passes the owner to ControlCallback, so no panel-specific
        /// notifications are forwarded here.
        /// </summary>
        private class Callback : ControlCallback, ITableLayoutPanelCallback
        {
            private TableLayoutPanelObsolete _callback;

			// Maintain Constructor
            internal Callback(TableLayoutPanelObsolete callback)
                : base(callback)
            {
               _callback = callback;
            }
        }

        #endregion
    }
}
