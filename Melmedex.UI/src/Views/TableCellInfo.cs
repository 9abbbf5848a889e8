using System;
using System.Linq;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Units;
using Melmedex.Utilities;
using Palette = Melmedex.Utilities.Palette;
using Melmedex.UI.Toolkit;
using System.Globalization;

namespace Melmedex.UI.Views
{
    /// <summary>
        /// Represents all the value, format and appearance information of a TableCell.
        /// </summary>
    public class TableCellInfo
    {
        
        public bool CanEditDuringBusy
        {
            get { return _canEditDuringBusy; }
            set { _canEditDuringBusy = value; }
        }
        /// <summary>
        /// Returns the CellState value associated with this cell.
        /// </summary>
        public CellState State { get { return _state; }  set { _state = value; } }
        /// <summary>
        /// If true, the cell is up-to-date, else false.
        /// </summary>
        public bool UpToDate { get { return _state == CellState.UpToDate;} set {_state = (value ? CellState.UpToDate : CellState.OutOfDate);} }
        /// <summary>
        /// Describes the states a cell can have.  This will later be used to show when cached
        /// values have been invalidated, but not yet recalculated.
        /// </summary>
        public enum CellState
        {
            /// <summary>
            /// This cell is up-to-date.
            /// </summary>
            UpToDate,
            /// <summary>
            /// This value is still set, but is to some degree no longer valid.
            /// </summary>
            OutOfDate,
            /// <summary>
            /// This value is not valid anymore, and is not set.
            /// </summary>
            Unfulfilled,
            /// <summary>
            /// This cell has never been solved
            /// </summary>
            NeverSolved,
            /// <summary>
            /// This cell is part of a circuit solution for which input data hasn't changed and there was no need to
            /// re-compute. Other cell in the circuit might, however, need a re-compute
            /// </summary>
            OutOfDateInput,
            /// <summary>
            /// This cell was never resolved (since it was last invalidated, was never solved, or was unable to be solved)
            /// </summary>
            Pending,
            /// <summary>
            /// This cell has never been solved or was failed to resolve
            /// </summary>
            NeverSolvedAndFailed,
            /// <summary>
            /// This cell has solve failed with known reason
            /// </summary>
            Failed,
            /// <summary>
            /// This cell's computation has been interrupted, while never being successfully resolved, or
            /// having been invalidated/resolved since.
            /// </summary>
            Interrupted
        }

        private CellState _state;

        public enum CellExpression
        {
            Valid,
            InvalidValue,
            InvalidSyntax
        }
        public CellExpression ExpressionValidity { get { return _expressionValidity; } set { _expressionValidity = value; } }
        private CellExpression _expressionValidity = CellExpression.Valid;

        public Image Image { get { return _image; } set { _image = value; } }

        #region Constructors
        #region Constructors that take only a DataSpec and a string DisplayText
        /// <summary>
        /// Constructor that takes a DataSpec and a display string
        /// </summary>
        /// <param name="spec">definition of cell</param>
        /// <param name="displayText">display string</param>
        public TableCellInfo(DataSpec spec, string displayText)
            : this(spec, displayText, 1, 1)
        {
        }
        #endregion

         private bool _wordWrap = true;
         private bool _buttonEnabled = true;
         private bool _tabStop = true;
         private Alignment _alignment = Alignment.Left | Alignment.VCenter;

         public enum CellRenderStyle
         {
              Numeric_Slider,
              Numeric_Spin,
              Numeric_Progress,
              CheckBox_Standard,
              CheckBox_RadioButton,
              CheckBox_List,
              Dropdown_HighlightDefault,
              Default
         }

         private CellRenderStyle _RenderStyle = CellRenderStyle.Default;
    
