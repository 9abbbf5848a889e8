/*
 * Builds table cells that hold a boolean and can carry an optional label beside the base cell
 * data. The constructors come in two families. One passes the raw value and a read-only flag
 * straight to the base cell. The other passes a BooleanSpec with the value turned into text. Each
 * family has variants that add row and column spans, a label, or both.
 */
using Melmedex.Core.DataSpecs;


namespace Melmedex.UI.Views
{
    public class CheckBoxTableCellInfo : TableCellInfo
    {
        /// <summary>
        /// Stays null unless a label-taking constructor or the setter supplies it.
        /// </summary>
        private string _labelText;
        /// <summary>
        /// Gets or sets the label text for the checkbox cell.
        /// </summary>
        public string LabelText
        {
            get { return _labelText; }
            set { _labelText = value; }
        }

        public CheckBoxTableCellInfo(bool value, bool readOnly)
            : base(value, readOnly)
        {
            //empty
        }
        /// <summary>
        /// The bool reaches the spec-based base constructor as its string form, "True" or "False",
        /// not as a bool.
        /// </summary>
        public CheckBoxTableCellInfo(BooleanSpec spec, bool value)
            : base(spec, value.ToString())
        {
            //empty
        }
        public CheckBoxTableCellInfo(bool value, bool readOnly, int rowSpan, int colSpan)
            : base(value, readOnly, rowSpan, colSpan)
        {
            //empty
        }
        public CheckBoxTableCellInfo(BooleanSpec spec, bool value, int rowSpan, int colSpan)
            : base(spec, value.ToString(), rowSpan, colSpan)
        {
            //empty
        }

        public CheckBoxTableCellInfo(bool value, bool readOnly, string labelText)
            : base(value, readOnly)
        {
            _labelText = labelText;
        }

        public CheckBoxTableCellInfo(bool value, bool readOnly, string labelText, int rowSpan, int colSpan)
            : base(value, readOnly, rowSpan, colSpan)
        {
            _labelText = labelText;
        }

        public CheckBoxTableCellInfo(BooleanSpec spec, bool value, string labelText)
            : base(spec, value.ToString())
        {
            _labelText = labelText;
        }

        public CheckBoxTableCellInfo(BooleanSpec spec, bool value, string labelText, int rowSpan, int colSpan)
            : base(spec, value.ToString(), rowSpan, colSpan)
        {
            _labelText = labelText;
        }

    }
}
