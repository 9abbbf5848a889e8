using System;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Views;
using Melmedex.Utilities;
using Palette = Melmedex.Utilities.Palette;

namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// A factory that creates a data spec widget for a given data spec
    /// </summary>
    internal class WidgetFactory : Singleton<WidgetFactory>
    {
        /// <summary>
        /// Private so the factory cannot be constructed directly; callers go through the
        /// Singleton&lt;WidgetFactory&gt; base.
        /// </summary>
        private WidgetFactory()
        {
        }

        /// <summary>
        /// Creates a TableCell widget corresponding to the spec passed in and sets its value to what it was previously.
        /// </summary>
        /// <param name="cellData">Data used to create the info</param>
        /// <param name="view">View</param>
        /// <param name="cell">The GridViewCell associated with the widget.  An existing widget will reference its cell object instead.</param>
        /// <returns>A GridViewCell object</returns>
        public WidgetBase CreateCellWidget(TableCellInfo cellData, TableView view, out GridViewCell cell)
        {
            // Cleared first so the out parameter has a value before dispatch. Create assigns it
            // again on every path.
            cell = null;
            var widget = Create(cellData, view.GridView, out cell);

            // Without a widget nothing else is applied. Text, tag, tooltip, font, wrap and tab
            // settings are skipped.
            if (widget == null)
            {
                return null;
            }

            // The value is set before the tag and the busy-state flag. Everything after this
            // touches only the cell or the widget's flags.
            widget.SetValue(cellData.DisplayText);

            widget.Tag = cellData.Tag;

            widget.AllowEditInBusyState = cellData.CanEditDuringBusy;

            if (cell is GridViewTextCell)
            {
                // EditText is copied in two cases: when it is null or empty, or when the widget is
                // a TextCellWidget whose edit text differs from its display text. Any other widget
                // keeps the edit text the cell got on creation, even if cellData carries a
                // different non-empty one.
                if (string.IsNullOrEmpty(cellData.EditText) || (widget is TextCellWidget && cellData.DisplayText != cellData.EditText))
                    (cell as GridViewTextCell).EditText = cellData.EditText;

                (cell as GridViewTextCell).TextAlignment = cellData.TextAlignment;
            }

            // A tooltip that only repeats the display text is skipped. UpdateCellWidget applies
            // the same rule and clears it to null in that case.
            if (cellData.ToolTipText != cellData.DisplayText)
                cell.ToolTipText = cellData.ToolTipText;

            ViewHelper.UpdateFontStyle(cellData, cell);

            // Wrapping is only set when both the cell supports it and the grid has wrapping
            // enabled. Otherwise the cell keeps its default wrap mode.
            if (cell.CanTextWrap)
            {
                if (view.GridView.TextWrapEnabled)
                    cell.TextWrap = cellData.WordWrap ? TextWrap.Word : TextWrap.NoWrap;
            }

            // Applied to every cell type, unlike the text-cell-only settings above.
            cell.ReadOnlyClickedText = cellData.ReadOnlyClickedText;
            cell.TabStop = cellData.TabStop;

            return widget;
        }

        /// <summary>
        /// Updates the specified GridViewCell with the passed in TableCellInfo.  If a widget is associated with the cell the widget will be updated.
        /// </summary>
        /// <param name="cellData"></param>
        /// <param name="cell"></param>
        public void UpdateCellWidget(TableCellInfo cellData, GridViewCell cell)
        {
            // The widget that owns a cell is found through the cell's Tag. A cell whose Tag holds
            // no WidgetBase is treated as a plain cell, and its text is written directly.
            var widget = cell.Tag as WidgetBase;
            if (widget != null)
            {
                // The spec goes through the same substitution used at creation, so a list or
                // reference spec becomes a StringSpec again. The widget then keeps the spec type
                // it was built for. Each call makes a new StringSpec, so the widget's Spec object
                // is replaced on every update for those three types.
                widget.Spec = SpecAdjustForWidget(cellData.Spec);
                widget.SetValue(cellData.DisplayText);
                widget.Tag = cellData.Tag;
            }
            else
            {
                // With no owning widget, the display text goes straight into the cell.
                cell.Text = cellData.DisplayText;

                if (cell is GridViewTextCell)
                {
                    // Edit text is kept only when it differs from the display text. Equal values
                    // clear it to null, so the cell edits what it shows.
                    if (cellData.EditText != cellData.DisplayText)
                        (cell as GridViewTextCell).EditText = cellData.EditText;
                    else
                        (cell as GridViewTextCell).EditText = null;
                }
            }

            // Each property below is written only when its value differs. An update with unchanged
            // data leaves that property untouched.
            if (cell.BackColor != cellData.BackColor)
                cell.BackColor = cellData.BackColor;

            // Hyperlink cells keep their own fore colour. cellData.ForeColor is only copied onto
            // other cell types.
            if (!(cell is GridViewHyperlinkCell) && cell.ForeColor != cellData.ForeColor)
                cell.ForeColor = cellData.ForeColor;

            //Translate the UI state to the cell
            if ((widget is IActionWidget) && !(widget as IActionWidget).Enabled && cell.ForeColor != Palette.LightGray)
                cell.ForeColor = Palette.LightGray;

            // Read-only state comes from Spec.IsReadOnly here, while the creation paths derive it
            // from Spec.Access.
            if (cell.ReadOnly != cellData.Spec.IsReadOnly)
                cell.ReadOnly = cellData.Spec.IsReadOnly;

            if (cell.ToolTipText != cellData.ToolTipText)
            {
                // Rule shared with CreateCellWidget: a tooltip equal to the display text is not
                // shown. On update it is cleared to null, so an old tooltip does not linger after
                // the text catches up with it.
                if (cellData.ToolTipText != cellData.DisplayText)
                    cell.ToolTipText = cellData.ToolTipText;
                else
                    cell.ToolTipText = null;
            }

            if (cell.ReadOnlyClickedText != cellData.ReadOnlyClickedText)
                cell.ReadOnlyClickedText = cellData.ReadOnlyClickedText;

            ViewHelper.UpdateFontStyle(cellData, cell);

            // The image and alignment block applies to every cell that is a GridViewTextCell. That
            // includes any button or hyperlink cell type derived from it. A null cellData.Image
            // removes an image already on the cell.
            if (cell is GridViewTextCell)
            {
                var textCell = cell as GridViewTextCell;
                if (cellData.Image != null)
                {
                    if (textCell.Image != cellData.Image)
                        textCell.Image = cellData.Image;
                }
                else if (textCell.Image != null)
                {
                    textCell.Image = null;
                }

                if (textCell.TextAlignment != cellData.TextAlignment)
                    textCell.TextAlignment = cellData.TextAlignment;
            }

            // For progress bar cells the button settings mirror the ones made at creation from the
            // same cellData fields.
            if (cell is GridViewButtonCell)
            {
                var textCell = cell as GridViewButtonCell;
                // Only the first button is kept in step with cellData. Every creation path that
                // builds a GridViewButtonCell configures Buttons[0]. Each property is written only
                // when it differs.
                if (textCell.Buttons[0].Image != cellData.ButtonImage)
                    textCell.Buttons[0].Image = cellData.ButtonImage;

                if (textCell.Buttons[0].ToolTipText != cellData.ButtonToolTip)
                    textCell.Buttons[0].ToolTipText = cellData.ButtonToolTip;

                if (textCell.Buttons[0].Text != cellData.ButtonText)
                    textCell.Buttons[0].Text = cellData.ButtonText;

                if (textCell.Buttons[0].Enabled != cellData.ButtonEnabled)
                    textCell.Buttons[0].Enabled = cellData.ButtonEnabled;
            }
            else if (cell is GridViewProgressBarCell)
            {
                // ButtonEnabled and ButtonMode both follow ShowEditButton.
                var progressBarCell = cell as GridViewProgressBarCell;

                if (progressBarCell.ButtonEnabled != cellData.ShowEditButton)
                    progressBarCell.ButtonEnabled = cellData.ShowEditButton;

                // Set on every update, unlike the guarded properties around it. With
                // ShowEditButton true the button appears on mouse over; with false it is always
                // hidden.
                progressBarCell.ButtonMode = cellData.ShowEditButton ? GridViewProgressBarCell.ButtonDisplayMode.OnMouseOver : GridViewProgressBarCell.ButtonDisplayMode.AlwaysHide;

                if (progressBarCell.ButtonImage != cellData.ButtonImage)
                    progressBarCell.ButtonImage = cellData.ButtonImage;

                if (progressBarCell.ButtonToolTipText != cellData.ButtonToolTip)
                    progressBarCell.ButtonToolTipText = cellData.ButtonToolTip;
            }
        }

        /// <summary>
        /// Chooses a grid cell and widget for cellData.Spec and returns both. Every path assigns
        /// cell and returns a widget.
        /// </summary>
        internal WidgetBase Create(TableCellInfo cellData, GridView container, out GridViewCell cell)
        {
            var spec = cellData.Spec;

            // The tests run in order and the first match wins. A spec that matches more than one
            // type takes the earliest branch, so ParameterExpressionSpec and PasswordSpec are
            // tested before StringSpec. IconSpec and GuiOperationSpec come late and only apply
            // when nothing earlier matched. Reordering these tests changes which cell a spec gets.
            if (spec is BooleanSpec)
            {
                GridViewCell gridViewCell;
                WidgetBase boolWidget;
                var boolSpec = spec as BooleanSpec;

                // Presentation is a string compared with the enum member's name. The comparison is
                // exact and case-sensitive, and any other value gives a check box.
                if (spec.Presentation == SpecPresentation.Dropdown.ToString())
                {
                    // Only the dropdown form carries cellData.Image. The check box form gets no
                    // image.
                    var gridViewImgDropdownCell = new GridViewImageDropDownCell { Image = cellData.Image };
                    BooleanDropDownCellWidget dropdownBoolWidget = new BooleanDropDownCellWidget(boolSpec, gridViewImgDropdownCell);

                    gridViewCell = gridViewImgDropdownCell;
                    boolWidget = dropdownBoolWidget;
                }
                else
                {
                    CheckBoxCellWidget checkboxBoolWidget;
                    var checkboxTableCellData = cellData as CheckBoxTableCellInfo;
                    var gridViewCheckboxCell = new GridViewCheckBoxCell();
                    // The radio render style is only chosen through RenderStyle. Every other style
                    // leaves the check box default.
                    if (cellData.RenderStyle == TableCellInfo.CellRenderStyle.CheckBox_RadioButton)
                    {
                        gridViewCheckboxCell.RenderStyle = GridViewCheckBoxCell.CheckBoxCellRenderStyle.RadioButton;
                    }
                    
                    // Label text is only available on CheckBoxTableCellInfo. A null or empty label
                    // leaves the cell text unset.
                    if (checkboxTableCellData != null)
                    {
                        string labelText = checkboxTableCellData.LabelText;
                        if (!string.IsNullOrEmpty(labelText))
                        {
                            gridViewCheckboxCell.Text = labelText;
                        }
                    }
                    
                    checkboxBoolWidget = new CheckBoxCellWidget(boolSpec, gridViewCheckboxCell);
                    gridViewCell = gridViewCheckboxCell;
                    boolWidget = checkboxBoolWidget;
                }

                // Colours are applied after the widget is built, for both boolean forms.
                gridViewCell.ForeColor = cellData.ForeColor;
                gridViewCell.BackColor  = cellData.BackColor;

                cell = gridViewCell;
                return boolWidget;
            }
            else if (spec is ParameterExpressionSpec)
                return Create(spec as ParameterExpressionSpec, container, cellData.RowSpan, cellData.ColSpan, cellData.ForeColor,
                    cellData.BackColor, cellData.Image, cellData.ButtonText, cellData.ButtonImage, cellData.ButtonToolTip,
                    false, cellData.EditInfo, out cell);
            else if (spec is PasswordSpec)
                    return Create((PasswordSpec)spec, cellData.ForeColor, cellData.BackColor, out cell);
            else if (spec is StringSpec)
            {
                // A string spec with an EditInfo becomes an action cell. Otherwise it becomes a
                // button cell when button text or an image is present, and a text cell in all
                // other cases.
                var widget = Create(spec as StringSpec, cellData.EditInfo, container, cellData.RowSpan, cellData.ColSpan, cellData.ForeColor, cellData.BackColor,
                    cellData.Image,
                    cellData.ButtonText,
                    cellData.ButtonImage,
                    cellData.ButtonToolTip,
                    cellData.ButtonEnabled, out cell);

                // A read-only path spec that ends up in a button cell never keeps empty text.
                // Empty text becomes a single space, and the edit button is switched on so the
                // button stays usable even though the value cannot be typed.
                if (cell is GridViewButtonCell && cellData.Spec is PathSpec && cellData.Spec.Access == SpecAccess.ReadOnly)
                {
                    if (string.IsNullOrEmpty(cell.Text))
                        cell.Text = " ";

                    // This writes back into the caller's TableCellInfo, not only into the new
                    // cell. The caller sees ShowEditButton as true after this call, and later
                    // updates read it from the same object.
                    cellData.ShowEditButton = true;
                }

                return widget;
            }
            else if (spec is IntegerSpec<int>)
                return Create(cellData, spec as IntegerSpec<int>, container, out cell);
            else if (spec is IntegerSpec<uint>)
                return Create(cellData, spec as IntegerSpec<uint>, container, out cell);
            else if (spec is IntegerSpec<long>)
                return Create(cellData, spec as IntegerSpec<long>, container, out cell);
            else if (spec is IntegerSpec<ulong>)
                return Create(cellData, spec as IntegerSpec<ulong>, container, out cell);
            else if (spec is IntegerSpec<short>)
                return Create(cellData, spec as IntegerSpec<short>, container, out cell);
            else if (spec is IntegerSpec<ushort>)
                return Create(cellData, spec as IntegerSpec<ushort>, container, out cell);
            else if (spec is RealSpec<float>)
                return Create(spec as RealSpec<float>, cellData.EditInfo, container, cellData.RowSpan, cellData.ColSpan,
                    cellData.ForeColor, cellData.BackColor,
                    cellData.Image,
                    cellData.ButtonText,
                    cellData.ButtonImage,
                    cellData.ButtonToolTip,
                    out cell);
            else if (spec is RealSpec<double>)
                return Create(spec as RealSpec<double>, cellData.EditInfo, container, cellData.RowSpan, cellData.ColSpan,
                    cellData.ForeColor, cellData.BackColor,
                    cellData.Image,
                    cellData.ButtonText,
                    cellData.ButtonImage,
                    cellData.ButtonToolTip,
                    out cell);
            else if (spec is RgbColorSpec)
                return Create(spec as RgbColorSpec, container, cellData.RowSpan, cellData.ColSpan, cellData.ForeColor, cellData.BackColor, out cell);
            else if (spec is DateTimeSpec)
                return Create(spec as DateTimeSpec, container, cellData.RowSpan, cellData.ColSpan, cellData.ForeColor, cellData.BackColor, cellData.Image, out cell);
            else if (spec is QuantitySpec)
                return Create(spec as QuantitySpec, container, cellData.RowSpan, cellData.ColSpan, cellData.ForeColor, cellData.BackColor,
                    cellData.Image, out cell);
            else if (spec is IOptionSpecProperties) //Any string option like guioptionspec
                return Create(spec as IOptionSpecProperties, cellData.EditInfo, container, cellData.RowSpan, cellData.ColSpan, cellData.ForeColor, cellData.BackColor, out cell);
            else if (spec is ListSpec<string>)
            {
                // String lists are shown as a single text value. The substitute spec keeps only
                // Label and Access.
                var newSpec = new StringSpec() { Label = spec.Label, Access = spec.Access };
                return Create(newSpec, cellData.EditInfo, container, cellData.RowSpan, cellData.ColSpan,
                    cellData.ForeColor, cellData.BackColor,
                    cellData.Image,
                    cellData.ButtonText,
                    cellData.ButtonImage,
                    cellData.ButtonToolTip,
                    cellData.ButtonEnabled, out cell);
            }
            else if (spec is ListSpec<Utilities.Color>)
                return Create(spec as ListSpec<Utilities.Color>, container, cellData.RowSpan, cellData.ColSpan, cellData.ForeColor, cellData.BackColor, out cell);
            else if (spec is DataReferenceSpec)
                return Create(spec as DataReferenceSpec, container, cellData.RowSpan, cellData.ColSpan, cellData.ForeColor, cellData.BackColor, cellData.Image, cellData.EditInfo,
                    cellData.ButtonText,
                    cellData.ButtonImage,
                    cellData.ButtonToolTip,
                    cellData.ButtonEnabled, out cell);
            else if (spec is DataContainerReferenceSpec)
                return Create(spec as DataContainerReferenceSpec, container, cellData.RowSpan, cellData.ColSpan, cellData.ForeColor, cellData.BackColor, cellData.Image, out cell);
            else if (spec is AnySpec)
            {
                // AnySpec is shown the same way as a string list: a new StringSpec with Label and
                // Access only.
                var newSpec = new StringSpec() { Label = spec.Label, Access = spec.Access };
                return Create(newSpec, cellData.EditInfo, container, cellData.RowSpan, cellData.ColSpan,
                    cellData.ForeColor, cellData.BackColor,
                    cellData.Image,
                    cellData.ButtonText,
                    cellData.ButtonImage,
                    cellData.ButtonToolTip,
                    cellData.ButtonEnabled, out cell);
            }
            else if (spec is IconSpec)
            {
                // The icon button's tooltip comes from cellData.ToolTipText, not ButtonToolTip.
                // The widget also receives the whole cellData.
                var buttongridcell = new GridViewButtonCell();
                buttongridcell.Buttons[0].Image = cellData.ButtonImage;
                buttongridcell.Buttons[0].ToolTipText = cellData.ToolTipText;
                buttongridcell.Buttons[0].Enabled = cellData.ButtonEnabled;
                cell = buttongridcell;
                return new IconCellWidget(spec as IconSpec, cell as GridViewButtonCell, cellData);
            }
            else if (spec is GuiOperationSpec)
            {
                if (cellData is GuiOperationTableCellInfo)
                {
                    //we pass in column edit info
                    var widget = Create((cellData as GuiOperationTableCellInfo).EditInfo, container, cellData.RowSpan, cellData.ColSpan,
                        cellData.ForeColor, cellData.BackColor, cellData.Image,
                        cellData.ShowEditButton ? cellData.ButtonText : null, cellData.ShowEditButton ? cellData.ButtonImage : null, cellData.ButtonToolTip, out cell);

                    // Read-only comes from the spec's Access.
                    cell.ReadOnly = spec.Access == SpecAccess.ReadOnly;

                    return widget;
                }
                else
                {
                    // A GuiOperationSpec on a plain TableCellInfo only gets an action cell when it
                    // has an EditInfo that reports an action. Otherwise it drops through to the
                    // plain text cell at the end of this method.
                    if (cellData.EditInfo != null && cellData.EditInfo.HasAction)
                        return Create(cellData.EditInfo, container, cellData.RowSpan,
                        cellData.ColSpan, cellData.ForeColor, cellData.BackColor, cellData.Image,
                        cellData.ShowEditButton ? cellData.ButtonText : null, cellData.ShowEditButton ? cellData.ButtonImage : null, cellData.ButtonToolTip, out cell);
                }
            }

            //only gets here if nothing else works
            var textSpec = new StringSpec() { Label = spec.Label, Access = spec.Access };

            // Reached by any spec type not tested above, and by the GuiOperationSpec case without
            // an action. Only Label and Access are carried over to the new StringSpec. The result
            // is always a text or button cell showing the value as text.
            return Create(textSpec, cellData.EditInfo, container, cellData.RowSpan, cellData.ColSpan,
                cellData.ForeColor, cellData.BackColor,
                cellData.Image,
                cellData.ButtonText,
                cellData.ButtonImage,
                cellData.ButtonToolTip,
                cellData.ButtonEnabled, out cell);
        }

        public bool WidgetTypeMatched(DataSpec spec, WidgetBase widget)
        {
            // A null widget never matches. A widget without a spec fails whenever a spec is given.
            // A null spec with any non-null widget that has a spec returns true, because none of
            // the type tests below can fire.
            if (widget == null ||
                (spec != null && widget.Spec == null))
                return false;

            // Each clause rejects a widget that is not one of the accepted types for that spec.
            // The clauses are ORed, so a spec matching several types must pass every clause that
            // applies to it. For string, path, and most integer and real specs, any IActionWidget
            // is also accepted. IntegerSpec<ulong> accepts only IntegerCellWidget<ulong>. Spec
            // types not named here match any widget that passes the null checks.
            if ((spec is BooleanSpec && !(widget is CheckBoxCellWidget)) ||
                ((spec is StringSpec || spec is FilePathSpec || spec is DirectoryPathSpec) && (!(widget is TextCellWidget) && !(widget is IActionWidget))) ||
                (spec is IntegerSpec<int> && (!(widget is IntegerCellWidget<int>) && !(widget is IActionWidget))) ||
                (spec is IntegerSpec<uint> && (!(widget is IntegerCellWidget<uint>) && !(widget is IActionWidget))) ||
                (spec is IntegerSpec<long> && (!(widget is IntegerCellWidget<long>) && !(widget is IActionWidget))) ||
                (spec is IntegerSpec<ulong> && (!(widget is IntegerCellWidget<ulong>))) ||
                (spec is IntegerSpec<short> && (!(widget is IntegerCellWidget<short>) && !(widget is IActionWidget))) ||
                (spec is IntegerSpec<ushort> && (!(widget is IntegerCellWidget<ushort>) && !(widget is IActionWidget))) ||
                (spec is RealSpec<float> && (!(widget is RealCellWidget<float>) && !(widget is IActionWidget))) ||
                (spec is RealSpec<double> && (!(widget is RealCellWidget<double>) && !(widget is IActionWidget))) ||
                (spec is DateTimeSpec && !(widget is DateTimeCellWidget)) ||
                (spec is QuantitySpec && !(widget is QuantityCellWidget)) ||
                (spec is IOptionSpecProperties && !(widget is DropDownCellWidget)) ||
                (spec is ListSpec<string> && !(widget is TextCellWidget)) ||
                (spec is DataReferenceSpec && !(widget is TextCellWidget)) ||
                (spec is DataContainerReferenceSpec && !(widget is TextCellWidget)) ||
                ((spec is RgbColorSpec || spec is ListSpec<Utilities.Color>) && !(widget is ColorListCellWidget)))
                return false;

            return true;
        }

        /// <summary>
        /// Leaves this widget spec unchanged if the widget can directly use it.  Otherwise we create a widget that
        /// can contain the widget spec.
        /// </summary>
        /// <param name="spec">DataSpec</param>
        /// <returns>If widget does not directly use this dataspec, this function will return a spec that the widget can use directly.</returns>
        internal static DataSpec SpecAdjustForWidget(DataSpec spec)
        {
            // Only these three spec types are swapped for a StringSpec that keeps Label and
            // Access. Every other spec is returned as the same instance.
            if (spec is ListSpec<string> || spec is DataContainerReferenceSpec || spec is DataReferenceSpec)
            {
                return new StringSpec() { Label = spec.Label, Access = spec.Access };
            }
            return spec;
        }

        #region Generation Of Widgets - GridViews

        /// <summary>
        /// Creates a BooleanGridViewWidget and places it in a GridViewCheckBoxCell or GridViewButtonCell.
        /// </summary>
        /// <param name="spec">The BooleanSpec we want to show</param>
        /// <param name="container">The GridView that we <paramref name="cell"/> is in</param>
        /// <param name="cell">The cell widget is contained in</param>
        /// <returns>A bool widget</returns>
        [Obsolete("Use Create(BooleanSpec, out GridViewCell)  Set Color to Utilities.Palette.Black and Utilities.Palette.White outside of the constructor")]
        public WidgetBase Create(BooleanSpec spec, GridView container, out GridViewCell cell)
        {
            // The container is not used. The cell is Black on White.
            return Create(spec, Palette.Black, Palette.White, out cell);
        }

        /// <summary>
        /// Creates a BooleanGridViewWidget and a GridViewCheckBoxCell using foreColor and backColor.
        /// </summary>
        /// <param name="spec">The BooleanSpec we want to show</param>
        /// <param name="container">The GridView that we <paramref name="cell"/> is in</param>
        /// <param name="cell">The cell widget is contained in</param>
        /// <param name="foreColor">The foreColor of the cell</param>
        /// <param name="backColor">The backColor of the cell</param>
        /// <returns>A bool widget</returns>
        [Obsolete("Use Create(BooleanSpec, out GridViewCell)")]
        public WidgetBase Create(BooleanSpec spec, GridView container, Utilities.Color foreColor, Utilities.Color backColor, out GridViewCell cell)
        {
            // container is ignored; only the colours are passed on.
            return Create(spec, foreColor, backColor, out cell);
        }

        /// <summary>
        /// Creates a BooleanGridViewWidget and a GridViewCheckBoxCell using foreColor and backColor.
        /// </summary>
        /// <param name="spec">The BooleanSpec we want to show</param>
        /// <param name="container">The GridView that we <paramref name="cell"/> is in</param>
        /// <param name="rowspan">The amount of rows the widget is contained in.</param>
        /// <param name="colspan">Thew amount of column the widget is contained in.</param>
        /// <param name="foreColor">The foreColor of the cell</param>
        /// <param name="backColor">The backColor of the cell</param>
        /// <param name="cell">The cell widget is contained in</param>
        /// <returns>A bool widget</returns>
        [Obsolete("Use Create(BooleanSpec, out GridViewCell)")]
        public WidgetBase Create(BooleanSpec spec, GridView container, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor, out GridViewCell cell)
        {
            // container, rowspan and colspan are ignored; only the colours reach the cell.
            return Create(spec, foreColor, backColor, out cell);
        }

        /// <summary>
        /// Private Method. Creates a BooleanGridViewWidget and a GridViewCheckBoxCell using foreColor and backColor.
        /// </summary>
        /// <param name="spec"></param>
        /// <param name="foreColor"></param>
        /// <param name="backColor"></param>
        /// <param name="cell"></param>
        /// <returns></returns>
        private WidgetBase Create(BooleanSpec spec, Utilities.Color foreColor, Utilities.Color backColor, out GridViewCell cell)
        {
            // The cell is created by the spec-only overload, then coloured here.
            var widget = Create(spec, out cell);
            cell.ForeColor = foreColor;
            cell.BackColor = backColor;
            return widget;
        }

        /// <summary>
        /// Creates a BooleanGridViewWidget and places it in a GridViewCheckBoxCell or GridViewButtonCell.
        /// </summary>
        /// <param name="spec">The BooleanSpec we want to show</param>
        /// <param name="cell">The cell widget is contained in</param>
        /// <returns>A bool widget</returns>
        public WidgetBase Create(BooleanSpec spec, out GridViewCell cell)
        {
            // Same presentation test as the grid dispatch. The cell returned is the one the widget
            // exposes as UIObject, so widget and cell stay paired.
            if (spec.Presentation == SpecPresentation.Dropdown.ToString())
            {
                var dropdownbool = new BooleanDropDownCellWidget(spec, new GridViewImageDropDownCell());

                cell = dropdownbool.UIObject;

                return dropdownbool;
            }
            else
            {
                var checkbool = new CheckBoxCellWidget(spec, new GridViewCheckBoxCell());

                cell = checkbool.UIObject;

                return checkbool;
            }
        }

        /// <summary>
        /// Creates a PasswordWidget and places it in a GridViewTextCell.
        /// </summary>
        /// <param name="spec">The PasswordSpec we want to show</param>
        /// <param name="foreColor">The foreColor of the cell</param>
        /// <param name="backColor">The backColor of the cell</param>
        /// <param name="cell">The cell widget is contained in</param>
        /// <returns>A string widget</returns>
        public WidgetBase Create(PasswordSpec spec, Utilities.Color foreColor, Utilities.Color backColor, out GridViewCell cell)
        {
            var gridcell = new GridViewTextCell();
            // The cell is masked before it is handed to the widget and is left-aligned.
            gridcell.PasswordMask = true;

            var pwd = new TextCellWidget(spec, gridcell);

            gridcell.ForeColor = foreColor;
            gridcell.BackColor = backColor;
            gridcell.TextAlignment = Alignment.Left;

            cell = gridcell;
            return pwd;
        }

        /// <summary>
        /// Creates a StringWidget and places it in a GridViewTextCell or GridViewButtonCell.
        /// </summary>
        /// <param name="spec">The StringSpec we want to show</param>
        /// <param name="container">The GridView that we <paramref name="cell"/> is in</param>
        /// <param name="image">The image that the cell will display</param>
        /// <param name="cell">The cell widget is contained in</param>
        /// <returns>A string widget</returns>
        public WidgetBase Create(StringSpec spec, GridView container, UI.Toolkit.Image image, out GridViewCell cell)
        {
            // Black on White with no EditInfo and no button, so this always yields a plain text
            // cell.
            return Create(spec, container, Palette.Black, Palette.White, image, out cell);
        }

        /// <summary>
        /// Creates a StringWidget and places it in a GridViewTextCell or GridViewButtonCell.
        /// </summary>
        /// <param name="spec">The StringSpec we want to show</param>
        /// <param name="container">The GridView that we <paramref name="cell"/> is in</param>
        /// <param name="foreColor">The forecolor of the cell</param>
        /// <param name="backColor">The backcolor of the cell</param>
        /// <param name="image">The image of the cell</param>
        /// <param name="cell">The cell widget is contained in</param>
        /// <returns>A string widget</returns>
        public WidgetBase Create(StringSpec spec, GridView container, 
                                 Utilities.Color foreColor, Utilities.Color backColor, UI.Toolkit.Image image, 
                                 out GridViewCell cell)
        {
            // Span 1 by 1, no EditInfo, no button text or image. The path always produces a plain
            // GridViewTextCell, and the enabled flag only matters on the button path.
            return Create(spec, null, container, 1, 1, foreColor, backColor, image, null, null, null, true, out cell);
        }

        /// <summary>
        /// Creates a StringWidget and places it in a GridViewTextCell or GridViewButtonCell.
        /// </summary>
        /// <param name="spec">The StringSpec we want to show</param>
        /// <param name="editInfo">The editInfo</param>
        /// <param name="container">The GridView that we <paramref name="cell"/> is in</param>
        /// <param name="rowspan">The rowspan of this cell.</param>
        /// <param name="colspan">The colspan of this cell.</param>
        /// <param name="foreColor">The forecolor of the cell</param>
        /// <param name="backColor">The backcolor of the cell</param>
        /// <param name="image">The image of the cell</param>
        /// <param name="buttonText">THe text on the button widget</param>
        /// <param name="buttonImage">The button image</param>
        /// <param name="buttonTooltip">The tooltip for the button</param>
        /// <param name="buttonEnabled">A value to determine if the button should be enabled.</param>
        /// <param name="cell">The cell widget is contained in</param>
        /// <returns>A string widget</returns>
        public WidgetBase Create(StringSpec spec, EditInfo editInfo,
                                 GridView container, int rowspan, int colspan,
                                 Utilities.Color foreColor, Utilities.Color backColor,
                                 UI.Toolkit.Image image,
                                 string buttonText, UI.Toolkit.Image buttonImage, string buttonTooltip,
                                 bool buttonEnabled,
                                 out GridViewCell cell)
        {
            // Generate a widget with an editInfo.
            if (editInfo != null)
            {
                // Use button cell for this case
                var actionWidget = Create(editInfo, container, rowspan, colspan, foreColor, backColor, image, buttonText, buttonImage, buttonTooltip, out cell);

                // Read-only is set from spec.Access for every action cell except a hyperlink cell,
                // which keeps its own read-only state.
                if (!(cell is GridViewHyperlinkCell))
                    cell.ReadOnly = spec.Access == SpecAccess.ReadOnly;

                return actionWidget;
            }
            // Otherwise, generate a GridViewTextCell, unless the buttonText or buttonImage is set.
            else  if (!string.IsNullOrEmpty(buttonText) ||
                buttonImage != null)
            {
                // Without an EditInfo, a button cell is still used when button text or an image is
                // given. Its first button gets the supplied image, text, tooltip and enabled flag.
                var texteditcell = new GridViewButtonCell();
                texteditcell.Buttons[0].Image = buttonImage;
                texteditcell.Buttons[0].Text = buttonText;
                texteditcell.Buttons[0].ToolTipText = buttonTooltip;
                texteditcell.Buttons[0].Enabled = buttonEnabled;
                cell = texteditcell;
            }
            else 
            {
                cell = new GridViewTextCell();
            }

            // The widget is given the cell as a GridViewTextCell on both the button and plain text
            // paths. The alignment and image lines below use the same cast.
            var widget = new TextCellWidget(spec, cell as GridViewTextCell);
            cell.ForeColor = foreColor;
            cell.BackColor = backColor;
            (cell as GridViewTextCell).TextAlignment = Alignment.Left;
            (cell as GridViewTextCell).Image = image;
            return widget;
        }

        /// <summary>
        /// Creates an ExpressionCellWidget and places it in a GridViewTextCell or GridViewButtonCell.
        /// </summary>
        /// <param name="spec">The ParameterExpressionSpec we want to show</param>
        /// <param name="container">The GridView containing cell</param>
        /// <param name="rowspan">The rowspan of this cell</param>
        /// <param name="colspan">The colspan of this cell</param>
        /// <param name="foreColor">The forecolor of the widget</param>
        /// <param name="backColor">The backcolor of the widget</param>
        /// <param name="image">The image the cell is to display</param>
        /// <param name="buttonText">The text to display on the cell's button</param>
        /// <param name="buttonImage">The button image</param>
        /// <param name="buttonTooltip">The tooltip for the button</param>
        /// <param name="hasLink">Whether this cell uses a link style button</param>
        /// <param name="cell">The GridViewCell this widget is contained in</param>
        /// <returns></returns>
        public WidgetBase Create(ParameterExpressionSpec spec, GridView container, int rowspan, int colspan,
                                 Utilities.Color foreColor, Utilities.Color backColor, UI.Toolkit.Image image,
                                 string buttonText, UI.Toolkit.Image buttonImage, string buttonTooltip, bool hasLink,
                                 EditInfo editInfo, out GridViewCell cell)
        {
            // Create an EditInfo capable Cell per specification
            if (editInfo != null)
            {
                // The cell type is chosen before the widget is built. The expression widget
                // receives it as a GridViewTextCell, and the action wrapper below receives the
                // same object as a GridViewButtonCell.
                cell = new GridViewButtonCell();
            }
            else
            {
                cell = new GridViewTextCell();
            }
            
            WidgetBase widget = new ExpressionCellWidget(spec, cell as GridViewTextCell);

            // Add action types, if requested
            if (editInfo != null)
            {
                // With an EditInfo the expression widget is wrapped in an action widget bound to
                // the button cell. The returned widget is then the wrapper, not the
                // ExpressionCellWidget itself.
                widget = new ButtonActionCellWidget<ExpressionCellWidget>(widget as ExpressionCellWidget, spec, editInfo.GuiOpType, cell as GridViewButtonCell);

                // When no button image is given, the shared "propertyEdit" image from the UI image
                // library is used, so the action button is never blank.
                if (buttonImage == null)
                    buttonImage = UIManager.Instance.ImageLibrary["propertyEdit"];

                (widget as ButtonActionCellWidget).SetDefaultButtonPresentation(null, buttonImage, buttonTooltip);

                //This makes more sense, cell alignment should be a reference to the value of the widget, however all the other widgets
                //seem to do that anywya we leave this here, this doesnt cause a bug when setting alignment is skipped.
                (cell as GridViewTextCell).TextAlignment = Alignment.Left; 
                (widget as ButtonActionCellWidget).Enabled = editInfo.Enabled;
                (widget as ButtonActionCellWidget).ExecuteArgs = editInfo.EditArgs;
                (widget as ButtonActionCellWidget).ActivationMode = editInfo.Activation;
                (widget as ButtonActionCellWidget).HookGridViewEvent(container);
            }

            cell.ForeColor = foreColor;
            cell.BackColor = backColor;
            (cell as GridViewTextCell).Image = image;
            
            return widget;
        }

        /// <summary>
        /// Creates an integer widget and places it in a GridViewTextCell or GridViewButtonCell.
        /// </summary>
        /// <typeparam name="TSpec">The type of spec we want to show</typeparam>
        /// <param name="cellData">TableCellInfo data</param>
        /// <param name="spec">The IntegerSpec we want to show</param>
        /// <param name="container">The GridView this cell is contained in</param>
        /// <param name="cell">The GridViewCell widget is contained in</param>
        /// <returns>An integer widget</returns>
        public WidgetBase Create<TSpec>(TableCellInfo cellData, IntegerSpec<TSpec> spec, GridView container, out GridViewCell cell) where TSpec : struct, IComparable
        {
            // The cell and widget are built first. The progress bar button settings are applied
            // afterwards, from the same cellData.
            var widget = Create(spec, cellData.EditInfo, container, cellData.RowSpan, cellData.ColSpan, cellData.ForeColor, cellData.BackColor,
                cellData.Image,
                cellData.ButtonText,
                cellData.ButtonImage,
                cellData.ButtonToolTip, out cell);

            // Only a progress presentation produces a GridViewProgressBarCell. Its button is shown
            // on mouse over when ShowEditButton is true and always hidden otherwise.
            if (cell is GridViewProgressBarCell)
            {
                var progressBarCell = cell as GridViewProgressBarCell;
                progressBarCell.ButtonEnabled = cellData.ShowEditButton;
                progressBarCell.ButtonMode = cellData.ShowEditButton ? GridViewProgressBarCell.ButtonDisplayMode.OnMouseOver : GridViewProgressBarCell.ButtonDisplayMode.AlwaysHide;
                progressBarCell.ButtonImage = cellData.ButtonImage;
                progressBarCell.ButtonToolTipText = cellData.ButtonToolTip;
            }

            return widget;
        }

        /// <summary>
        /// Creates an integer widget and places it in a GridViewTextCell or GridViewButtonCell.
        /// </summary>
        /// <typeparam name="TSpec">The type of spec we want to show</typeparam>
        /// <param name="spec">The IntegerSpec we want to show</param>
        /// <param name="editInfo">The EditInfo property for this cell</param>
        /// <param name="container">The GridView this cell is contained in</param>
        /// <param name="rowspan">TRhe rowspan of this cell</param>
        /// <param name="colspan">the colspan of this cell</param>
        /// <param name="foreColor">The forecolor of the widget</param>
        /// <param name="backColor">The backcolor of the widget</param>
        /// <param name="image">The image of the cell to display</param>
        /// <param name="buttonText">The text to display on the cell's button</param>
        /// <param name="buttonImage">The button image</param>
        /// <param name="buttonTooltip">The tooltip for the button</param>
        /// <param name="cell">The GridViewCell widget is contained in</param>
        /// <returns>An integer widget</returns>
        public WidgetBase Create<TSpec>(IntegerSpec<TSpec> spec, EditInfo editInfo, GridView container, int rowspan, int colspan, Utilities.Color foreColor, 
            Utilities.Color backColor, UI.Toolkit.Image image, string buttonText, UI.Toolkit.Image buttonImage, string buttonTooltip, out GridViewCell cell) where TSpec : struct, IComparable
        {
            // The presentation comes from SpecPresentationHelper, not from spec.Presentation
            // directly as in the boolean case.
            var presentation = SpecPresentationHelper.GetDisplayPresentation(spec);


            // Slider and progress presentations are checked before editInfo. A spec shown as a
            // slider or progress bar gets no action cell even when an EditInfo is supplied. Those
            // cells also get no image.
            if (presentation == SpecPresentation.Slider)
            {
                var slidercell = new GridViewSliderCell();

                var widget = new SliderCellWidget<TSpec>(spec, slidercell);
                cell = slidercell;
                cell.ForeColor = foreColor;
                cell.BackColor = backColor;
                return widget;
            }
            else if (presentation == SpecPresentation.Progress)
            {
                var progresscell = new GridViewProgressBarCell();

                var widget = new ProgressCellWidget<TSpec>(spec, progresscell);
                cell = progresscell;
                cell.ForeColor = foreColor;
                cell.BackColor = backColor;
                return widget;
            }
            else if (editInfo != null)
            {
                // The action cell takes read-only from spec.Access, and receives the edit
                // arguments from editInfo.
                WidgetBase widget = Create(editInfo, container, rowspan, colspan, foreColor, backColor, image, buttonText, buttonImage, buttonTooltip, out cell);
                cell.ReadOnly = spec.Access == SpecAccess.ReadOnly;
                (widget as IActionWidget).ExecuteArgs = editInfo.EditArgs;
                return widget;
            }
            else
            {
                var gridcell = new GridViewTextCell();

                var widget = new IntegerCellWidget<TSpec>(spec, gridcell);

                cell = gridcell;
                cell.ForeColor = foreColor;
                cell.BackColor = backColor;
                gridcell.TextAlignment = Alignment.Left;
                gridcell.Image = image;
                return widget;
            }
        }

        /// <summary>
        /// Creates a real widget and places it in a GridViewTextCell or GridViewButtonCell.
        /// </summary>
        /// <typeparam name="TSpec">The type of spec we want to show</typeparam>
        /// <param name="spec">The RealSpec we want to show</param>
        /// <param name="container">The GridView this cell is contained in</param>
        /// <param name="rowspan">The rowspan of this cell</param>
        /// <param name="colspan">The colspan of this cell</param>
        /// <param name="editInfo">The editInfo</param>
        /// <param name="foreColor">The forecolor of the widget</param>
        /// <param name="backColor">The backcolor of the widget</param>
        /// <param name="image">The image of the cell to display</param>
        /// <param name="buttonText">The text to display on the cell's button</param>
        /// <param name="buttonImage">The button image</param>
        /// <param name="buttonTooltip">The tooltip for the button</param>
        /// <param name="cell">The GridViewCell widget is contained in</param>
        /// <returns>A real widget</returns>        
        public WidgetBase Create<TSpec>(RealSpec<TSpec> spec, EditInfo editInfo, GridView container, int rowspan, int colspan,
                                    Utilities.Color foreColor, Utilities.Color backColor, UI.Toolkit.Image image,
                                    string buttonText, UI.Toolkit.Image buttonImage, string buttonTooltip, out GridViewCell cell) where TSpec : struct, IComparable
        {
            // Real specs have no progress branch. A real spec only leaves the text or action path
            // when its display presentation is Slider.
            if (SpecPresentationHelper.GetDisplayPresentation(spec) == SpecPresentation.Slider)
            {
                var slidercell = new GridViewSliderCell();
                var widget = new SliderCellWidget<TSpec>(spec, slidercell);
                cell = slidercell;
                cell.ForeColor = foreColor;
                cell.BackColor = backColor;
                return widget;
            }
            else if (editInfo != null)
            {
                // Same as the integer action path, but only read-only is set here.
                WidgetBase widget = Create(editInfo, container, rowspan, colspan, foreColor, backColor, image, buttonText, buttonImage, buttonTooltip, out cell);
                cell.ReadOnly = spec.Access == SpecAccess.ReadOnly;
                return widget;
            }
            else
            {
                var gridcell = new GridViewTextCell();

                var widget = new RealCellWidget<TSpec>(spec, gridcell);

                cell = gridcell;
                cell.ForeColor = foreColor;
                cell.BackColor = backColor;
                gridcell.TextAlignment = Alignment.Left;
                gridcell.Image = image;
                return widget;
            }
        }

        /// <summary>
        /// Creates a DateTimeWidget and places it in a GridViewTextCell.
        /// </summary>
        /// <param name="spec">The DateTimeSpec we want to show</param>
        /// <param name="container">The GridView this cell is contained in</param>
        /// <param name="rowspan">The rowspan of this cell</param>
        /// <param name="colspan">The colspan of this cell</param>
        /// <param name="foreColor">The forecolor of the widget</param>
        /// <param name="backColor">The backcolor of the widget</param>
        /// <param name="image">The image the cell is to display</param>
        /// <param name="cell">The GridViewCell widget is contained in</param>
        /// <returns>A date time widget</returns>
        public DateTimeCellWidget Create(DateTimeSpec spec, GridView container, int rowspan, int colspan,
            Utilities.Color foreColor, Utilities.Color backColor, UI.Toolkit.Image image, out GridViewCell cell)
        {
            // Always a left-aligned text cell. container, rowspan and colspan are not used.
            var gridcell = new GridViewTextCell();

            var widget = new DateTimeCellWidget(spec, gridcell);

            cell = gridcell;
            cell.ForeColor = foreColor;
            cell.BackColor = backColor;
            gridcell.TextAlignment = Alignment.Left;
            gridcell.Image = image;

            return widget;
        }

        /// <summary>
        /// Creates a QuantityGridViewWidget and places it in a GridViewTextCell.
        /// </summary>
        /// <param name="spec">The QuantitySpec we want to show</param>
        /// <param name="container">The GridView this cell is contained in</param>
        /// <param name="rowspan">The rowspan of this cell</param>
        /// <param name="colspan">The colspan of this cell</param>
        /// <param name="foreColor">The forecolor of the widget</param>
        /// <param name="backColor">The backcolor of the widget</param>
        /// <param name="image">The image the cell is to display</param>
        /// <param name="cell">The GridViewCell widget is contained in</param>
        /// <returns>A quantity widget</returns>
        public QuantityCellWidget Create(QuantitySpec spec, GridView container, int rowspan, int colspan,
            Utilities.Color foreColor, Utilities.Color backColor, UI.Toolkit.Image image, out GridViewCell cell)
        {
            // Always a left-aligned text cell. container, rowspan and colspan are not used.
            var gridcell = new GridViewTextCell();

            var widget = new QuantityCellWidget(spec, gridcell);

            cell = gridcell;
            cell.ForeColor = foreColor;
            cell.BackColor = backColor;
            gridcell.TextAlignment = Alignment.Left;
            gridcell.Image = image;

            return widget;
        }

        /// <summary>
        /// Creates a DropDownCellWidget and places it in a GridViewDropDownCell or a combo box.
        /// </summary>
        /// <param name="spec">The IOptionSpecProperties spec we want to show</param>
        /// <param name="editInfo">The editInfo which contains the action to show</param>
        /// <param name="container">The GridView this cell is contained in</param>
        /// <param name="cell">The GridViewCell this widget is contained in</param>
        /// <returns>A dropdown widget</returns>
        public DropDownCellWidget Create(IOptionSpecProperties spec, EditInfo editInfo, GridView container, out GridViewCell cell)
        {
            // Black on White, span 1 by 1.
            return Create(spec, editInfo, container, Palette.Black, Palette.White, out cell);
        }

        /// <summary>
        /// Creates a DropDownCellWidget and places it in a GridViewDropDownCell or a combo box.
        /// </summary>
        /// <param name="spec">The IOptionSpecProperties spec we want to show</param>
        /// <param name="editInfo">The editInfo which contains the action to show</param>
        /// <param name="container">The GridView this cell is contained in</param>
        /// <param name="foreColor">The forecolor of the widget</param>
        /// <param name="backColor">The backcolor of the widget</param>
        /// <param name="cell">The GridViewCell this widget is contained in</param>
        /// <returns>A dropdown widget</returns>
        public DropDownCellWidget Create(IOptionSpecProperties spec, EditInfo editInfo, GridView container,
                                 Utilities.Color foreColor, Utilities.Color backColor, out GridViewCell cell)
        {
            // rowspan and colspan are fixed at 1.
            return Create(spec, editInfo, container, 1, 1, foreColor, backColor, out cell);
        }

        /// <summary>
        /// Creates a DropDownCellWidget and places it in a GridViewDropDownCell or a combo box.
        /// </summary>
        /// <param name="spec">The IOptionSpecProperties spec we want to show</param>
        /// <param name="editInfo">The editInfo which contains the action to show</param>
        /// <param name="container">The GridView this cell is contained in</param>
        /// <param name="rowspan">The rowspan of this cell</param>
        /// <param name="colspan">The colspan of this cell</param>
        /// <param name="foreColor">The forecolor of the widget</param>
        /// <param name="backColor">The backcolor of the widget</param>
        /// <param name="cell">The GridViewCell this widget is contained in</param>
        /// <returns>A dropdown widget</returns>
        public DropDownCellWidget Create(IOptionSpecProperties spec, EditInfo editInfo, GridView container, int rowspan, int colspan,
                                 Utilities.Color foreColor, Utilities.Color backColor, out GridViewCell cell)
        {
            DropDownCellWidget widget;
            // Without an EditInfo the cell is a plain dropdown. With one, the cell and widget
            // carry the EditInfo's actions.
            if (editInfo == null)
            {
                var gridcell = new GridViewDropDownCell();
                cell = gridcell;
                widget = new DropDownCellWidget(spec, gridcell);
            }
            else
            {
                var gridcell = new GridViewDropDownWithActionCell(editInfo);
                cell = gridcell;
                widget = new DropDownWithActionsCellWidget(spec, gridcell, editInfo);
            }
            // Colours are set after the widget is created, on both paths.
            cell.ForeColor = foreColor;
            cell.BackColor = backColor;
            return widget;
        }

        /// <summary>
        /// Creates a StringGridViewWidget and places it in a GridViewTextCell or GridViewButtonCell.
        /// </summary>
        /// <param name="spec">The DataReferenceSpec we want to show</param>
        /// <param name="container">The GridView this cell is contained in</param>
        /// <param name="rowspan">The rowspan of this cell</param>
        /// <param name="colspan">The colspan of this cell</param>
        /// <param name="foreColor">The forecolor of the widget</param>
        /// <param name="backColor">The backcolor of the widget</param>
        /// <param name="image">The image of the cell to display</param>
        /// <param name="editInfo">The editInfo for the cell.</param>
        /// <param name="buttonText">The text to display on the cell's button</param>
        /// <param name="buttonImage">The button image</param>
        /// <param name="buttonTooltip">The tooltip for the button</param>
        /// <param name="buttonEnabled">if the button is enabled or not</param>
        /// <param name="cell">The GridViewCell this widget is contained in</param>
        /// <returns>A string widget</returns>
        public WidgetBase Create(DataReferenceSpec spec, GridView container, int rowspan, int colspan,
                                     Utilities.Color foreColor, Utilities.Color backColor, UI.Toolkit.Image image,
                                     EditInfo editInfo, string buttonText, UI.Toolkit.Image buttonImage, string buttonTooltip, bool buttonEnabled, out GridViewCell cell)
        {
            // With an EditInfo the result is the action widget, not a TextCellWidget. No read-only
            // state is set on this path.
            if (editInfo != null)
            {
                var widget = Create(editInfo, container, rowspan, colspan, foreColor, backColor, image, buttonText, buttonImage, buttonTooltip, out cell);
                (widget as IActionWidget).ExecuteArgs = editInfo.EditArgs;
                return widget;
            }

            if (!string.IsNullOrEmpty(buttonText) ||
                buttonImage != null)
            {
                var texteditcell = new GridViewButtonCell();
                texteditcell.Buttons[0].Image = buttonImage;
                texteditcell.Buttons[0].Text = buttonText;
                texteditcell.Buttons[0].ToolTipText = buttonTooltip;
                texteditcell.Buttons[0].Enabled = buttonEnabled;
                cell = texteditcell;
            }
            else
                cell = new GridViewTextCell();

            // The reference is shown as text through a new StringSpec carrying only Label and
            // Access.
            var textSpec = new StringSpec();
            textSpec.Label = spec.Label;
            textSpec.Access = spec.Access;

            var textWidget = new TextCellWidget(textSpec, cell as GridViewTextCell);
            cell.ForeColor = foreColor;
            cell.BackColor = backColor;
            (cell as GridViewTextCell).Image = image;

            return textWidget;
        }

        /// <summary>
        /// Creates a StringWidget and places it in a GridViewTextCell.
        /// </summary>
        /// <param name="spec">The DataContainerReferenceSpec we want to show</param>
        /// <param name="container">The GridView this cell is contained in</param>
        /// <param name="rowspan">The rowspan of this cell</param>
        /// <param name="colspan">The colspan of this cell</param>
        /// <param name="foreColor">The forecolor of the widget</param>
        /// <param name="backColor">The backcolor of the widget</param>
        /// <param name="image">The image of the cell to display</param>
        /// <param name="cell">The GridViewCell this widget is contained in</param>
        /// <returns>A string widget</returns>
        public TextCellWidget Create(DataContainerReferenceSpec spec, GridView container, int rowspan, int colspan,
                                     Utilities.Color foreColor, Utilities.Color backColor, UI.Toolkit.Image image, out GridViewCell cell)
        {
            // Always a text cell with a substitute StringSpec, so the value is shown as text.
            cell = new GridViewTextCell();

            var textSpec = new StringSpec();
            textSpec.Label = spec.Label;
            textSpec.Access = spec.Access;

            var widget = new TextCellWidget(textSpec, cell as GridViewTextCell);
            cell.ForeColor = foreColor;
            cell.BackColor = backColor;
            (cell as GridViewTextCell).Image = image;

            return widget;
        }

        /// <summary>
        /// Creates a ColorListWidget and places it in a GridViewColourDropDown.
        /// </summary>
        /// <param name="spec">The RgbColorSpec we want to show</param>
        /// <param name="container">The GridView this cell is contained in</param>
        /// <param name="rowspan">The rowspan of this cell</param>
        /// <param name="colspan">The colspan of this cell</param>
        /// <param name="foreColor">The forecolor of the cell</param>
        /// <param name="backColor">The backcolor of the cell</param>
        /// <param name="cell">The GridViewCell widget is contained in</param>
        /// <returns>A ColorListCellWidget</returns>
        public ColorListCellWidget Create(RgbColorSpec spec, GridView container, int rowspan, int colspan,
            Utilities.Color foreColor, Utilities.Color backColor, out GridViewCell cell)
        {
            // A GridViewColourDropDown needs the window of the active workspace's frame. That
            // chain is dereferenced without checks, so an active workspace with a frame window
            // must exist when this runs.
            var gridcell = new GridViewColourDropDown(1, true, UIManager.Instance.GetActiveWorkspace().FrameWindow.Window);
            
            gridcell.ForeColor = foreColor;
            gridcell.BackColor = backColor;

            var widget = new ColorListCellWidget(spec, gridcell);

            cell = gridcell;

            return widget;
        }

        /// <summary>
        /// Creates a ColorListWidget and places it in a GridViewColourDropDown.
        /// </summary>
        /// <param name="spec">The ListSpec of colors we want to show</param>
        /// <param name="container">The GridView this cell is contained in</param>
        /// <param name="rowspan">The rowspan of this cell</param>
        /// <param name="colspan">The colspan of this cell</param>
        /// <param name="foreColor">The forecolor of the cell</param>
        /// <param name="backColor">The backcolor of the cell</param>
        /// <param name="cell">The GridViewCell this widget is contained in</param>
        /// <returns>A ColorListCellWidget</returns>
        public ColorListCellWidget Create(ListSpec<Utilities.Color> spec, GridView container, int rowspan, int colspan,
            Utilities.Color foreColor, Utilities.Color backColor, out GridViewCell cell)
        {
            // Same as the single RGB colour overload except for the constructor arguments passed
            // to GridViewColourDropDown. The list case and the single case share
            // ColorListCellWidget.
            var gridcell = new GridViewColourDropDown(256, false, UIManager.Instance.GetActiveWorkspace().FrameWindow.Window);
            
            gridcell.ForeColor = foreColor;
            gridcell.BackColor = backColor;

            var widget = new ColorListCellWidget(spec, gridcell);

            cell = gridcell;

            return widget;
        }

        /// <summary>
        /// Creates an EditInfoTextWidget and places it in a GridViewButtonCell or GridViewHyperlinkCell.
        /// </summary>
        /// <param name="editInfo">The EditInfo that contains the GuiOpArgs.AppliedOperations objects.</param>
        /// <param name="container">The GridView this cell is contained in.</param>
        /// <param name="rowspan">The rowspan of this cell</param>
        /// <param name="colspan">The colspan of this cell</param>
        /// <param name="foreColor">The forecolor of the cell</param>
        /// <param name="backColor">The backcolor of the cell</param>
        /// <param name="image">The image the cell contains.</param>
        /// <param name="buttonText">The text to display on the cell's button</param>
        /// <param name="buttonImage">The button image</param>
        /// <param name="buttonTooltip">The tooltip for the button</param>
        /// <param name="cell">The GridViewCell to place the widget in.</param>
        /// <returns>A widget with the contained action</returns>
        public WidgetBase Create(EditInfo editInfo, GridView container, int rowspan, int colspan,
                                 Utilities.Color foreColor, Utilities.Color backColor,UI.Toolkit.Image image,
                                 string buttonText, UI.Toolkit.Image buttonImage, string buttonTooltip, out GridViewCell cell)
        {
            // Buttons if we have image
            if (!string.IsNullOrEmpty(buttonText) ||
                buttonImage != null)
            {
                // A button cell is used when either button text or a button image is given. Only
                // the back colour is set on this path.
                var buttoncell = new GridViewButtonCell();
                cell = buttoncell;
                cell.BackColor = backColor;

                // The action widget is given a new empty StringSpec, not a spec from the caller.
                // Its behaviour comes from editInfo's operation type, arguments, enabled state and
                // activation mode. editInfo must not be null, since it is dereferenced on both
                // paths.
                var widget = new ButtonActionCellWidget(new StringSpec(), editInfo.GuiOpType, cell as GridViewButtonCell);

                // Same default as the expression overload: with no image supplied, the
                // "propertyEdit" library image is shown.
                if (buttonImage == null)
                    buttonImage = UIManager.Instance.ImageLibrary["propertyEdit"];

                widget.SetDefaultButtonPresentation(null, buttonImage, buttonTooltip);

                //This makes more sense, cell alignment should be a reference to the value of the widget, however all the other widgets
                //seem to do that anywya we leave this here, this doesnt cause a bug when setting alignment is skipped.
                (cell as GridViewTextCell).TextAlignment = Alignment.Left;
                widget.Enabled = editInfo.Enabled;
                widget.ExecuteArgs = editInfo.EditArgs;
                widget.ActivationMode = editInfo.Activation;
                widget.HookGridViewEvent(container);

                return widget;
            }

            // Otherwise, generate a hyperlink
            else
            {
                // With neither button text nor a button image, the action is shown as a hyperlink
                // cell. buttonTooltip becomes the cell's own tooltip.
                var hyperlinkcell = new GridViewHyperlinkCell();
                cell = hyperlinkcell;
                cell.BackColor = backColor;
                cell.ToolTipText = buttonTooltip; //Not dealing with the string case since the GridViewHyperlinkCell cannot render strings.

                (cell as GridViewTextCell).Image = image;

                var widget = new HyperLinkActionCellWidget(new StringSpec(), editInfo.GuiOpType, cell as GridViewHyperlinkCell);

                // Arguments and enabled state are copied from editInfo, as on the button path.
                // Activation mode and grid event hooking are only applied there.
                widget.ExecuteArgs = editInfo.EditArgs;
                widget.Enabled = editInfo.Enabled;

                return widget;
            }
        }
        #endregion

        #region Generation Of Widgets - Tables
        /// <summary>
        /// Creates a widget for the passed in data spec.
        /// </summary>
        /// <param name="spec">DataSpec which the widget will wrap and show.</param>
        /// <param name="container">TableLayoutPanel that the widget will go in.</param>
        /// <returns>A widget which wraps the data spec.</returns>
        public WidgetBase Create(DataSpec spec, TableLayoutPanel container )
        {
            // Row 0, column 0, Black on White, span 1 by 1.
            return Create(spec, container, 0, 0);
        }
        
        /// <summary>
        /// Creates a widget for the passed in data spec.
        /// </summary>
        /// <param name="spec">DataSpec which the widget will wrap and show.</param>
        /// <param name="container">TableLayoutPanel that the widget will go in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <returns>A widget which wraps the data spec.</returns>
        public WidgetBase Create(DataSpec spec, TableLayoutPanel container, int row, int col)
        {
            // Black on White by default.
            return Create(spec, container, row, col, Palette.Black, Palette.White);
        }

        /// <summary>
        /// Creates a widget for the passed in data spec.
        /// </summary>
        /// <param name="spec">DataSpec which the widget will wrap and show.</param>
        /// <param name="container">TableLayoutPanel that the widget will go in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <param name="foreColor">Color of the foreground of the widget.</param>
        /// <param name="backColor">Color of the background of the widget.</param>
        /// <returns>A widget which wraps the data spec.</returns>
        public WidgetBase Create(DataSpec spec, TableLayoutPanel container, int row, int col, Utilities.Color foreColor, Utilities.Color backColor)
        {
            // Span 1 by 1.
            return Create(spec, container, row, col, 1, 1, foreColor, backColor);
        }

        /// <summary>
        /// Creates a widget for the passed in data spec.
        /// </summary>
        /// <param name="spec">DataSpec which the widget will wrap and show.</param>
        /// <param name="container">TableLayoutPanel that the widget will go in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <param name="rowspan">Number of rows the widget should reside in.</param>
        /// <param name="colspan">Number of columns the widget should reside in.</param>
        /// <param name="foreColor">Color of the foreground of the widget.</param>
        /// <param name="backColor">Color of the background of the widget.</param>
        /// <returns>A widget which wraps the data spec.</returns>
        public WidgetBase Create(DataSpec spec, TableLayoutPanel container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            // First match wins. File path, folder path and password specs are tested before
            // StringSpec, so a spec matching both gets the specialised control. Moving the
            // StringSpec test up would change that.
            if (spec is FilePathSpec)
            {
                return Create(spec as FilePathSpec, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is DirectoryPathSpec)
            {
                return Create(spec as DirectoryPathSpec, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is PasswordSpec)
            {
                return Create(spec as PasswordSpec, container, row, col, rowspan, colspan, foreColor, backColor); 
            }
            if (spec is StringSpec)
            {
                return Create(spec as StringSpec, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is RgbColorSpec)
            {
                return Create(spec as RgbColorSpec, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if(spec is IntegerSpec<int>)
            {
                return Create(spec as IntegerSpec<int>, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is IntegerSpec<uint>)
            {
                return Create(spec as IntegerSpec<uint>, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is IntegerSpec<long>)
            {
                return Create(spec as IntegerSpec<long>, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is IntegerSpec<ulong>)
            {
                return Create(spec as IntegerSpec<ulong>, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is IntegerSpec<short>)
            {
                return Create(spec as IntegerSpec<short>, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is IntegerSpec<ushort>)
            {
                return Create(spec as IntegerSpec<ushort>, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if(spec is RealSpec<float>)
            {
                return Create(spec as RealSpec<float>, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is RealSpec<double>)
            {
                return Create(spec as RealSpec<double>, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is IOptionSpecProperties) //Any string option like guioptionspec
                return Create(spec as IOptionSpecProperties, container, row, col, rowspan, colspan, foreColor, backColor);
            // List specs are handled by element type. String elements become one text box; number
            // elements become a ListOfItemsWidget. Any other element type falls through to the
            // checks below.
            if (spec is IListSpecProperties)
            {
                var elementSpec = ((spec as IListSpecProperties)).ElementSpec;
                // The substitute spec keeps only Label and Access.
                if (elementSpec is StringSpec)
                {
                    var stringspec = new StringSpec();
                    stringspec.Label = spec.Label;
                    stringspec.Access = spec.Access;
                    return Create(stringspec,  container, row, col, rowspan, colspan, foreColor, backColor);
                }
                if (elementSpec is INumberSpecProperties)
                    return Create((spec as IListSpecProperties), container, row, col, rowspan, colspan, foreColor, backColor);
            }
            // Boolean specs get no label from this dispatcher.
            if (spec is BooleanSpec)
                return Create((spec as BooleanSpec), container, null, row, col, rowspan, colspan, foreColor, backColor);
            // Returns null for any spec type not handled above, so callers must check the result.
            return null;
        }

        public CheckBoxWidget Create(BooleanSpec spec, TableLayoutPanel container, string widLabel, int row, int col)
        {
            return Create(spec, container, widLabel, row, col, 1, 1, Palette.Black, Palette.White);
        }

        public CheckBoxWidget Create(BooleanSpec spec, TableLayoutPanel container, string widLabel, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            // The check box is added to container at the given cell and span. The colours are not
            // applied to it.
            CheckBox checkbox = new CheckBox();
            var widget = new CheckBoxWidget(spec, checkbox, widLabel);
            container.Controls.Add(checkbox, row, col, rowspan, colspan);
            return widget;
        }

        public TextBoxWidget Create(StringSpec spec, TableLayoutPanel container, int row, int col)
        {
            return Create(spec, container, row, col, Palette.Black, Palette.White);
        }

        public TextBoxWidget Create(StringSpec spec, TableLayoutPanel container, int row, int col, Utilities.Color foreColor, Utilities.Color backColor)
        {
            return Create(spec, container, row, col, 1, 1, foreColor, backColor);
        }

        public TextBoxWidget Create(StringSpec spec, TableLayoutPanel container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            // Colours are set on the text box before it is added to the container.
            var textbox = new TextBox();
            var widget = new TextBoxWidget(spec, textbox);
            textbox.ForeColor = foreColor;
            textbox.BackColor = backColor;
            container.Controls.Add(textbox, row, col, rowspan, colspan);
            return widget;
        }
        
        public ListOfItemsWidget Create(IListSpecProperties spec, TableLayoutPanel container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            // The list is edited through a single text box.
            var textbox = new TextBox();
            var widget = new ListOfItemsWidget(spec, textbox);
            textbox.ForeColor = foreColor;
            textbox.BackColor = backColor;
            container.Controls.Add(textbox, row, col, rowspan, colspan);
            return widget;
        }

        public FileBrowseWidget2 Create(FilePathSpec spec, TableLayoutPanel container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            // The widget builds its parts inside its own panel. Colours go to its text box only,
            // and the panel is what gets placed in container.
            var panel = new TableLayoutPanel();
            var widget = new FileBrowseWidget2(spec, panel);
            // An explicit cast, which throws InvalidCastException if the widget's TextBox is not a
            // Control.
            var textbox = (Control)widget.TextBox;
            textbox.ForeColor = foreColor;
            textbox.BackColor = backColor;
            container.Controls.Add(panel, row, col, rowspan, colspan);
            return widget;
        }
        public FolderBrowseWidget2 Create(DirectoryPathSpec spec, TableLayoutPanel container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            var panel = new TableLayoutPanel();
            var widget = new FolderBrowseWidget2(spec, panel);
            var textbox = (Control)widget.TextBox;
            textbox.ForeColor = foreColor;
            textbox.BackColor = backColor;
            container.Controls.Add(panel, row, col, rowspan, colspan);
            return widget;
        }
        public PasswordTextBoxWidget Create(PasswordSpec spec, TableLayoutPanel container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            var textbox = new TextBox();
            var widget = new PasswordTextBoxWidget(spec, textbox);
            textbox.ForeColor = foreColor;
            textbox.BackColor = backColor;
            container.Controls.Add(textbox, row, col, rowspan, colspan);
            return widget;
        }

        public ColorWidget Create(RgbColorSpec spec, TableLayoutPanel container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            var button = new Button();
            var widget = new ColorWidget(spec, button);
            button.ForeColor = foreColor;
            button.BackColor = backColor;
            container.Controls.Add(button, row, col, rowspan, colspan);
            return widget;
        }

        public IntegerWidget<TSpec> Create<TSpec>(IntegerSpec<TSpec> spec, TableLayoutPanel container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor) where TSpec : struct, IComparable
        {
            var textbox = new TextBox();
            var widget = new IntegerWidget<TSpec>(spec, textbox);
            textbox.ForeColor = foreColor;
            textbox.BackColor = backColor;
            container.Controls.Add(textbox, row, col, rowspan, colspan);
            return widget;
        }
        public RealWidget<TSpec> Create<TSpec>(RealSpec<TSpec> spec, TableLayoutPanel container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor) where TSpec : struct, IComparable
        {
            var textbox = new TextBox();
            var widget = new RealWidget<TSpec>(spec, textbox);
            textbox.ForeColor = foreColor;
            textbox.BackColor = backColor;
            container.Controls.Add(textbox, row, col, rowspan, colspan);
            return widget;
        }
        
        public ComboBoxWidget Create(IOptionSpecProperties spec, TableLayoutPanel container)
        {
            return Create(spec, container, 0, 0);
        }

        public ComboBoxWidget Create(IOptionSpecProperties spec, TableLayoutPanel container, int row, int col)
        {
            return Create(spec, container, row, col, Palette.Black, Palette.White);
        }

        public ComboBoxWidget Create(IOptionSpecProperties spec, TableLayoutPanel container, int row, int col, Utilities.Color foreColor, Utilities.Color backColor)
        {
            return Create(spec, container, row, col, 1, 1, foreColor, backColor);
        }

        public ComboBoxWidget Create(IOptionSpecProperties spec, TableLayoutPanel container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            // Colours are applied before the combo box is handed to the widget.
            var combobox = new ComboBox();
            combobox.ForeColor = foreColor;
            combobox.BackColor = backColor;
            var widget = new ComboBoxWidget(spec, combobox);
            container.Controls.Add(combobox, row, col, rowspan, colspan);
            return widget;
        }

        public RadioButtonWidget2 CreateRadio(IOptionSpecProperties spec, TableLayoutPanel container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor, bool vertical)
        {
            // The radio buttons live in their own panel, which takes the colours and is placed in
            // the container.
            var internalcontainer = new TableLayoutPanel();
            internalcontainer.ForeColor = foreColor;
            internalcontainer.BackColor = backColor;
            var widget = new RadioButtonWidget2(spec, internalcontainer, vertical);
            container.Controls.Add(internalcontainer, row, col, rowspan, colspan);
            return widget;
        }
        
        public ListBoxWidget2 CreateList(IOptionSpecProperties spec, TableLayoutPanel container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            var internalcontainer = new TableLayoutPanel();
            internalcontainer.ForeColor = foreColor;
            internalcontainer.BackColor = backColor;
            var widget = new ListBoxWidget2(spec, internalcontainer);
            container.Controls.Add(internalcontainer, row, col, rowspan, colspan);
            return widget;
        }
        
        public RadioButtonWidget2 CreateRadio(IOptionSpecProperties spec, Label container, Utilities.Color foreColor, Utilities.Color backColor, bool vertical)
        {
            var internalcontainer = new TableLayoutPanel();
            internalcontainer.ForeColor = foreColor;
            internalcontainer.BackColor = backColor;
            // The inner panel is parented to the label rather than added through a table cell.
            internalcontainer.Parent = container;
            return new RadioButtonWidget2(spec, internalcontainer, vertical);
        }
        
        public ListBoxWidget2 CreateList(IOptionSpecProperties spec, Label container, Utilities.Color foreColor, Utilities.Color backColor)
        {
            var internalcontainer = new TableLayoutPanel();
            internalcontainer.ForeColor = foreColor;
            internalcontainer.BackColor = backColor;
            internalcontainer.Parent = container;
            return new ListBoxWidget2(spec, internalcontainer);
        }

        #endregion

        #region Depreciated Tables
        /// <summary>
        /// Creates a widget for the passed in data spec.
        /// </summary>
        /// <param name="spec">DataSpec which the widget will wrap and show.</param>
        /// <param name="container">TableLayoutPanelObsolete that the widget will go in.</param>
        /// <returns>A widget which wraps the data spec.</returns>
        public WidgetBase Create(DataSpec spec, TableLayoutPanelObsolete container)
        {
            // Row 0, column 0, Black on White, span 1 by 1.
            return Create(spec, container, 0, 0);
        }

        /// <summary>
        /// Creates a widget for the passed in data spec.
        /// </summary>
        /// <param name="spec">DataSpec which the widget will wrap and show.</param>
        /// <param name="container">TableLayoutPanelObsolete that the widget will go in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <returns>A widget which wraps the data spec.</returns>
        public WidgetBase Create(DataSpec spec, TableLayoutPanelObsolete container, int row, int col)
        {
            return Create(spec, container, row, col, Palette.Black, Palette.White);
        }

        /// <summary>
        /// Creates a widget for the passed in data spec.
        /// </summary>
        /// <param name="spec">DataSpec which the widget will wrap and show.</param>
        /// <param name="container">TableLayoutPanelObsolete that the widget will go in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <param name="foreColor">Color of the foreground of the widget.</param>
        /// <param name="backColor">Color of the background of the widget.</param>
        /// <returns>A widget which wraps the data spec.</returns>
        public WidgetBase Create(DataSpec spec, TableLayoutPanelObsolete container, int row, int col, Utilities.Color foreColor, Utilities.Color backColor)
        {
            return Create(spec, container, row, col, 1, 1, foreColor, backColor);
        }

        /// <summary>
        /// Create the appropriate widget for the passed in dataspec.
        /// </summary>
        /// <param name="spec">DataSpec which the widget will wrap and show.</param>
        /// <param name="container">TableLayoutPanelObsolete that the widget will go in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <param name="rowspan">Number of rows the widget should reside in.</param>
        /// <param name="colspan">Number of columns the widget should reside in.</param>
        /// <param name="foreColor">Color of the foreground of the widget.</param>
        /// <param name="backColor">Color of the background of the widget.</param>
        /// <returns>A widget which wraps the data spec.</returns>
        public WidgetBase Create(DataSpec spec, TableLayoutPanelObsolete container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            // Same order as the TableLayoutPanel dispatcher: specialised string specs come before
            // StringSpec.
            if (spec is FilePathSpec)
            {
                return Create(spec as FilePathSpec, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is DirectoryPathSpec)
            {
                return Create(spec as DirectoryPathSpec, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is PasswordSpec)
            {
                return Create(spec as PasswordSpec, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is StringSpec)
            {
                return Create(spec as StringSpec, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is RgbColorSpec)
            {
                return Create(spec as RgbColorSpec, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is IntegerSpec<int>)
            {
                return Create(spec as IntegerSpec<int>, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is IntegerSpec<uint>)
            {
                return Create(spec as IntegerSpec<uint>, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is IntegerSpec<long>)
            {
                return Create(spec as IntegerSpec<long>, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is IntegerSpec<ulong>)
            {
                return Create(spec as IntegerSpec<ulong>, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is IntegerSpec<short>)
            {
                return Create(spec as IntegerSpec<short>, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is IntegerSpec<ushort>)
            {
                return Create(spec as IntegerSpec<ushort>, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is RealSpec<float>)
            {
                return Create(spec as RealSpec<float>, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is RealSpec<double>)
            {
                return Create(spec as RealSpec<double>, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is IOptionSpecProperties) //Any string option like guioptionspec
                return Create(spec as IOptionSpecProperties, container, row, col, rowspan, colspan, foreColor, backColor);
            // Only ListSpec<string> is handled here. Other list specs not caught above fall
            // through to the BooleanSpec test and then to null.
            if (spec is ListSpec<string>)
            {
                var stringspec = new StringSpec();
                stringspec.Label = spec.Label;
                stringspec.Access = spec.Access;
                return Create(stringspec, container, row, col, rowspan, colspan, foreColor, backColor);
            }
            if (spec is BooleanSpec)
                return Create((spec as BooleanSpec), container, null, row, col, rowspan, colspan, foreColor, backColor);
            // Returns null for unhandled spec types.
            return null;
        }

        /// <summary>
        /// Creates a CheckBoxWidget.
        /// </summary>
        /// <param name="spec">BooleanSpec the widget will wrap and display.</param>
        /// <param name="container">TableLayoutPanel to put the widget in.</param>
        /// <param name="widLabel">Checkbox label.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <returns>A widget which wraps the boolean spec.</returns>
        public CheckBoxWidget Create(BooleanSpec spec, TableLayoutPanelObsolete container, string widLabel, int row, int col)
        {
            return Create(spec, container, widLabel, row, col, 1, 1, Palette.Black, Palette.White);
        }

        /// <summary>
        /// Creates a CheckBoxWidget.
        /// </summary>
        /// <param name="spec">BooleanSpec the widget will wrap and display.</param>
        /// <param name="container">TableLayoutPanelObsolete to put the widget in.</param>
        /// <param name="widLabel">Checkbox label.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <param name="rowspan">Number of rows the widget should reside in.</param>
        /// <param name="colspan">Number of columns the widget should reside in.</param>
        /// <param name="foreColor">The foreColor of the cell.</param>
        /// <param name="backColor">The backColor of the cell.</param>
        /// <returns>A widget which wraps the boolean spec.</returns>
        public CheckBoxWidget Create(BooleanSpec spec, TableLayoutPanelObsolete container, string widLabel, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            CheckBox checkbox = new CheckBox();
            var widget = new CheckBoxWidget(spec, checkbox, widLabel); 
            // The control is placed with SetCell instead of being added to the Controls
            // collection.
            container.SetCell(checkbox, row, col, rowspan, colspan);
            return widget;
        }

        /// <summary>
        /// Creates a TextBoxWidget.
        /// </summary>
        /// <param name="spec">StringSpec the widget will wrap and display.</param>
        /// <param name="container">TableLayoutPanelObsolete to put the widget in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <returns>A widget which wraps the StringSpec.</returns>
        public TextBoxWidget Create(StringSpec spec, TableLayoutPanelObsolete container, int row, int col)
        {
            return Create(spec, container, row, col, Palette.Black, Palette.White);
        }

        /// <summary>
        /// Creates a TextBoxWidget.
        /// </summary>
        /// <param name="spec">StringSpec the widget will wrap and display.</param>
        /// <param name="container">TableLayoutPanelObsolete to put the widget in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <param name="foreColor">The foreColor of the cell.</param>
        /// <param name="backColor">The backColor of the cell.</param>
        /// <returns></returns>
        public TextBoxWidget Create(StringSpec spec, TableLayoutPanelObsolete container, int row, int col, Utilities.Color foreColor, Utilities.Color backColor)
        {
            return Create(spec, container, row, col, 1, 1, foreColor, backColor);
        }

        /// <summary>
        /// Creates a TextBoxWidget.
        /// </summary>
        /// <param name="spec">StringSpec the widget will wrap and display.</param>
        /// <param name="container">TableLayoutPanelObsolete to put the widget in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <param name="rowspan">Number of rows the widget should reside in.</param>
        /// <param name="colspan">Number of columns the widget should reside in.</param>
        /// <param name="foreColor">The foreColor of the cell.</param>
        /// <param name="backColor">The backColor of the cell.</param>
        /// <returns></returns>
        public TextBoxWidget Create(StringSpec spec, TableLayoutPanelObsolete container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            var textbox = new TextBox();
            var widget = new TextBoxWidget(spec, textbox);
            textbox.ForeColor = foreColor;
            textbox.BackColor = backColor;
            container.SetCell(textbox, row, col, rowspan, colspan);
            return widget;
        }

        /// <summary>
        /// Creates a FileBrowseWidget.
        /// </summary>
        /// <param name="spec">FilePathSpec the widget will wrap and display.</param>
        /// <param name="container">TableLayoutPanelObsolete to put the widget in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <param name="rowspan">Number of rows the widget should reside in.</param>
        /// <param name="colspan">Number of columns the widget should reside in.</param>
        /// <param name="foreColor">The foreColor of the cell.</param>
        /// <param name="backColor">The backColor of the cell.</param>
        /// <returns></returns>
        public FileBrowseWidget Create(FilePathSpec spec, TableLayoutPanelObsolete container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            // The browse widget builds inside its own obsolete panel, and only that panel is
            // placed in container.
            var panel = new TableLayoutPanelObsolete();
            var widget = new FileBrowseWidget(spec, panel);
            var textbox = (Control)widget.TextBox;
            textbox.ForeColor = foreColor;
            textbox.BackColor = backColor;

            container.SetCell(panel, row, col, rowspan, colspan);
            return widget;
        }

        /// <summary>
        /// Creates a DirectoryBrowseWidget.
        /// </summary>
        /// <param name="spec">DirectoryPathSpec the widget will wrap and display.</param>
        /// <param name="container">TableLayoutPanelObsolete to put the widget in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <param name="rowspan">Number of rows the widget should reside in.</param>
        /// <param name="colspan">Number of columns the widget should reside in.</param>
        /// <param name="foreColor">The foreColor of the cell.</param>
        /// <param name="backColor">The backColor of the cell.</param>
        /// <returns></returns>
        public FolderBrowseWidget Create(DirectoryPathSpec spec, TableLayoutPanelObsolete container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            var panel = new TableLayoutPanelObsolete();
            var widget = new FolderBrowseWidget(spec, panel);
            var textbox = (Control)widget.TextBox;
            textbox.ForeColor = foreColor;
            textbox.BackColor = backColor;

            container.SetCell(panel, row, col, rowspan, colspan);
            return widget;
        }

        /// <summary>
        /// Creates a ColorWidget.
        /// </summary>
        /// <param name="spec">RgbColorSpec the widget will wrap and display.</param>
        /// <param name="container">TableLayoutPanelObsolete to put the widget in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <param name="rowspan">Number of rows the widget should reside in.</param>
        /// <param name="colspan">Number of columns the widget should reside in.</param>
        /// <param name="foreColor">The foreColor of the cell.</param>
        /// <param name="backColor">The backColor of the cell.</param>
        /// <returns></returns>
        public ColorWidget Create(RgbColorSpec spec, TableLayoutPanelObsolete container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            var button = new Button("&");
            var widget = new ColorWidget(spec, button);
            button.ForeColor = foreColor;
            button.BackColor = backColor;
            container.SetCell(button, row, col, rowspan, colspan);
            return widget;
        }

        /// <summary>
        /// Creates a IntegerWidget.
        /// </summary>
        /// <typeparam name="TSpec">Generic integer type which the IntegerWidget will be based off.</typeparam>
        /// <param name="spec">IntegerSpec the widget will wrap and display.</param>
        /// <param name="container">TableLayoutPanelObsolete to put the widget in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <param name="rowspan">Number of rows the widget should reside in.</param>
        /// <param name="colspan">Number of columns the widget should reside in.</param>
        /// <param name="foreColor">The foreColor of the cell.</param>
        /// <param name="backColor">The backColor of the cell.</param>
        /// <returns></returns>
        public IntegerWidget<TSpec> Create<TSpec>(IntegerSpec<TSpec> spec, TableLayoutPanelObsolete container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor) where TSpec : struct, IComparable
        {
            var textbox = new TextBox();
            var widget = new IntegerWidget<TSpec>(spec, textbox);
            textbox.ForeColor = foreColor;
            textbox.BackColor = backColor;
            container.SetCell(textbox, row, col, rowspan, colspan);
            return widget;
        }

        /// <summary>
        /// Creates a RealWidget.
        /// </summary>
        /// <typeparam name="TSpec">Generic real type which the RealWidget will be based off.</typeparam>
        /// <param name="spec">RealSpec the widget will wrap and display.</param>
        /// <param name="container">TableLayoutPanelObsolete to put the widget in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <param name="rowspan">Number of rows the widget should reside in.</param>
        /// <param name="colspan">Number of columns the widget should reside in.</param>
        /// <param name="foreColor">The foreColor of the cell.</param>
        /// <param name="backColor">The backColor of the cell.</param>
        /// <returns></returns>
        public RealWidget<TSpec> Create<TSpec>(RealSpec<TSpec> spec, TableLayoutPanelObsolete container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor) where TSpec : struct, IComparable
        {
            var textbox = new TextBox();
            var widget = new RealWidget<TSpec>(spec, textbox);
            textbox.ForeColor = foreColor;
            textbox.BackColor = backColor;
            container.SetCell(textbox, row, col, rowspan, colspan);
            return widget;
        }

        /// <summary>
        /// Creates a ComboBoxWidget.
        /// </summary>
        /// <param name="spec">IOptionSpecProperties the widget will wrap and display.</param>
        /// <param name="container">TableLayoutPanelObsolete to put the widget in.</param>
        /// <returns></returns>
        public ComboBoxWidget Create(IOptionSpecProperties spec, TableLayoutPanelObsolete container)
        {
            return Create(spec, container, 0, 0);
        }

        /// <summary>
        /// Creates a ComboBoxWidget.
        /// </summary>
        /// <param name="spec">IOptionSpecProperties the widget will wrap and display.</param>
        /// <param name="container">TableLayoutPanelObsolete to put the widget in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <returns></returns>
        public ComboBoxWidget Create(IOptionSpecProperties spec, TableLayoutPanelObsolete container, int row, int col)
        {
            return Create(spec, container, row, col, Palette.Black, Palette.White);
        }

        /// <summary>
        /// Creates a ComboBoxWidget.
        /// </summary>
        /// <param name="spec">IOptionSpecProperties the widget will wrap and display.</param>
        /// <param name="container">TableLayoutPanelObsolete to put the widget in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <param name="foreColor">The foreColor of the cell.</param>
        /// <param name="backColor">The backColor of the cell.</param>
        /// <returns></returns>
        public ComboBoxWidget Create(IOptionSpecProperties spec, TableLayoutPanelObsolete container, int row, int col, Utilities.Color foreColor, Utilities.Color backColor)
        {
            return Create(spec, container, row, col, 1, 1, foreColor, backColor);
        }

        /// <summary>
        /// Creates a ComboBoxWidget.
        /// </summary>
        /// <param name="spec">IOptionSpecProperties the widget will wrap and display.</param>
        /// <param name="container">TableLayoutPanelObsolete to put the widget in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <param name="rowspan">Number of rows the widget should reside in.</param>
        /// <param name="colspan">Number of columns the widget should reside in.</param>
        /// <param name="foreColor">The foreColor of the cell.</param>
        /// <param name="backColor">The backColor of the cell.</param>
        /// <returns></returns>
        public ComboBoxWidget Create(IOptionSpecProperties spec, TableLayoutPanelObsolete container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            var combobox = new ComboBox();
            combobox.ForeColor = foreColor;
            combobox.BackColor = backColor;
            var widget = new ComboBoxWidget(spec, combobox);
            container.SetCell(combobox, row, col, rowspan, colspan);
            return widget;
        }

        /// <summary>
        /// Creates a RadioButtonWidget.
        /// </summary>
        /// <param name="spec">IOptionSpecProperties the widget will wrap and display.</param>
        /// <param name="container">TableLayoutPanelObsolete to put the widget in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <param name="rowspan">Number of rows the widget should reside in.</param>
        /// <param name="colspan">Number of columns the widget should reside in.</param>
        /// <param name="foreColor">The foreColor of the cell.</param>
        /// <param name="backColor">The backColor of the cell.</param>
        /// <param name="vertical">Whether the radio buttons are placed vertically.</param>
        /// <returns></returns>
        public RadioButtonWidget CreateRadio(IOptionSpecProperties spec, TableLayoutPanelObsolete container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor, bool vertical)
        {
            // Same layout as the newer overload, but with the obsolete panel and widget types.
            var internalcontainer = new TableLayoutPanelObsolete();
            internalcontainer.ForeColor = foreColor;
            internalcontainer.BackColor = backColor;
            var widget = new RadioButtonWidget(spec, internalcontainer, vertical);
            container.SetCell(internalcontainer, row, col, rowspan, colspan);
            return widget;
        }

        /// <summary>
        /// Creates a ListBoxWidget.
        /// </summary>
        /// <param name="spec">IOptionSpecProperties the widget will wrap and display.</param>
        /// <param name="container">TableLayoutPanelObsolete to put the widget in.</param>
        /// <param name="row">Row the widget should reside in.</param>
        /// <param name="col">Column the widget should reside in.</param>
        /// <param name="rowspan">Number of rows the widget should reside in.</param>
        /// <param name="colspan">Number of columns the widget should reside in.</param>
        /// <param name="foreColor">The foreColor of the cell.</param>
        /// <param name="backColor">The backColor of the cell.</param>
        /// <returns></returns>
        public ListBoxWidget CreateList(IOptionSpecProperties spec, TableLayoutPanelObsolete container, int row, int col, int rowspan, int colspan, Utilities.Color foreColor, Utilities.Color backColor)
        {
            var internalcontainer = new TableLayoutPanelObsolete();
            internalcontainer.ForeColor = foreColor;
            internalcontainer.BackColor = backColor;
            var widget = new ListBoxWidget(spec, internalcontainer);
            container.SetCell(internalcontainer, row, col, rowspan, colspan);
            return widget;
        }

        /// <summary>
        /// Creates a RadioButtonWidget.
        /// </summary>
        /// <param name="spec">IOptionSpecProperties the widget will wrap and display.</param>
        /// <param name="container">Label to put the widget in.</param>
        /// <param name="foreColor">The foreColor of the cell.</param>
        /// <param name="backColor">The backColor of the cell.</param>
        /// <param name="vertical">Whether the radio buttons are placed vertically.</param>
        /// <returns></returns>
        public RadioButtonWidget CreateRadioTLP(IOptionSpecProperties spec, Label container, Utilities.Color foreColor, Utilities.Color backColor, bool vertical)
        {
            var internalcontainer = new TableLayoutPanelObsolete();
            internalcontainer.ForeColor = foreColor;
            internalcontainer.BackColor = backColor;
            internalcontainer.Parent = container;
            return new RadioButtonWidget(spec, internalcontainer, vertical);
        }

        /// <summary>
        /// Creates a ListBoxWidget.
        /// </summary>
        /// <param name="spec">IOptionSpecProperties the widget will wrap and display.</param>
        /// <param name="container">Label to put the widget in.</param>
        /// <param name="foreColor">The foreColor of the cell.</param>
        /// <param name="backColor">The backColor of the cell.</param>
        /// <returns></returns>
        public ListBoxWidget CreateListTLP(IOptionSpecProperties spec, Label container, Utilities.Color foreColor, Utilities.Color backColor)
        {
            var internalcontainer = new TableLayoutPanelObsolete();
            internalcontainer.ForeColor = foreColor;
            internalcontainer.BackColor = backColor;
            internalcontainer.Parent = container;
            return new ListBoxWidget(spec, internalcontainer);
        }
        #endregion

        #region Depreciated Widgets
        /// <summary>
        /// Creates a CheckBoxWidget.
        /// </summary>
        /// <param name="spec">BooleanSpec which the widget will wrap and display.</param>
        /// <param name="container">CheckedListBox to put the widget in.</param>
        /// <returns></returns>
        public BooleanWidget<CheckBox> Create(BooleanSpec spec, CheckedListBox container)
        {
            // container is not used, so the check box is not added anywhere. The caller must place
            // it.
            return new CheckBoxWidget(spec, new CheckBox(), null);
        }

        /// <summary>
        /// Creates a CheckBoxWidget.
        /// </summary>
        /// <param name="spec">BooleanSpec which the widget will wrap and display.</param>
        /// <param name="container">Control to put the widget in.</param>
        /// <returns></returns>
        public CheckBoxWidget Create(BooleanSpec spec, Control container)
        {
            // Black on White; the check box is not added to container.
            return Create(spec, container, Palette.Black, Palette.White);
        }

        /// <summary>
        /// Creates a CheckBoxWidget.
        /// </summary>
        /// <param name="spec">BooleanSpec which the widget will wrap and display.</param>
        /// <param name="container">Control to put the widget in.</param>
        /// <param name="foreColor">The foreColor of the cell.</param>
        /// <param name="backColor">The backColor of the cell.</param>
        /// <returns></returns>
        public CheckBoxWidget Create(BooleanSpec spec, Control container, Utilities.Color foreColor, Utilities.Color backColor)
        {
            var checkbox = new CheckBox();
            var widget = new CheckBoxWidget(spec, checkbox, null); 
            checkbox.ForeColor = foreColor;
            checkbox.BackColor = backColor;
            return widget;
        }

        /// <summary>
        /// Creates a CheckMenuItemWidget.
        /// </summary>
        /// <param name="spec">BooleanSpec which the widget will wrap and display.</param>
        /// <param name="container">Menu to put the widget in.</param>
        /// <returns></returns>
        public CheckMenuItemWidget Create(BooleanSpec spec, Menu container)
        {
            // The menu item is added to the menu before the widget wraps it.
            var menuitem = new MenuItem();
            container.Items.Add(menuitem);
            return new CheckMenuItemWidget(spec, menuitem);
        }

        /// <summary>
        /// Creates a RichTextBoxWidget.
        /// </summary>
        /// <param name="spec">StringSpec which the widget will wrap and display.</param>
        /// <param name="container">Control to put the widget in.</param>
        /// <returns></returns>
        public RichTextBoxWidget Create(StringSpec spec, Control container)
        {
            // container is not used; the rich text box is returned unplaced.
            return new RichTextBoxWidget(spec, new RichTextBox());
        }

        /// <summary>
        /// Creates a DropDownButtonWidget.
        /// </summary>
        /// <param name="spec">IOptionSpecProperties which the widget will wrap and display.</param>
        /// <param name="container">ToolBar to put the widget in.</param>
        /// <returns></returns>
        public DropDownButtonWidget Create(IOptionSpecProperties spec, ToolBar container)
        {
            // The dropdown button is added to the tool bar before the widget wraps it.
            var tooldown = new ToolBarDropDownButton();
            container.Items.Add(tooldown);
            return new DropDownButtonWidget(spec, tooldown);
        }
        #endregion
    }
}