        #region Constructors that take DataSpec & Display Text & Row/Col Spans
        /// <summary>
        /// Constructor that takes a DataSpec, a display string, and row/col spans.
        /// </summary>
        /// <param name="spec">definition of cell</param>
        /// <param name="displayText">display string</param>
        /// <param name="rowSpan">number of rows covered by this cell</param>
        /// <param name="colSpan">number of columns covered by this cell</param>
        public TableCellInfo(DataSpec spec, string displayText, int rowSpan, int colSpan)
        {
            // We don't want cell shared between cellInfos because:
            // 1) spec.Label may be modified afterward (ex: start, stop and step col names are
            // shared in FreqRangeTable and changed to Frequencies). changing the spec.Label
            // would have this name change back to default since the cell is shared
            // 2) future plans will have cellInfos being modified independently from table cells
            if (spec != null)
            {
                // A null spec leaves _spec null. The type checks below then fail, and the text is
                // stored as given.
                _spec = spec.Clone();
            }

            if (_spec is QuantitySpec)
            {
                Quantity quant = null;

                // Quantity text that parses is stored in Quantity's own formatting, so the
                // displayed text can differ from the input. Text that does not parse is kept
                // verbatim.
                if (Quantity.TryParse(displayText, out quant))
                {
                    DisplayText = quant.ToString();
                }
                else
                {
                    DisplayText = displayText;
                }
            }
            else
            {
                DisplayText = displayText;
            }

            // Numeric specs turn word wrap off. The same rule is applied wherever a spec is
            // assigned, including the Spec setter.
            if (_spec is INumberSpecProperties)
            {
                _wordWrap = false;
            }

            // InitializeAttributes must run last in every constructor, because it resets the
            // colours and spans.
            InitializeAttributes(rowSpan, colSpan);
        }

        /// <summary>
        /// Initialize the colors
        /// </summary>
        private void InitializeAttributes(int rowSpan, int colSpan)
        {
             // Fields are assigned directly here, so the colours do not count as explicitly set
             // and table defaults can still override them.
             _foreColor = Palette.Black;
             _backColor = Palette.White;

             _rowSpan = rowSpan;
             _colSpan = colSpan;
        }
        #endregion

        #region Constructors that take DataSpec & Value & ReadOnly status
        /// <summary>
        /// Constructor that takes a DataSpec, a value object, and a read-only indicator.
        /// Value type must correspond to the value type of the DataSpec (if one is provided).
        /// If the DataSpec is null, the appropriate type of DataSpec will be determined.
        /// </summary>
        /// <param name="spec">definition of cell</param>
        /// <param name="value">'s display string is automatically generated using the 'ToString' method of the value object</param>
        /// <param name="isReadOnly">if the value is Null, this makes no difference.  Otherwise, true, it will change the DataSpec to ReadOnly.</param>
        public TableCellInfo(DataSpec spec, object value, bool? isReadOnly)
        {
            // A null spec is inferred from the runtime type of the value. A null value gets a
            // generic AnySpec.
            if (spec == null)
            {
                spec = GetSpecByValue(value);
            }
            else
            {
                // We don't want cell shared between cellInfos because:
                // 1) spec.Label may be modified afterward (ex: start, stop and step col names are
                // shared in FreqRangeTable and changed to Frequencies). changing the spec.Label
                // would have this name change back to default since the cell is shared
                // 2) future plans will have cellInfos being modified independently from table cells
                spec = spec.Clone();
            }

            // A null isReadOnly keeps the spec's own access unchanged.
            if (isReadOnly.HasValue)
            {
                if (isReadOnly.Value)
                {
                    if (spec.Access != SpecAccess.ReadOnly)
                    {
                        // The default is cleared before switching to ReadOnly. Per the existing
                        // comment, a ReadOnly spec cannot carry a value.
                        spec.Default = null;  // Can't set a value on a ReadOnly DataSpec.
                        spec.Access = SpecAccess.ReadOnly;
                    }
                }
                else
                {
                    if (spec.Access != SpecAccess.ReadWrite)
                    {
                        spec.Access = SpecAccess.ReadWrite;
                    }
                }
            }

            // The spec is always a private instance here, either a fresh one or a clone, so later
            // label changes stay local to this cell.
            _spec = spec;

            if (_spec is INumberSpecProperties)
            {
                _wordWrap = false;
            }

            DisplayText = GetDisplayText(value);

            InitializeAttributes(1, 1);
        }

