/*
 * Binds a grid drop-down cell to an option spec. The labels become its items and the spec's
 * default becomes its initial text, with string-array defaults joined by comma and space.
 * Replacing the spec reloads the items, default text and edit flags. MarkDefaultItem bolds the
 * item that matches the default, and values travel as option strings converted to and from labels.
 */
using System;
using System.Linq;

using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Views;
using Melmedex.Core.DataSpecs;

namespace Melmedex.UI.Widgets
{
    internal class DropDownCellWidget : OptionsWidget<GridViewDropDownCell>
    {
        public DropDownCellWidget(IOptionSpecProperties spec, GridViewDropDownCell uiObject)
            : base(spec, uiObject)
        {
            uiObject.Tag = this;
            uiObject.TextAlignment = Alignment.MiddleLeft;
            uiObject.ReadOnly = spec.IsReadOnly;
            // ItemList is cleared before the spec's labels are added.
            uiObject.ItemList = null;
            uiObject.AddItems(spec.OptionLabels);

            //Arrays need to be handled specially - we concatenate the elements into a single comma-delimited string
            if (spec.Default is String[])
                uiObject.Text = String.Join(", ", (String[])spec.Default);
            else if (spec.Default == null)
                uiObject.Text = "";
            else
                uiObject.Text = spec.Default as string;

            //Text editing
            if (spec.AllowArbitraryInput)
            {
                // Text editing is only switched on here; a spec without arbitrary input leaves the
                // cell's existing setting.
                uiObject.TextEditable = true;
            }
        }

        internal override DataSpec Spec
        {
            get
            {
                return base.Spec;
            }
            set
            {
                if (value is IOptionSpecProperties)
                {
                    // Reassigning the same spec skips the reload, but ReadOnly is still refreshed
                    // below.
                    if (value != base.Spec)
                    {
                        IOptionSpecProperties stringSpec = value as IOptionSpecProperties;

                        if (stringSpec != null)
                        {
                            UIObject.ReadOnly = stringSpec.IsReadOnly;
                            UIObject.ItemList = null;
                            UIObject.AddItems(stringSpec.OptionLabels);

                            // Unlike the constructor, a null default leaves the current text as it
                            // is.
                            if (stringSpec.Default is String[])
                                UIObject.Text = String.Join(", ", stringSpec.Default as String[]);
                            else if (stringSpec.Default != null)
                                UIObject.Text = stringSpec.Default.ToString();

                            //Text editing
                            if (stringSpec.AllowArbitraryInput)
                            {
                                UIObject.TextEditable = true;
                            }
                        }
                    }
                }
                base.Spec = value;

                // Applied after base.Spec changes so it reflects the new spec, including specs
                // that are not option specs.
                UIObject.ReadOnly = Spec.IsReadOnly;
            }
        }

        internal void MarkDefaultItem()
        {
            if (this.Spec.HasDefault)
            {
                if (Spec.Default != null)
                {
                    string defaultValue = null;
                    // Joined the same way as the initial text, so {"a","b"} becomes "a, b" and can
                    // match an option.
                    if (this.Spec.Default is String[])
                    {
                        defaultValue = String.Join(", ", Spec.Default as String[]);
                    }
                    else
                    {
                        defaultValue = Spec.Default.ToString();
                    }

                    Melmedex.UI.Toolkit.Drawing.Font melmedexFont = new Melmedex.UI.Toolkit.Drawing.Font(UIObject.Font, FontStyle.Normal);

                    // Loops over label indexes but compares against Options, so labels, options
                    // and ItemList must line up index for index.
                    for (int j = 0; j < (Spec as IOptionSpecProperties).OptionLabels.Length; j++)
                    {
                        String option = (Spec as IOptionSpecProperties).Options[j];
                        if (defaultValue == option)
                        {
                            // Matching items get bold added to their style; all others are reset
                            // to the cell's font in normal style.
                            ViewHelper.UpdateFontStyle(UIObject.ItemList[j].Font.Style | FontStyle.Bold, UIObject.ItemList[j]);
                        }
                        else
                        {
                            UIObject.ItemList[j].Font = melmedexFont;
                        }
                    }
                }
            }
        }

        internal override void SetValue(String displayOption)
        {
            string selectString;
            // Unrecognised text is kept as it is when arbitrary input is allowed; otherwise it is
            // shown as UnknownOption.
            if (!TryToLabel(displayOption, out selectString))
            {
                if (this.Spec is IOptionSpecProperties && ((IOptionSpecProperties)this.Spec).AllowArbitraryInput)
                {
                    selectString = displayOption;
                }
                else
                {
                    selectString = UnknownOption;
                }
            }
            _uiObject.Text = selectString;
        }

        internal override void SetValue(Object value)
        {
            // Values that are not strings become null before conversion.
            string valueString = value as string;

            SetValue(valueString);
        }

        internal override Object GetValue(Object oldValue)
        {
            // Null means the displayed text maps to the same option as oldValue.
            if (oldValue != null && oldValue as string == ToOption(_uiObject.Text))
                return null;

            return ToOption(_uiObject.Text);
        }
    }
}
