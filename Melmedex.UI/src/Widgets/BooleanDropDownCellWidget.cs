/*
 * Presents a boolean value as a two-item drop-down in a grid cell and converts between the shown
 * item labels and bool values. The constructor fills the items so that the first stands for true
 * and the second for false. SetValue, GetValue, CanAccept and GetValueFromDisplay all map through
 * that order, and MarkDefaultItem bolds the item for the spec's default.
 */
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Views;

namespace Melmedex.UI.Widgets
{
    internal class BooleanDropDownCellWidget : BooleanWidget<GridViewDropDownCell>
    {
        public BooleanDropDownCellWidget(BooleanSpec spec,
                                        GridViewDropDownCell uiObject)
            : base(spec, uiObject)
        {
            uiObject.ReadOnly = spec.IsReadOnly;
            // Exactly two labels are used as given, the first for true and the second for false; a
            // null array or any other count falls back to "True" and "False". Every later lookup
            // relies on this order: ItemList[0] is the true item and ItemList[1] the false one.
            if (spec.OptionLabels != null && spec.OptionLabels.Length == 2)
            {
                uiObject.AddItems(spec.OptionLabels);
            }
            else
            {
                uiObject.AddItems("True", "False");
            }
            uiObject.TextAlignment = Melmedex.UI.Toolkit.Alignment.LeftCenter;
            // Tag points back to this widget so code holding only the cell can reach it.
            uiObject.Tag = this;
        }

        /// <summary>
        /// Bolds the item matching the spec's default and sets the other to a regular-style copy of
        /// the cell font. Default must be a bool, since it is cast. Nothing changes when there is
        /// no default or it is null.
        /// </summary>
        internal void MarkDefaultItem()
        {
            if (Spec.HasDefault && Spec.Default != null)
            {
                Melmedex.UI.Toolkit.Drawing.Font normalFont = new Toolkit.Drawing.Font(UIObject.Font, FontStyle.Regular);
                if ((bool)Spec.Default)
                {
                    ViewHelper.UpdateFontStyle(UIObject.ItemList[0].Font.Style | FontStyle.Bold, UIObject.ItemList[0]);
                    UIObject.ItemList[1].Font = normalFont;
                }
                else
                {
                    ViewHelper.UpdateFontStyle(UIObject.ItemList[1].Font.Style | FontStyle.Bold, UIObject.ItemList[1]);
                    UIObject.ItemList[0].Font = normalFont;
                }
            }
        }

        #region Widget implementation

        internal override void SetValue(string displayText)
        {
            bool booleanValue;
            // Example with labels Yes/No: "True" shows "Yes" and "false" shows "No"; text that
            // does not parse, such as "Maybe", is shown as given.
            if (bool.TryParse(displayText, out booleanValue))
            {
                this._uiObject.Text = this._uiObject.ItemList[(booleanValue) ? 0 : 1].Text;
            }
            else
            {
                this._uiObject.Text = displayText;
            }
        }

        internal override void SetValue(object value)
        {
            // Only string input is converted; any other value reaches the string overload as null.
            SetValue(value as string);
        }

        /// <summary>
        /// Item labels are mapped back to "True" or "False" so the base check sees parseable text;
        /// any other value is passed on unchanged.
        /// </summary>
        internal override bool CanAccept(DataSpec spec, string value)
        {
            if (value == this._uiObject.ItemList[0].Text)
            {
                value = bool.TrueString;
            }
            else if (value == this._uiObject.ItemList[1].Text)
            {
                value = bool.FalseString;
            }
            return base.CanAccept(spec, value);
        }

        internal override object GetValue(object oldValue)
        {
            // Returns null both when the text still equals oldValue and, at the end, when it
            // matches neither label nor parses as a bool; labels are checked before parsing.
            if (oldValue != null && (string)oldValue == this._uiObject.Text)
            {
                return null;
            }
            if (this._uiObject.Text == this._uiObject.ItemList[0].Text)
            {
                return true;
            }
            if (this._uiObject.Text == this._uiObject.ItemList[1].Text)
            {
                return false;
            }
            bool booleanValue;
            if (bool.TryParse(this._uiObject.Text, out booleanValue))
            {
                return booleanValue;
            }
            return null;
        }

        /// <summary>
        /// Same label-to-bool-string mapping as CanAccept; with labels Yes/No, "No" becomes "False"
        /// and unknown text is returned as is.
        /// </summary>
        internal override string GetValueFromDisplay(string displayText)
        {
            if (displayText == this._uiObject.ItemList[0].Text)
            {
                displayText = bool.TrueString;
            }
            else if (displayText == this._uiObject.ItemList[1].Text)
            {
                displayText = bool.FalseString;
            }
            return displayText;
        }

        #endregion
    }
}