        /// <summary>
        /// Attempt to deduce a DataSpec from a value.
        /// </summary>
        /// <param name="value">The value for which to create or retrieve the type of DataSpec</param>
        /// <returns>The new or retrieved DataSpec</returns>
        private static DataSpec GetSpecByValue(object value)
        {
            // AnySpec is the fallback whenever the value is null or SpecFactory cannot map the
            // value's type.
            DataSpec spec = new AnySpec();

            if (value != null)
            {
                Type type = value.GetType();

                try
                {
                    spec = SpecFactory.CreateDataSpec(type);
                }
                catch (SpecFactory.SpecFactoryException)
                {
                    // we're trying to deduce a DataSpec from a value, so ignore any failures
                }
            }

            // The label is overwritten even when the factory supplied its own.
            spec.Label = "Value";

            return spec;
        }

        #region Local Class Helper Functions

        /// <summary>
        /// Provide the proper string for a given value.
        /// </summary>
        /// <param name="value">The value to convert to a string</param>
        /// <returns>The display text</returns>
        private static string GetDisplayText(object value)
        {
            // The string check comes first because string implements IConvertible.
            if (value is string)
            {
                return (string)value;
            }
            else if (value is double || value is float)
            {
                // The "R" round-trip format keeps full precision, so the text parses back to the
                // same double. For example, 0.1 + 0.2 displays as 0.30000000000000004 rather than
                // 0.3.
                return ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture);
            }
            else if (value is IConvertible)
            {
                return ((IConvertible)value).ToString(CultureInfo.InvariantCulture);
            }
            else if (value is DataReference)
            {
                return (value as DataReference).Name;
            }
            else if (value is Melmedex.Core.DataModel.ProjectSystem.DataContainerReference)
            {
                return (value as Melmedex.Core.DataModel.ProjectSystem.DataContainerReference).BaseName;
            }
            else if (value != null)
            {
                return value.ToString();
            }
            else
            {
                // A null value shows as an empty string.
                return String.Empty;
            }
        }
        #endregion
        #endregion

        #region Constructors that take QuantitySpec and Quantity
        /// <summary>
        /// Constructor that takes a QuantitySpec and a Quantity object.
        /// </summary>
        /// <param name="spec">definition of cell</param>
        /// <param name="quantity">value of quantity and unit</param>
        public TableCellInfo(QuantitySpec spec, Quantity quantity)
            : this(spec, quantity, 1, 1)
        {
        }

        /// <summary>
        /// Constructor that takes a QuantitySpec, a Quantity object, and row/col spans.
        /// </summary>
        /// <param name="spec">definition of cell</param>
        /// <param name="quantity">value of quantity and unit</param>
        /// <param name="rowSpan">number of rows covered by this cell</param>
        /// <param name="colSpan">number of columns covered by this cell</param>
        public TableCellInfo(QuantitySpec spec, Quantity quantity, int rowSpan, int colSpan)
        {
            // If spec is null, _spec stays null and the cell carries no spec.
            _spec = spec;
            if (spec != null)
            {
                // We don't want cell shared between cellInfos because:
                // 1) spec.Label may be modified afterward (ex: start, stop and step col names are
                // shared in FreqRangeTable and changed to Frequencies). changing the spec.Label
                // would have this name change back to default since the cell is shared
                // 2) future plans will have cellInfos being modified independently from table cells
                _spec = spec.Clone();
            }
            // quantity must not be null, or this line throws.
            DisplayText = quantity.ToString();
            _wordWrap = false;

            InitializeAttributes(rowSpan, colSpan);
        }
        #endregion
        #endregion // Constructors

        #region Constructors for built-in types


        #region Constructors that take string DisplayText
        /// <summary>
        /// Constructor that takes a string display text and initializes a
        /// corresponding StringSpec.
        /// </summary>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        /// <param name="rowSpan">number of rows covered by this cell</param>
        /// <param name="colSpan">number of columns covered by this cell</param>
        protected TableCellInfo(bool readOnly, int rowSpan, int colSpan)
        {
            _spec = new StringSpec();
            _spec.Label = "Text";
            _spec.Access = readOnly ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;

            InitializeAttributes(rowSpan, colSpan);
        }

        /// <summary>
        /// Constructor that takes a string display text and initializes a
        /// corresponding StringSpec.
        /// </summary>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        public TableCellInfo(string displayText, bool readOnly)
            : this(displayText, readOnly, 1, 1)
        {

        }

        /// <summary>
        /// Constructor that takes a string display text and initializes a
        /// corresponding StringSpec.
        /// </summary>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        /// <param name="rowSpan">number of rows covered by this cell</param>
        /// <param name="colSpan">number of columns covered by this cell</param>
        public TableCellInfo(string displayText, bool readOnly, int rowSpan, int colSpan)
        {
            _spec = new StringSpec();
            _spec.Label = "Text";
            _spec.Access = readOnly ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;

            DisplayText = displayText;
            InitializeAttributes(rowSpan, colSpan);
        }
        #endregion

        #region Constructors that take primitives

        #region Constructors that take doubles

        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding RealSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized RealSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        public TableCellInfo(double value, bool readOnly)
            : this(value, readOnly, 1, 1)
        {
        }
        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding RealSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized RealSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        /// <param name="rowSpan">number of rows covered by this cell</param>
        /// <param name="colSpan">number of columns covered by this cell</param>
        public TableCellInfo(double value, bool readOnly, int rowSpan, int colSpan)
        {
            _spec = new RealSpec<double>();
            _spec.Label = "Value";
            _spec.Access = readOnly ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;

            // The invariant culture keeps the decimal separator as '.' in every locale.
            DisplayText = value.ToString(CultureInfo.InvariantCulture);
            _wordWrap = false;
            InitializeAttributes(rowSpan, colSpan);
        }
        #endregion

        #region Constructors that take floats
        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding RealSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized RealSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        public TableCellInfo(float value, bool readOnly)
            : this(value, readOnly, 1, 1)
        {
        }
        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding RealSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized RealSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        /// <param name="rowSpan">number of rows covered by this cell</param>
        /// <param name="colSpan">number of columns covered by this cell</param>
        public TableCellInfo(float value, bool readOnly, int rowSpan, int colSpan)
        {
            _spec = new RealSpec<float>();
            _spec.Label = "Value";
            _spec.Access = readOnly ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;

            DisplayText = value.ToString(CultureInfo.InvariantCulture);
            _wordWrap = false;
            InitializeAttributes(rowSpan, colSpan);
        }
        #endregion

        #region Constructors that take integers
        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding IntegerSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized IntegerSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        public TableCellInfo(int value, bool readOnly)
            : this(value, readOnly, 1, 1)
        {
        }
        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding IntegerSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized IntegerSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        /// <param name="rowSpan">number of rows covered by this cell</param>
        /// <param name="colSpan">number of columns covered by this cell</param>
        public TableCellInfo(int value, bool readOnly, int rowSpan, int colSpan)
        {
            _spec = new Melmedex.Core.DataSpecs.IntegerSpec<int>();
            _spec.Label = "Value";
            _spec.Access = readOnly ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;

            DisplayText = value.ToString(CultureInfo.InvariantCulture);
            _wordWrap = false;
            InitializeAttributes(rowSpan, colSpan);
        }
        #endregion

        #region Constructors that take uints
        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding IntegerSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized IntegerSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        public TableCellInfo(uint value, bool readOnly)
            : this(value, readOnly, 1, 1)
        {
        }
        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding IntegerSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized IntegerSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        /// <param name="rowSpan">number of rows covered by this cell</param>
        /// <param name="colSpan">number of columns covered by this cell</param>
        public TableCellInfo(uint value, bool readOnly, int rowSpan, int colSpan)
        {
            _spec = new Melmedex.Core.DataSpecs.IntegerSpec<uint>();
            _spec.Label = "Value";
            _spec.Access = readOnly ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;

            DisplayText = value.ToString(CultureInfo.InvariantCulture);
            _wordWrap = false;
            InitializeAttributes(rowSpan, colSpan);
        }
        #endregion

        #region Constructors that take longs
        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding IntegerSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized IntegerSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        public TableCellInfo(long value, bool readOnly)
            : this(value, readOnly, 1, 1)
        {
        }
        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding IntegerSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized IntegerSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        /// <param name="rowSpan">number of rows covered by this cell</param>
        /// <param name="colSpan">number of columns covered by this cell</param>
        public TableCellInfo(long value, bool readOnly, int rowSpan, int colSpan)
        {
            _spec = new Melmedex.Core.DataSpecs.IntegerSpec<long>();
            _spec.Label = "Value";
            _spec.Access = readOnly ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;

            DisplayText = value.ToString(CultureInfo.InvariantCulture);
            _wordWrap = false;
            InitializeAttributes(rowSpan, colSpan);
        }
        #endregion

        #region Constructors that take ulongs

        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding IntegerSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized IntegerSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        public TableCellInfo(ulong value, bool readOnly)
            : this(value, readOnly, 1, 1)
        {
        }
        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding IntegerSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized IntegerSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        /// <param name="rowSpan">number of rows covered by this cell</param>
        /// <param name="colSpan">number of columns covered by this cell</param>
        public TableCellInfo(ulong value, bool readOnly, int rowSpan, int colSpan)
        {
            _spec = new Melmedex.Core.DataSpecs.IntegerSpec<ulong>();
            _spec.Label = "Value";
            _spec.Access = readOnly ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;

            DisplayText = value.ToString(CultureInfo.InvariantCulture);
            _wordWrap = false;
            InitializeAttributes(rowSpan, colSpan);
        }
        #endregion

        #region Constructors that take shorts

        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding IntegerSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized IntegerSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        public TableCellInfo(short value, bool readOnly)
            : this(value, readOnly, 1, 1)
        {
        }
        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding IntegerSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized IntegerSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        /// <param name="rowSpan">number of rows covered by this cell</param>
        /// <param name="colSpan">number of columns covered by this cell</param>
        public TableCellInfo(short value, bool readOnly, int rowSpan, int colSpan)
        {
            _spec = new Melmedex.Core.DataSpecs.IntegerSpec<short>();
            _spec.Label = "Value";
            _spec.Access = readOnly ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;

            DisplayText = value.ToString(CultureInfo.InvariantCulture);
            _wordWrap = false;
            InitializeAttributes(rowSpan, colSpan);
        }
        #endregion

        #region Constructors that take ushorts
        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding IntegerSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized IntegerSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        public TableCellInfo(ushort value, bool readOnly)
            : this(value, readOnly, 1, 1)
        {
        }
        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding IntegerSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized IntegerSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        /// <param name="rowSpan">number of rows covered by this cell</param>
        /// <param name="colSpan">number of columns covered by this cell</param>
        public TableCellInfo(ushort value, bool readOnly, int rowSpan, int colSpan)
        {
            _spec = new Melmedex.Core.DataSpecs.IntegerSpec<ushort>();
            _spec.Label = "Value";
            _spec.Access = readOnly ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;

            DisplayText = value.ToString(CultureInfo.InvariantCulture);
            _wordWrap = false;
            InitializeAttributes(rowSpan, colSpan);
        }
        #endregion

        #region Constructors that take booleans
        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding BooleanSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized BooleanSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        public TableCellInfo(bool value, bool readOnly)
            : this(value, readOnly, 1, 1)
        {
        }
        /// <summary>
        /// Constructor that takes a value object and initializes a
        /// corresponding BooleanSpec.
        /// Display string is set by value.ToString().
        /// </summary>
        /// <param name="value">the value to put into the initialized BooleanSpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        /// <param name="rowSpan">number of rows covered by this cell</param>
        /// <param name="colSpan">number of columns covered by this cell</param>
        public TableCellInfo(bool value, bool readOnly, int rowSpan, int colSpan)
        {
            _spec = new BooleanSpec();
            _spec.Label = "Value";
            _spec.Access = readOnly ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;

            // Invariant bool formatting gives "True" or "False".
            DisplayText = value.ToString(CultureInfo.InvariantCulture);
            InitializeAttributes(rowSpan, colSpan);
        }
        #endregion
        #endregion
        #region Constructors that take Quantity

        #region Constructors that take quantities
        /// <summary>
        /// Constructor that takes a Quantity and initializes a
        /// corresponding QuantitySpec.
        /// </summary>
        /// <param name="value">the value to put into the initialized QuantitySpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        public TableCellInfo(Quantity value, bool readOnly)
            : this(value, readOnly, 1, 1)
        {
        }

        /// <summary>
        /// Constructor that takes a Quantity and initializes a
        /// corresponding QuantitySpec.
        /// </summary>
        /// <param name="value">the value to put into the initialized QuantitySpec</param>
        /// <param name="readOnly">If the created spec should be read-only.</param>
        /// <param name="rowSpan">number of rows covered by this cell</param>
        /// <param name="colSpan">number of columns covered by this cell</param>
        public TableCellInfo(Quantity value, bool readOnly, int rowSpan, int colSpan)
        {
            _spec = new QuantitySpec();
            _spec.Label = "Value";
            _spec.Access = readOnly ? SpecAccess.ReadOnly : SpecAccess.ReadWrite;

            // value must not be null, or this line throws.
            DisplayText = value.ToString();
            _wordWrap = false;
            InitializeAttributes(rowSpan, colSpan);
        }
        #endregion
        #endregion
        #endregion

        /// <summary>
        /// Returns the DataSpec associated with this TableCellInfo.
        /// </summary>
        public DataSpec Spec
        {
            get
            {
                return _spec;
            }
            set
            {
                // The assigned spec is stored by reference, not cloned. Word wrap is only ever
                // turned off here, never turned back on.
                _spec = value;
                if (_spec is INumberSpecProperties)
                {
                    _wordWrap = false;
                }
            }
        }

        /// <summary>
        /// Returns the string displayed to the user.
        /// </summary>
        public virtual string DisplayText
        {
            get {
                // Until DisplayText is first assigned, the text is derived from Tag. After that,
                // Tag changes no longer affect the display text.
                if (_displayTextHasBeenSet)
                {
                    // For a string spec, a null stored text is reported as empty. For other specs,
                    // null is returned as is.
                    if (Spec is StringSpec && string.IsNullOrEmpty(_displayText))
                    {
                        return string.Empty;
                    }
                    return _displayText;
                }
                else
                {
                    return GetDisplayText(_tag);
                }
            }

            set
            {
                _displayText = value;
                _displayTextHasBeenSet = true;
            }
        }

        /// <summary>
        /// Returns the display unit of the cellinfo
        /// </summary>
        internal string DisplayUnit { get; set; }

        /// <summary>
        /// Get/set the flag to allow word wrap of text displayed in the cell
        /// </summary>
        public bool WordWrap
        {
            get { return _wordWrap; }
            set { _wordWrap = value; }
        }

        /// <summary>
        /// Gets the string that should be displayed when the user wants to
        /// edit this cell.  If no "EditText" was set, display text is returned.
        /// </summary>
        public string EditText
        {
            get
            {
                // A null EditText falls back to DisplayText. An empty string counts as set and
                // overrides the fallback.
                if (_editText == null)
                {
                    return DisplayText;
                }
                return _editText;
            }
            set { _editText = value; }
        }

        private bool _displayTextHasBeenSet;

        /// <summary>
        /// Gets a tooltip that should be displayed when hovering over
        /// this cell.  If not tooltip was set, the DisplayText is returned.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                // As with EditText, only null falls back. An empty tooltip suppresses the fallback
                // to the display text.
                if (_tooltipText == null)
                {
                    return DisplayText;
                }
                return _tooltipText;
            }
            set { _tooltipText = value; }
        }

        /// <summary>
        /// Gets or sets the tooltip displayed when hovering over a cell 
        /// that is read only
        /// </summary>
        public string ReadOnlyClickedText
        {
            get { return _readonlyClickedText; }
            set { _readonlyClickedText = value; }
        }
        /// <summary>
        /// Gets and sets the tag associated with the cell.
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }
        /// <summary>
        /// Returns true if the foreground color has been explicitly set.
        /// </summary>
        internal bool IsForeColorExplicitlySet
        {
            get { return _foreColorSet; }
        }
        /// <summary>
        /// Gets or sets the foreground color for the cell.
        /// This will be used to override any default table settings.
        /// </summary>
        public Color ForeColor
        {
            get { return this._foreColor; }
            set { this._foreColor = value; _foreColorSet = true; }
        }

        /// <summary>
        /// Sets the colour without marking it explicit, so table defaults still count as
        /// overridable.
        /// </summary>
        internal void InternalSetForeColor(Color color)
        {
            this._foreColor = color;
        }

        /// <summary>
        /// Returns true if the background color has been explicitly set.
        /// </summary>
        internal bool IsBackColorExplicitlySet
        {
            get { return _backColorSet; }
        }

        /// <summary>
        /// Gets or sets the background color for the cell.
        /// This will be used to override any default table settings.
        /// </summary>
        public Color BackColor
        {
            get { return this._backColor; }
            set { this._backColor = value; _backColorSet = true; }
        }

        internal void InternalSetBackColor(Color color)
        {
            this._backColor = color;
        }

        /// <summary>
        /// Gets or sets the number of rows that this cell should span.
        /// </summary>
        public int RowSpan
        {
            get { return _rowSpan; }
            set { _rowSpan = value; }
        }
        /// <summary>
        /// Gets or sets the number of columns that this cell should span.
        /// </summary>
        public int ColSpan
        {
            get { return _colSpan; }
            set { _colSpan = value; }
        }

        #region Local Class Data
        private DataSpec _spec = null;
        private string _displayText;
        private string _editText = null;
        private string _tooltipText = null;
        private string _readonlyClickedText = null;
        private object _tag = null;
        private bool _foreColorSet = false;
        private bool _backColorSet = false;
        private Color _foreColor;
        private Color _backColor;
        private int _rowSpan;
        private int _colSpan;
        #endregion

    
        /// <summary>
        /// Should the cell display as editable with an edit button?
        /// </summary>
        public bool ShowEditButton
        {
            get { return _hasEditButton; }
            set { _hasEditButton = value; }
        }

        /// <summary>
        /// Is the button active? (can it be clicked?)
        /// </summary>
        public bool ButtonEnabled
        {
            get { return _buttonEnabled; }
            set { _buttonEnabled = value; }
        }

        /// <summary>
        /// The text that should appear on the button
        /// </summary>
        public string ButtonText
        {
            get { return _buttonText; }
            set { _buttonText = value; }
        }
        
        /// <summary>
        /// Gets or sets the tooltip for the button.  By default, the cell's tooltip will be used.
        /// </summary>
        public string ButtonToolTip
        {
            get
            {
                // The fallback goes through ToolTipText, which in turn may fall back to
                // DisplayText.
                if (_buttonToolTip == null)
                {
                    return ToolTipText;
                }
                else
                {
                    return _buttonToolTip;
                }
            }
            set { _buttonToolTip = value; }
        }

        /// <summary>
        /// The button image that should appear on the button
        /// </summary>
        public Image ButtonImage
        {
            get { return _buttonImage; }
            set { _buttonImage = value; }
        }

        public CellRenderStyle RenderStyle
        {
            get { return _RenderStyle; }
            set { _RenderStyle = value; }
        }

        public Alignment TextAlignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }

        public bool FontBold
        {
            get { return _bold; }
            set { _bold = value; }
        }

        public bool FontItalic
        {
            get { return _italic; }
            set { _italic = value; }
        }

        public bool FontStrikeOut
        {
            get { return _strikeOut; }
            set { _strikeOut = value; }
        }

        public bool FontUnderline
        {
            get { return _underline; }
            set { _underline = value; }
        }

        #region Local Class Data

        string _buttonText = null;
        string _buttonToolTip = null;
        Image _buttonImage = null;
        bool _hasEditButton = false;
        bool _strikeOut = false;
        bool _italic = false;
        bool _bold = false;
        bool _underline = false;
        bool _canEditDuringBusy = false;
               
        #endregion
        
        internal EditInfo EditInfo
        {
            get { return _editInfo; }
            set { _editInfo = value; }
        }
        internal TableCellInfo TargetCell
        {
            get { return _targetCell; }
            set { _targetCell = value; }
        }
        internal bool IsCollapsible
        {
            get { return _isCollapsible; }
            set { _isCollapsible = value; }
        }

        internal bool TabStop
        {
            get { return _tabStop; }
            set { _tabStop = value; }
        }

        EditInfo _editInfo;
        private TableCellInfo _targetCell=null;
        Image _image;
       
        bool _isCollapsible = true;
    }
}
